using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace ObroVik.ToolbarControls
{
	/// <summary>
	/// Base of the host adapters. The instance that the add-in module starts with (owner, 0) hosts
	/// the module's advanced controls when the module runs in this adapter's host.
	/// </summary>
	[ToolboxItem(false)]
	public abstract class OBDELIXControlAdapter : Component
	{
		private OBDELIXAdapterManager manager = null;

		public OBDELIXControlAdapter()
		{
		}

		public OBDELIXControlAdapter(IContainer container)
		{
		}

		public OBDELIXControlAdapter(object owner, int dummy)
		{
			OBDELIXOfficeHostApp hostType = (OBDELIXOfficeHostApp)owner.GetType().InvokeMember("HostType", BindingFlags.GetProperty, null, owner, null);
			if (hostType == this.HostType)
			{
				this.manager = new OBDELIXAdapterManager(owner, hostType);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.manager != null)
			{
				this.manager.Dispose();
				this.manager = null;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Shows the About box.
		/// </summary>
		public void ShowAbout()
		{
			using (About about = new About())
			{
				about.ShowDialog();
			}
		}

		internal abstract OBDELIXOfficeHostApp HostType { get; }
	}
}
