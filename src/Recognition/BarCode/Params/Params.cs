using MvpAlgorithmsApi.Common.Params;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Diagnostics.CodeAnalysis;

namespace MvpAlgorithmsApi.Recognition.BarCode.Params
{
    /// <summary>
    /// ANY lets the decoder accept either polarity.
    /// </summary>
    public enum EBcPolarType
    {
        MVP_BC_POLAR_ANY = 0,                     //!< 未知极性　白底黑条或黑底白条
        MVP_BC_POLAR_DARK_ON_LIGHT = 1,           //!< 浅色背景深色条码：黑色条　白色空格
        MVP_BC_POLAR_LIGHT_ON_DARK = 2            //!< 深色背景浅色条码：黑色空格　白色条
    }

    public enum EBcCodeType
    {
        MVP_BC_STANDARD = 1,          //!< 标准一维条码
        /// <summary>
        /// Kept only for numeric compatibility; use STANDARD with serpentine decode direction
        /// instead.
        /// </summary>
        MVP_BC_DOTBARCODE = 2,        //!< 废弃(请使用标准条码类型:标准一维条码+解码方向-蛇形方向)
    }

    /// <summary>
    /// Bit flags for ISO 15416 grading items; OR them together, for example DEC|SC = 3.
    /// </summary>
    public enum EBcQEitemType
    {
        MVP_BC_QE_ITEM_ISO15416_DEC = 1,		//!< ISO15416解码
        MVP_BC_QE_ITEM_ISO15416_SC = 1<<1,		//!< ISO15416符号对比度
        MVP_BC_QE_ITEM_ISO15416_DCD = 1<<2,	//!< ISO15416解码后条码数字的检测(与标签上的数字对比)
        MVP_BC_QE_ITEM_ISO15416_MINE = 1<<3,	//!< ISO15416最小边
        MVP_BC_QE_ITEM_ISO15416_MOD = 1<<4,	//!< ISO15416调制比
        MVP_BC_QE_ITEM_ISO15416_MINR = 1<<5,	//!< ISO15416最小反射系数
        MVP_BC_QE_ITEM_ISO15416_DEF = 1<<6,	//!< ISO15416缺陷
    }

    
}
