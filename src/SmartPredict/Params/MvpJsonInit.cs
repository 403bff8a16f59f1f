/*
 * Input model that holds a single string property, aa.
 */
namespace MvpAlgorithmsApi.SmartPredict.Params
{
    /// <summary>
    /// 用于AI初始化传输输入参数
    /// </summary>
    public class MvpJsonInit
    {
        public string aa { get; set; }
    }
}
