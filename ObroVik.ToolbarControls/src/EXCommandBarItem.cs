/*
 * Tracks one Office command bar and the control windows hosted on it. The constructor reads the
 * bar's name and position through late-bound reflection. If the bar's window handle is not yet
 * known, a half-second timer searches the host window's children for it, then installs a hook and
 * shows the controls. Show and Hide reparent each control's container window into or out of the
 * bar while redraws on the host are locked. Dispose releases the hook and every control item, then
 * detaches this object from its owner.
 */
using System;
using System.Text;
using System.Drawing;
using System.Reflection;
using System.Collections;
using System.Windows.Forms;

namespace ObroVik.ToolbarControls {

internal class EXCommandBarItem : CollectionBase, IDisposable {
	private bool disposed = false;
	/// <summary>
	/// Set while Show or Hide is reparenting windows, so that a nested call returns at once.
	/// </summary>
	private bool locked = false;
	private OBDELIXAdapterManager owner = null;
	private object commandBar = null;
	private string commandBarName = null;
	private IntPtr hostWindowHWND = IntPtr.Zero;
	private IntPtr commandBarHWND = IntPtr.Zero;
	private System.Windows.Forms.Timer timer = null;
	private EXCommandBarHook hook = null;
	private IntPtr lastFocused = IntPtr.Zero;
	private IntPtr lastActive = IntPtr.Zero;
	private bool isWordEditor = false;
	private bool needSetFocus = false;

	internal bool visible = false;
	internal int location = 0;
	internal bool isFloating = false;
	
	internal EXCommandBarItem(OBDELIXAdapterManager owner, object commandBar, IntPtr hostWindowHWND, IntPtr commandBarHWND) {
		this.owner = owner;
		this.commandBar = commandBar;
		this.commandBarName = (string)commandBar.GetType().InvokeMember("CommandBarName", BindingFlags.GetProperty, null, commandBar, null);

		OBDELIXMsoBarPosition position = (OBDELIXMsoBarPosition)commandBar.GetType().InvokeMember("Position", BindingFlags.GetProperty, null, commandBar, null);
		// Docked left or right gives 1, and every other position, floating included, gives 0.
		this.location = (position == OBDELIXMsoBarPosition.obdelixMsoBarLeft || position == OBDELIXMsoBarPosition.obdelixMsoBarRight) ? 1 : 0;
		this.isFloating = position == OBDELIXMsoBarPosition.obdelixMsoBarFloating;

		this.hostWindowHWND = hostWindowHWND;
		this.needSetFocus = false;
		this.isWordEditor = false;
		// If the class name lookup throws, isWordEditor stays false.
		try {
			StringBuilder wClassName = new StringBuilder(260);
			Win32API.GetClassName(this.hostWindowHWND, wClassName, wClassName.Capacity);
			this.isWordEditor = wClassName.ToString().ToUpper() == "OPUSAPP";
		} catch {}
		this.commandBarHWND = commandBarHWND;

		if (commandBarHWND != IntPtr.Zero) {
			this.hook = new EXCommandBarHook(this, commandBarHWND);
		} else {
			this.hook = null;
		}
		// The timer starts at once only when the bar handle is unknown; otherwise SetLocationLater
		// starts it.
		this.timer = new System.Windows.Forms.Timer();
		this.timer.Enabled = false;
		this.timer.Interval = 500;//0.5 sec
		this.timer.Tick += new EventHandler(timerElapsed);
		if (commandBarHWND == IntPtr.Zero) {
			this.timer.Enabled = true;
		}
	}
	~EXCommandBarItem() {
		Dispose();
	}
	public void Dispose() {
		if (!this.disposed) {
			this.disposed = true;
			
			// The hook goes first, then Clear disposes every control item before the owner drops
			// this bar.
			if (this.hook != null) {
				this.hook.Dispose();
			}
			Clear();
			
			this.timer.Dispose();

			this.owner.Remove(this);
			this.owner = null;
			this.commandBar = null;
			this.hostWindowHWND = IntPtr.Zero;
			this.commandBarHWND = IntPtr.Zero;
		}
		GC.SuppressFinalize(this);
	}
	internal EXControlItem this[int index]{
		get {return (EXControlItem) List[index];}
	}
	/// <summary>
	/// Same result as the indexer.
	/// </summary>
	internal EXControlItem Items(int index){
		return this[index];
	}
	internal void Remove(EXControlItem control) {
		// Controls that are not in the list are ignored.
		if (List.IndexOf(control) != -1) {
			List.Remove(control);
		}
	}
	internal void Clear() {
		while (List.Count > 0) {
			this[0].Dispose();
		}
	}
	internal void AddControlItem(object control) {
		EXControlItem controlItem = new EXControlItem(this, control);
		List.Add(controlItem);
		// Only items added earlier are realigned; the new item is not moved here.
		if (this.commandBarHWND != IntPtr.Zero) {
			this.AdjustControlsBefore(controlItem);
		}
	}	
	/// <summary>
	/// Returns the matching item rather than a position, compares by reference, and gives null when
	/// nothing matches.
	/// </summary>
	internal EXControlItem IndexOf(object control) {
		foreach (EXControlItem item in this) {
			if (item.OBDELIXControl == control) {
				return item;
			}
		}
		return null;
	}
	internal EXControlItem IndexOf(IntPtr formHWND) {
		foreach (EXControlItem item in this) {
			if (item.Container.WindowHandle == formHWND) {
				return item;
			}
		}
		return null;
	}
	internal EXControlItem IndexOfChildHandle(IntPtr hwnd) {
		foreach (EXControlItem item in this) {
			if (item.Container.Handle == hwnd) {
				return item;
			}
		}
		return null;
	}
	/// <summary>
	/// Wraps around at both ends: with 3 items, forward from index 2 gives 0 and backward from 0
	/// gives 2. A single item has no other item, so it returns null.
	/// </summary>
	internal EXControlItem GetNextControl(EXControlItem controlItem, bool forward) {
		if (this.Count == 1) {
			return null;
		}
		int index = List.IndexOf(controlItem);
		if (forward) {
			index ++;
			if (index >= this.Count) {
				index = 0;
			}
		}
		else {
			index --;
			if (index < 0) {
				index = this.Count - 1;
			}
		}
		return this[index];
	}
	/// <summary>
	/// Only arms the timer, so several calls before the next tick lead to one repositioning pass.
	/// </summary>
	internal void SetLocationLater() {
		if (timer.Enabled)
			return;
		timer.Enabled = true;
	}

