/*
 * Declares an empty internal class, EBarCodeTypes, with no members.
 */
namespace MvpAlgorithmsApi.Recognition.BarCode.Params
{
    class EBarCodeTypes
    {
    }
}
