/*
 * Declares an empty class with no fields, properties or methods.
 */
namespace MvpAlgorithmsApi.SmartPredict.Params
{
    public class EMvpSmartType
    {
    }
}