	/// <summary>
	/// Returning false stops the enumeration at the first match. The class name is compared without
	/// regard to case, but the window text must equal the bar name exactly.
	/// </summary>
	private bool EnumChildWindowsCallback(IntPtr hwnd, int lParam) {
		StringBuilder className = new StringBuilder(260);
		StringBuilder text = new StringBuilder(260);
		Win32API.GetClassName(hwnd, className, className.Capacity);
		Win32API.GetWindowText(hwnd, text, text.Capacity);
		if ((className.ToString().ToUpper() == "MSOCOMMANDBAR") && (text.ToString() == commandBarName)) {
			commandBarHWND = hwnd;
			return false;
		}
		return true;
	}
	private void timerElapsed(object sender, EventArgs e) {
		// Disabling the timer first makes each tick a single pass unless it is armed again below.
		if (!timer.Enabled)
			return;

		timer.Enabled = false;
		if (commandBarHWND == IntPtr.Zero) {
			Win32API.EnumChildWindows(HostWindowHWND, new Win32API.EnumChildWindowsDelegate(EnumChildWindowsCallback), 0);
			if (commandBarHWND != IntPtr.Zero) {
				this.hook = new EXCommandBarHook(this, commandBarHWND);
				Show();
			} else {
				// Polls every 500 ms until the bar window appears.
				this.timer.Enabled = true;
			}
		}
		else {
			foreach (EXControlItem item in this) {
				item.Container.SetLocation();
			}
		}
	}
	internal void Show() {
		if (this.visible || locked) {
			return;
		}

		try {
			this.visible = true;
			locked = true;
			Win32API.LockWindowUpdate(HostWindowHWND);
				foreach (EXControlItem item in this) {
					// IsChild is true only while the window is being reparented and is cleared
					// afterwards.
					item.Container.IsChild = true;
					Win32API.SetParent(item.Container.Handle, CommandBarHWND);
					Win32API.ShowWindow(item.Container.Handle, Win32API.SW_SHOWNOACTIVATE);
					// Items that already have a stored offset keep their position; only items with
					// an empty offset are placed again.
					if (item.OffsetOfCommandBar.IsEmpty) {
						item.Container.SetLocation();
					}
					item.Container.IsChild = false;
				}
		} catch {}
		finally {
			// Runs even when an exception was swallowed, so host redraws resume and the lock flag
			// clears.
			Win32API.LockWindowUpdate(IntPtr.Zero);
			locked = false;
		}
	}
	internal void Hide(bool setFocus) {
		if (!this.visible || locked) {
			return;
		}

		try {
			this.visible = false;
			locked = true;
			Win32API.LockWindowUpdate(HostWindowHWND);
				foreach (EXControlItem item in this) {
					item.Container.IsChild = true;
					// Each window is hidden before it is detached, the reverse of the order used
					// in Show.
					Win32API.ShowWindow(item.Container.Handle, Win32API.SW_HIDE);
					Win32API.SetParent(item.Container.Handle, IntPtr.Zero);
					item.Container.IsChild = false;
				}
		} catch {}
		finally {
			Win32API.LockWindowUpdate(IntPtr.Zero);
			locked = false;
		}
	}
	/// <summary>
	/// Skips the locked guard and the redraw lock, and runs whether or not the bar is currently
	/// visible.
	/// </summary>
	internal void HideBeforeDispose() {
		try {
			this.visible = false;
			foreach (EXControlItem item in this) {
				item.Container.IsChild = true;
				Win32API.ShowWindow(item.Container.Handle, Win32API.SW_HIDE);
				Win32API.SetParent(item.Container.Handle, IntPtr.Zero);
			}
		} catch {}
	}
	internal void SizeChanged() {
		try {
			Win32API.LockWindowUpdate(HostWindowHWND);
			foreach (EXControlItem item in this) {
				// Clearing the offset makes SetLocation compute each position from scratch after a
				// resize.
				item.OffsetOfCommandBar = System.Drawing.Point.Empty;
				item.Container.SetLocation();
			}
		} catch {}
		finally {
			Win32API.LockWindowUpdate(IntPtr.Zero);
		}
	}
	/// <summary>
	/// Each control before the given item gets its screen Left/Top converted to bar-client
	/// coordinates. For example, a control at screen (300,120) on a bar whose client origin is at
	/// screen (250,100) gives (50,20). That point is stored as the offset and the container is
	/// moved only when it changed. Nothing happens while the bar window is hidden.
	/// </summary>
	private void AdjustControlsBefore(EXControlItem item) {
		if (Win32API.IsWindowVisible(commandBarHWND)) {
			for (int i = 0; i < this.Count; i++) {
				if (this[i] == item) {
					break;
				}
				// Items whose ControlObj is null are skipped.
				ICommandBarControl control = (ICommandBarControl) this[i].OBDELIXControl.GetType().InvokeMember("ControlObj", BindingFlags.GetProperty, null, this[i].OBDELIXControl, null);
				if (control == null) {
					continue;
				}
				try {
					Win32API.POINT point = new Win32API.POINT(control.Left, control.Top);
					Win32API.ScreenToClient(commandBarHWND, ref point);
					if (this[i].OffsetOfCommandBar != (System.Drawing.Point)point) {
						this[i].OffsetOfCommandBar = (System.Drawing.Point)point;
						this[i].Container.Location = (System.Drawing.Point)point;
					}
				} catch {}
			}
		}
	}
	internal OBDELIXAdapterManager Owner {
		get {return owner;}
	}
	internal EXCommandBarHook Hook {
		get {
			return this.hook;
		}
	}
	internal object CommandBar {
		get {
			return this.commandBar;
		}
	}
	internal string CommandBarName {
		get {
			return this.commandBarName;
		}
	}
	internal IntPtr HostWindowHWND {
		get {
			return this.hostWindowHWND;
		}
	}
	internal IntPtr CommandBarHWND {
		get {
			return this.commandBarHWND;
		}
		// The timer search assigns the field directly; this setter lets other code replace the
		// handle.
		set {
			this.commandBarHWND = value;
		}
	}
	internal bool IsWordEditor {
		get {
			return this.isWordEditor;
		}
	}
	/// <summary>
	/// LastFocused, LastActive and NeedSetFocus are only stored here, and nothing in this class
	/// reads them.
	/// </summary>
	internal IntPtr LastFocused {
		get {
			return this.lastFocused;
		}
		set {
			this.lastFocused = value;
		}
	}
	internal IntPtr LastActive {
		get {
			return this.lastActive;
		}
		set {
			this.lastActive = value;
		}
	}
	internal bool NeedSetFocus {
		get {
			return this.needSetFocus;
		}
		set {
			this.needSetFocus = value;
		}
	}
}
}
