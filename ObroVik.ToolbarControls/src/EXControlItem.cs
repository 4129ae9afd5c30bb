using System;
using System.Drawing;

namespace ObroVik.ToolbarControls {

/// <summary>
/// One advanced control of a command bar: owns the container form that holds the control's clone
/// and remembers where on the bar the container sits.
/// </summary>
internal class EXControlItem : IDisposable {
	private EXCommandBarItem owner = null;
	private object control = null;
	private MsoCommandBarShadow3 container = null;
	private Point offsetOfCommandBar = Point.Empty;
	private Size size = Size.Empty;

	internal EXControlItem(EXCommandBarItem owner, object control) {
		this.owner = owner;
		this.control = control;
		// The owner must be set first: the container reads the bar's window from it.
		this.container = new MsoCommandBarShadow3(this);
	}
	public void Dispose() {
		if (this.owner != null) {
			this.container.Dispose();
			// Takes the item out of its owner, which EXCommandBarItem.Clear relies on.
			this.owner.Remove(this);
			this.owner = null;
		}
	}
	internal object OBDELIXControl {
		get {return this.control;}
	}
	internal EXCommandBarItem Owner {
		get {return this.owner;}
	}
	internal MsoCommandBarShadow3 Container {
		get {return this.container;}
	}
	internal Point OffsetOfCommandBar {
		get {return this.offsetOfCommandBar;}
		set {this.offsetOfCommandBar = value;}
	}
	internal Size Size {
		get {return this.size;}
		set {this.size = value;}
	}
}
}
