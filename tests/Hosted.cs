using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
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

		public void Dispose()
		{
			App.Unload();
			User32.DestroyWindow(App.MainWindow);
		}
	}
}
