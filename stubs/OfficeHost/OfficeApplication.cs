// Stand-in for the Office host (Excel, PowerPoint or Word), which can't be had here. Its main
// window and bar windows live in the user32 stand-in; its application object has what the add-in
// framework and the toolbar library ask of it, and its bars and controls implement ICommandBar and
// ICommandBarControl. It loads the add-in module as Office does and plays the Office actions that
// move, hide, rename or destroy a bar, open the customize dialog and close the host window.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ObroVik.ToolbarControls;

namespace OfficeHost
{
	public class OfficeApplication
	{
		private readonly string kind;
		private readonly TextWriter output;
		private readonly WindowProc mainProc, barProc, documentProc;
		private object addin;
		internal readonly List<CommandBar> bars = new List<CommandBar>();
		internal readonly List<Form> containers = new List<Form>();

		public readonly IntPtr MainWindow, Document;
		public readonly int MainProc;
		internal int BarProc;
		public IntPtr Dialog = IntPtr.Zero;
		public readonly List<string> Received = new List<string>();

		public OfficeApplication(string kind, TextWriter output)
		{
			this.kind = kind;
			this.output = output;
			this.mainProc = MainWindowProc;
			this.barProc = (hwnd, msg, wParam, lParam) => (int)User32.DefWindowProc(hwnd, msg, wParam, lParam);
			string className = kind == "Excel" ? "XLMAIN" : kind == "PowerPoint" ? "PPTFrameClass" : "OpusApp";
			this.MainWindow = User32.CreateWindowEx(0, className, Name, 0, 0, 0, 1024, 700, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
			User32.SetWindowLongW(this.MainWindow, User32.GWL_WNDPROC, this.mainProc);
			this.MainProc = User32.GetWindowLongW(this.MainWindow, User32.GWL_WNDPROC);
			User32.ShowWindow(this.MainWindow, User32.SW_SHOW);
			// The document pane, which has the focus while nothing else asks for it.
			this.documentProc = (hwnd, msg, wParam, lParam) => Key("document", msg, wParam) ?? (int)User32.DefWindowProc(hwnd, msg, wParam, lParam);
			this.Document = User32.CreateWindowEx(0, kind == "Excel" ? "EXCEL7" : kind == "PowerPoint" ? "paneClassDC" : "_WwG", "Book1", User32.WS_CHILD, 0, 80, 1024, 600, this.MainWindow, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
			User32.SetWindowLongW(this.Document, User32.GWL_WNDPROC, this.documentProc);
			User32.ShowWindow(this.Document, User32.SW_SHOW);
			User32.SetActiveWindow(this.MainWindow);
			User32.SetFocus(this.Document);
		}

		private int? Key(string who, int msg, IntPtr wParam)
		{
			if (msg != User32.WM_KEYDOWN && msg != User32.WM_SYSKEYDOWN)
				return null;
			Say(string.Format("{0} got {1} {2}", who, msg == User32.WM_KEYDOWN ? "WM_KEYDOWN" : "WM_SYSKEYDOWN", (Keys)wParam.ToInt32()));
			return 0;
		}

		public string Name { get { return "Microsoft " + this.kind; } }
		public string Version { get { return "11.0"; } }
		public int Hwnd { get { return this.MainWindow.ToInt32(); } }
		public CommandBars CommandBars { get { return new CommandBars(this); } }
		public IList<CommandBar> Bars { get { return this.bars; } }
		public object Addin { get { return this.addin; } }

		/// <summary>
		/// Connects the add-in module, as Office does when it loads an add-in.
		/// </summary>
		public void Load(object addin)
		{
			this.addin = addin;
			addin.GetType().InvokeMember("OnConnection", BindingFlags.InvokeMethod, null, addin, new object[] { this });
		}

		public void Unload()
		{
			if (this.addin == null)
				return;
			this.addin.GetType().InvokeMember("OnDisconnection", BindingFlags.InvokeMethod, null, this.addin, null);
			((IDisposable)this.addin).Dispose();
			this.addin = null;
		}

		internal IntPtr CreateBarWindow(CommandBar bar)
		{
			bool floating = bar.Position == 4;
			IntPtr hwnd = User32.CreateWindowEx(0, "MsoCommandBar", bar.Name, floating ? User32.WS_POPUP : User32.WS_CHILD,
				floating ? 200 : 0, floating ? 200 : 40 * this.bars.IndexOf(bar), 8, 26, this.MainWindow, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
			User32.SetWindowLongW(hwnd, User32.GWL_WNDPROC, this.barProc);
			this.BarProc = User32.GetWindowLongW(hwnd, User32.GWL_WNDPROC);
			return hwnd;
		}

		private int MainWindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam)
		{
			int? key = Key("host", msg, wParam);
			if (key != null)
				return key.Value;
			switch (msg)
			{
				case User32.WM_ACTIVATE:
					Say("host got WM_ACTIVATE " + wParam);
					break;
				case User32.WM_NCACTIVATE:
					Received.Add("WM_NCACTIVATE " + wParam);
					return 1;
				case User32.WM_CLOSE:
					// Word hides its window on close; Excel and PowerPoint destroy theirs.
					if (this.kind == "Word")
					{
						User32.ShowWindow(hwnd, User32.SW_HIDE);
						return 0;
					}
					break;
			}
			return (int)User32.DefWindowProc(hwnd, msg, wParam, lParam);
		}

		internal void Say(string text)
		{
			Received.Add(text);
			this.output.WriteLine(text);
		}

		public CommandBar Bar(string name)
		{
			return this.bars.Find(bar => bar.Name == name);
		}

		/// <summary>
		/// Runs one typed command: an Office action on the first bar or the host window.
		/// </summary>
		public bool Run(string line)
		{
			string[] words = line.Trim().Split(new char[] { ' ' }, 2);
			CommandBar bar = this.bars.Count > 0 ? this.bars[0] : null;
			string argument = words.Length > 1 ? words[1] : "";
			switch (words[0])
			{
				case "hide": bar.Visible = false; break;
				case "show": bar.Visible = true; break;
				case "resize":
					string[] size = argument.Split(' ');
					bar.Resize(int.Parse(size[0]), int.Parse(size[1]));
					break;
				case "caption": User32.SendMessage(bar.Hwnd, User32.WM_SETTEXT, IntPtr.Zero, argument); break;
				case "recreate": bar.Recreate(argument == "late"); break;
				case "activate":
					// A click on the hosted control: Windows activates its container.
					Form container = Containers[0];
					User32.SetActiveWindow(container.Handle);
					Deliver(container, User32.WM_ACTIVATE, (IntPtr)1, this.MainWindow);
					break;
				case "key": Press(Containers[0], argument); break;
				case "destroy": User32.DestroyWindow(bar.Hwnd); break;
				case "customize":
					this.Dialog = User32.CreateWindowEx(0, this.kind == "Excel" ? "bosa_sdm_XL9" : "bosa_sdm_Mso96", "Customize", User32.WS_POPUP, 300, 200, 400, 300, this.MainWindow, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
					User32.SetWindowLongW(this.Dialog, User32.GWL_WNDPROC, this.barProc);
					User32.ShowWindow(this.Dialog, User32.SW_SHOW);
					User32.SetActiveWindow(this.Dialog);
					break;
				case "endcustomize":
					User32.SetActiveWindow(this.MainWindow);
					User32.SendMessage(this.Dialog, User32.WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
					break;
				case "close": User32.SendMessage(this.MainWindow, User32.WM_CLOSE, IntPtr.Zero, IntPtr.Zero); break;
				case "about": ((OBDELIXControlAdapter)Adapter()).ShowAbout(); break;
				case "print": break;
				default:
					Say("commands: hide, show, resize W H, caption TEXT, recreate [late], destroy, customize, endcustomize, activate, key KEYS, close, about, print, quit");
					return false;
			}
			return true;
		}

		/// <summary>
		/// Hands a message to a Mono window's own procedure, as Windows would.
		/// </summary>
		public static void Deliver(Control window, int msg, IntPtr wParam, IntPtr lParam)
		{
			Message message = Message.Create(window.Handle, msg, wParam, lParam);
			object[] args = { message };
			typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, args);
		}

		/// <summary>
		/// Presses keys ("ctrl+s", "alt+f4", "escape", "tab") in a container, as Windows' key
		/// pre-processing does: command keys first, then dialog keys. True when it was handled.
		/// </summary>
		public static bool Press(Form container, string keys)
		{
			Keys keyData = Keys.None;
			foreach (string key in keys.Split('+'))
				keyData |= key == "ctrl" ? Keys.Control : key == "alt" ? Keys.Alt : key == "shift" ? Keys.Shift : (Keys)Enum.Parse(typeof(Keys), key, true);
			Message message = Message.Create(container.Handle, (keyData & Keys.Alt) != 0 ? User32.WM_SYSKEYDOWN : User32.WM_KEYDOWN, (IntPtr)(int)(keyData & Keys.KeyCode), IntPtr.Zero);
			object[] args = { message, keyData };
			BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
			return (bool)container.GetType().GetMethod("ProcessCmdKey", flags).Invoke(container, args)
				|| (bool)container.GetType().GetMethod("ProcessDialogKey", flags).Invoke(container, new object[] { keyData });
		}

		private object Adapter()
		{
			FieldInfo field = this.addin.GetType().GetField("m_adapter" + this.kind, BindingFlags.Instance | BindingFlags.NonPublic);
			return field.GetValue(this.addin);
		}

		/// <summary>
		/// The containers that stand on the bars now, and those seen there before.
		/// </summary>
		public IList<Form> Containers
		{
			get
			{
				foreach (CommandBar bar in this.bars)
					User32.EnumChildWindows(bar.Hwnd, (hwnd, lParam) =>
					{
						Form container = Control.FromHandle(hwnd) as Form;
						if (container != null && !this.containers.Contains(container))
							this.containers.Add(container);
						return true;
					}, 0);
				return this.containers;
			}
		}

		/// <summary>
		/// Whose procedure a window has: the one given ("own"), another ("hooked"), or none, as the window is gone.
		/// </summary>
		internal static string ProcedureOf(IntPtr hwnd, int own)
		{
			return !User32.IsWindow(hwnd) ? "gone" : User32.GetWindowLongW(hwnd, User32.GWL_WNDPROC) == own ? "own" : "hooked";
		}

		/// <summary>
		/// Prints each hosted container: what it holds, its parent window, offset, size and visibility.
		/// </summary>
		public void Report()
		{
			Say(string.Format("{0}: window {1}, {2}, procedure {3}", Name, User32.ClassOf(this.MainWindow),
				User32.IsWindowVisible(this.MainWindow) ? "visible" : "hidden", ProcedureOf(this.MainWindow, this.MainProc)));
			foreach (Form container in Containers)
			{
				if (container.IsDisposed)
				{
					Say(container.GetType().Name + ": disposed");
					continue;
				}
				IntPtr parent = User32.GetParent(container.Handle);
				string holds = container.Controls.Count > 0 ? container.Controls[0].GetType().Name : "nothing";
				Say(string.Format("{0} holding {1}: parent {2}, offset {3},{4}, size {5}x{6}, {7}, {8}",
					container.GetType().Name, holds,
					parent == IntPtr.Zero ? "none" : User32.ClassOf(parent) + " \"" + User32.TextOf(parent) + "\"",
					container.Left, container.Top, container.Width, container.Height,
					User32.IsWindowVisible(container.Handle) ? "visible" : "hidden",
					container.Enabled ? "enabled" : "disabled"));
			}
		}
	}

	public class CommandBars
	{
		private readonly OfficeApplication application;

		internal CommandBars(OfficeApplication application)
		{
			this.application = application;
		}

		public CommandBar Add(object name, object position, object menuBar, object temporary)
		{
			CommandBar bar = new CommandBar(this.application, (string)name, Convert.ToInt32(position));
			this.application.bars.Add(bar);
			bar.Hwnd = this.application.CreateBarWindow(bar);
			return bar;
		}
	}

	public class CommandBar : ICommandBar
	{
		private readonly OfficeApplication application;
		private readonly List<CommandBarControl> controls = new List<CommandBarControl>();
		private int width = 8, height = 26;

		public readonly string Name;
		public readonly int Position;
		public IntPtr Hwnd;

		internal CommandBar(OfficeApplication application, string name, int position)
		{
			this.application = application;
			this.Name = name;
			this.Position = position;
		}

		public CommandBarControls Controls { get { return new CommandBarControls(this); } }

		/// <summary>
		/// Where the bar stands in the host window's client area (or on screen, floating).
		/// </summary>
		public System.Drawing.Rectangle Bounds
		{
			get
			{
				System.Drawing.Point origin = System.Drawing.Point.Empty, main = System.Drawing.Point.Empty;
				User32.ClientToScreen(this.Hwnd, ref origin);
				if (this.Position != 4)
					User32.ClientToScreen(User32.GetParent(this.Hwnd), ref main);
				return new System.Drawing.Rectangle(origin.X - main.X, origin.Y - main.Y, this.width, this.height);
			}
		}
		public IList<CommandBarControl> Items { get { return this.controls; } }

		public bool Visible
		{
			get { return User32.IsWindowVisible(this.Hwnd); }
			set { User32.ShowWindow(this.Hwnd, value ? User32.SW_SHOW : User32.SW_HIDE); }
		}

		public void Delete()
		{
			this.application.Say(string.Format("bar {0} removed, procedure {1}", this.Name, OfficeApplication.ProcedureOf(this.Hwnd, this.application.BarProc)));
			User32.DestroyWindow(this.Hwnd);
			this.application.bars.Remove(this);
		}

		internal CommandBarControl AddControl()
		{
			CommandBarControl control = new CommandBarControl(this);
			this.controls.Add(control);
			Layout();
			return control;
		}

		/// <summary>
		/// Office moves a bar to a new window at times, and shows its old window again with another
		/// caption; late, the new window comes only after that.
		/// </summary>
		internal void Recreate(bool late)
		{
			IntPtr old = this.Hwnd;
			if (!late)
				NewWindow();
			User32.SendMessage(old, User32.WM_SETTEXT, IntPtr.Zero, this.Name + " (old)");
			User32.ShowWindow(old, User32.SW_HIDE);
			User32.ShowWindow(old, User32.SW_SHOW);
			if (late)
				NewWindow();
		}

		private void NewWindow()
		{
			this.Hwnd = this.application.CreateBarWindow(this);
			User32.SetWindowPos(this.Hwnd, IntPtr.Zero, 0, 0, this.width, this.height, 0x0002);
			User32.ShowWindow(this.Hwnd, User32.SW_SHOW);
		}

		internal void Resize(int width, int height)
		{
			this.width = width;
			this.height = height;
			Layout();
		}

		/// <summary>
		/// Controls stand left to right from 4 pixels in, centred from top to bottom.
		/// </summary>
		internal void Layout()
		{
			int x = 4, tallest = 0;
			foreach (CommandBarControl control in this.controls)
			{
				control.X = x;
				x += control.Width;
				tallest = Math.Max(tallest, control.Height);
			}
			this.width = Math.Max(this.width, x + 4);
			this.height = Math.Max(this.height, tallest + 4);
			foreach (CommandBarControl control in this.controls)
				control.Y = (this.height - control.Height) / 2;
			User32.SetWindowPos(this.Hwnd, IntPtr.Zero, 0, 0, this.width, this.height, 0x0002);
		}

		public ICommandBarControl FindControl(object Type, object Id, object Tag, object Visible, object Recursive)
		{
			return this.controls.Find(control => Tag == System.Type.Missing || object.Equals(control.Tag, Tag));
		}
	}

	public class CommandBarControls
	{
		private readonly CommandBar bar;

		internal CommandBarControls(CommandBar bar)
		{
			this.bar = bar;
		}

		public CommandBarControl Add(object type)
		{
			return this.bar.AddControl();
		}
	}

	public class CommandBarControl : ICommandBarControl
	{
		private readonly CommandBar bar;
		private int width = 23, height = 22;
		public int X { get; internal set; }
		public int Y { get; internal set; }

		internal CommandBarControl(CommandBar bar)
		{
			this.bar = bar;
		}

		public object Tag { get; set; }

		public int Width
		{
			get { return this.width; }
			set { this.width = value; this.bar.Layout(); }
		}

		public int Height
		{
			get { return this.height; }
			set { this.height = value; this.bar.Layout(); }
		}

		public int Left { get { return Screen().X; } }
		public int Top { get { return Screen().Y; } }

		private System.Drawing.Point Screen()
		{
			System.Drawing.Point point = new System.Drawing.Point(this.X, this.Y);
			User32.ClientToScreen(this.bar.Hwnd, ref point);
			return point;
		}
	}
}
