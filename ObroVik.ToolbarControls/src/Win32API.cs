/*
 * Declares the user32 functions, message numbers, flags and structures used to subclass windows,
 * show and move them, and map points between client and screen coordinates. No import sets a
 * CharSet, so functions with A and W forms bind by default to the A form, and the W pair is named
 * explicitly.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace ObroVik.ToolbarControls
{
	/// <summary>
	/// The user32 declarations, constants and structures that the control adapters use.
	/// </summary>
	internal class Win32API
	{
		/// <summary>
		/// Index for Get/SetWindowLong that reads or replaces the window procedure; replacing
		/// returns the previous procedure, which CallWindowProc needs to pass messages on.
		/// </summary>
		internal const int GWL_WNDPROC = -4;
		internal const int SW_HIDE = 0;
		internal const int SW_SHOWNOACTIVATE = 4;
		internal const int SWP_SHOWWINDOW = 0x0040;
		internal const int SWP_HIDEWINDOW = 0x0080;
		internal const int WA_ACTIVE = 1;
		internal const int WA_CLICKACTIVE = 2;
		/// <summary>
		/// Extended style that lets dialog keyboard navigation move into a window's children.
		/// </summary>
		internal const int WS_EX_CONTROLPARENT = 0x00010000;

		internal const int WM_DESTROY = 0x0002;
		internal const int WM_SIZE = 0x0005;
		internal const int WM_ACTIVATE = 0x0006;
		internal const int WM_MOUSEACTIVATE = 0x0021;
		internal const int WM_NCACTIVATE = 0x0086;
		internal const int WM_LBUTTONDOWN = 0x0201;
		internal const int WM_PARENTNOTIFY = 0x0210;

		/// <summary>
		/// The same message numbers as the constants above, plus WM_CLOSE and WM_WINDOWPOSCHANGED,
		/// so that an int message can be cast to a named value and matched in a switch.
		/// </summary>
		internal enum WindowsMessages
		{
			WM_DESTROY = 0x0002,
			WM_SIZE = 0x0005,
			WM_ACTIVATE = 0x0006,
			WM_CLOSE = 0x0010,
			WM_MOUSEACTIVATE = 0x0021,
			WM_WINDOWPOSCHANGED = 0x0047,
			WM_NCACTIVATE = 0x0086,
			WM_LBUTTONDOWN = 0x0201,
			WM_PARENTNOTIFY = 0x0210
		}

		/// <summary>
		/// SM_CYDLGFRAME is the height of a dialog frame border and SM_CYSMSIZE the height of the
		/// small caption buttons, both in pixels.
		/// </summary>
		internal enum SystemMetric
		{
			SM_CYDLGFRAME = 8,
			SM_CYSMSIZE = 53
		}

		/// <summary>
		/// Sequential layout matches the Win32 POINT, so it goes by value to ChildWindowFromPointEx
		/// and by ref to ClientToScreen and ScreenToClient, which rewrite X and Y in place.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct POINT
		{
			public int X;
			public int Y;

			public POINT(int x, int y)
			{
				this.X = x;
				this.Y = y;
			}

			public static explicit operator System.Drawing.Point(POINT point)
			{
				return new System.Drawing.Point(point.X, point.Y);
			}
		}

		/// <summary>
		/// Mirrors the Win32 WINDOWPOS that the lParam of WM_WINDOWPOSCHANGED points to; flags
		/// holds SWP_ bits such as SWP_SHOWWINDOW and SWP_HIDEWINDOW.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct WINDOWPOS
		{
			public IntPtr hwnd;
			public IntPtr hwndInsertAfter;
			public int x;
			public int y;
			public int cx;
			public int cy;
			public int flags;
		}

		/// <summary>
		/// A delegate passed to SetWindowLong must stay referenced while it is installed, since the
		/// pointer handed to Windows stops working once the delegate is collected.
		/// </summary>
		internal delegate int WindowsProc(IntPtr hwnd, int uMsg, IntPtr wParam, IntPtr lParam);
		internal delegate bool EnumChildWindowsDelegate(IntPtr hwnd, int lParam);

		[DllImport("user32.dll")] internal static extern bool BringWindowToTop(IntPtr hWnd);
		[DllImport("user32.dll")] internal static extern int CallWindowProc(IntPtr lpPrevWndFunc, IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);
		[DllImport("user32.dll")] internal static extern IntPtr ChildWindowFromPointEx(IntPtr hWndParent, POINT pt, int uFlags);
		[DllImport("user32.dll")] internal static extern bool ClientToScreen(IntPtr hWnd, ref POINT lpPoint);
		[DllImport("user32.dll")] internal static extern IntPtr DefWindowProc(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);
		[DllImport("user32.dll")] internal static extern bool EnumChildWindows(IntPtr hWndParent, EnumChildWindowsDelegate lpEnumFunc, int lParam);
		[DllImport("user32.dll")] internal static extern IntPtr GetActiveWindow();
		[DllImport("user32.dll")] internal static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);
		[DllImport("user32.dll")] internal static extern IntPtr GetFocus();
		[DllImport("user32.dll")] internal static extern IntPtr GetForegroundWindow();
		[DllImport("user32.dll")] internal static extern IntPtr GetParent(IntPtr hWnd);
		[DllImport("user32.dll")] internal static extern int GetSystemMetrics(SystemMetric smIndex);
		[DllImport("user32.dll")] internal static extern int GetWindowLong(IntPtr hWnd, int nIndex);
		/// <summary>
		/// Setting a procedure through the A or W form decides whether Windows hands it ANSI or
		/// Unicode text messages; IsWindowUnicode tells which the window itself uses.
		/// </summary>
		[DllImport("user32.dll")] internal static extern int GetWindowLongW(IntPtr hWnd, int nIndex);
		[DllImport("user32.dll")] internal static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);
		[DllImport("user32.dll")] internal static extern bool IsChild(IntPtr hWndParent, IntPtr hWnd);
		[DllImport("user32.dll")] internal static extern bool IsWindow(IntPtr hWnd);
		[DllImport("user32.dll")] internal static extern bool IsWindowUnicode(IntPtr hWnd);
		[DllImport("user32.dll")] internal static extern bool IsWindowVisible(IntPtr hWnd);
		/// <summary>
		/// IntPtr.Zero unlocks the locked window; only one window can be locked at a time.
		/// </summary>
		[DllImport("user32.dll")] internal static extern bool LockWindowUpdate(IntPtr hWndLock);
		[DllImport("user32.dll")] internal static extern bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
		[DllImport("user32.dll")] internal static extern bool ScreenToClient(IntPtr hWnd, ref POINT lpPoint);
		[DllImport("user32.dll")] internal static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
		[DllImport("user32.dll")] internal static extern IntPtr SetActiveWindow(IntPtr hWnd);
		[DllImport("user32.dll")] internal static extern IntPtr SetFocus(IntPtr hWnd);
		[DllImport("user32.dll")] internal static extern bool SetForegroundWindow(IntPtr hWnd);
		[DllImport("user32.dll")] internal static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);
		[DllImport("user32.dll")] internal static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
		[DllImport("user32.dll")] internal static extern int SetWindowLong(IntPtr hWnd, int nIndex, WindowsProc dwNewLong);
		[DllImport("user32.dll")] internal static extern int SetWindowLongW(IntPtr hWnd, int nIndex, int dwNewLong);
		[DllImport("user32.dll")] internal static extern int SetWindowLongW(IntPtr hWnd, int nIndex, WindowsProc dwNewLong);
		[DllImport("user32.dll")] internal static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
	}
}
