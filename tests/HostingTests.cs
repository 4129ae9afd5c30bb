using System;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ObroVik.MSO;
using OfficeHost;
using Xunit;

namespace ThumbnailWeb.Tests
{
	public class HostingTests
	{
		// The bar's advanced control is hosted by the adapter of each host.
		[Theory]
		[InlineData("Excel")]
		[InlineData("PowerPoint")]
		[InlineData("Word")]
		public void HostsTheToolbarOnTheBar(string kind)
		{
			using (Hosted hosted = new Hosted(kind))
			{
				Assert.Equal("MsoCommandBarShadow3", hosted.Container.GetType().Name);
				// The container holds a different instance from the control set on the module's
				// advanced control, so the test looks at the clone and not at the module's own
				// control.
				Assert.NotSame(((OBDELIXCommandBarAdvancedControl)((OBDELIXCommandBar)hosted.Module.CommandBars[0]).Controls[0]).Control, hosted.Clone);
				Assert.Equal(hosted.Bar.Hwnd, User32.GetParent(hosted.Container.Handle));
				Assert.Equal("MsoCommandBar", User32.ClassOf(hosted.Bar.Hwnd));
				Assert.Equal("ThumbnailWeb", User32.TextOf(hosted.Bar.Hwnd));
				// The container takes the placeholder item's position and size on the bar.
				Assert.Equal(new Point(hosted.Placeholder.X, hosted.Placeholder.Y), hosted.Container.Location);
				Assert.Equal(new Size(hosted.Placeholder.Width, hosted.Placeholder.Height), hosted.Container.Size);
				Assert.True(User32.IsWindowVisible(hosted.Container.Handle));
			}
		}

		// Unloading disposes the containers and gives each hooked window its procedure back.
		[Fact]
		public void UnloadReleasesContainersAndHooks()
		{
			using (Hosted hosted = new Hosted("Excel"))
			{
				// Before unloading, the host window's procedure is no longer MainProc, which shows
				// that the hook is in place.
				Assert.NotEqual(hosted.App.MainProc, User32.GetWindowLongW(hosted.App.MainWindow, User32.GWL_WNDPROC));
				hosted.App.Unload();
				Assert.True(hosted.Container.IsDisposed);
				Assert.Equal(hosted.App.MainProc, User32.GetWindowLongW(hosted.App.MainWindow, User32.GWL_WNDPROC));
				Assert.Contains("bar ThumbnailWeb removed, procedure own", hosted.App.Received);
			}
		}

		/// <summary>
		/// The procedure is an int here because SetWindowLongW gives the previous procedure as an
		/// int.
		/// </summary>
		[DllImport("user32.dll")] static extern int CallWindowProc(int proc, IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);

		[Fact]
		public void UnloadUnderAnotherSubclassKeepsTheHostsProcedureReached()
		{
			using (Hosted hosted = new Hosted("Excel"))
			{
				// Another add-in subclasses the host window above the library's hook.
				int below = 0;
				// The lambda captures the variable itself, so it sees the value of below that is
				// assigned on the next line, which is the procedure that was on top before.
				WindowProc other = (hwnd, msg, wParam, lParam) => CallWindowProc(below, hwnd, msg, wParam, lParam);
				below = User32.SetWindowLongW(hosted.App.MainWindow, User32.GWL_WNDPROC, other);
				hosted.App.Unload();
				// Collecting now ensures that only delegates which are still referenced are left
				// before a message travels the chain.
				GC.Collect();
				GC.WaitForPendingFinalizers();
				// The key reaches the host only if the chain from other down to the host's own
				// procedure is whole after the unload.
				User32.SendMessage(hosted.App.MainWindow, User32.WM_KEYDOWN, (IntPtr)Keys.A, IntPtr.Zero);
				Assert.Contains("host got WM_KEYDOWN A", hosted.App.Received);
				// Keeps other alive until the message has been sent, so the collection above
				// cannot take it.
				GC.KeepAlive(other);
			}
		}
	}
}
