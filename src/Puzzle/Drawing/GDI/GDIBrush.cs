/*
 * Wraps a native GDI brush handle: solid, hatched, pattern (from a Bitmap or an existing bitmap
 * handle) or a system brush given as an index. Destroy deletes the brush unless it is a system
 * brush, then any bitmap it made from a Bitmap, then calls the base and zeroes the handle.
 */
using System;
using System.Drawing;

using Puzzle.Windows;

namespace Puzzle.Drawing.GDI
{
	/// <summary>
	/// Wrapper for a GDI brush handle.
	/// </summary>
	public class GDIBrush : GDIObject 
	{
		public IntPtr hBrush;
		
		protected bool mSystemBrush;

		protected IntPtr mPatternBitmap;

		public GDIBrush(Color color)
		{
			hBrush = NativeMethods.CreateSolidBrush(NativeMethods.ColorToInt(color));

			Create();
		}

		public GDIBrush(Bitmap pattern)
		{
			mPatternBitmap = pattern.GetHbitmap();
			hBrush = NativeMethods.CreatePatternBrush(mPatternBitmap);

			Create();
		}

		public GDIBrush(IntPtr hBMP_Pattern)
		{
			// The passed handle is not kept in mPatternBitmap, so Destroy leaves that bitmap to
			// the caller.
			hBrush = NativeMethods.CreatePatternBrush(hBMP_Pattern);

			Create();
		}

		public GDIBrush(int Style, Color color)
		{
			hBrush = NativeMethods.CreateHatchBrush(Style, NativeMethods.ColorToInt(color));

			Create();
		}

		public GDIBrush(int BrushIndex)
		{
			// The index itself becomes the handle; mSystemBrush keeps Destroy from deleting it.
			hBrush = (IntPtr)BrushIndex;
			mSystemBrush = true;

			Create();
		}

		#region GDIObject Members
		protected override void Destroy()
		{
			if((mSystemBrush == false) && (hBrush != (IntPtr)0))
			{
				NativeMethods.DeleteObject(hBrush);
			}

			// The bitmap made for a pattern brush is freed after the brush.
			if(mPatternBitmap != (IntPtr)0)
			{
				NativeMethods.DeleteObject(mPatternBitmap);
				mPatternBitmap = (IntPtr)0;
			}

			base.Destroy ();

			hBrush = (IntPtr)0;
		}

		protected override void Create()
		{
			base.Create ();
		}
		#endregion
	}
}
