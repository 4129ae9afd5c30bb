// The Office host stand-in as a program: `OfficeHost.exe Excel|PowerPoint|Word`. It loads the
// add-in, shows the host window with its bars and the hosted containers on them, takes typed
// commands on its standard input and prints the containers' state after each.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace OfficeHost
{
	public static class Program
	{
		[STAThread]
		public static int Main(string[] args)
		{
			string kind = args.Length > 0 ? args[0] : "";
			if (kind != "Excel" && kind != "PowerPoint" && kind != "Word")
			{
				Console.Error.WriteLine("usage: OfficeHost.exe Excel|PowerPoint|Word");
				return 2;
			}
			OfficeApplication application = new OfficeApplication(kind, Console.Out);
			// An error in the add-in's handlers is printed, and the host goes on.
			Application.ThreadException += (sender, e) => application.Say("add-in error: " + e.Exception.Message);
			application.Load(Activator.CreateInstance(Type.GetType("ThumbnailWebAddin.AddinModule, ThumbnailWebAddin", true)));
			using (HostForm form = new HostForm(application))
				Application.Run(form);
			return 0;
		}
	}

	/// <summary>
	/// What a person sees: the host window, its bars, and each hosted container on its bar.
	/// </summary>
	internal class HostForm : Form
	{
		private readonly OfficeApplication application;
		private readonly System.Windows.Forms.Timer sync = new System.Windows.Forms.Timer();
		private readonly AutoResetEvent reported = new AutoResetEvent(false);
		private readonly Dictionary<CommandBar, Panel> panels = new Dictionary<CommandBar, Panel>();
		private static readonly MethodInfo reparent = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI")
			.GetMethod("SetParent", BindingFlags.Static | BindingFlags.NonPublic, null, new Type[] { typeof(IntPtr), typeof(IntPtr) }, null);

		internal HostForm(OfficeApplication application)
		{
			this.application = application;
			this.Text = application.Name;
			this.StartPosition = FormStartPosition.Manual;
			this.Location = Point.Empty;
			this.ClientSize = new Size(1024, 700);
			this.BackColor = Color.White;
			this.sync.Interval = 100;
			this.sync.Tick += (sender, e) => Sync();
			this.sync.Start();
			new Thread(ReadCommands) { IsBackground = true }.Start();
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// The add-in goes before the bars that show its containers.
			this.sync.Stop();
			this.application.Unload();
			base.OnFormClosing(e);
		}

		private void ReadCommands()
		{
			Thread.Sleep(1000);
			BeginInvoke((MethodInvoker)Report);
			reported.WaitOne();
			string line;
			// Once the host window has closed, what is left on the input stays unread.
			while (!IsDisposed && (line = Console.ReadLine()) != null && line.Trim() != "quit")
			{
				string command = line;
				BeginInvoke((MethodInvoker)delegate
				{
					if (command.Trim().Length == 0 || !this.application.Run(command))
					{
						reported.Set();
						return;
					}
					// Lets the hooks' timers run before the state is printed.
					System.Windows.Forms.Timer later = new System.Windows.Forms.Timer { Interval = 700 };
					later.Tick += (sender, e) => { later.Dispose(); Report(); };
					later.Start();
				});
				reported.WaitOne();
			}
			if (!IsDisposed)
				BeginInvoke((MethodInvoker)Close);
		}

		private void Report()
		{
			this.application.Report();
			if (!User32.IsWindow(this.application.MainWindow) || !User32.IsWindowVisible(this.application.MainWindow))
				Close();
			reported.Set();
		}

		/// <summary>
		/// Puts each container that the user32 stand-in has on a bar onto that bar on screen.
		/// </summary>
		private void Sync()
		{
			foreach (CommandBar bar in this.application.Bars)
			{
				Panel panel;
				if (!this.panels.TryGetValue(bar, out panel))
				{
					panel = new Panel { BackColor = SystemColors.Control, BorderStyle = BorderStyle.FixedSingle };
					this.panels[bar] = panel;
					Controls.Add(panel);
				}
				panel.Bounds = bar.Bounds;
				panel.Visible = User32.IsWindowVisible(bar.Hwnd);
			}
			foreach (Form container in this.application.containers)
			{
				if (container.IsDisposed)
					continue;
				CommandBar bar = this.application.bars.Find(b => b.Hwnd == User32.GetParent(container.Handle));
				bool show = bar != null && User32.IsWindowVisible(container.Handle);
				// The container keeps the placeholder's size: Mono's fonts would scale it on show.
				container.AutoScale = false;
				if (show && container.Tag != this.panels[bar])
				{
					container.Tag = this.panels[bar];
					reparent.Invoke(null, new object[] { container.Handle, this.panels[bar].Handle });
				}
				if (container.Visible != show)
					container.Visible = show;
			}
		}
	}
}
