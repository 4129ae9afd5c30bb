/*
 * Captures a web page as a picture and inserts it into the active PowerPoint slide or Excel
 * worksheet of the host application. A Get click reads the URL, capture size, thumbnail size and
 * two option flags, and stores them in fields through the set methods. It then calls
 * getThumbnailWeb, which picks the host by its Name and starts loading the page in a browser
 * inside a hidden form. The work finishes later in documentComplete: it reads those stored fields,
 * draws the page into a bitmap, scales it, inserts it through a temporary file and releases
 * everything. The settings must be stored before getThumbnailWeb runs, and m_webBrowser stays
 * non-null only while a capture is in progress.
 */
using ObroVik.MSO;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Office.Core;
using System.IO;
using nativeInterface;

namespace ThumbnailWebAddin
{
	public class ThumbnailWebCntrl: UserControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox m_edtSrcWidth;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox m_edtSrcHeight;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox m_edtDstHeight;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox m_edtDstWidth;
		private System.Windows.Forms.CheckBox m_chkFullScreen;
		private System.Windows.Forms.CheckBox m_chkAspect;
		public System.Windows.Forms.TextBox m_edtURL;
		private System.Windows.Forms.Button m_btnGet;
		private System.Windows.Forms.ToolStrip toolStrip2;
		private System.Windows.Forms.ToolStripLabel toolStripLabel6;
		private System.Windows.Forms.ToolStripTextBox m_toolURL;
		private System.Windows.Forms.ToolStripLabel toolStripLabel7;
		private System.Windows.Forms.ToolStripTextBox m_toolSrcWidth;
		private System.Windows.Forms.ToolStripLabel toolStripLabel8;
		private System.Windows.Forms.ToolStripTextBox m_toolSrcHeight;
		private System.Windows.Forms.ToolStripLabel toolStripLabel9;
		private System.Windows.Forms.ToolStripLabel toolStripLabel10;
		private System.Windows.Forms.ToolStripTextBox m_toolDstWidth;
		private System.Windows.Forms.ToolStripLabel toolStripLabel11;
		private System.Windows.Forms.ToolStripTextBox m_toolDstHeight;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripLabel toolStripLabel12;
		private System.Windows.Forms.ToolStripSplitButton toolStripSplitButton1;
		private System.Windows.Forms.ToolStripMenuItem m_menuFullScreen;
		private System.Windows.Forms.ToolStripMenuItem m_menuAspect;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripButton m_toolGet;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.ToolStripButton toolStripButton1;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;

		/// <summary>
		/// Guard used only by btnGet_Click to ignore a click while that handler is already running.
		/// </summary>
		private Boolean m_bWork;
		/// <summary>
		/// Toolbar URL text saved when a capture starts, so the box can be given back after the
		/// busy text.
		/// </summary>
		private String m_strURL;
		public AddinModule m_addinThumbnailWeb;

		/// <summary>
		/// Host kind set by getThumbnailWeb and read later by the insert switch in
		/// documentComplete.
		/// </summary>
		private int m_nApplication;
		/// <summary>
		/// Seconds documentComplete sleeps before drawing; 0, as set in the constructor, skips the
		/// pause.
		/// </summary>
		private int m_nWaitTime;

		private const int c_nPowerPoint = 1;
		private const int c_nExcel      = 2;
		private const int c_nWord       = 3;
		private const int c_nUnknown    = 0;

		/// <summary>
		/// Hidden parent form for the browser; it is created per capture and resized to the capture
		/// size before drawing.
		/// </summary>
		private System.Windows.Forms.Form m_frmDummy;
		/// <summary>
		/// Non-null from the start of a capture until documentComplete or an error path releases
		/// it; m_toolGet_Click treats it as the busy flag.
		/// </summary>
		private nativeInterface.WebBrowserExt m_webBrowser;

		/// <summary>
		/// Capture region in pixels, used when full-screen capture is off.
		/// </summary>
		public Size m_szSrcImg;
		/// <summary>
		/// Thumbnail size; its height is replaced by one derived from the page's proportions when
		/// aspect or full screen is on.
		/// </summary>
		public Size m_szDstImg;

		public Boolean m_bAspect;
		public Boolean m_bFullScreen;

