using System;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using OfficeHost;
using ThumbnailWebAddin;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ThumbnailWeb.Tests
{
	/// <summary>
	/// The add-in loaded by the host stand-in, as Office loads it, until disposed.
	/// </summary>
	internal sealed class Hosted : IDisposable
	{
		public readonly OfficeApplication App;
		public readonly AddinModule Module = new AddinModule();

		public Hosted(string kind, Action<AddinModule> prepare = null)
		{
			App = new OfficeApplication(kind, TextWriter.Null);
			if (prepare != null)
				prepare(Module);
			App.Load(Module);
			// The item's timer finds the bar's window half a second after connecting.
			Pump(() => App.Containers.Count > 0);
		}

		public CommandBar Bar { get { return App.Bars[0]; } }
		public CommandBarControl Placeholder { get { return Bar.Items[0]; } }
		public Form Container { get { return App.Containers[0]; } }
		public ThumbnailWebCntrl Clone { get { return (ThumbnailWebCntrl)Container.Controls[0]; } }

		/// <summary>
		/// Runs the message loop until the condition holds or two seconds pass.
		/// </summary>
		public static bool Pump(Func<bool> until, int milliseconds = 2000)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!until() && watch.ElapsedMilliseconds < milliseconds)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			return until();
		}

		/// <summary>
		/// Runs code that opens a modal dialog; once the dialog shows, acts on it and closes it.
		/// Gives the texts that the dialog showed: its title, its controls' and its own strings.
		/// </summary>
		public static List<string> Dialog(Action open, Action<Form> act = null)
		{
			List<string> texts = new List<string>();
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
			timer.Tick += (sender, e) =>
			{
				Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Modal);
				if (dialog == null)
					return;
				timer.Stop();
				texts.Add(dialog.Text);
				AddTexts(dialog, texts);
				foreach (FieldInfo field in dialog.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
					if (field.FieldType == typeof(string))
						texts.Add((string)field.GetValue(dialog));
				if (act != null)
					act(dialog);
				dialog.Close();
			};
			timer.Start();
			open();
			timer.Dispose();
			return texts;
		}

		static void AddTexts(Control control, List<string> texts)
		{
			foreach (Control child in control.Controls)
			{
				texts.Add(child.Text);
				AddTexts(child, texts);
			}
		}

		public void Dispose()
		{
			App.Unload();
			User32.DestroyWindow(App.MainWindow);
		}
	}
}
