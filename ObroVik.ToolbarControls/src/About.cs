using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;

using System.Diagnostics;

namespace ObroVik.ToolbarControls
{
	/// <summary>
	/// Summary description for About.
	/// </summary>
	internal class About : System.Windows.Forms.Form 
	{
		private System.Windows.Forms.Button btnOK;
		private About.MyLabel label2;
		private About.MyLabel linkLabel2;
		private About.MyLabel versionLabel;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Splitter splitter1;
		private System.ComponentModel.IContainer components;
		private About.MyLabel label1;
		private About.MyPanel panel2;
		/// <summary>
		/// Starts empty and is read and written only through the Status property.
		/// </summary>
		private System.String status = "";

		/// <summary>
		/// Paints itself double-buffered and repaints on every resize, so the docked background
		/// image is redrawn whole when the dialog lays out.
		/// </summary>
		private class MyPanel : System.Windows.Forms.Panel
		{
			public MyPanel()
			{
				this.SetStyle(ControlStyles.UserPaint, true);			
				this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);			
				this.SetStyle(ControlStyles.DoubleBuffer, true);
				this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
				this.SetStyle(ControlStyles.ResizeRedraw, true);
			}
		}

		/// <summary>
		/// Label meant to be drawn over the panel's background image: it is double-buffered, it
		/// takes a transparent back color, and it invalidates itself after most events that could
		/// leave stale pixels.
		/// </summary>
		private class MyLabel : System.Windows.Forms.Label
		{
			private System.ComponentModel.Container components = null;
			public MyLabel()
			{
				this.InitializeComponent();
				this.SetStyle(ControlStyles.UserPaint, true);			
				this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);			
				this.SetStyle(ControlStyles.DoubleBuffer, true);
				this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
				// Alpha 0 makes the white fully transparent; the SupportsTransparentBackColor
				// style set above is what lets the control accept an alpha below 255.
				this.BackColor = Color.FromArgb(0, Color.White);
			}
			/// <summary>
			/// Each override here calls the base handler first and then invalidates, forcing a full
			/// repaint; mouse leave and focus changes only call the base.
			/// </summary>
			protected override void OnResize(EventArgs e)
			{
				base.OnResize(e);
				this.Invalidate();
			}
			protected override void OnKeyDown(KeyEventArgs e)
			{
				base.OnKeyDown(e);
				this.Invalidate();
			}
			protected override void OnKeyUp(KeyEventArgs e)
			{
				base.OnKeyUp(e);
				this.Invalidate();
			}
			protected override void OnKeyPress(KeyPressEventArgs e)
			{
				base.OnKeyPress(e);
				this.Invalidate();
			}
			protected override void OnMouseUp(MouseEventArgs e)
			{
				base.OnMouseUp(e);
				this.Invalidate();
			}
			protected override void OnGiveFeedback(GiveFeedbackEventArgs gfbevent)
			{
				base.OnGiveFeedback(gfbevent);
				this.Invalidate();
			}
			protected override void OnMouseLeave(EventArgs e)
			{
				base.OnMouseLeave(e);
			}
			protected override void OnChangeUICues(UICuesEventArgs e)
			{
				base.OnChangeUICues (e);
				this.Invalidate();
			}
			protected override void OnGotFocus(EventArgs e)
			{
				base.OnGotFocus (e);
			}
			protected override void OnLostFocus(EventArgs e)
			{
				base.OnLostFocus (e);
			}
			protected override void OnFontChanged(EventArgs e)
			{
				base.OnFontChanged (e);
				this.Invalidate();
			}
			protected override void OnTextChanged(EventArgs e)
			{
				base.OnTextChanged (e);
				this.Invalidate();
			}
			/// <summary>
			/// The base handling runs first, then the code acts by message number: after 15 it
			/// resets the back color to transparent white, after 276, 277, left-button-down, 516 or
			/// 515 it invalidates, and after 512 it invalidates only when WParam is nonzero.
			/// </summary>
			protected override void WndProc(ref System.Windows.Forms.Message m)
			{
				base.WndProc (ref m);
				if (m.Msg == 15)
				{
					this.BackColor = Color.FromArgb(0, Color.White);
					return;
				}
				if (m.Msg == 276 || m.Msg == 277)
				{
					this.Invalidate();
					return;
				}
				if (m.Msg == Win32API.WM_LBUTTONDOWN || m.Msg == 516 || m.Msg == 515)
				{
					this.Invalidate();
					return;
				}
				if (m.Msg == 512)
				{
					if (m.WParam.ToInt32() != 0)
						this.Invalidate();
				}
			}
			protected override void Dispose( bool disposing )
			{
				if( disposing )
				{
					if (components != null) 
					{
						components.Dispose();
					}
				}
				base.Dispose( disposing );
			}
			/// <summary>
			/// Hides the base property. The getter drops alpha, so a stored ARGB (0,255,255,255)
			/// reads back as opaque (255,255,255,255), while the setter keeps the alpha it is
			/// given. InitializeComponent assigns opaque white through this setter, and the handler
			/// for message 15 restores alpha 0.
			/// </summary>
			public new Color BackColor
			{
				get
				{
					Color bc = base.BackColor;
					return Color.FromArgb(bc.R, bc.G, bc.B);
				}
				set
				{
					base.BackColor = value;
				}
			}
			/// <summary>
			/// Measures one "X" in the current font on a temporary Graphics, which is disposed
			/// before returning, and truncates the height to whole pixels.
			/// </summary>
			private int GetFontHeight()
			{
				Graphics gr = this.CreateGraphics();
				SizeF size = gr.MeasureString("X", this.Font);
				gr.Dispose();
				return (int)size.Height;
			}
			private void InitializeComponent()
			{	
				this.components = new System.ComponentModel.Container();
			}
		}

		public About()
		{			
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{			
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(About));
			this.linkLabel2 = new About.MyLabel();
			this.label2 = new About.MyLabel();
			this.versionLabel = new About.MyLabel();
			this.btnOK = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.label1 = new About.MyLabel();
			this.panel2 = new About.MyPanel();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// linkLabel2
			// 
			this.linkLabel2.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.linkLabel2.Cursor = System.Windows.Forms.Cursors.Hand;
			this.linkLabel2.Font = new System.Drawing.Font("Arial", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.linkLabel2.ForeColor = System.Drawing.Color.Blue;
			this.linkLabel2.Location = new System.Drawing.Point(5, 270);
			this.linkLabel2.Name = "linkLabel2";
			this.linkLabel2.Size = new System.Drawing.Size(285, 24);
			this.linkLabel2.TabIndex = 5;
			this.linkLabel2.TabStop = true;
			this.linkLabel2.Text = "www.add-in-express.com";
			this.linkLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.linkLabel2.Click += new System.EventHandler(this.linkLabel2_Click);
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.label2.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label2.Location = new System.Drawing.Point(5, 208);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(285, 16);
			this.label2.TabIndex = 1;
			this.label2.Text = "Copyright © Add-in Express Ltd. All rights reserved.";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// versionLabel
			// 
			this.versionLabel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.versionLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.versionLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			this.versionLabel.Location = new System.Drawing.Point(85, 86);
			this.versionLabel.Name = "versionLabel";
			this.versionLabel.Size = new System.Drawing.Size(195, 18);
			this.versionLabel.TabIndex = 0;
			this.versionLabel.Text = "Version {0}";
			this.versionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// btnOK
			// 
			this.btnOK.BackColor = System.Drawing.SystemColors.ControlLight;
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOK.Location = new System.Drawing.Point(200, 32);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			// 
			// panel1
			// 
			this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.btnOK});
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 298);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(294, 80);
			this.panel1.TabIndex = 3;
			// 
			// splitter1
			// 
			this.splitter1.BackColor = System.Drawing.SystemColors.ControlDark;
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitter1.Location = new System.Drawing.Point(0, 297);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(294, 1);
			this.splitter1.TabIndex = 4;
			this.splitter1.TabStop = false;
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.label1.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label1.Location = new System.Drawing.Point(24, 224);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(252, 48);
			this.label1.TabIndex = 6;
			this.label1.Text = "Add-in Express, OBDELIX Extensions, Vallarex, Pelnonia and Vallarex Software are tra" +
				"demarks or registered trademarks of Add-in Express Ltd.";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// panel2
			// 
			this.panel2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel2.BackgroundImage")));
			this.panel2.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.label2,
																				 this.versionLabel,
																				 this.label1,
																				 this.linkLabel2});
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(294, 297);
			this.panel2.TabIndex = 7;
			// 
			// About
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Window;
			this.CancelButton = this.btnOK;
			this.ClientSize = new System.Drawing.Size(294, 378);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.panel2,
																		  this.splitter1,
																		  this.panel1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "About";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Toolbar Controls .NET for Microsoft Office";
			this.Load += new System.EventHandler(this.About_Load);
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Public Properties

		public System.String Status
		{
			get
			{
				return status;
			}
			set
			{
				status = value;
			}
		}

		#endregion		
		
		/// <summary>
		/// Opens the Web in the system default browser
		/// </summary>
		///<param name="strURL"> the URL adress </param>
		private void OpenBrowser(string strURL)			
		{    
			// With UseShellExecute true the URL is handed to the shell, which opens it with the
			// default handler; disposing the Process object only releases this object and does not
			// end the started process.
			Process p = new Process();			
			p.StartInfo.FileName =	strURL;
			p.StartInfo.UseShellExecute = true; 
			p.StartInfo.RedirectStandardOutput = false; 
			p.Start(); 			
			p.Dispose();
		}  		

		/// <summary>
		/// If opening the key or reading the value throws, the exception is swallowed and the
		/// version string stays empty.
		/// </summary>
		private void About_Load(object sender, System.EventArgs e)
		{			
			System.String strVersion = System.String.Empty;
			RegistryKey rk = null;		
			try
			{
				// A missing subkey makes OpenSubKey return null, so strVersion stays empty and the
				// label reads "Version ".
				rk = Registry.LocalMachine.OpenSubKey(@"Software\Add-in Express\InstalledProducts\Add-in Express .NET\Plugins\Toolbar Controls .NET for Microsoft Office", false);				
				if (rk != null)
				{   
					try
					{
						// The empty-string default covers a key without a Version value, so
						// ToString always has an object to convert.
						strVersion = rk.GetValue("Version", System.String.Empty).ToString();
					}
					catch {}
					rk.Close();
				}
			}
			catch {}
			// Relies on the label text still holding the "{0}" placeholder set in
			// InitializeComponent; a stored "2.1" gives "Version 2.1".
			this.versionLabel.Text = System.String.Format(versionLabel.Text, strVersion);						
		}

		/// <summary>
		/// Opens a fixed http address instead of reading it from the label's text.
		/// </summary>
		private void linkLabel2_Click(object sender, System.EventArgs e)
		{						
			this.OpenBrowser("http://www.add-in-express.com");
		}
	}
}
