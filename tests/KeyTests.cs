/*
 * Checks where keys pressed in a hosted container end up, through OfficeApplication.Press, which
 * tells whether the key was handled. Ctrl and Alt shortcuts go to the window that had focus, or to
 * the host when no focus was recorded. Escape gives focus back to the document, while Alt with the
 * control's own mnemonic and Tab past the last field stay among the add-in's controls. AddButton
 * adds a second advanced control before loading, so a second container exists.
 */
using System;
using System.Windows.Forms;
using ObroVik.MSO;
using OfficeHost;
using ThumbnailWebAddin;
using Xunit;

namespace ThumbnailWeb.Tests
{
	public class KeyTests
	{
		// Activation keeps the host's caption active; Ctrl shortcuts go to the window that had focus.
		[Fact]
		public void CtrlShortcutGoesToTheWindowThatHadFocus()
		{
			using (Hosted hosted = new Hosted("Excel"))
			{
				// Activation records the document as the window that had focus and keeps the
				// host's caption active.
				hosted.App.Run("activate");
				Assert.Contains("WM_NCACTIVATE 1", hosted.App.Received);
				Assert.True(OfficeApplication.Press(hosted.Container, "ctrl+s"));
				Assert.Contains("document got WM_KEYDOWN S", hosted.App.Received);
				Assert.Equal(hosted.App.Document, User32.GetFocus());
			}
		}

		[Theory]
		[InlineData("ctrl+c", false, null)]
		[InlineData("ctrl+s", true, "host got WM_KEYDOWN S")]
		[InlineData("alt+f4", true, "host got WM_SYSKEYDOWN F4")]
		[InlineData("alt+d1", true, "host got WM_SYSKEYDOWN D1")]
		public void KeysWithoutARecordedFocusGoToTheHost(string keys, bool handled, string received)
		{
			using (Hosted hosted = new Hosted("Excel"))
			{
				Assert.Equal(handled, OfficeApplication.Press(hosted.Container, keys));
				// Find gives the first entry with KEYDOWN, or null when there is none, which the
				// Ctrl+C row expects.
				Assert.Equal(received, hosted.App.Received.Find(text => text.Contains("KEYDOWN")));
			}
		}

		[Fact]
		public void EscapeGivesFocusBack()
		{
			using (Hosted hosted = new Hosted("Excel"))
			{
				hosted.App.Run("activate");
				// Focus is put in the container first, so Escape has to move it back.
				User32.SetFocus(hosted.Container.Handle);
				Assert.True(OfficeApplication.Press(hosted.Container, "escape"));
				Assert.Equal(hosted.App.Document, User32.GetFocus());
			}
		}

		static void AddButton(AddinModule module)
		{
			OBDELIXCommandBar bar = (OBDELIXCommandBar)module.CommandBars[0];
			// The ampersand makes G the button's mnemonic, which the Alt+G test presses.
			bar.Controls.Add(new OBDELIXCommandBarAdvancedControl { Control = new Button { Text = "&Go" }, ControlTag = "Go" });
		}

		[Fact]
		public void AltWithAMnemonicOfTheControlStaysInIt()
		{
			using (Hosted hosted = new Hosted("Excel", AddButton))
			{
				// The constructor waits only for the first container, so the button's container is
				// waited for here.
				Hosted.Pump(() => hosted.App.Containers.Count == 2);
				OfficeApplication.Press(hosted.App.Containers[1], "alt+g");
				Assert.DoesNotContain(hosted.App.Received, text => text.Contains("KEYDOWN"));
			}
		}

		[Fact]
		public void TabPastTheLastFieldMovesToTheNextHostedControl()
		{
			using (Hosted hosted = new Hosted("Excel", AddButton))
			{
				Hosted.Pump(() => hosted.App.Containers.Count == 2);
				Control button = hosted.App.Containers[1].Controls[0];
				// Both containers are shown and the clone is made active, so focus can leave it
				// for the button.
				hosted.App.Containers[1].Visible = true;
				hosted.Container.Visible = true;
				hosted.Container.ActiveControl = hosted.Clone;
				Assert.True(Hosted.Pump(() => !button.Focused));
				// Tab from the clone's last field is handled, and focus moves to the button in the
				// next container.
				Assert.True(OfficeApplication.Press(hosted.Container, "tab"));
				Assert.True(Hosted.Pump(() => button.Focused));
			}
		}
	}
}
