/*
 * Mirrors the Win32 FLASHWINFO layout that FlashWindowEx reads to flash a window.
 */
namespace ALTENOR {
	using System;
	
	public struct FLASHWINFO
	{
		/// <summary>
		/// Set this to the struct's byte size, e.g. Marshal.SizeOf(typeof(FLASHWINFO)).
		/// </summary>
		public uint cbSize;
		public IntPtr hwnd;
		public uint dwFlags;
		public uint uCount;
		public uint dwTimeout;
	}
}
