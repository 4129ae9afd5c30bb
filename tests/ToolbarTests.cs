/*
 * Drives the toolbar in a hosted clone through reflection on its private fields: Get fills in the
 * URL and source width boxes and clicks the Get button. The tests check the busy state and the
 * hidden browser that Get makes, the page's completion, the message in Word, bad input, the option
 * items that switch the size boxes, and the About box's version read from the registry.
 * Hosted.Dialog collects a modal dialog's texts and closes the dialog, so each test can go on past
 * it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;
using ObroVik.ToolbarControls;
using Xunit;

namespace ThumbnailWeb.Tests
{
	public class ToolbarTests
	{
		/// <summary>
		/// Reads a public or private instance field by name from the object's runtime type; an
		/// unknown name gives a null FieldInfo, and the call then throws.
		/// </summary>
		static T Field<T>(object target, string name)
		{
			return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
		}

		static void Get(Hosted hosted, string url, string srcWidth = "800")
		{
			Field<ToolStripTextBox>(hosted.Clone, "m_toolURL").Text = url;
			Field<ToolStripTextBox>(hosted.Clone, "m_toolSrcWidth").Text = srcWidth;
			// PerformClick runs the button's click handler at once, so its effects can be checked
			// on return.
			Field<ToolStripButton>(hosted.Clone, "m_toolGet").PerformClick();
		}

		// Get shows the busy text and loads the URL in a hidden browser, told apart by host.
		[Theory]
		[InlineData("Excel", 2)]
		[InlineData("PowerPoint", 1)]
		public void GetLoadsThePageInAHiddenBrowser(string kind, int application)
		{
			using (Hosted hosted = new Hosted(kind))
			{
				Get(hosted, "/tmp/page.html");
				ToolStripTextBox url = Field<ToolStripTextBox>(hosted.Clone, "m_toolURL");
				Assert.Equal("取得中", url.Text);
				// The busy text is shown in grey, 192 in each channel.
				Assert.Equal(Color.FromArgb(255, 192, 192, 192), url.ForeColor);
				Assert.Equal(application, Field<int>(hosted.Clone, "m_nApplication"));
				WebBrowser browser = Field<WebBrowser>(hosted.Clone, "m_webBrowser");
				Assert.IsType<nativeInterface.WebBrowserExt>(browser);
				// The browser sits on a hidden 640 by 480 parent and not on the toolbar.
				Assert.False(browser.Parent.Visible);
				Assert.Equal(new Size(640, 480), browser.Parent.Size);
				// Get again while the page loads: the busy text is no URL.
				Field<ToolStripButton>(hosted.Clone, "m_toolGet").PerformClick();
				// The second click makes no new browser.
				Assert.Same(browser, Field<WebBrowser>(hosted.Clone, "m_webBrowser"));
				// The test disposes the hidden browser's parent itself.
				browser.Parent.Dispose();
			}
		}

		[Fact]
		public void LoadedPageWithoutADocumentGivesTheUrlBackWithAMessage()
		{
			using (Hosted hosted = new Hosted("Excel"))
			{
				Get(hosted, "/tmp/page.html");
				WebBrowser browser = Field<WebBrowser>(hosted.Clone, "m_webBrowser");
				// Mono's browser has no engine: it is given the address that it shows once the page is in.
				typeof(WebBrowser).GetField("url", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(browser, "file:///tmp/page.html");
				MethodInfo completed = typeof(WebBrowser).GetMethod("OnDocumentCompleted", BindingFlags.Instance | BindingFlags.NonPublic);
				// Raises DocumentCompleted for the given address inside Hosted.Dialog; the list is
				// empty when no modal dialog shows.
				Func<string, List<string>> complete = address => Hosted.Dialog(() => completed.Invoke(browser, new object[] { new WebBrowserDocumentCompletedEventArgs(new Uri(address)) }));
				ToolStripTextBox url = Field<ToolStripTextBox>(hosted.Clone, "m_toolURL");
				// A frame of the page completes first.
				Assert.Empty(complete("file:///tmp/frame.html"));
				Assert.Equal("取得中", url.Text);
				// The page's own address shows the message, puts the typed URL back and turns the
				// text black.
				Assert.Contains("ホームページ側の問題で正しく表示されてない可能性があります。", complete("file:///tmp/page.html"));
				Assert.Equal("/tmp/page.html", url.Text);
				Assert.Equal(Color.FromArgb(255, 0, 0, 0), url.ForeColor);
			}
		}

		// Word is not supported yet.
		[Fact]
		public void GetInWordShowsAMessageAndNoBrowser()
		{
			using (Hosted hosted = new Hosted("Word"))
			{
				// In Word, Get shows a message dialog instead of making a browser.
				var texts = Hosted.Dialog(() => Get(hosted, "/tmp/page.html"));
				Assert.Contains("現在はWordは未対応です", texts);
				Assert.Null(Field<WebBrowser>(hosted.Clone, "m_webBrowser"));
			}
		}

		// Bad input does nothing.
		[Theory]
		[InlineData("/tmp/page.html", "abc", "/tmp/page.html")]
		[InlineData("", "800", "")]
		public void BadInputDoesNothing(string url, string srcWidth, string shown)
		{
			using (Hosted hosted = new Hosted("Excel"))
			{
				Get(hosted, url, srcWidth);
				Assert.Equal(shown, Field<ToolStripTextBox>(hosted.Clone, "m_toolURL").Text);
				Assert.Null(Field<WebBrowser>(hosted.Clone, "m_webBrowser"));
			}
		}

		// Full screen and keep aspect check their items and enable or disable the size boxes.
		[Fact]
		public void OptionsCheckTheirItemsAndSwitchTheSizeBoxes()
		{
			using (Hosted hosted = new Hosted("Excel"))
			{
				ToolStripMenuItem fullScreen = Field<ToolStripMenuItem>(hosted.Clone, "m_menuFullScreen");
				ToolStripMenuItem aspect = Field<ToolStripMenuItem>(hosted.Clone, "m_menuAspect");
				Func<string, bool> enabled = name => Field<ToolStripTextBox>(hosted.Clone, name).Enabled;

				// Trace: full screen on turns off all three size boxes; with aspect on and full
				// screen off, both source boxes come back but destination height stays off; aspect
				// off then turns destination height back on.
				fullScreen.PerformClick();
				Assert.True(fullScreen.Checked);
				Assert.False(enabled("m_toolSrcWidth") || enabled("m_toolSrcHeight") || enabled("m_toolDstHeight"));
				aspect.PerformClick();
				Assert.True(aspect.Checked);
				fullScreen.PerformClick();
				Assert.False(fullScreen.Checked);
				Assert.True(enabled("m_toolSrcWidth") && enabled("m_toolSrcHeight"));
				Assert.False(enabled("m_toolDstHeight"));
				aspect.PerformClick();
				Assert.False(aspect.Checked);
				Assert.True(enabled("m_toolDstHeight"));
			}
		}

		// The adapter opens the About box with the version from the registry.
		[Fact]
		public void AboutShowsTheInstalledVersion()
		{
			using (Hosted hosted = new Hosted("Excel"))
			{
				// The module's Excel adapter, read from its private field.
				OBDELIXControlAdapter adapter = Field<OBDELIXControlAdapter>(hosted.Module, "m_adapterExcel");
				string title, key;
				// True lets Activator use the About box's non-public constructor.
				using (Form about = (Form)Activator.CreateInstance(typeof(OBDELIXControlAdapter).Assembly.GetType("ObroVik.ToolbarControls.About"), true))
				{
					// The key that About_Load reads, named from what the box itself says.
					string maker = Regex.Match(Field<Label>(about, "label2").Text, "© (.+) Ltd").Groups[1].Value;
					title = about.Text;
					key = string.Format(@"Software\{0}\InstalledProducts\{0} .NET\Plugins\{1}", maker, title);
				}
				// With no key present, the box still shows a Version entry.
				Assert.Contains("Version ", Hosted.Dialog(adapter.ShowAbout));
				using (RegistryKey installed = Registry.LocalMachine.CreateSubKey(key))
					installed.SetValue("Version", "2.1");
				var texts = Hosted.Dialog(adapter.ShowAbout);
				// The key is deleted before the asserts, so a failed assert does not leave it in
				// the registry.
				Registry.LocalMachine.DeleteSubKeyTree(key);
				Assert.Contains(title, texts);
				Assert.Contains("Version 2.1", texts);
			}
		}
	}
}
