/*
 * Lists the native status codes as an int-backed enum, so a raw int result can be cast to it and
 * the enum cast back to int.
 */
namespace MvpAlgorithmsApi.Common
{
    /// <summary>
    /// 算法返回码：0 为成功，非 0 为错误（与 stubs/mvp_types.h 一致）
    /// </summary>
    public enum ErrorInfoEnum : int
    {
        MVP_OK = 0,
        /// <summary>
        /// MVP_SYS_OK has the same value 0 as MVP_OK, so a result compares equal to both, and
        /// formatting 0 as text may print either name.
        /// </summary>
        MVP_SYS_OK = 0,
        MVP_ERR_INPUT_CONTROL_VALUE = 1,
        MVP_ERR_CONFIG_CONTROL_VALUE = 2,
        MVP_ERR_INPUT_NULL_POINTER = 3,
        MVP_SYS_EIO = 4,
        MVP_TUPLE_ERR_LENGTH = 5,
        MVP_TUPLE_ERR_OPERATION_FAILURE = 6,
        MVP_TUPLE_ERR_PARAMTYPE = 7,
        MVP_TUPLE_ERR_INVALID_RANGE = 8,
        MVP_TUPLE_ERR_INPUT_DATA_INVALID = 9,
        MVP_TUPLE_ERR_INDEX = 10,
        MVP_TUPLE_ERR_BOOLEAN = 11,
        MVP_TUPLE_ERR_INVALID_TYPE = 12,
    }
}
