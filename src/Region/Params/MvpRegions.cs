using System;
using System.Runtime.InteropServices;

namespace MvpAlgorithmsApi.Region.Params
{
    /// <summary>
    /// Region list
    /// </summary>
    public struct MvpRegions : IDisposable
    {
        public int nRegions;
        public IntPtr pRegions;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        internal long[] reserved; // Memmory center handle.

        /// <summary>
        /// Frees native region memory through the handle stored in reserved[5]. pRegions is cleared
        /// only when mvpClearRegion returns 0, so after a failed free a later Dispose retries.
        /// Being a struct, only this copy is cleared.
        /// </summary>
        public void Dispose()
        {
            if (pRegions != IntPtr.Zero)
            {
                int ret = RegionApi.mvpClearRegion((IntPtr)reserved[5],this);
                if (ret == 0)
                {
                    pRegions = IntPtr.Zero;
                }
            }
        }
    }
}
