/*
 * Holds a tuple's data type code, element count and union payload.
 */
namespace MvpAlgorithmsApi.Tuple.Params
{
    public class MvpTupleEx
    {
        public int dataType;
        public int nData;
        public MvpUnionDataEx pData;
    }
}
