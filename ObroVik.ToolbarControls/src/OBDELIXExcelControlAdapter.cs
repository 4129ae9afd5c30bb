using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ObroVik.ToolbarControls
{
	/// <summary>
	/// Add-in Express Toolbar Control Adapter for MS Excel
	/// </summary>
	/// <remarks>
	/// This class provides linking Add-in Express command bars to MS Office Excel host application.
	/// </remarks>
	[System.Runtime.InteropServices.ComVisible(false)]
	[DesignTimeVisible(true)]
	[ToolboxBitmap(typeof(OBDELIXExcelControlAdapter), "OBDELIXExcelControlAdapter.bmp")]
	[ToolboxItem(true)]
	public class OBDELIXExcelControlAdapter : OBDELIXControlAdapter
	{
		public OBDELIXExcelControlAdapter()
		{
			this.InitializeComponent();
		}

		public OBDELIXExcelControlAdapter(System.ComponentModel.IContainer container) : base(container)
		{
			container.Add(this);
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{

		}

		/// <summary>
		/// Both arguments go unchanged to the base constructor. InitializeComponent is not called
		/// on this path.
		/// </summary>
		public OBDELIXExcelControlAdapter(object owner, int dummy): base(owner, dummy)
		{	
		}

		public override string ToString()
		{
			return "OBDELIXControlAdapter.ohaExcel";
		}

		#region Public Properties
		/// <summary>
		/// Always ohaExcel, whatever the instance.
		/// </summary>
		internal override OBDELIXOfficeHostApp HostType
		{
			get
			{
				return OBDELIXOfficeHostApp.ohaExcel;
			}
		}
		#endregion
	}
}
