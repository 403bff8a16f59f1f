/*
 * Polylines linked to each other through prev and next, each holding a singly linked chain of
 * points from head to tail.
 */
namespace MvpAlgorithmsApi.Common.Params
{
    /// <summary>
    /// 多点集合
    /// </summary>
    public class MvpPolyLine
    {
        public MvpPolyPoint head;
        public MvpPolyPoint tail;
        public MvpPolyLine prev;
        public MvpPolyLine next;
        public int pointSize;
    }

    /// <summary>
    /// 多点信息
    /// </summary>
    public class MvpPolyPoint
    {
        public int x;
        public int y;
        public MvpPolyPoint next;
    }
}
