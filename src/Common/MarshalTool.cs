using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using MvpAlgorithmsApi.Common.Params;
using System.Linq;
using System.Text;

namespace MvpAlgorithmsApi.Common
{
    /// <summary>
    /// 内存结构转换  
    /// </summary>
    public static class MarshalTool
    {
        /// <summary> 
        /// 将非托管内存指针转换为结构体数组
        /// </summary>
        /// <typeparam name="T"> 
        /// 结构体类型。 
        /// 这个结构体相应于要转换的非托管代码。 
        /// </typeparam> 
        /// <param name="p"> 
        /// 非托管代码内存指针。 
        /// </param> 
        /// <param name="count">
        /// 要转换的个数。 
        /// </param>
        /// <returns></returns>
        public static List<T> MarshalPtrToStructArray<T>(System.IntPtr p, int count)
        {
            // A zero pointer yields an empty list.
            List<T> _res = new List<T>();
            if (p == IntPtr.Zero)
            {
                return _res;
            }

            // Structures are read back to back with no padding between elements, the stride being
            // Marshal.SizeOf(T); with count 3 and a 12-byte T, reads start at p, p+12 and p+24.
            for (int i = 0; i < count; i++)
            {
                T _struct = (T)Marshal.PtrToStructure(p, typeof(T));
                _res.Add(_struct);
                // Arithmetic goes through Int64 so the address does not wrap on 64-bit processes.
                p = new IntPtr(p.ToInt64() + Marshal.SizeOf(typeof(T)));
            }

            return _res;
        }

        /// <summary>
        /// Reads bytes up to the first zero byte; a zero pointer gives an empty string.
        /// </summary>
        public static string PtrToStringUtf8(IntPtr ptr) // ptr is nul-terminated
        {
            if (ptr == IntPtr.Zero)
            {
                return string.Empty;
            }
            int len = 0;
            List<byte> bytes = new List<byte>();
            while (true)
            {
                byte currentByte = Marshal.ReadByte(ptr, len);
                if (currentByte != 0)
                {
                    bytes.Add(currentByte);
                    len++;
                }
                else
                    break;
            }

            return Encoding.UTF8.GetString(bytes.ToArray(), 0, bytes.Count()); 
        }

        /// <summary> 
        /// 将非托管内存指针转换为结构体数组
        /// </summary>
        /// <typeparam name="T"> 
        /// 结构体类型。 
        /// 这个结构体相应于要转换的非托管代码。 
        /// </typeparam> 
        /// <param name="p"> 
        /// 非托管代码内存指针。 
        /// </param> 
        /// <param name="count">
        /// 要转换的个数。 
        /// </param>
        /// <returns></returns>
        public static T[] MarshalPtrToStructArray1<T>(System.IntPtr p, int count)
        {
            // Same layout rules as MarshalPtrToStructArray; the result is a fixed-size array of
            // count elements, or null for a zero pointer.
            if (p == IntPtr.Zero)
            {
                return null;
            }

            T[] _res = new T[count];
            for (int i = 0; i < count; i++)
            {
                T _struct = (T)Marshal.PtrToStructure(p, typeof(T));
                _res[i] = _struct;
                p = new IntPtr(p.ToInt64() + Marshal.SizeOf(typeof(T)));
            }

            return _res;
        }

        /// <summary>
        /// 将非托管内存指针转换为结构体
        /// </summary>
        /// <typeparam name="T">结构体类型。 
        /// 这个结构体相应于要转换的非托管代码。 
        /// </typeparam>
        /// <param name="p"> 
        /// 非托管代码内存指针。 
        /// </param> 
        /// <returns></returns>
        public static T MarshalPtrToStruct<T>(IntPtr p)
        {
            // A zero pointer returns default(T): null for reference types, a zeroed value for
            // structs.
            if (p == IntPtr.Zero)
            {
                return default(T);
            }

            T _res = (T)Marshal.PtrToStructure(p, typeof(T));

            return _res;
        }

        /// <summary>
        /// 将结构体数组转换为非托管内存指针
        /// </summary>
        /// <typeparam name="T">结构体类型。 
        /// 这个结构体相应于要转换的非托管代码。 
        /// </typeparam>
        /// <param name="_struct"> 
        /// 结构体数组。 
        /// </param> 
        /// <returns></returns>
        public static IntPtr MarshalStructArrayToPtr<T>(T[] _struct, int count)
        {
            // Element size is taken from _struct[0], so an empty array throws before anything is
            // allocated. The caller owns the block and frees it with Marshal.FreeHGlobal.
            IntPtr p = Marshal.AllocHGlobal(Marshal.SizeOf(_struct[0]) * count);

            for (int i = 0; i < count; i++)
            {
                IntPtr b = p + (Marshal.SizeOf(_struct[0]) * i);
                // fDeleteOld is false because the block is fresh and holds no earlier structure to
                // release.
                Marshal.StructureToPtr(_struct[i], b, false);
            }

            return p;
        }