		public ThumbnailWebCntrl()
		{
			InitializeComponent();

			// These defaults for the hidden edit row match the toolbar defaults: 800×600 captured,
			// 200×150 thumbnail.
			m_edtSrcWidth.Text  = "800";
			m_edtSrcHeight.Text = "600";
			m_edtDstWidth.Text  = "200";
			m_edtDstHeight.Text = "150";

			m_nWaitTime = 0;

			m_bWork = false;
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null)){
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds two input sets: a row of edits, check boxes and a button that are hidden and
		/// disabled, and the visible toolStrip2 whose Get button drives m_toolGet_Click.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ThumbnailWebCntrl));
			this.label1                = new System.Windows.Forms.Label();
			this.label2                = new System.Windows.Forms.Label();
			this.m_edtSrcWidth         = new System.Windows.Forms.TextBox();
			this.label3                = new System.Windows.Forms.Label();
			this.m_edtSrcHeight        = new System.Windows.Forms.TextBox();
			this.label4                = new System.Windows.Forms.Label();
			this.m_edtDstHeight        = new System.Windows.Forms.TextBox();
			this.label5                = new System.Windows.Forms.Label();
			this.m_edtDstWidth         = new System.Windows.Forms.TextBox();
			this.m_chkFullScreen       = new System.Windows.Forms.CheckBox();
			this.m_chkAspect           = new System.Windows.Forms.CheckBox();
			this.m_edtURL              = new System.Windows.Forms.TextBox();
			this.m_btnGet              = new System.Windows.Forms.Button();
			this.toolStrip2            = new System.Windows.Forms.ToolStrip();
			this.toolStripLabel6       = new System.Windows.Forms.ToolStripLabel();
			this.m_toolURL             = new System.Windows.Forms.ToolStripTextBox();
			this.toolStripSeparator1   = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripLabel7       = new System.Windows.Forms.ToolStripLabel();
			this.m_toolSrcWidth        = new System.Windows.Forms.ToolStripTextBox();
			this.toolStripLabel8       = new System.Windows.Forms.ToolStripLabel();
			this.m_toolSrcHeight       = new System.Windows.Forms.ToolStripTextBox();
			this.toolStripLabel9       = new System.Windows.Forms.ToolStripLabel();
			this.toolStripLabel10      = new System.Windows.Forms.ToolStripLabel();
			this.m_toolDstWidth        = new System.Windows.Forms.ToolStripTextBox();
			this.toolStripLabel11      = new System.Windows.Forms.ToolStripLabel();
			this.m_toolDstHeight       = new System.Windows.Forms.ToolStripTextBox();
			this.toolStripSeparator2   = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripLabel12      = new System.Windows.Forms.ToolStripLabel();
			this.toolStripSplitButton1 = new System.Windows.Forms.ToolStripSplitButton();
			this.m_menuFullScreen      = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuAspect          = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3   = new System.Windows.Forms.ToolStripSeparator();
			this.m_toolGet             = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator4   = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButton1      = new System.Windows.Forms.ToolStripButton();
			this.toolStripMenuItem1    = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStrip2.SuspendLayout();
			this.SuspendLayout();

			// label1
			this.label1.AutoSize = true;
			this.label1.Enabled  = false;
			this.label1.Location = new System.Drawing.Point(3, 95);
			this.label1.Name     = "label1";
			this.label1.Size     = new System.Drawing.Size(27, 12);
			this.label1.TabIndex = 0;
			this.label1.Text     = "URL";
			this.label1.Visible  = false;

			// label2
			this.label2.AutoSize = true;
			this.label2.Enabled  = false;
			this.label2.Location = new System.Drawing.Point(3, 120);
			this.label2.Name     = "label2";
			this.label2.Size     = new System.Drawing.Size(34, 12);
			this.label2.TabIndex = 2;
			this.label2.Text     = "サイズ";
			this.label2.Visible  = false;

			// m_edtSrcWidth
			this.m_edtSrcWidth.Enabled  = false;
			this.m_edtSrcWidth.ImeMode  = System.Windows.Forms.ImeMode.Off;
			this.m_edtSrcWidth.Location = new System.Drawing.Point(41, 116);
			this.m_edtSrcWidth.Name     = "m_edtSrcWidth";
			this.m_edtSrcWidth.Size     = new System.Drawing.Size(30, 19);
			this.m_edtSrcWidth.TabIndex = 3;
			this.m_edtSrcWidth.Visible  = false;

			// label3
			this.label3.AutoSize = true;
			this.label3.Enabled  = false;
			this.label3.Location = new System.Drawing.Point(73, 120);
			this.label3.Name     = "label3";
			this.label3.Size     = new System.Drawing.Size(17, 12);
			this.label3.TabIndex = 4;
			this.label3.Text     = "×";
			this.label3.Visible  = false;

			// m_edtSrcHeight
			this.m_edtSrcHeight.Enabled  = false;
			this.m_edtSrcHeight.ImeMode  = System.Windows.Forms.ImeMode.Off;
			this.m_edtSrcHeight.Location = new System.Drawing.Point(90, 116);
			this.m_edtSrcHeight.Name     = "m_edtSrcHeight";
			this.m_edtSrcHeight.Size     = new System.Drawing.Size(30, 19);
			this.m_edtSrcHeight.TabIndex = 5;
			this.m_edtSrcHeight.Visible  = false;

			// label4
			this.label4.AutoSize = true;
			this.label4.Enabled  = false;
			this.label4.Location = new System.Drawing.Point(122, 120);
			this.label4.Name     = "label4";
			this.label4.Size     = new System.Drawing.Size(17, 12);
			this.label4.TabIndex = 6;
			this.label4.Text     = "⇒";
			this.label4.Visible  = false;

			// m_edtDstHeight
			this.m_edtDstHeight.Enabled  = false;
			this.m_edtDstHeight.ImeMode  = System.Windows.Forms.ImeMode.Off;
			this.m_edtDstHeight.Location = new System.Drawing.Point(191, 117);
			this.m_edtDstHeight.Name     = "m_edtDstHeight";
			this.m_edtDstHeight.Size     = new System.Drawing.Size(30, 19);
			this.m_edtDstHeight.TabIndex = 9;
			this.m_edtDstHeight.Visible  = false;

			// label5
			this.label5.AutoSize = true;
			this.label5.Enabled  = false;
			this.label5.Location = new System.Drawing.Point(174, 121);
			this.label5.Name     = "label5";
			this.label5.Size     = new System.Drawing.Size(17, 12);
			this.label5.TabIndex = 8;
			this.label5.Text     = "×";
			this.label5.Visible  = false;

			// m_edtDstWidth
			this.m_edtDstWidth.Enabled  = false;
			this.m_edtDstWidth.ImeMode  = System.Windows.Forms.ImeMode.Off;
			this.m_edtDstWidth.Location = new System.Drawing.Point(142, 117);
			this.m_edtDstWidth.Name     = "m_edtDstWidth";
			this.m_edtDstWidth.Size     = new System.Drawing.Size(30, 19);
			this.m_edtDstWidth.TabIndex = 7;
			this.m_edtDstWidth.Visible  = false;

			// m_chkFullScreen
			this.m_chkFullScreen.AutoSize                   = true;
			this.m_chkFullScreen.Enabled                    = false;
			this.m_chkFullScreen.FlatAppearance.BorderColor = System.Drawing.Color.White;
			this.m_chkFullScreen.Location                   = new System.Drawing.Point(227, 97);
			this.m_chkFullScreen.Name                       = "m_chkFullScreen";
			this.m_chkFullScreen.Size                       = new System.Drawing.Size(109, 16);
			this.m_chkFullScreen.TabIndex                   = 10;
			this.m_chkFullScreen.Text                       = "フルスクリーン取得";
			this.m_chkFullScreen.UseVisualStyleBackColor    = true;
			this.m_chkFullScreen.Visible                    = false;

			// m_chkAspect
			this.m_chkAspect.AutoSize                = true;
			this.m_chkAspect.Enabled                 = false;
			this.m_chkAspect.Location                = new System.Drawing.Point(227, 119);
			this.m_chkAspect.Name                    = "m_chkAspect";
			this.m_chkAspect.Size                    = new System.Drawing.Size(97, 16);
			this.m_chkAspect.TabIndex                = 11;
			this.m_chkAspect.Text                    = "ｱｽﾍﾟｸﾄ比維持";
			this.m_chkAspect.UseVisualStyleBackColor = true;
			this.m_chkAspect.Visible                 = false;

			// m_edtURL
			this.m_edtURL.AutoCompleteMode   = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.m_edtURL.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.AllUrl;
			this.m_edtURL.Enabled            = false;
			this.m_edtURL.ImeMode            = System.Windows.Forms.ImeMode.Off;
			this.m_edtURL.Location           = new System.Drawing.Point(41, 91);
			this.m_edtURL.Name               = "m_edtURL";
			this.m_edtURL.Size               = new System.Drawing.Size(180, 19);
			this.m_edtURL.TabIndex           = 1;
			this.m_edtURL.Visible            = false;

			// m_btnGet
			this.m_btnGet.Enabled                 = false;
			this.m_btnGet.FlatStyle               = System.Windows.Forms.FlatStyle.System;
			this.m_btnGet.Location                = new System.Drawing.Point(326, 113);
			this.m_btnGet.Name                    = "m_btnGet";
			this.m_btnGet.Size                    = new System.Drawing.Size(49, 23);
			this.m_btnGet.TabIndex                = 12;
			this.m_btnGet.Text                    = "取得";
			this.m_btnGet.UseVisualStyleBackColor = true;
			this.m_btnGet.Visible                 = false;
			this.m_btnGet.Click                  += new System.EventHandler(this.m_btnGet_Click_1);

			// toolStrip2
			this.toolStrip2.Anchor      = System.Windows.Forms.AnchorStyles.Top;
			this.toolStrip2.AutoSize    = false;
			this.toolStrip2.CanOverflow = false;
			this.toolStrip2.Dock        = System.Windows.Forms.DockStyle.None;
			this.toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.toolStripLabel6,
				this.m_toolURL,
				this.toolStripSeparator1,
				this.toolStripLabel7,
				this.m_toolSrcWidth,
				this.toolStripLabel8,
				this.m_toolSrcHeight,
				this.toolStripLabel9,
				this.toolStripLabel10,
				this.m_toolDstWidth,
				this.toolStripLabel11,
				this.m_toolDstHeight,
				this.toolStripSeparator2,
				this.toolStripLabel12,
				this.toolStripSplitButton1,
				this.toolStripSeparator3,
				this.m_toolGet,
				this.toolStripSeparator4,
				this.toolStripButton1});
			this.toolStrip2.Location   = new System.Drawing.Point(0, 1);
			this.toolStrip2.Name       = "toolStrip2";
			this.toolStrip2.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
			this.toolStrip2.Size       = new System.Drawing.Size(493, 25);
			this.toolStrip2.TabIndex   = 14;
			this.toolStrip2.Text       = "toolStrip2";

			// toolStripLabel6
			this.toolStripLabel6.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripLabel6.Image        = ((System.Drawing.Image)(resources.GetObject("toolStripLabel6.Image")));
			this.toolStripLabel6.Name         = "toolStripLabel6";
			this.toolStripLabel6.Size         = new System.Drawing.Size(16, 22);
			this.toolStripLabel6.Text         = "URL";
			this.toolStripLabel6.ToolTipText  = "URL入力";

			// m_toolURL
			this.m_toolURL.AutoCompleteMode   = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.m_toolURL.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.AllUrl;
			this.m_toolURL.BackColor          = System.Drawing.Color.White;
			this.m_toolURL.Name               = "m_toolURL";
			this.m_toolURL.Size               = new System.Drawing.Size(123, 25);
			this.m_toolURL.ToolTipText        = "URLを入力して下さい";

			// toolStripSeparator1
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);

			// toolStripLabel7
			this.toolStripLabel7.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripLabel7.Image        = ((System.Drawing.Image)(resources.GetObject("toolStripLabel7.Image")));
			this.toolStripLabel7.Name         = "toolStripLabel7";
			this.toolStripLabel7.Size         = new System.Drawing.Size(16, 22);
			this.toolStripLabel7.Text         = "toolStripLabel7";
			this.toolStripLabel7.ToolTipText  = "取込領域";

			// m_toolSrcWidth
			this.m_toolSrcWidth.BackColor   = System.Drawing.Color.White;
			this.m_toolSrcWidth.Name        = "m_toolSrcWidth";
			this.m_toolSrcWidth.Size        = new System.Drawing.Size(30, 25);
			this.m_toolSrcWidth.Text        = "800";
			this.m_toolSrcWidth.ToolTipText = "取込領域の幅を設定して下さい";

			// toolStripLabel8
			this.toolStripLabel8.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolStripLabel8.Name         = "toolStripLabel8";
			this.toolStripLabel8.Size         = new System.Drawing.Size(17, 22);
			this.toolStripLabel8.Text         = "×";

			// m_toolSrcHeight
			this.m_toolSrcHeight.BackColor   = System.Drawing.Color.White;
			this.m_toolSrcHeight.Name        = "m_toolSrcHeight";
			this.m_toolSrcHeight.Size        = new System.Drawing.Size(30, 25);
			this.m_toolSrcHeight.Text        = "600";
			this.m_toolSrcHeight.ToolTipText = "取込領域の高さ設定して下さい";

			// toolStripLabel9
			this.toolStripLabel9.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolStripLabel9.Name         = "toolStripLabel9";
			this.toolStripLabel9.Size         = new System.Drawing.Size(17, 22);
			this.toolStripLabel9.Text         = "⇒";

			// toolStripLabel10
			this.toolStripLabel10.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripLabel10.Image        = ((System.Drawing.Image)(resources.GetObject("toolStripLabel10.Image")));
			this.toolStripLabel10.Name         = "toolStripLabel10";
			this.toolStripLabel10.Size         = new System.Drawing.Size(16, 22);
			this.toolStripLabel10.Text         = "toolStripLabel10";
			this.toolStripLabel10.ToolTipText  = "サムネイルサイズ";

			// m_toolDstWidth
			this.m_toolDstWidth.BackColor   = System.Drawing.Color.White;
			this.m_toolDstWidth.Name        = "m_toolDstWidth";
			this.m_toolDstWidth.Size        = new System.Drawing.Size(30, 25);
			this.m_toolDstWidth.Text        = "200";
			this.m_toolDstWidth.ToolTipText = "サムネイルサイズの幅を入力して下さい";

			// toolStripLabel11
			this.toolStripLabel11.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolStripLabel11.Name         = "toolStripLabel11";
			this.toolStripLabel11.Size         = new System.Drawing.Size(17, 22);
			this.toolStripLabel11.Text         = "×";

			// m_toolDstHeight
			this.m_toolDstHeight.BackColor   = System.Drawing.Color.White;
			this.m_toolDstHeight.Name        = "m_toolDstHeight";
			this.m_toolDstHeight.Size        = new System.Drawing.Size(30, 25);
			this.m_toolDstHeight.Text        = "150";
			this.m_toolDstHeight.ToolTipText = "サムネイルサイズの高さを入力して下さい";

			// toolStripSeparator2
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);

			// toolStripLabel12
			this.toolStripLabel12.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripLabel12.Image        = ((System.Drawing.Image)(resources.GetObject("toolStripLabel12.Image")));
			this.toolStripLabel12.Name         = "toolStripLabel12";
			this.toolStripLabel12.Size         = new System.Drawing.Size(16, 22);
			this.toolStripLabel12.Text         = "toolStripLabel12";

			// toolStripSplitButton1
			this.toolStripSplitButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripSplitButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.m_menuFullScreen,
				this.m_menuAspect,
				this.toolStripMenuItem1});
			this.toolStripSplitButton1.Image                 = ((System.Drawing.Image)(resources.GetObject("toolStripSplitButton1.Image")));
			this.toolStripSplitButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripSplitButton1.Name                  = "toolStripSplitButton1";
			this.toolStripSplitButton1.Size                  = new System.Drawing.Size(32, 22);
			this.toolStripSplitButton1.Text                  = "toolStripSplitButton1";
			this.toolStripSplitButton1.ToolTipText           = "オプション";

			// m_menuFullScreen
			this.m_menuFullScreen.Image  = ((System.Drawing.Image)(resources.GetObject("m_menuFullScreen.Image")));
			this.m_menuFullScreen.Name   = "m_menuFullScreen";
			this.m_menuFullScreen.Size   = new System.Drawing.Size(179, 22);
			this.m_menuFullScreen.Text   = "フルスクリーン取得";
			this.m_menuFullScreen.Click += new System.EventHandler(this.m_menuFullScreen_Click);

			// m_menuAspect
			this.m_menuAspect.Image  = ((System.Drawing.Image)(resources.GetObject("m_menuAspect.Image")));
			this.m_menuAspect.Name   = "m_menuAspect";
			this.m_menuAspect.Size   = new System.Drawing.Size(179, 22);
			this.m_menuAspect.Text   = "アスペクト比を維持";
			this.m_menuAspect.Click += new System.EventHandler(this.m_menuAspect_Click);

			// toolStripSeparator3
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);

			// m_toolGet
			this.m_toolGet.DisplayStyle          = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.m_toolGet.Image                 = ((System.Drawing.Image)(resources.GetObject("m_toolGet.Image")));
			this.m_toolGet.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.m_toolGet.Name                  = "m_toolGet";
			this.m_toolGet.Size                  = new System.Drawing.Size(33, 22);
			this.m_toolGet.Text                  = "取得";
			this.m_toolGet.ToolTipText           = "サムネイル画像を生成します";
			this.m_toolGet.Click                += new System.EventHandler(this.m_toolGet_Click);

			// toolStripSeparator4
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);

			// toolStripButton1
			this.toolStripButton1.DisplayStyle          = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButton1.Image                 = ((System.Drawing.Image)(resources.GetObject("toolStripButton1.Image")));
			this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton1.Name                  = "toolStripButton1";
			this.toolStripButton1.Size                  = new System.Drawing.Size(23, 22);
			this.toolStripButton1.Text                  = "toolStripButton1";
			this.toolStripButton1.ToolTipText           = "ホーム";
			this.toolStripButton1.Click                += new System.EventHandler(this.toolStripButton1_Click);

			// toolStripMenuItem1
			this.toolStripMenuItem1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem1.Image")));
			this.toolStripMenuItem1.Name  = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size  = new System.Drawing.Size(179, 22);
			this.toolStripMenuItem1.Text  = "ThumbnailWeb Ver1.0";

			// ThumbnailWebCntrl
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode       = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.toolStrip2);
			this.Controls.Add(this.m_btnGet);
			this.Controls.Add(this.m_chkAspect);
			this.Controls.Add(this.m_chkFullScreen);
			this.Controls.Add(this.m_edtDstHeight);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.m_edtDstWidth);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.m_edtSrcHeight);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.m_edtSrcWidth);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.m_edtURL);
			this.Controls.Add(this.label1);
			this.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.Name    = "ThumbnailWebCntrl";
			this.Size    = new System.Drawing.Size(496, 33);
			this.toolStrip2.ResumeLayout(false);
			this.toolStrip2.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Reads the hidden edit row. Convert.ToInt16 throws on text that is not a number or is
		/// above 32767. With an empty URL only the settings are stored.
		/// </summary>
		public void getClick()
		{
			String strURL   = m_edtURL.Text;
			Int16 nSrcWidth = Convert.ToInt16(m_edtSrcWidth.Text);
			Int16 nSrcHight = Convert.ToInt16(m_edtSrcHeight.Text);
			Int16 nDstWidth = Convert.ToInt16(m_edtDstWidth.Text);
			Int16 nDstHight = Convert.ToInt16(m_edtDstHeight.Text);

			Boolean bFullScreen = m_chkFullScreen.Checked;
			Boolean bAspect     = m_chkAspect.Checked;

			this.setAspect(bAspect);
			this.setFullScreen(bFullScreen);
			setSrcImgSize(nSrcWidth, nSrcHight);
			setDstImgSize(nDstWidth, nDstHight);

			if(strURL.Length > 0){
				this.getThumbnailWeb(strURL);
			}
		}

		public void btnGet_Click(Object obj, System.EventArgs ev)
		{
			// Reentrance guard. getThumbnailWeb returns once navigation has started, so the flag
			// covers only this synchronous part and not the later drawing.
			if(m_bWork == true){
				return;
			}

			m_bWork        = true;

			String strURL    = m_edtURL.Text;
			Int16  nSrcWidth = Convert.ToInt16(m_edtSrcWidth.Text);
			Int16  nSrcHight = Convert.ToInt16(m_edtSrcHeight.Text);
			Int16  nDstWidth = Convert.ToInt16(m_edtDstWidth.Text);
			Int16  nDstHight = Convert.ToInt16(m_edtDstHeight.Text);

			Boolean bFullScreen = m_chkFullScreen.Checked;
			Boolean bAspect = m_chkAspect.Checked;

			this.setAspect(bAspect);
			this.setFullScreen(bFullScreen);
			setSrcImgSize(nSrcWidth, nSrcHight);
			setDstImgSize(nDstWidth, nDstHight);

			if(strURL.Length > 0){
				this.getThumbnailWeb(strURL);
			}

			m_bWork = false;
		}

		public void getThumbnailWeb(String strUrl)
		{
			Object objName;
			String strName;

			// Reads the host's Name through late-bound reflection, so no host-specific interop
			// type is needed to tell the hosts apart.
			objName = AddinModule.m_addinModule.HostApplication.GetType().InvokeMember("Name",
						BindingFlags.GetProperty,
						null, 
						AddinModule.m_addinModule.HostApplication, 
						null);

			strName = objName.ToString();
			// Substring match in this order: PowerPoint, then Excel, then Word. Word shows a
			// message and an unknown host returns silently; neither case creates a browser.
			if(strName.IndexOf("PowerPoint") != -1){
				m_nApplication = c_nPowerPoint;
			}
			else if(strName.IndexOf("Excel") != -1){
				m_nApplication = c_nExcel;
			}
			else if(strName.IndexOf("Word") != -1){
				m_nApplication = c_nWord;
				System.Windows.Forms.MessageBox.Show("現在はWordは未対応です");
				return;
			}
			else{
				m_nApplication = c_nUnknown;
				return;
			}

			// The form stays invisible. It only gives the browser a window to lay out and render
			// in.
			m_frmDummy          = new System.Windows.Forms.Form();
			m_frmDummy.Size     = new Size( 640, 480 );
			m_frmDummy.Visible	= false;
			m_webBrowser		= new nativeInterface.WebBrowserExt();
			m_webBrowser.Parent = m_frmDummy;
			// Scroll bars are turned off so they are not drawn into the capture.
			m_webBrowser.ScrollBarsEnabled = false;

			// A path on this machine or a share is opened as a file; an address without a scheme
			// is a web page.
			if(!strUrl.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !strUrl.StartsWith("https://", StringComparison.OrdinalIgnoreCase)){
				strUrl = (Path.IsPathRooted(strUrl) ? "file://" : "http://") + strUrl;
			}
			m_webBrowser.Navigate(strUrl);
			m_webBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(documentComplete);
			// Every new-window request from the page is cancelled, so pop-ups never open outside
			// the hidden form.
			m_webBrowser.NewWindow         += new System.ComponentModel.CancelEventHandler(newWindow);
		}

		/// <summary>
		/// Abort callback that GetThumbnailImage requires; returning false means scaling is never
		/// aborted.
		/// </summary>
		public Boolean thumbnailCallback()
		{
			return (false);
		}

		private void documentComplete(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			HtmlDocument doc;
			HtmlElement body;
			Rectangle    rect;

			// Each frame completes too: only the page itself, in this capture's browser, is drawn.
			if(sender != m_webBrowser || e.Url != m_webBrowser.Url){
				return;
			}

			// If the document or body is not available, the toolbar URL text and black color are
			// restored, the browser and its form released, and no capture is made.
			try{
				doc       = m_webBrowser.Document;
				body      = doc.Body;
				rect      = body.ScrollRectangle;
			}
			catch{
				m_toolURL.ForeColor = Color.FromArgb(255, 0, 0 ,0);
				m_toolURL.Text      = m_strURL;
				m_webBrowser.Dispose();
				m_frmDummy.Dispose();
				m_frmDummy   = null;
				m_webBrowser = null;
				System.Windows.Forms.MessageBox.Show("ホームページ側の問題で正しく表示されてない可能性があります。");
				return;
			}

            // The pause runs on the calling thread before the browser is resized and drawn.
            if (m_nWaitTime > 0) {
                System.Threading.Thread.Sleep(m_nWaitTime * 1000);
            }

			// In full-screen mode, the form and browser are sized to the page's whole scroll
			// rectangle so the entire page is laid out; otherwise they are sized to the capture
			// region.
			if(m_bFullScreen == true){
				m_frmDummy.Size     = new Size( rect.Width, rect.Height);
				m_webBrowser.Size   = new Size( rect.Width, rect.Height);
			}
			else{
				m_frmDummy.Size   = new Size( m_szSrcImg.Width, m_szSrcImg.Height);
				m_webBrowser.Size = new Size( m_szSrcImg.Width, m_szSrcImg.Height);
			}

			// The bitmap matches the size just given to the browser, so OleDraw fills it one pixel
			// per pixel.
			Bitmap bitmap;
			if(m_bFullScreen == true){
				bitmap = new Bitmap( rect.Width, rect.Height);
			}
			else{
				bitmap = new Bitmap( m_szSrcImg.Width, m_szSrcImg.Height);
			}
			Graphics graphics = Graphics.FromImage( bitmap );

			// The loaded document's COM object is used through IOleObject so its extent can be set
			// for drawing.
			IOleObject oleObject = (IOleObject)doc.DomDocument;

			// This Size is reused: first it holds the saved extent, later the final thumbnail size
			// used for scaling and insertion.
			Size szRegionOld = new Size();

			szRegionOld.Width   = m_szDstImg.Width;
			szRegionOld.Height  = m_szDstImg.Height;

			if(oleObject != null){
				// GetHdc locks the Graphics until ReleaseHdc; the finally block releases both the
				// HDC and the COM reference taken next.
				IntPtr   hdc     = graphics.GetHdc();  
				IntPtr   pUnknown= Marshal.GetIUnknownForObject(m_webBrowser.ActiveXInstance);

				try{
					if(m_bFullScreen == false){
						// Without full screen, drawing is bounded to the top-left capture region;
						// full screen keeps the scroll rectangle.
						rect = new Rectangle(0, 0, m_szSrcImg.Width, m_szSrcImg.Height);
					}

					// Order matters here. The current extent is saved first, the capture size is
					// set, the page is drawn into the bitmap's HDC, and then the saved extent is
					// set back last, so the browser object ends with the extent it had before the
					// capture.
					oleObject.GetExtent(DVASPECT.DVASPECT_CONTENT, out szRegionOld);
					// Example: 800×600 px at 96 dpi becomes 21167×15875 HIMETRIC, as traced in
					// convertPixelToHIMETRIC.
					Size size = convertPixelToHIMETRIC(rect.Size, hdc);
					oleObject.SetExtent(DVASPECT.DVASPECT_CONTENT, ref size);
					OleDraw(pUnknown, DVASPECT.DVASPECT_CONTENT, hdc, ref rect);
					oleObject.SetExtent(DVASPECT.DVASPECT_CONTENT, ref szRegionOld);
				}
				finally{
					Marshal.Release(pUnknown);
					graphics.ReleaseHdc(hdc);
				}
			}

			Double dbAspect;

			// The height follows the drawn rectangle's proportions. Example: a full page of
			// 1024×3000 with width 200 gives 3000/1024 = 2.9296875, so the height is (int)585.94 =
			// 585. A region of 800×600 with width 200 gives 150.
			if((m_bAspect == true) || (m_bFullScreen == true)){
				dbAspect = (Double)rect.Height / rect.Width;
				szRegionOld.Width  = m_szDstImg.Width;
				szRegionOld.Height = (int)(m_szDstImg.Width * dbAspect);
			}
			else{
				// Without either option, the thumbnail takes both entered sizes, so it may be
				// stretched.
				szRegionOld.Width  = m_szDstImg.Width;
				szRegionOld.Height = m_szDstImg.Height;
			}

			// Scales the whole capture bitmap down (or up) to the thumbnail size.
			Image BufBitmap = bitmap.GetThumbnailImage(
									szRegionOld.Width,
									szRegionOld.Height,
									new Image.GetThumbnailImageAbort(thumbnailCallback),
									IntPtr.Zero);

			// The thumbnail goes through a BMP file in the user's temporary folder. Whatever the
			// insert does, the file, the drawing objects and the browser are released after it and
			// the URL box is given back.
			String strTempFile = Path.Combine(Path.GetTempPath(), "temp.bmp");
			try{
				//画像書き込み出力
				BufBitmap.Save(strTempFile, System.Drawing.Imaging.ImageFormat.Bmp);

				// Each case places the picture at 0,0 at the thumbnail size, embedded rather than
				// linked (LinkToFile false, SaveWithDocument true), with shadow style 6 at 80%
				// transparency.
				switch(m_nApplication){
					case c_nPowerPoint:
					Microsoft.Office.Interop.PowerPoint._Application appPower;
					Microsoft.Office.Interop.PowerPoint.Shape        shpPower;

					appPower = AddinModule.m_addinModule.HostApplication as Microsoft.Office.Interop.PowerPoint._Application;
					// The picture goes onto the slide range of the current selection in the active
					// window.
					shpPower = appPower.ActiveWindow.Selection.SlideRange.Shapes.AddPicture(strTempFile,MsoTriState.msoFalse, MsoTriState.msoTrue, 0, 0,szRegionOld.Width, szRegionOld.Height);
					shpPower.Shadow.Type         = MsoShadowType.msoShadow6;
					shpPower.Shadow.Transparency = 0.8f;
					break;

					case c_nExcel:
					Microsoft.Office.Interop.Excel._Application appExcel;
					Microsoft.Office.Interop.Excel.Shape        shpExcel;
					Microsoft.Office.Interop.Excel.Worksheet    wrkSheet;

					appExcel = AddinModule.m_addinModule.HostApplication as Microsoft.Office.Interop.Excel._Application;
					// The picture goes onto the active sheet of the active workbook.
					wrkSheet = (Microsoft.Office.Interop.Excel.Worksheet)(appExcel.ActiveWorkbook.ActiveSheet);
					shpExcel = wrkSheet.Shapes.AddPicture(strTempFile, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoTrue, 0, 0, szRegionOld.Width, szRegionOld.Height);
					shpExcel.Shadow.Type         = Microsoft.Office.Core.MsoShadowType.msoShadow6;
					shpExcel.Shadow.Transparency = 0.8f;
					break;

					case c_nWord:
					Microsoft.Office.Interop.Word._Application appWord;
					Microsoft.Office.Interop.Word.Window       windowWord;

					Microsoft.Office.Interop.Word.Shape        shpWord;

					// Word's AddPicture takes its optional arguments as ref object, so each value
					// is boxed into an object local first.
					object objMsoTriStateFalse = new object();
					object objMsoTriStateTrue  = new object();
					object objWidth            = new object();
					object objHight            = new object();

					object objLeft             = new object();
					object objTop              = new object();

					appWord     = AddinModule.m_addinModule.HostApplication as Microsoft.Office.Interop.Word._Application;
					windowWord  = appWord.ActiveDocument.ActiveWindow;

					objMsoTriStateFalse = MsoTriState.msoFalse;
					objMsoTriStateTrue  = MsoTriState.msoTrue;
					objWidth            = szRegionOld.Width;
					objHight            = szRegionOld.Height;

					shpWord = windowWord.Selection.ShapeRange.CanvasItems.AddPicture(strTempFile, ref objMsoTriStateFalse, ref objMsoTriStateTrue, ref objWidth, ref objHight, ref objLeft, ref objTop);
	                shpWord.Shadow.Type = MsoShadowType.msoShadow6;
	                shpWord.Shadow.Transparency = 0.8f;
					break;

				}
			}
			finally{
				// The temporary file can be deleted: a picture inserted from it is embedded in the
				// document.
				File.Delete(strTempFile);

				// The Graphics is disposed before the bitmap it draws on.
				graphics.Dispose();
				bitmap.Dispose();
				BufBitmap.Dispose();
				m_webBrowser.Dispose();
				m_frmDummy.Dispose();
				m_frmDummy   = null;
				m_webBrowser = null;

				// Black text and the saved URL replace the gray busy text shown while loading.
				m_toolURL.ForeColor = Color.FromArgb(255, 0, 0 ,0);
				m_toolURL.Text      = m_strURL;
			}
		}

		/// <summary>
		/// Handler for NewWindow; setting Cancel stops the window from opening.
		/// </summary>
		private void newWindow(Object sender, CancelEventArgs e)
		{
			e.Cancel = true;
		}

		/// <summary>
		/// HIMETRIC units are 0.01 mm, which is 2540 per inch. Pixels are divided by the device's
		/// dots per inch, and adding 0.5 before truncation rounds positive sizes to the nearest
		/// unit. Example: 800 × 2540 / 96 = 21166.67, which becomes 21167.
		/// </summary>
		private Size convertPixelToHIMETRIC(Size size, IntPtr hdc)
		{
			Size sizeResult = new Size();

			sizeResult.Width  = (int)((size.Width * 2540.0) / GetDeviceCaps(hdc, DEVICECAPS.LOGPIXELSX) + 0.5);
			sizeResult.Height = (int)((size.Height * 2540.0) / GetDeviceCaps(hdc, DEVICECAPS.LOGPIXELSY) + 0.5);

			return(sizeResult);
		}

		public void setSrcImgSize(Size szSrcImg)
		{
			this.m_szSrcImg = szSrcImg;
		}
		/// <summary>
		/// Changes the fields of the stored Size in place. The int arguments here come from Int16
		/// values parsed by the callers.
		/// </summary>
		public void setSrcImgSize(int nWidth, int nHeight)
		{
			this.m_szSrcImg.Width  = nWidth;
			this.m_szSrcImg.Height = nHeight;
		}

		public void setDstImgSize(Size szDstImg)
		{
			this.m_szDstImg = szDstImg;
		}
		public void setDstImgSize(int nWidth, int nHeight)
		{
			this.m_szDstImg.Width  = nWidth;
			this.m_szDstImg.Height = nHeight;
		}

		public void setAspect(Boolean bAspect)
		{
			this.m_bAspect = bAspect;
		}

		public void setFullScreen(Boolean bFullScreen)
		{
			this.m_bFullScreen = bFullScreen;
		}

		/// <summary>
		/// Same steps as getClick. No control in this class is wired to it.
		/// </summary>
		private void m_btnGet_Click(object sender, EventArgs e)
		{
			String strURL = m_edtURL.Text;
			Int16 nSrcWidth    = Convert.ToInt16(m_edtSrcWidth.Text);
			Int16 nSrcHight    = Convert.ToInt16(m_edtSrcHeight.Text);
			Int16 nDstWidth    = Convert.ToInt16(m_edtDstWidth.Text);
			Int16 nDstHight    = Convert.ToInt16(m_edtDstHeight.Text);

			Boolean bFullScreen = m_chkFullScreen.Checked;
			Boolean bAspect     = m_chkAspect.Checked;

			this.setAspect(bAspect);
			this.setFullScreen(bFullScreen);
			setSrcImgSize(nSrcWidth, nSrcHight);
			setDstImgSize(nDstWidth, nDstHight);

			if(strURL.Length > 0){
				this.getThumbnailWeb(strURL);
			}
		}

		/// <summary>
		/// Handler wired to the hidden button; it repeats getClick. Setting sender and e to null
		/// only clears the local parameters.
		/// </summary>
		private void m_btnGet_Click_1(object sender, EventArgs e)
		{
			String strURL   = m_edtURL.Text;
			Int16 nSrcWidth = Convert.ToInt16(m_edtSrcWidth.Text);
			Int16 nSrcHight = Convert.ToInt16(m_edtSrcHeight.Text);
			Int16 nDstWidth = Convert.ToInt16(m_edtDstWidth.Text);
			Int16 nDstHight = Convert.ToInt16(m_edtDstHeight.Text);

			Boolean bFullScreen = m_chkFullScreen.Checked;
			Boolean bAspect = m_chkAspect.Checked;

			this.setAspect(bAspect);
			this.setFullScreen(bFullScreen);
			setSrcImgSize(nSrcWidth, nSrcHight);
			setDstImgSize(nDstWidth, nDstHight);

			if(strURL.Length > 0)
			{
				this.getThumbnailWeb(strURL);
			}

			sender = null;
			e = null;
		}

		private void m_toolGet_Click(object sender, EventArgs e)
		{
			// While a page loads, the URL box shows the busy text and the capture keeps its URL
			// and sizes: Get does nothing.
			if(m_webBrowser != null){
				return;
			}

			try{
				// A parse error is swallowed here, so a bad size entry does nothing.
				String strURL   = m_toolURL.Text;
				Int16  nSrcWidth = Convert.ToInt16(m_toolSrcWidth.Text);
				Int16  nSrcHight = Convert.ToInt16(m_toolSrcHeight.Text);
				Int16  nDstWidth = Convert.ToInt16(m_toolDstWidth.Text);
				Int16  nDstHight = Convert.ToInt16(m_toolDstHeight.Text);

				Boolean bFullScreen = m_menuFullScreen.Checked;
				Boolean bAspect = m_menuAspect.Checked;

				this.setAspect(bAspect);
				this.setFullScreen(bFullScreen);
				setSrcImgSize(nSrcWidth, nSrcHight);
				setDstImgSize(nDstWidth, nDstHight);

				if(strURL.Length > 0){
					// The text is saved before it is replaced, so documentComplete and the error
					// path below can put it back.
					m_strURL            = strURL;
					m_toolURL.Text      = "取得中";
					m_toolURL.ForeColor = Color.FromArgb(255, 192, 192 ,192);
					try{
						this.getThumbnailWeb(strURL);
					}
					catch(Exception ex){
						// A capture that could not start releases what it made, gives the URL
						// back and says why.
						if(m_frmDummy != null){
							m_frmDummy.Dispose();
						}
						// Clearing m_webBrowser here is what lets the next Get click start a new
						// capture.
						m_frmDummy   = null;
						m_webBrowser = null;
						m_toolURL.ForeColor = Color.FromArgb(255, 0, 0 ,0);
						m_toolURL.Text      = m_strURL;
						System.Windows.Forms.MessageBox.Show(ex.Message);
					}
				}
			}
			catch{
			}

			sender = null;
			e = null;
		}

		/// <summary>
		/// Opens the product's home address in the shell's default handler.
		/// </summary>
		private void toolStripButton1_Click(object sender, EventArgs e)
		{
			Process.Start("http://www.product-home.example/");
		}

		/// <summary>
		/// Toggles Checked by hand. Full screen derives both the capture size and the thumbnail
		/// height, so those boxes are disabled while it is on. Turning it off re-enables the
		/// thumbnail height only if aspect is also off.
		/// </summary>
		private void m_menuFullScreen_Click(object sender, EventArgs e)
		{
			if(m_menuFullScreen.Checked == true){
				m_menuFullScreen.Checked  = false;
				m_toolSrcWidth.Enabled    = true;
				m_toolSrcHeight.Enabled   = true;

				if(m_menuAspect.Checked == false){
					m_toolDstHeight.Enabled   = true;
				}
			}
			else{
				m_menuFullScreen.Checked  = true;
				m_toolSrcWidth.Enabled    = false;
				m_toolSrcHeight.Enabled   = false;
				m_toolDstHeight.Enabled   = false;
			}
		}

		/// <summary>
		/// The thumbnail height box stays disabled while either aspect or full screen is checked,
		/// because the height is then computed from the page's proportions.
		/// </summary>
		private void m_menuAspect_Click(object sender, EventArgs e)
		{
			if(m_menuAspect.Checked == true){
				m_menuAspect.Checked  = false;
				
				if(m_menuFullScreen.Checked == false){
					m_toolDstHeight.Enabled   = true;
				}
			}
			else{
				m_menuAspect.Checked  = true;
				m_toolDstHeight.Enabled   = false;
			}
		}

		/// <summary>
		/// OleDraw renders the object's content into the HDC within the given bounds. GetDeviceCaps
		/// supplies the LOGPIXELSX and LOGPIXELSY dots-per-inch values used for the HIMETRIC
		/// conversion.
		/// </summary>
		[DllImport("ole32")]
		private static extern int OleDraw(IntPtr pUnk, DVASPECT dwAspect, IntPtr hdcDraw, ref Rectangle lprcBounds);
		[DllImport("gdi32")]
		private static extern int GetDeviceCaps(IntPtr hdc, DEVICECAPS caps);
	}
}
