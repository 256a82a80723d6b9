using System;
using System.Runtime.InteropServices;

namespace EagleChart
{
	/// <summary>
	/// GDI calls used to copy the chart's pixels from the screen.
	/// </summary>
	internal class Win32Support
	{
		/// <summary>
		/// Raster operation codes for BitBlt.
		/// </summary>
		public enum TernaryRasterOperations : uint
		{
			SRCCOPY = 0x00CC0020	//Copies the source rectangle directly to the destination
		}

		/// <summary>
		/// Copies a block of pixels from the source device context to the destination.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern bool BitBlt(IntPtr hdc, int nXDest, int nYDest, int nWidth, int nHeight,
			IntPtr hdcSrc, int nXSrc, int nYSrc, TernaryRasterOperations dwRop);
	}
}
