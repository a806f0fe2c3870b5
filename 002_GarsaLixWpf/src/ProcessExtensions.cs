using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace GarsaLix.Wpf
{
	internal static class ProcessExtensions
	{
		private const int SW_RESTORE = 9;

		/// <summary>
		/// Brings the process's main window to the front, restoring it first when it is minimized.
		/// A process without a main window is left alone.
		/// </summary>
		public static void Activate(this Process process)
		{
			IntPtr hWnd = process.MainWindowHandle;
			if (hWnd == IntPtr.Zero)
				return;

			if (IsIconic(hWnd))
				ShowWindow(hWnd, SW_RESTORE);
			SetForegroundWindow(hWnd);
		}

		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool IsIconic(IntPtr hWnd);
	}
}
