/*
 * Shows a copy of an item's control inside an Office command bar, using a borderless form with no
 * taskbar button. Setting ControlItem clones the control named by the item's OBDELIXControl and
 * fills the form with it. If CommandBarHWND is non-zero, the setter then reparents the form into
 * that window and places it over the command bar control whose tag matches ControlTag. Focus and
 * window state are shared through controlItem.Owner. WndProc records the previously active and
 * focused windows on activation, and SetFocusToHost later restores and clears them. Keys the form
 * does not keep are handed back to the host, and Tab past the last control moves into the owner's
 * next item.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Text;
using System.Collections;
using System.Reflection;
using System.Security;
using System.Security.Permissions;
using ObroVik;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace ObroVik.ToolbarControls
{
	[DesignTimeVisible(false), ToolboxItem(false)]
	internal class MsoCommandBarShadow3 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Sent to the host window after activation so its frame is repainted.
		/// </summary>
		private const int WM_NCPAINT = 0x0085;
		private const int GWL_STYLE = -16;
		/// <summary>
		/// Set by IsChild only around the Win32 SetParent calls in SetParent.
		/// </summary>
		private const int WS_CHILD = 0x40000000;

		/// <summary>
		/// The item whose control is cloned. Its Owner holds the hook, the window handles and the
		/// saved focus state.
		/// </summary>
		private EXControlItem controlItem = null;

		/// <summary>
		/// Follows the native handle: set in CreateHandle and reset to zero in DestroyHandle.
		/// </summary>
		private IntPtr windowHandle;

		/// <summary>
		/// The clone of the item's control, parented to this form. It is disposed when ControlItem
		/// is set again and when the form is disposed.
		/// </summary>
		private Control instance = null;

		internal MsoCommandBarShadow3(EXControlItem controlItem)
		{
			this.InitializeComponent();

			this.FormBorderStyle = FormBorderStyle.None;
			this.ShowInTaskbar = false;
			this.MaximizeBox = false;
			this.MinimizeBox = false;

			// ControlTag is read by late-bound reflection. A non-string result makes the cast
			// throw.
			this.Text = (string)controlItem.OBDELIXControl.GetType().InvokeMember("ControlTag", BindingFlags.GetProperty, null, controlItem.OBDELIXControl, null);

			// Both fields are reset before the ControlItem setter runs, because its first step
			// disposes any non-null instance.
			this.windowHandle = IntPtr.Zero;
			this.instance = null;

			// Assigned last, so the border and taskbar settings are in place before the setter may
			// reparent and show the window.
			this.ControlItem = controlItem;
		}

		protected override void Dispose(bool disposing)
		{

			if (disposing)
			{
				if (instance != null)
				{
					instance.Dispose();
					instance = null;
				}
			}

			base.Dispose (disposing);
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged (e);
			// Keeps the owner's visible flag equal to this form's visibility on every change.
			this.controlItem.Owner.visible = this.Visible;
		}

		protected override void CreateHandle()
		{
			base.CreateHandle(); WindowHandle = this.Handle;
		}

		protected override void DestroyHandle()
		{
			base.DestroyHandle (); WindowHandle = IntPtr.Zero;
		}

		private void InitializeComponent()
		{
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(284, 232);
			this.Name = "MsoCommandBarShadow3";
		}
	
		/// <summary>
		/// Casts the number to Win32API.WindowsMessages and returns the member name. For a value
		/// the enum does not define, ToString gives the number's digits.
		/// </summary>
		private string WindowsMessageToText(int msg)
		{
			try
			{
				Win32API.WindowsMessages windowsMessages = (Win32API.WindowsMessages)msg;
				return windowsMessages.ToString();
			}
			catch
			{
				return "+++ unknown";
			}
		}

		protected override void WndProc(ref Message m)
		{
			// Every message, handled here or not, still reaches base.WndProc at the end.
			switch (m.Msg)
			{
				case Win32API.WM_MOUSEACTIVATE: 
					IntPtr focusRealHWND = Win32API.GetForegroundWindow();
				IntPtr hostWindowHWND = this.controlItem.Owner.HostWindowHWND;
					// Runs only when neither this form nor the host is the foreground window. The
					// host is raised first and then this form, so the form ends up above the host.
					if (focusRealHWND != this.Handle && focusRealHWND != hostWindowHWND)
					{
						Win32API.BringWindowToTop(hostWindowHWND);
						Win32API.BringWindowToTop(this.Handle);
					}
					break;
				
				case Win32API.WM_ACTIVATE: 
					// Only WA_ACTIVE and WA_CLICKACTIVE are handled. Deactivation is ignored.
					if (m.WParam.ToInt32() == Win32API.WA_ACTIVE || m.WParam.ToInt32() == Win32API.WA_CLICKACTIVE)
					{
						this.controlItem.Owner.NeedSetFocus = true;
						// LastFocused and LastActive are saved only while they are zero, so
						// repeated activations keep the first pair until SetFocusToHost clears
						// them. WM_ACTIVATE's LParam is the window being deactivated.
						if (this.controlItem.Owner.LastFocused == IntPtr.Zero)
						{
							this.controlItem.Owner.LastFocused = Win32API.GetFocus();
						}
						if (this.controlItem.Owner.LastActive == IntPtr.Zero)
						{
							this.controlItem.Owner.LastActive = m.LParam;
						}
						// WParam 1 makes the host draw its caption as active even though this form
						// holds activation.
						Win32API.SendMessage(this.controlItem.Owner.HostWindowHWND, Win32API.WM_NCACTIVATE, 1, 0);
						Win32API.SendMessage(this.controlItem.Owner.HostWindowHWND, WM_NCPAINT, 1, 0);
					}
					break;
				
				case Win32API.WM_DESTROY: 
					// Clearing the offset forces the next SetLocation to measure the command bar
					// control again.
					if ((this.controlItem != null) && (this.controlItem.Owner.Hook != null))
					{
						this.controlItem.Owner.Hook.Hidden = true;
						this.controlItem.OffsetOfCommandBar = Point.Empty;
					}
					break;
				
				case Win32API.WM_PARENTNOTIFY: 
					// A left click on a child window. LParam holds x in its low word and y in its
					// high word, in this form's client coordinates. For example, 0x00140032 gives
					// X=50, Y=20.
					if (m.WParam == (System.IntPtr)Win32API.WM_LBUTTONDOWN)
					{
						Win32API.POINT point = new Win32API.POINT();
						point.X = (int)m.LParam & 0xFFFF;
						point.Y = m.LParam.ToInt32() >> 16;
					
						// The hit test runs in the clone when it is a UserControl, and in this
						// form otherwise. Flag 0 does not skip hidden or disabled children.
						IntPtr hParent = ((this.instance is UserControl)? instance.Handle:this.Handle);
					
						IntPtr hChild = Win32API.ChildWindowFromPointEx(hParent, point, 0);

						StringBuilder strClassName = new StringBuilder(260);
						Win32API.GetClassName(hChild, strClassName, 260);
					
						// Only child windows whose class name, upper-cased, starts with
						// WINDOWSFORMS10.WINDOW are handled, and only while this form or one of
						// its descendants is active.
						if (strClassName.ToString().ToUpper().StartsWith("WINDOWSFORMS10.WINDOW"))
						{
							if (Win32API.GetActiveWindow() == this.Handle ||
								Win32API.IsChild(this.Handle, Win32API.GetActiveWindow()))
							{
								// The point goes from the parent's client coordinates to screen
								// coordinates and then to the child's.
								Win32API.ClientToScreen(hParent, ref point);
								Win32API.ScreenToClient(hChild, ref point);

								// Packs Y into the high word and X into the low word. For example,
								// X=12, Y=5 gives 0x0005000C. Because m is passed by reference,
								// base.WndProc also receives this rewritten LParam.
								m.LParam = (System.IntPtr)((point.Y << 16) | point.X);
							
								// WParam 1 marks the left button as down.
								Win32API.SendMessage(hChild, Win32API.WM_LBUTTONDOWN, 1, (int)m.LParam);
							}
						}
					}
					break;
			}

			base.WndProc (ref m);
		}

		/// <summary>
		/// Does nothing when Hook is null or hidden. With a cached offset it only moves the form
		/// there. Otherwise it finds the command bar control by ControlTag (FindControl searches
		/// recursively) and copies its size to the form and the item. It then converts the
		/// control's screen Left/Top into CommandBarHWND client coordinates and caches the result.
		/// A computed offset of (0,0) equals Point.Empty, so that case is measured again on every
		/// call. Any exception is swallowed, except a failed conversion, which asks the owner for
		/// SetLocationLater.
		/// </summary>
		internal void SetLocation()
		{
			try
			{
				if ((this.controlItem.Owner.Hook == null)) return;
				if (!this.controlItem.Owner.Hook.Hidden)
				{
					if (this.controlItem.OffsetOfCommandBar.IsEmpty)
					{
						ICommandBar commandBar = (ICommandBar)(this.controlItem.Owner.CommandBar.GetType().InvokeMember("CommandBarObj", BindingFlags.GetProperty, null, this.controlItem.Owner.CommandBar, null));
						if (commandBar != null)
						{
							object tag = controlItem.OBDELIXControl.GetType().InvokeMember("ControlTag", BindingFlags.GetProperty, null, controlItem.OBDELIXControl, null);
							ICommandBarControl commandBarControl = commandBar.FindControl(System.Type.Missing, System.Type.Missing, tag, System.Type.Missing, true);
							if (commandBarControl != null)
							{
								try 
								{
									this.Height = commandBarControl.Height;
									this.Width = commandBarControl.Width;
									this.controlItem.Size = this.Size;
									try
									{
										Win32API.POINT point = new Win32API.POINT(commandBarControl.Left, commandBarControl.Top);
										Win32API.ScreenToClient(this.controlItem.Owner.CommandBarHWND, ref point);
										this.controlItem.OffsetOfCommandBar = (Point)point;
										this.Location = this.controlItem.OffsetOfCommandBar;
									}
									catch 
									{
										this.controlItem.Owner.SetLocationLater();
									}
								}
								finally 
								{
									// The COM control is released whether or not sizing and
									// placement succeed.
									Marshal.ReleaseComObject(commandBarControl);
								}
							}
						}
					}
					else
						this.Location = this.controlItem.OffsetOfCommandBar;
				}
			}
			catch 
			{
			}
		}
	
		/// <summary>
		/// WS_CHILD is set only while Win32 SetParent runs and is cleared afterwards. With a
		/// command bar window, the form is reparented and shown without taking activation. With a
		/// zero handle it is hidden first and then given no parent. Nothing happens while the hook
		/// is null or hidden, and exceptions are swallowed.
		/// </summary>
		private void SetParent()
		{
			try
			{
				if ((this.controlItem.Owner.Hook == null)) return;
				if (!this.controlItem.Owner.Hook.Hidden)
				{
					if (controlItem.Owner.CommandBarHWND != IntPtr.Zero)
					{
						this.IsChild = true;	
						Win32API.SetParent(this.Handle, this.controlItem.Owner.CommandBarHWND);
						Win32API.ShowWindow(this.Handle, Win32API.SW_SHOWNOACTIVATE);
						this.IsChild = false;
					}
					else
					{
						this.IsChild = true;
						Win32API.ShowWindow(this.Handle, Win32API.SW_HIDE);
						Win32API.SetParent(this.Handle, this.controlItem.Owner.CommandBarHWND);
						this.IsChild = false;
					}
				}
			}
			catch {}
		}

		internal string HostVersion
		{
			get
			{
				return this.controlItem.Owner.Owner.HostVersion;
			}
		}

		/// <summary>
		/// 2 while the owner floats. Otherwise it is the owner's location value.
		/// </summary>
		internal int ControlLocation 
		{
			get 
			{ 
				if (this.controlItem.Owner.isFloating) return 2;
				return controlItem.Owner.location;
			}
		}

		/// <summary>
		/// Returns an adjusted copy of the item's offset, and the stored offset is left unchanged.
		/// While floating, Y drops by the small-caption and dialog-frame heights plus 1. For
		/// example, with metrics of 18 and 3, (40,30) becomes (40,8). When docked, location 1
		/// subtracts 2 from X and any other location subtracts 2 from Y, so (40,3) with location 1
		/// gives (38,3).
		/// </summary>
		internal Point OffsetOfCommandBar 
		{
			get 
			{ 
				Point point = controlItem.OffsetOfCommandBar;
			
				if (this.controlItem.Owner.isFloating)
				{
					point.Y -= Win32API.GetSystemMetrics(Win32API.SystemMetric.SM_CYSMSIZE);
					point.Y -= Win32API.GetSystemMetrics(Win32API.SystemMetric.SM_CYDLGFRAME);
					point.Y--;
				}
				else
				{
					if (controlItem.Owner.location == 1)
					{
						point.X -= 2;
					}
					else
					{
						point.Y -= 2;
					}
				}

				return point;
			}
		}

		internal EXControlItem ControlItem 
		{
			get {return this.controlItem;}
			set 
			{
				// The old clone is disposed before anything else, even if the new value is null.
				if (this.instance != null) this.instance.Dispose();
				
				controlItem = value;
				if (controlItem != null)
				{
					// The control to copy comes from the item's OBDELIXControl "Control" property,
					// read by reflection.
					Control source = (Control)controlItem.OBDELIXControl.GetType().InvokeMember("Control", BindingFlags.GetProperty, null, controlItem.OBDELIXControl, null);
					this.instance = Clone(source);
					this.instance.Dock = DockStyle.Fill;
					// SetParent runs before SetLocation because the offset is measured in the
					// command bar's client coordinates.
					if (this.controlItem.Owner.CommandBarHWND != IntPtr.Zero)
					{
						this.SetParent();
						this.SetLocation();
					}
				}
			}
		}

		internal Control Instance 
		{
			get {return this.instance;}
		}

		/// <summary>
		/// Rewrites the GWL_STYLE word. Setting true ORs in WS_CHILD. Setting false masks out
		/// WS_CHILD and the Win32API.WS_EX_CONTROLPARENT bit. Reading Handle creates the native
		/// window if none exists.
		/// </summary>
		internal bool IsChild
		{
			set 
			{
				if (value)
				{
					Win32API.SetWindowLong(this.Handle, GWL_STYLE, Win32API.GetWindowLong(this.Handle, GWL_STYLE) | WS_CHILD);
				}
				else
				{
					Win32API.SetWindowLong(this.Handle, GWL_STYLE, Win32API.GetWindowLong(this.Handle, GWL_STYLE) & ~WS_CHILD & ~Win32API.WS_EX_CONTROLPARENT);
				}
			}
		}	
	
		internal IntPtr WindowHandle 
		{
			get {return this.windowHandle;}
			set {this.windowHandle = value;}
		}

		private void SetFocusToHost()
		{
			// For IsWordEditor the host window is brought to the front. Otherwise the saved active
			// window is restored, then its focused control. In both cases the saved windows are
			// forgotten.
			if (this.controlItem.Owner.IsWordEditor)
			{
				Win32API.SetForegroundWindow(this.controlItem.Owner.HostWindowHWND);
				this.controlItem.Owner.LastActive = IntPtr.Zero; this.controlItem.Owner.LastFocused = IntPtr.Zero;
			}
			else
			{
				// Without a saved active window nothing is restored, and a saved LastFocused stays
				// as it is.
				if (this.controlItem.Owner.LastActive != IntPtr.Zero)
				{
					Win32API.SetActiveWindow(this.controlItem.Owner.LastActive);
					if (this.controlItem.Owner.LastFocused != IntPtr.Zero)
					{
						Win32API.SetFocus(this.controlItem.Owner.LastFocused);
						this.controlItem.Owner.LastFocused = IntPtr.Zero;
					}
					this.controlItem.Owner.LastActive = IntPtr.Zero;
				}
			}
		}
		
		protected override bool ProcessMnemonic(char charCode)
		{
			if (base.ProcessMnemonic(charCode)) return true;
			return false;
		}

		/// <summary>
		/// Routes keys. Base handling gets the first chance. Bare modifier keys and Ctrl+Alt chords
		/// go to base. Ctrl with C, V, X, Z or Insert stays in this form. Any other Ctrl chord,
		/// Alt+F4, and Alt chords that match no mnemonic here return focus to the host and post the
		/// key message there. The method then returns true so the form does not process the key
		/// again.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{

			if (base.ProcessCmdKey(ref msg, keyData)) return true;

			Keys key = (keyData & Keys.KeyCode);
			if (key == Keys.ShiftKey ||
				key == Keys.ControlKey ||
				key == Keys.Menu)
			{
				return base.ProcessCmdKey(ref msg, keyData);
			}

			if ((keyData & Keys.Alt) == Keys.Alt &&
				(keyData & Keys.Control) == Keys.Control)
			{
				return base.ProcessCmdKey(ref msg, keyData);
			}

			IntPtr focusRealHWND;
			if ((keyData & Keys.Control) == Keys.Control) 
			{
				switch (keyData)
				{
					case (Keys.Control | Keys.C):
					case (Keys.Control | Keys.V):
					case (Keys.Control | Keys.X):
					case (Keys.Control | Keys.Z):
					case (Keys.Control | Keys.Insert):
					case (Keys.Control | Keys.ShiftKey):
						break;
					case (Keys.Control | Keys.Y):
					case (Keys.Control | Keys.W):
					default:
						// In Outlook the message goes to the host window. Elsewhere it goes to the
						// saved focused window when there is one.
						if (this.controlItem.Owner.Owner.HostApp == OBDELIXOfficeHostApp.ohaOutlook)
						{
							this.SetFocusToHost();
							Win32API.PostMessage(controlItem.Owner.HostWindowHWND, (uint)msg.Msg, msg.WParam, msg.LParam);
						}
						else
						{
							// Read before SetFocusToHost, because that call clears LastFocused.
							focusRealHWND = controlItem.Owner.LastFocused;
							this.SetFocusToHost();
							if (focusRealHWND != IntPtr.Zero)
							{
								Win32API.PostMessage(focusRealHWND, (uint)msg.Msg, msg.WParam, msg.LParam);
							}
							else
							{
								Win32API.PostMessage(controlItem.Owner.HostWindowHWND, (uint)msg.Msg, msg.WParam, msg.LParam);
							}
						}
						return true;
				}
			}

			if ((keyData & Keys.Alt) == Keys.Alt) 
			{

				switch (keyData)
				{
					case (Keys.Menu | Keys.Alt):
						return base.ProcessCmdKey(ref msg, keyData);
					case (Keys.F4 | Keys.Alt):
						this.SetFocusToHost(); Win32API.PostMessage(controlItem.Owner.HostWindowHWND, (uint)msg.Msg, msg.WParam, msg.LParam);
						return true;
				}
		

				// With Alt removed, a single-character name occurs only for plain letter keys. For
				// example, Alt+F gives "F". Alt+1 gives "D1", and Alt+Shift+F gives "F, Shift", so
				// both skip the mnemonic search.
				Keys hotKey = (keyData & ~(Keys.Alt));
				if (hotKey.ToString().Length == 1)
				{
					// Alt plus a letter that is some control's mnemonic is left to base handling.
					if (this.SearchHotKey(Controls, hotKey))
					{
						return base.ProcessCmdKey(ref msg, keyData);
					}
				}

				if (this.controlItem.Owner.Owner.HostApp == OBDELIXOfficeHostApp.ohaOutlook)
				{
					this.SetFocusToHost(); Win32API.PostMessage(controlItem.Owner.HostWindowHWND, (uint)msg.Msg, msg.WParam, msg.LParam);
				}
				else
				{
					focusRealHWND = controlItem.Owner.LastFocused;
					this.SetFocusToHost();
					if (focusRealHWND != IntPtr.Zero)
					{
						Win32API.PostMessage(focusRealHWND, (uint)msg.Msg, msg.WParam, msg.LParam);
					}
					else
					{
						Win32API.PostMessage(controlItem.Owner.HostWindowHWND, (uint)msg.Msg, msg.WParam, msg.LParam);
					}
				}

				return true;
			}
		
			// Reached for the Ctrl clipboard and undo keys above and for keys with neither Ctrl
			// nor Alt.
			return base.ProcessCmdKey(ref msg, keyData);
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			try
			{
				if ((keyData & Keys.Shift) == 0 && (keyData & Keys.Control) == 0 && (keyData & Keys.Alt) == 0)
				{
					// Escape with no modifiers hands focus back to the host and is consumed.
					if ((keyData & Keys.KeyCode) == Keys.Escape)
					{
						this.SetFocusToHost();
						return true;
					}
				}
			}
			catch {}
		
			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// Acts only when the active control is the last one in the Tab direction. It then walks
		/// the owner's items with Owner.GetNextControl and selects the first control of each item's
		/// Container in that direction, descending into children when needed. The walk ends with
		/// true once it comes back to this item. A null next item inside the loop throws, and the
		/// catch turns that into base handling.
		/// </summary>
		protected override bool ProcessTabKey(bool forward)
		{
			try
			{
				if (this.ActiveControl != null && this.GetNextControl(this.ActiveControl, forward) == null)
				{
					EXControlItem nextcontrolItem = controlItem.Owner.GetNextControl(controlItem, forward);
					if (nextcontrolItem != null)
					{
						do
						{
							Control control = nextcontrolItem.Container.GetNextControl(null, forward);
							if (control != null)
							{
								if (control.CanSelect)
								{
									if (control.CanFocus)
									{
										control.Focus();
									}
									control.Select();
									if (control.HasChildren)
									{
										if (control.SelectNextControl(null, forward, true, true, true))
										{
											return true;
										}
									}
									return true;
								}
								else if (control.HasChildren)
								{
									if (control.SelectNextControl(null, forward, true, true, true))
									{
										return true;
									}
								}
							}
							if (nextcontrolItem == controlItem)
							{
								return true;
							}
							nextcontrolItem = nextcontrolItem.Owner.GetNextControl(nextcontrolItem, forward);
						}
						while (true);
					}
					return base.ProcessTabKey(forward);
				}
			}
			catch {}
			return base.ProcessTabKey(forward);
		}

		/// <summary>
		/// Searches depth-first through all nested controls for "&amp;" plus the key name in any
		/// Text, after upper-casing both. For example, "&amp;File" matches F.
		/// </summary>
		private bool SearchHotKey(Control.ControlCollection controls, Keys key)
		{
			foreach (Control control in controls)
			{
				if (control.Text.ToUpper().IndexOf("&" + key.ToString().ToUpper()) >= 0) return true;
				if (control.HasChildren)
				{
					if (this.SearchHotKey(control.Controls, key)) return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Creates a new control of the same runtime type through its parameterless constructor.
		/// For a UserControl, properties and events are copied to the control itself, and
		/// properties are copied pairwise to its children. Other controls get their properties and
		/// their Events list copied. The clone is parented to this form last.
		/// </summary>
		private Control Clone(Control control)
		{
			Type type = control.GetType();
			Control resultControl = (Control)Activator.CreateInstance(type);
			if (control is UserControl)
			{
				this.CopyPropertiesUC(resultControl, control);
				this.CopyEvents(resultControl, control); this.CopySubPropertiesUC(resultControl.Controls, control.Controls);
			}
			else
			{
				this.CopyProperties(resultControl, control);
				this.CopyEvents(resultControl, control);
			}
			resultControl.Parent = this;
			return resultControl;
		}

		/// <summary>
		/// Copies every writable property with a non-null value, except position, docking, parent
		/// and visibility. A property that is missing on the destination or fails to copy is
		/// skipped. Then, for each event whose name matches a field on both runtime types, the
		/// source field's delegate is copied into the destination field.
		/// </summary>
		private void CopyPropertiesUC(Control DestinationObject, Control SourceObject) 
		{
			PropertyDescriptorCollection DestinationObjectProperties = TypeDescriptor.GetProperties(DestinationObject);
			PropertyDescriptorCollection SourceObjectProperties = TypeDescriptor.GetProperties(SourceObject);
			String propertyName = String.Empty;
			Object value = null;
			//copy properties
			for (int i = 0; i < SourceObjectProperties.Count; i++) 
			{
				propertyName = SourceObjectProperties[i].Name;
				// docked or not position
				if (propertyName != "Dock" && 
					propertyName != "Top" &&
					propertyName != "Left" &&
					propertyName != "Location" &&
					propertyName != "WindowTarget" &&
					propertyName != "Parent" &&
					propertyName != "Visible") 
				{
					try 
					{
						if (!DestinationObjectProperties[propertyName].IsReadOnly) 
						{
							value = SourceObjectProperties[i].GetValue(SourceObject);
							if (value != null) 
							{
								DestinationObjectProperties[propertyName].SetValue(DestinationObject, value);
							}
						}
					}
					catch {}
				}
			}
			//copy events
			EventDescriptorCollection SourceEvents = TypeDescriptor.GetEvents(SourceObject);
			for (int i = 0; i < SourceEvents.Count; i++) 
			{
				EventDescriptor SourceEvent = SourceEvents[i];
				FieldInfo sourceField = SourceObject.GetType().GetField(SourceEvent.Name, BindingFlags.Instance|BindingFlags.Public|BindingFlags.NonPublic);
				if (sourceField != null) 
				{
					try 
					{
						Delegate sourceDelegate = (Delegate)sourceField.GetValue(SourceObject);
						if (sourceDelegate != null) 
						{
							FieldInfo destinationField = DestinationObject.GetType().GetField(SourceEvent.Name, BindingFlags.Instance|BindingFlags.Public|BindingFlags.NonPublic);
							if (destinationField != null)
							{
								destinationField.SetValue(DestinationObject, sourceDelegate);
							}
						}
					}
					catch {}
				}
			}
		}

		/// <summary>
		/// Like CopyPropertiesUC, but it also skips Controls. For a read-only property whose source
		/// value is an IList, each element is appended to the destination's list, cloned when
		/// ICloneable. Items already in that list are kept.
		/// </summary>
		private void CopyProperties(Control DestinationObject, Control SourceObject) 
		{
			PropertyDescriptorCollection DestinationObjectProperties = TypeDescriptor.GetProperties(DestinationObject);
			PropertyDescriptorCollection SourceObjectProperties = TypeDescriptor.GetProperties(SourceObject);
			String propertyName = String.Empty;
			Object value = null;
			//copy properties
			for (int i = 0; i < SourceObjectProperties.Count; i++) 
			{
				propertyName = SourceObjectProperties[i].Name;
				// docked or not position
				if (propertyName != "Controls" &&
					propertyName != "Dock" && 
					propertyName != "Top" &&
					propertyName != "Left" &&
					propertyName != "Location" &&
					propertyName != "WindowTarget" &&
					propertyName != "Parent" &&
					propertyName != "Visible") 
				{
					try 
					{
						if (DestinationObjectProperties[propertyName].IsReadOnly)
						{

							value = SourceObjectProperties[i].GetValue(SourceObject);
							if (value is IList)
							{
								IList value1, value2;
								value1 = value as IList;
								value2 = DestinationObjectProperties[propertyName].GetValue(DestinationObject) as IList;
								for (int j = 0; j < value1.Count; j++)
								{
									if (value1[j] is ICloneable)
									{
										value2.Add(((ICloneable)value1[j]).Clone());
									}
									else
									{
										value2.Add(value1[j]);
									}
								}
							}
							
						}
						else
						{
							value = SourceObjectProperties[i].GetValue(SourceObject);
							if (value != null) 
							{
								DestinationObjectProperties[propertyName].SetValue(DestinationObject, value);
							}
						}
					}
					catch {}
				}
			}
			//copy events
			EventDescriptorCollection SourceEvents = TypeDescriptor.GetEvents(SourceObject);
			for (int i = 0; i < SourceEvents.Count; i++) 
			{
				EventDescriptor SourceEvent = SourceEvents[i];
				FieldInfo sourceField = SourceObject.GetType().GetField(SourceEvent.Name, BindingFlags.Instance|BindingFlags.Public|BindingFlags.NonPublic);
				if (sourceField != null) 
				{
					try 
					{
						Delegate sourceDelegate = (Delegate)sourceField.GetValue(SourceObject);
						if (sourceDelegate != null) 
						{
							FieldInfo destinationField = DestinationObject.GetType().GetField(SourceEvent.Name, BindingFlags.Instance|BindingFlags.Public|BindingFlags.NonPublic);
							if (destinationField != null)
							{
								destinationField.SetValue(DestinationObject, sourceDelegate);
							}
						}
					}
					catch {}
				}
			}
		}

		/// <summary>
		/// Pairs children by index, so the destination must already hold at least as many children
		/// as the source, in the same order. Otherwise the indexer throws, and nothing here catches
		/// it.
		/// </summary>
		private void CopySubPropertiesUC(Control.ControlCollection DestinationCtrls, Control.ControlCollection SourceCtrls)
		{
			for (int i=0;i < SourceCtrls.Count; i++)
			{
				CopyPropertiesUC(DestinationCtrls[i], SourceCtrls[i]);
				if (SourceCtrls[i].HasChildren) 
				{
					CopySubPropertiesUC(DestinationCtrls[i].Controls, SourceCtrls[i].Controls);
				}
			}
		}

		/// <summary>
		/// Walks the private linked list inside the source's EventHandlerList through head, then
		/// each node's handler, key and next. Each delegate is cloned and added under the same key
		/// to the destination's Events, where AddHandler combines it with any handler already
		/// stored for that key.
		/// </summary>
		private void CopyEvents(Control DestinationObject, Control SourceObject)
		{
			PropertyInfo sourcePropertyInfo = SourceObject.GetType().GetProperty("Events", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			EventHandlerList sourceEventList = sourcePropertyInfo.GetValue(SourceObject, null) as EventHandlerList;
			if (sourceEventList != null) 
			{
				Object head = ListField(sourceEventList, "head");
				if (head != null)
				{
					do
					{
						Object value = ListField(head, "handler");
						if (value != null)
						{
							Delegate cloneDelegate = (value as Delegate).Clone() as Delegate;
							if (cloneDelegate != null)
							{
								Object key = ListField(head, "key");
								PropertyInfo destinationPropertyInfo = DestinationObject.GetType().GetProperty("Events", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
								EventHandlerList destinationEventList = destinationPropertyInfo.GetValue(DestinationObject, null) as EventHandlerList;
								destinationEventList.AddHandler(key, cloneDelegate);
							}
						}
						head = ListField(head, "next");
					}
					while (head != null);
				}
			} 
		}

		/// <summary>
		/// Reads a private field of the event list by its .NET Framework name or Mono's ("_" first).
		/// </summary>
		private static Object ListField(Object target, String name)
		{
			BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
			// If neither field name exists, GetField returns null and GetValue throws.
			return (target.GetType().GetField(name, flags) ?? target.GetType().GetField("_" + name, flags)).GetValue(target);
		}
	}
}
