/*
 * Default width and height used when a blob handle is created without sizes.
 */
namespace MvpAlgorithmsApi.Common
{
    /// <summary>
    /// 算法初始化句柄
    /// </summary>    
    public static class MvpInitHandle
    {
        public static int Width = 200;
        public static int Height = 200;
        public static int Channel = 3;
    }
}
