/*
 * Binds the adapter base to Word: with HostType ohaWord, the base's (owner, 0) constructor builds
 * a manager only when the module's host is Word.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace ObroVik.ToolbarControls
{
	[ComVisible(false)]
	[ToolboxItem(true)]
	[DesignTimeVisible(true)]
	public class OBDELIXWordControlAdapter : OBDELIXControlAdapter
	{
		public OBDELIXWordControlAdapter() : base() { InitializeComponent(); }

		public OBDELIXWordControlAdapter(IContainer container) : base(container)
		{
			// The base (container) constructor ignores its argument, so this Add alone puts the
			// adapter into the container.
			container.Add(this); InitializeComponent();
		}

		private void InitializeComponent()
		{}

		// real constructor for internal needs
		public OBDELIXWordControlAdapter(object owner, int dummy) : base(owner, dummy) {}

		public override string ToString() {return "OBDELIXControlAdapter.ohaWord";}

		internal override OBDELIXOfficeHostApp HostType  {get { return OBDELIXOfficeHostApp.ohaWord;}}
	}
}
