using System;
using System.Collections;
using System.Reflection;

namespace ObroVik.ToolbarControls
{
	/// <summary>
	/// Hosts the advanced controls of one add-in module: one EXCommandBarItem per command bar that
	/// has them, and a hook on the host's main window.
	/// </summary>
	internal class OBDELIXAdapterManager : CollectionBase, IDisposable
	{
		/// <summary>
		/// Sent down a chain of window procedures when a hook leaves from the middle of it.
		/// </summary>
		internal static readonly int msgDeletedProcInHooksChain = 0x8000 + 0x0A11;

		internal bool adding = false;
		private bool disposed = false;
		private OBDELIXOfficeHostApp hostApp;
		private string hostVersion;
		private Hooks hooks;

		internal OBDELIXAdapterManager(object module, OBDELIXOfficeHostApp hostApp)
		{
			this.hostApp = hostApp;
			object application = GetProperty(module, "HostApplication");
			this.hostVersion = Convert.ToString(GetProperty(application, "Version"));
			IntPtr hostWindowHWND = new IntPtr(Convert.ToInt32(GetProperty(application, "Hwnd")));
			this.hooks = new Hooks(this);
			new HostWindowHook(hostWindowHWND, this.hooks);

			this.adding = true;
			try
			{
				foreach (object commandBar in (IEnumerable)GetProperty(module, "CommandBars"))
				{
					EXCommandBarItem item = null;
					foreach (object control in (IEnumerable)GetProperty(commandBar, "Controls"))
					{
						if (GetProperty(control, "Control") == null)
							continue;
						if (item == null)
						{
							// The item's timer finds the bar's window, hooks it and shows the controls.
							item = new EXCommandBarItem(this, commandBar, hostWindowHWND, IntPtr.Zero);
							List.Add(item);
						}
						item.AddControlItem(control);
					}
				}
			}
			finally
			{
				this.adding = false;
			}
		}

		public void Dispose()
		{
			if (!this.disposed)
			{
				this.disposed = true;
				// Counting down, since each item takes itself out of this list.
				for (int i = Count - 1; i >= 0; i--)
				{
					this[i].HideBeforeDispose();
					this[i].Dispose();
				}
				this.hooks.Dispose();
			}
		}

		private static object GetProperty(object target, string name)
		{
			return target.GetType().InvokeMember(name, BindingFlags.GetProperty, null, target, null);
		}

		internal EXCommandBarItem this[int index]
		{
			get { return (EXCommandBarItem)List[index]; }
		}

		internal void Remove(EXCommandBarItem item)
		{
			if (List.IndexOf(item) != -1)
				List.Remove(item);
		}

		internal OBDELIXOfficeHostApp HostApp
		{
			get { return this.hostApp; }
		}

		internal string HostVersion
		{
			get { return this.hostVersion; }
		}
	}
}
