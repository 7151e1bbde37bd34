using System;

namespace Puzzle.Drawing.GDI
{
	/// <summary>
	/// Base class for wrappers of GDI object handles.
	/// </summary>
	public abstract class GDIObject : IDisposable
	{
		#region GDIObject Members
		/// <summary>
		/// Called once the handle has been created.
		/// </summary>
		protected virtual void Create()
		{
		}

		/// <summary>
		/// Frees the handle.
		/// </summary>
		protected virtual void Destroy()
		{
		}
		#endregion

		/// <summary>
		/// Frees the handle by calling Destroy.
		/// </summary>
		public void Dispose()
		{
			Destroy();
		}
	}
}
