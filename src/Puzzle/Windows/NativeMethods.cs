using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Puzzle.Windows
{
	/// <summary>
	/// Win32 GDI functions from gdi32.dll.
	/// </summary>
	public static class NativeMethods
	{
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateSolidBrush(int crColor);

		[DllImport("gdi32.dll")]
		public static extern IntPtr CreatePatternBrush(IntPtr hBitmap);

		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateHatchBrush(int fnStyle, int crColor);

		[DllImport("gdi32.dll")]
		public static extern bool DeleteObject(IntPtr hObject);

		/// <summary>
		/// Returns the Win32 COLORREF of a colour: red in the low byte, then green, then blue.
		/// </summary>
		public static int ColorToInt(Color color)
		{
			return color.R | (color.G << 8) | (color.B << 16);
		}
	}
}
