using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using ObroVik.MSO;
using ObroVik.ToolbarControls;
using OfficeHost;
using Xunit;

namespace ThumbnailWeb.Tests
{
	public class WindowTests
	{
		static bool Shown(Form container, IntPtr parent)
		{
			// Both must hold: a visible container on the wrong window does not count.
			return User32.IsWindowVisible(container.Handle) && User32.GetParent(container.Handle) == parent;
		}

		// The containers hide and show with the bar, and follow the placeholder on resize.
		[Fact]
		public void ContainersFollowTheBar()
		{
			using (Hosted hosted = new Hosted("Excel"))
			{
				hosted.App.Run("hide");
				Assert.False(Shown(hosted.Container, hosted.Bar.Hwnd));
				hosted.App.Run("show");
				Assert.True(Shown(hosted.Container, hosted.Bar.Hwnd));
				// Resizing the host to 800 by 70 moves the placeholder, and the container follows
				// it to the placeholder's new position.
				int top = hosted.Placeholder.Y;
				hosted.App.Run("resize 800 70");
				Assert.NotEqual(top, hosted.Placeholder.Y);
				Assert.Equal(new Point(hosted.Placeholder.X, hosted.Placeholder.Y), hosted.Container.Location);
			}
		}

		[Fact]
		public void BarHiddenWhileNotConnectedKeepsContainers()
		{
			using (Hosted hosted = new Hosted("Excel"))
			{
				OBDELIXCommandBar bar = (OBDELIXCommandBar)hosted.Module.CommandBars[0];
				// Clearing commandBarObj makes the bar count as not connected while its window is
				// hidden; the value is put back before the check.
				FieldInfo connected = typeof(OBDELIXCommandBar).GetField("commandBarObj", BindingFlags.Instance | BindingFlags.NonPublic);
				object commandBarObj = connected.GetValue(bar);
				connected.SetValue(bar, null);
				User32.ShowWindow(hosted.Bar.Hwnd, User32.SW_HIDE);
				connected.SetValue(bar, commandBarObj);
				// The container stays on the bar's window when the bar is hidden while not
				// connected.
				Assert.Equal(hosted.Bar.Hwnd, User32.GetParent(hosted.Container.Handle));
			}
		}

		[Theory]
		[InlineData("recreate")]
		[InlineData("recreate late")]
		public void ContainersMoveToTheBarsNewWindow(string command)
		{
			using (Hosted hosted = new Hosted("Excel"))
			{
				IntPtr old = hosted.Bar.Hwnd;
				// The bar gets a new window, either at once or only later for the late form.
				hosted.App.Run(command);
				Assert.NotEqual(old, hosted.Bar.Hwnd);
				// The late window is found by the hook's retry 50 ms on.
				Assert.True(Hosted.Pump(() => Shown(hosted.Container, hosted.Bar.Hwnd)));
			}
		}

		[Fact]
		public void BarWithAnotherCaptionAndNoNewWindowLeavesContainersHidden()
		{
			using (Hosted hosted = new Hosted("Excel"))
			{
				// With another caption, the new window after showing is not taken for the bar's
				// window.
				hosted.App.Run("caption Other");
				hosted.App.Run("hide");
				hosted.App.Run("show");
				// Pumps for a fixed 200 ms, so the hook's timers have time to run before the
				// check.
				Hosted.Pump(() => false, 200);
				Assert.False(User32.IsWindowVisible(hosted.Container.Handle));
			}
		}

		[Fact]
		public void DestroyedBarDisposesItsContainers()
		{
			using (Hosted hosted = new Hosted("Excel"))
			{
				hosted.App.Run("destroy");
				// Destroying the bar's window disposes the container.
				Assert.True(hosted.Container.IsDisposed);
			}
		}

		// The customize dialog disables the host's containers until it closes.
		[Fact]
		public void CustomizeDialogDisablesContainersUntilClosed()
		{
			using (Hosted hosted = new Hosted("Excel"))
			{
				hosted.App.Run("customize");
				// Customize mode disables the container, and ending it enables the container
				// again.
				Assert.False(hosted.Container.Enabled);
				hosted.App.Run("endcustomize");
				Assert.True(hosted.Container.Enabled);
			}
		}

		[Theory]
		[InlineData("PowerPoint", false)]
		[InlineData("Excel", true)]
		public void DeactivationInFavourOfAContainerReachesTheHostButInPowerPoint(string kind, bool reaches)
		{
			using (Hosted hosted = new Hosted(kind))
			{
				hosted.App.Run("activate");
				// The host gets WM_ACTIVATE 0 from activation in Excel but not in PowerPoint.
				Assert.Equal(reaches, hosted.App.Received.Contains("host got WM_ACTIVATE 0"));
			}
		}

		[Fact]
		public void ClosedWordWindowReleasesItsItemsAndHook()
		{
			using (Hosted hosted = new Hosted("Word"))
			{
				// Closing the Word window disposes its items and gives the host window back its
				// own procedure.
				hosted.App.Run("close");
				Assert.True(hosted.Container.IsDisposed);
				Assert.Equal(hosted.App.MainProc, User32.GetWindowLongW(hosted.App.MainWindow, User32.GWL_WNDPROC));
			}
		}

		[Fact]
		public void HookLeavingTheMiddleOfTheChainKeepsItWhole()
		{
			// A second adapter for the same host hooks the host window on top of the first.
			using (Hosted hosted = new Hosted("Excel", module => new OBDELIXExcelControlAdapter((IContainer)typeof(OBDELIXAddinModule).GetField("components", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(module))))
			{
				// The second adapter, made in the prepare step, hooks the host window above the
				// first; after unloading, the host's own procedure is back on top.
				hosted.App.Unload();
				Assert.Equal(hosted.App.MainProc, User32.GetWindowLongW(hosted.App.MainWindow, User32.GWL_WNDPROC));
			}
		}
	}
}
