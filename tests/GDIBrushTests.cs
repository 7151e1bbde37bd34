/*
 * Checks that GDIBrush deletes only the handles it created, and that ColorToInt builds a COLORREF.
 */
using System;
using System.Drawing;
using Puzzle.Drawing.GDI;
using Puzzle.Windows;
using Xunit;

namespace Tests
{
	public class GDIBrushTests
	{
		[Fact]
		public void Dispose_DeletesACreatedBrushOnce()
		{
			using (var pattern = new Bitmap(8, 8))
			{
				foreach (GDIBrush brush in new[] {new GDIBrush(Color.Red), new GDIBrush(pattern), new GDIBrush(5, Color.Blue)})
				{
					IntPtr handle = brush.hBrush;
					Assert.NotEqual(IntPtr.Zero, handle);

					brush.Dispose();
					Assert.Equal(IntPtr.Zero, brush.hBrush);
					// DeleteObject failing on the old handle shows that Dispose already freed it;
					// the second Dispose must then pass over the zeroed handle without throwing.
					Assert.False(NativeMethods.DeleteObject(handle));

					brush.Dispose();
				}
			}
		}

		[Fact]
		public void Dispose_LeavesAStockBrushAlone()
		{
			var made = new GDIBrush(Color.Green);
			// The int constructor wraps an existing handle, and disposing it must not free that
			// handle, so DeleteObject on it still succeeds afterwards.
			var stock = new GDIBrush((int)made.hBrush);
			Assert.Equal(made.hBrush, stock.hBrush);

			stock.Dispose();

			Assert.True(NativeMethods.DeleteObject(made.hBrush));
		}

		[Fact]
		public void ColorToInt_PutsRedInTheLowByte()
		{
			Assert.Equal(0x563412, NativeMethods.ColorToInt(Color.FromArgb(0x12, 0x34, 0x56)));
		}
	}
}
