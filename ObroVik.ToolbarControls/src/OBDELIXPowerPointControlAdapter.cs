/*
 * Adapter for PowerPoint hosts. Its constructors only pass through to OBDELIXControlAdapter, and
 * it overrides just ToString and HostType, which reports ohaPowerPoint.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace ObroVik.ToolbarControls
{
	[ComVisible(false)]
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(OBDELIXPowerPointControlAdapter), "OBDELIXPowerPointControlAdapter.bmp")]
	[DesignTimeVisible(true)]
	public class OBDELIXPowerPointControlAdapter : OBDELIXControlAdapter
	{
		public OBDELIXPowerPointControlAdapter() : base() { InitializeComponent(); }

		public OBDELIXPowerPointControlAdapter(IContainer container) : base(container)
		{
			// Adds this component to the designer container before InitializeComponent, which is
			// empty here.
			container.Add(this); InitializeComponent();
		}

		private void InitializeComponent()
		{}

		// real constructor for internal needs
		public OBDELIXPowerPointControlAdapter(object owner, int dummy) : base(owner, dummy) {}

		public override string ToString() {return "OBDELIXControlAdapter.ohaPowerPoint";}

		internal override OBDELIXOfficeHostApp HostType  {get { return OBDELIXOfficeHostApp.ohaPowerPoint;}}

	}
}
