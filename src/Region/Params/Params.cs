/*
 * Enumerates the selectors that region operations take. They choose the shape or gray-value
 * feature to measure, filling versus keeping only the margin, the order regions are sorted in, the
 * projection mode, light versus dark parts and the automatic threshold method. Most values are
 * numbered implicitly from 0 in declaration order and reach native code as ints. Inserting or
 * reordering a member would therefore shift every later code.
 */
namespace MvpAlgorithmsApi.Region.Params
{
    /// <summary>
    /// 区域形状特征（与 stubs/MvsFilters64/region.c 一致）
    /// </summary>
    public enum ERegionType
    {
        MVP_REG_SEL_SHAPE_AREA = 0,
        /// <summary>
        /// With implicit numbering, ROW is 1, COLUMN is 2, ROW1 is 6, CIRCULARITY is 10 and the
        /// last member, M02, is 29.
        /// </summary>
        MVP_REG_SEL_SHAPE_ROW,
        MVP_REG_SEL_SHAPE_COLUMN,
        MVP_REG_SEL_SHAPE_WIDTH,
        MVP_REG_SEL_SHAPE_HEIGHT,
        MVP_REG_SEL_SHAPE_RATIO,
        MVP_REG_SEL_SHAPE_ROW1,
        MVP_REG_SEL_SHAPE_COLUMN1,
        MVP_REG_SEL_SHAPE_ROW2,
        MVP_REG_SEL_SHAPE_COLUMN2,
        MVP_REG_SEL_SHAPE_CIRCULARITY,
        MVP_REG_SEL_SHAPE_COMPACTNESS,
        MVP_REG_SEL_SHAPE_RECTANGULARITY,
        MVP_REG_SEL_SHAPE_CONTLENGTH,
        MVP_REG_SEL_SHAPE_CONVEXITY,
        MVP_REG_SEL_SHAPE_RA,
        MVP_REG_SEL_SHAPE_RB,
        MVP_REG_SEL_SHAPE_PHI,
        MVP_REG_SEL_SHAPE_ANISOMETRY,
        MVP_REG_SEL_SHAPE_BULKINESS,
        MVP_REG_SEL_SHAPE_STRUCT_FACTOR,
        MVP_REG_SEL_SHAPE_OUTER_RADIUS,
        MVP_REG_SEL_SHAPE_MAX_DIAMETER,
        MVP_REG_SEL_SHAPE_ORIENTATION,
        MVP_REG_SEL_SHAPE_RECT2_PHI,
        MVP_REG_SEL_SHAPE_RECT2_LEN1,
        MVP_REG_SEL_SHAPE_RECT2_LEN2,
        MVP_REG_SEL_SHAPE_M11,
        MVP_REG_SEL_SHAPE_M20,
        MVP_REG_SEL_SHAPE_M02
    }

    /// <summary>
    /// 区域灰度特征
    /// </summary>
    public enum ERegionGrayType
    {
        MVP_REG_GRAY_AREA = 0,
        /// <summary>
        /// With implicit numbering, MEAN is 3, MIN is 5 and ENTROPY is 7.
        /// </summary>
        MVP_REG_GRAY_ROW,
        MVP_REG_GRAY_COLUMN,
        MVP_REG_GRAY_MEAN,
        MVP_REG_GRAY_DEVIATION,
        MVP_REG_GRAY_MIN,
        MVP_REG_GRAY_MAX,
        MVP_REG_GRAY_ENTROPY
    }

    /// <summary>
    /// 填充方式
    /// </summary>
    public enum ERegionFillType
    {
        MVP_REG_FILL = 0,
        MVP_REG_MARGIN = 1
    }

    /// <summary>
    /// 排序方式
    /// </summary>
    public enum ERegionSortType
    {
        /// <summary>
        /// These values are explicit, so reordering the lines would not change the codes.
        /// </summary>
        MVP_REG_SORT_CHARACTER = 0,
        MVP_REG_SORT_UPPER_LEFT = 1,
        MVP_REG_SORT_UPPER_RIGHT = 2,
        MVP_REG_SORT_LOWER_LEFT = 3,
        MVP_REG_SORT_LOWER_RIGHT = 4
    }

    /// <summary>
    /// 灰度投影方式
    /// </summary>
    public enum ERegionModeProjType
    {
        MVP_REG_PROJ_SIMPLE = 0,
        MVP_REG_PROJ_RECTANGLE = 1
    }

    /// <summary>
    /// 亮暗选择
    /// </summary>
    public enum ESeparateLighType
    {
        MVP_REG_LIGHT = 0,
        MVP_REG_DARK = 1
    }

    /// <summary>
    /// 自动阈值方法
    /// </summary>
    public enum ESeparatemethodType
    {
        MVP_REG_MAX_SEPARABILITY = 0,
        MVP_REG_SMOOTH_HISTO = 1
    }
}
