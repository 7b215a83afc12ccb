/*
 * Lets a WinForms dialog take a WPF window as its owner by wrapping the native handle of the
 * window that hosts a visual.
 */
using System.Windows;
using System.Windows.Interop;
using System.Windows.Forms;

namespace SoilModInstaller
{
    public static class DirectoryDialog
    {
		public static System.Windows.Forms.IWin32Window GetIWin32Window(this System.Windows.Media.Visual visual)
		{
			// The visual must already be shown in a window so that a handle-backed source exists.
			var source = PresentationSource.FromVisual(visual) as HwndSource;
			return new OldWindow(source.Handle);
		}


			private class OldWindow : System.Windows.Forms.IWin32Window
		{
			private readonly System.IntPtr _handle;
			public OldWindow(System.IntPtr handle)
			{
				_handle = handle;
			}

			#region IWin32Window Members
			System.IntPtr System.Windows.Forms.IWin32Window.Handle
			{
				get { return _handle; }
			}
			#endregion
		}
    }
}
