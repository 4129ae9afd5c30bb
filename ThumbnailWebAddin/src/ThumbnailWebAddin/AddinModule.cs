/*
 * Defines the add-in module: a top-docked ThumbnailWeb command bar holding one advanced control
 * that shows a ThumbnailWebCntrl tagged ThumbnailWebCntrl, and Excel, PowerPoint and Word
 * adapters, all registered in one components container except the ThumbnailWebCntrl itself.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using ObroVik;
using ObroVik.MSO;

namespace ThumbnailWebAddin
{
	/// <summary>
	/// The add-in module that the host loads: the ThumbnailWeb command bar with the toolbar control,
	/// and the control adapters that host it in Excel, PowerPoint and Word.
	/// </summary>
	[ComVisible(true)]
	[ProgId("ThumbnailWebAddin.AddinModule")]
	public class AddinModule : OBDELIXAddinModule
	{
		/// <summary>
		/// Set by every constructor call, so it holds the last module built.
		/// </summary>
		public static AddinModule m_addinModule;

		private OBDELIXCommandBar m_barThumbnailWeb;
		private OBDELIXCommandBarAdvancedControl m_ctrlThumbnailWeb;
		private ThumbnailWebCntrl m_cntrlThumbnailWeb;
		private ObroVik.ToolbarControls.OBDELIXExcelControlAdapter m_adapterExcel;
		private ObroVik.ToolbarControls.OBDELIXPowerPointControlAdapter m_adapterPowerPoint;
		private ObroVik.ToolbarControls.OBDELIXWordControlAdapter m_adapterWord;

		public AddinModule()
		{
			InitializeComponent();
			m_addinModule = this;
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null)){
				components.Dispose();
				// The control isn't in components, so it needs its own Dispose.
				m_cntrlThumbnailWeb.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components          = new System.ComponentModel.Container();
			this.m_barThumbnailWeb   = new OBDELIXCommandBar(this.components);
			this.m_ctrlThumbnailWeb  = new OBDELIXCommandBarAdvancedControl(this.components);
			this.m_cntrlThumbnailWeb = new ThumbnailWebCntrl();
			this.m_adapterExcel      = new ObroVik.ToolbarControls.OBDELIXExcelControlAdapter(this.components);
			this.m_adapterPowerPoint = new ObroVik.ToolbarControls.OBDELIXPowerPointControlAdapter(this.components);
			this.m_adapterWord       = new ObroVik.ToolbarControls.OBDELIXWordControlAdapter(this.components);

			// m_barThumbnailWeb
			this.m_barThumbnailWeb.CommandBarName = "ThumbnailWeb";
			this.m_barThumbnailWeb.Position       = OBDELIXMsoBarPosition.obdelixMsoBarTop;
			this.m_barThumbnailWeb.Controls.Add(this.m_ctrlThumbnailWeb);

			// m_ctrlThumbnailWeb
			this.m_ctrlThumbnailWeb.Control    = this.m_cntrlThumbnailWeb;
			this.m_ctrlThumbnailWeb.ControlTag = "ThumbnailWebCntrl";
		}
	}
}
