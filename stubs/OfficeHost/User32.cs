// The calls that the Office host stand-in makes on the user32 stand-in (stubs/user32).
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace OfficeHost
{
	public delegate int WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);

	public static class User32
	{
		public const int GWL_WNDPROC = -4;
		public const int WM_ACTIVATE = 0x0006, WM_SETTEXT = 0x000C, WM_CLOSE = 0x0010;
		public const int WM_KEYDOWN = 0x0100, WM_SYSKEYDOWN = 0x0104, WM_NCACTIVATE = 0x0086;
		public const uint WS_CHILD = 0x40000000, WS_POPUP = 0x80000000;
		public const int SW_HIDE = 0, SW_SHOW = 5;

		[DllImport("user32.dll")] public static extern IntPtr CreateWindowEx(int exStyle, string className, string text, uint style, int x, int y, int cx, int cy, IntPtr parent, IntPtr menu, IntPtr instance, IntPtr param);
		[DllImport("user32.dll")] public static extern bool DestroyWindow(IntPtr hwnd);
		[DllImport("user32.dll")] public static extern bool SetWindowPos(IntPtr hwnd, IntPtr after, int x, int y, int cx, int cy, uint flags);
		[DllImport("user32.dll")] public static extern bool ShowWindow(IntPtr hwnd, int cmd);
		[DllImport("user32.dll")] public static extern int SetWindowLongW(IntPtr hwnd, int index, WindowProc proc);
		[DllImport("user32.dll")] public static extern IntPtr DefWindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);
		[DllImport("user32.dll")] public static extern int SendMessage(IntPtr hwnd, int msg, IntPtr wParam, string lParam);
		[DllImport("user32.dll")] public static extern int SendMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);
		[DllImport("user32.dll")] public static extern IntPtr SetActiveWindow(IntPtr hwnd);
		[DllImport("user32.dll")] public static extern IntPtr SetFocus(IntPtr hwnd);
		[DllImport("user32.dll")] public static extern IntPtr GetFocus();
		[DllImport("user32.dll")] public static extern IntPtr GetParent(IntPtr hwnd);
		[DllImport("user32.dll")] public static extern bool IsWindow(IntPtr hwnd);
		[DllImport("user32.dll")] public static extern bool IsWindowVisible(IntPtr hwnd);
		[DllImport("user32.dll")] public static extern int GetWindowLongW(IntPtr hwnd, int index);
		[DllImport("user32.dll")] public static extern int GetClassName(IntPtr hwnd, StringBuilder text, int size);
		[DllImport("user32.dll")] public static extern int GetWindowText(IntPtr hwnd, StringBuilder text, int size);
		[DllImport("user32.dll")] public static extern bool ClientToScreen(IntPtr hwnd, ref System.Drawing.Point point);
		[DllImport("user32.dll")] public static extern bool EnumChildWindows(IntPtr parent, EnumProc callback, int lParam);

		public delegate bool EnumProc(IntPtr hwnd, int lParam);

		public static string ClassOf(IntPtr hwnd)
		{
			StringBuilder text = new StringBuilder(260);
			GetClassName(hwnd, text, text.Capacity);
			return text.ToString();
		}

		public static string TextOf(IntPtr hwnd)
		{
			StringBuilder text = new StringBuilder(260);
			GetWindowText(hwnd, text, text.Capacity);
			return text.ToString();
		}
	}
}
