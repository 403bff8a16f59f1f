/*
 * Defines the interop types shared by all tools: image and mask descriptors with identical layout,
 * ROI collections, rectangles, points of several element types, poses, two-form line segments,
 * circles, arcs, a 3x3 matrix and small option enums. Most are Sequential, so field order fixes
 * the native layout. MvpLineSegUnion instead overlays its two forms at offset 0. MvpImage and
 * MvpMask convert into each other implicitly by copying all five fields, so both end up pointing
 * at the same pixel buffer.
 */
using System;
using System.Runtime.InteropServices;

namespace MvpAlgorithmsApi.Common.Params
{
    /// <summary>
    /// 公共参数（仅供 using static 引用）
    /// </summary>
    public static class Params
    {
    }

    /// <summary>
    /// 图像：8 位数据按行紧密排列，3 通道为 BGR 交错
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MvpImage
    {
        public int width;
        public int height;
        public int channel;
        public int dataType;
        /// <summary>
        /// Only the pointer lives here, so copying the struct never copies pixels. With 8-bit rows
        /// packed tightly, a 100 x 50 BGR image spans 100 * 3 * 50 = 15000 bytes.
        /// </summary>
        public IntPtr imageData;

        /// <summary>
        /// The conversion copies imageData as a pointer, so the mask and the image it came from
        /// share one buffer.
        /// </summary>
        public static implicit operator MvpMask(MvpImage img)
        {
            return new MvpMask { width = img.width, height = img.height, channel = img.channel, dataType = img.dataType, imageData = img.imageData };
        }
    }

    /// <summary>
    /// 掩膜图像（与 MvpImage 同布局）
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MvpMask
    {
        public int width;
        public int height;
        public int channel;
        public int dataType;
        public IntPtr imageData;

        public static implicit operator MvpImage(MvpMask mask)
        {
            return new MvpImage { width = mask.width, height = mask.height, channel = mask.channel, dataType = mask.dataType, imageData = mask.imageData };
        }
    }

    /// <summary>
    /// ROI 图形集合：num 个图形，graphs 指向图形数组
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MvpRoi
    {
        public int num;
        /// <summary>
        /// graphs is an untyped pointer whose element type is set by the code that reads it, and
        /// num counts those elements.
        /// </summary>
        public IntPtr graphs;
    }

    /// <summary>
    /// 掩膜 ROI（托管形式）
    /// </summary>
    public struct MvpMaskRoiEx
    {
        /// <summary>
        /// This has no StructLayout attribute and holds managed values, so it is a managed wrapper,
        /// not a marshaling layout.
        /// </summary>
        public MvpMask mask;
        public MvpRoi roi;
    }

    /// <summary>
    /// 矩形 (x, y, width, height)
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MvpRect
    {
        public int x;
        public int y;
        public int width;
        public int height;
    }

    /// <summary>
    /// 旋转矩形：中心、半宽半高、角度、斜切
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MvpRectangle
    {
        /// <summary>
        /// lx and ly are half sizes, so lx = 10 and ly = 5 give a 20 x 10 rectangle before it is
        /// turned by ra.
        /// </summary>
        public float cx;
        public float cy;
        public float lx;
        public float ly;
        public float ra;
        public float ska;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct MvpPoint
    {
        public int x;
        public int y;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct MvpPoint2D64f
    {
        public double x;
        public double y;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct MvpPoint2D32f
    {
        public float x;
        public float y;
    }

    /// <summary>
    /// This has the same layout as MvpPoint2D32f, but no conversion between the two types is
    /// defined.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MvpPoint2f
    {
        public float x;
        public float y;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct MvpPoint2D16s
    {
        public short x;
        public short y;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct MvpPoint3D64f
    {
        public double x;
        public double y;
        public double z;
    }

    /// <summary>
    /// 位姿：位置与角度
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MvpPos2D64f
    {
        public double x;
        public double y;
        public double angle;
    }

    public enum MvpLineSegType
    {
        /// <summary>
        /// The value chooses which MvpLineSegUnion member is meaningful: 0 means twoPt, and 1 means
        /// pa.
        /// </summary>
        MVP_LINESEG_TOW_POINT = 0,
        MVP_LINESEG_POINT_ANGLE = 1
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct MvpLineSegTwoPt
    {
        public MvpPoint2f pt1;
        public MvpPoint2f pt2;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct MvpLinePA
    {
        public MvpPoint2f pt;
        public float angle;
    }

    [StructLayout(LayoutKind.Explicit)]
    public struct MvpLineSegUnion
    {
        /// <summary>
        /// Both members start at offset 0 and overlap. twoPt spans four floats (16 bytes) and pa
        /// three (12 bytes), so writing pa overwrites pt1 and pt2.x, and the union takes 16 bytes.
        /// </summary>
        [FieldOffset(0)]
        public MvpLineSegTwoPt twoPt;
        [FieldOffset(0)]
        public MvpLinePA pa;
    }

    /// <summary>
    /// 线段：两点式或点角式
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MvpLineSeg
    {
        /// <summary>
        /// type is marshaled as an int, and lineSeg should be read through the member that type
        /// names.
        /// </summary>
        public MvpLineSegType type;
        public MvpLineSegUnion lineSeg;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct MvpCircle
    {
        public MvpPoint2f center;
        public float radius;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct MvpArc
    {
        public MvpPoint2f center;
        public float radius;
        public float startAngle;
        public float angleExtent;
    }

    /// <summary>
    /// 3x3 齐次矩阵，按行存放
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MvpHomMat
    {
        /// <summary>
        /// Nine doubles (72 bytes) are stored row by row, so m00, m01 and m02 form the first row.
        /// </summary>
        public double m00, m01, m02;
        public double m10, m11, m12;
        public double m20, m21, m22;
    }

    public enum EMvpInterType
    {
        MVP_INTER_NEAREST = 0,
        MVP_INTER_BILINEAR = 1
    }

    public enum MvpEdgeType
    {
        MVP_SUM_SQRT = 0,
        MVP_SUM_ABS = 1
    }
}
