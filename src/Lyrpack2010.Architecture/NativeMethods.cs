using System;

using System.Runtime.InteropServices;
using System.Windows;

namespace Lyrpack2010.Architecture
{
	internal static class NativeMethods
	{
		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		internal static extern IntPtr FindWindow(String lpClassName, String lpWindowName);

		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		internal static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

		[DllImport("dwmapi.dll", PreserveSig = false)]
		[return: MarshalAs(UnmanagedType.Bool)]
		internal static extern bool DwmIsCompositionEnabled();

		[DllImport("dwmapi.dll", PreserveSig = false)]
		internal static extern void DwmExtendFrameIntoClientArea(IntPtr hWnd, ref MARGINS pMarInset);

		[StructLayout(LayoutKind.Sequential)]
		internal struct MARGINS
		{
			public int cxLeftWidth;
			public int cxRightWidth;
			public int cyTopHeight;
			public int cyBottomHeight;

			public MARGINS(Thickness margin)
			{
				cxLeftWidth = (int)margin.Left;
				cxRightWidth = (int)margin.Right;
				cyTopHeight = (int)margin.Top;
				cyBottomHeight = (int)margin.Bottom;
			}
		}
	}
}
