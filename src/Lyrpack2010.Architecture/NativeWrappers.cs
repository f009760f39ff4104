/*
 * Wrappers over native window and desktop composition calls that turn any exception into a false
 * result. One shows or hides a top-level window found by its caption. The others check whether
 * composition is on and extend the glass frame into a WPF window's client area.
 */
using System;

using System.Security.Principal;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace Lyrpack2010.Architecture
{
	public static class NativeWrappers
	{
		private const int SW_HIDE = 0;
		private const int SW_SHOW = 5;

		public static bool ChangeWindowVisibility(String caption, bool visible)
		{
			try
			{
				IntPtr hWindow = NativeMethods.FindWindow(null, caption);
				if (hWindow != IntPtr.Zero)
				{
					// False when no window has this exact caption or when ShowWindow reports
					// false. If several windows share the caption, only the one FindWindow returns
					// is affected.
					if (NativeMethods.ShowWindow(hWindow, visible ? SW_SHOW : SW_HIDE) == true)
					{
						return true;
					}
				}
			}
			catch
			{
			}
			
			return false;
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
		public static bool IsAeroEnabled()
		{
			try
			{
				return NativeMethods.DwmIsCompositionEnabled();
			}
			catch
			{
			}

			return false;
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
		public static bool ExtendAeroFrame(Window window, int left, int top, int right, int bottom)
		{
			// Thickness takes left, top, right, bottom, the same order as the parameters.
			return ExtendAeroFrame(window, new Thickness(left, top, right, bottom));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
		public static bool ExtendAeroFrame(Window window, Thickness margin)
		{
			try
			{
				if (NativeMethods.DwmIsCompositionEnabled())
				{
					IntPtr hWindow = IntPtr.Zero;
					// Handle stays zero until the native window has been created, so an earlier
					// call returns false and changes nothing.
					if ((hWindow = new WindowInteropHelper(window).Handle) != IntPtr.Zero)
					{
						NativeMethods.MARGINS margins = new NativeMethods.MARGINS(margin);

						HwndSource source = HwndSource.FromHwnd(hWindow);

						// Both the WPF background and the composition target's background must be
						// transparent, or the extended glass area is painted over.
						window.Background = Brushes.Transparent;
						source.CompositionTarget.BackgroundColor = Colors.Transparent;

						NativeMethods.DwmExtendFrameIntoClientArea(hWindow, ref margins);
						return true;
					}
				}
			}
			catch
			{
			}

			return false;

		}
	}
}