        /// <summary> 
        /// 从结构体得到指向这个结构体的指针。 
        /// 注意: 应用程序必须释放这个指针。  
        /// 调用Marshal.FreeHGlobal()来释放。 
        /// </summary> 
        /// <typeparam name="T"> 
        /// 结构体类型。 
        /// 这个结构体相应于要转换的非托管代码。 
        /// </typeparam> 
        /// <param name="_struct">指向这个结构体的指针。</param>
        /// <returns></returns>
        public static IntPtr MarshalStructArrayToPtr(double[] _struct, int count)
        {
            // Block size is sizeof(double) * count, e.g. 8 * 10 = 80 bytes; count must not exceed
            // the array length or Marshal.Copy throws after the allocation.
            IntPtr p = Marshal.AllocHGlobal(sizeof(double) * count);
            // 将数据copy到内存
            Marshal.Copy(_struct, 0, p, count);

            return p;
        }

        /// <summary>
        /// 从结构体得到指向这个结构体的指针。 
        /// 注意: 应用程序必须释放这个指针。  
        /// 调用Marshal.FreeHGlobal()来释放。 
        /// </summary>
        /// <typeparam name="T"> 
        /// 结构体类型。 
        /// 这个结构体相应于要转换的非托管代码。 
        /// </typeparam>
        /// <param name="_struct">
        /// 指向这个结构体的指针。
        /// </param>
        /// <returns></returns>
        public static IntPtr MarshalStructArrayToPtr(int[] _struct, int count)
        {
            IntPtr p = Marshal.AllocHGlobal(sizeof(int) * count);
            // 将数据copy到内存
            Marshal.Copy(_struct, 0, p, count);

            return p;
        }

        /// <summary>
        /// 从结构体得到指向这个结构体的指针。 
        /// 注意: 应用程序必须释放这个指针。  
        /// 调用Marshal.FreeHGlobal()来释放。 
        /// </summary>
        /// <typeparam name="T"> 
        /// 结构体类型。 
        /// 这个结构体相应于要转换的非托管代码。 
        /// </typeparam>
        /// <param name="_struct">
        /// 指向这个结构体的指针。
        /// </param>
        /// <returns></returns>
        public static IntPtr MarshalStructArrayToPtr(float[] _struct, int count)
        {
            IntPtr p = Marshal.AllocHGlobal(sizeof(float) * count);
            // 将数据copy到内存
            Marshal.Copy(_struct, 0, p, count);

            return p;
        }

        /// <summary>
        /// 从结构体得到指向这个结构体的指针。 
        /// 注意: 应用程序必须释放这个指针。  
        /// 调用Marshal.FreeHGlobal()来释放。 
        /// </summary>
        /// <typeparam name="T"> 
        /// 结构体类型。 
        /// 这个结构体相应于要转换的非托管代码。 
        /// </typeparam>
        /// <param name="_struct">
        /// 指向这个结构体的指针。
        /// </param>
        /// <returns></returns>
        public static IntPtr MarshalStructArrayToPtr(byte[] _struct, int count)
        {
            IntPtr p = Marshal.AllocHGlobal(sizeof(byte) * count);
            // 将数据copy到内存
            Marshal.Copy(_struct, 0, p, count);

            return p;
        }

        /// <summary>
        /// 从结构体得到指向这个结构体的指针。 
        /// 注意: 应用程序必须释放这个指针。  
        /// 调用Marshal.FreeHGlobal()来释放。 
        /// </summary>
        /// <typeparam name="T"> 
        /// 结构体类型。 
        /// 这个结构体相应于要转换的非托管代码。 
        /// </typeparam>
        /// <param name="_struct">
        /// 指向这个结构体的指针。
        /// </param>
        /// <returns></returns>
        public static IntPtr MarshalStructArrayToPtr(char[] _struct, int count)
        {
            IntPtr p = Marshal.AllocHGlobal(sizeof(char) * count);
            // 将数据copy到内存
            Marshal.Copy(_struct, 0, p, count);

            return p;
        }

        /// <summary> 
        /// 从结构体得到指向这个结构体的指针。 
        /// 注意: 应用程序必须释放这个指针。  
        /// 调用Marshal.FreeCoTaskMem()来释放。 
        /// </summary> 
        /// <param name="maskRoi">要转换的结构体。</param>
        /// <returns></returns>
        public static IntPtr MarshalStructureToPtr(object maskRoi)
        {
            // This block comes from the COM task allocator, so it must be freed with
            // Marshal.FreeCoTaskMem, not FreeHGlobal.
            IntPtr structPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(maskRoi));
            // 将数据copy到内存
            Marshal.StructureToPtr(maskRoi, structPtr, false);

            return structPtr;
        }
    }
}
