using System;
using System.Runtime.InteropServices;

namespace MvpAlgorithmsApi.MvpContour.Params
{
	/// <summary>
	/// Layout is sequential so the native side reads nContours, pContours and the six reserved
	/// slots in declaration order.
	/// </summary>
	[StructLayoutAttribute(LayoutKind.Sequential)]
	public struct MvpContours
	{

		public int nContours;

		public System.IntPtr pContours;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
		internal long[] reserved;

		public void Dispose()
		{
			if (pContours != IntPtr.Zero)
			{
				// The handle passed for clearing is taken from the last reserved slot; pContours
				// is zeroed only when the call returns 0, so a failed clear can be retried.
				int ret = MvpContourApi.mvpClearContourXld(new IntPtr(reserved[5]), this);
				if (ret == 0)
				{
					this.pContours = IntPtr.Zero;
				}
			}
		}
	}
}
