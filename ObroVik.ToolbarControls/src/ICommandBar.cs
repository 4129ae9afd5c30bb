namespace ObroVik.ToolbarControls
{
	/// <summary>
	/// What the host's command bar object is used as: finds a control on the bar.
	/// </summary>
	public interface ICommandBar
	{
		ICommandBarControl FindControl(object Type, object Id, object Tag, object Visible, object Recursive);
	}

	/// <summary>
	/// What the host's command bar control is used as: its place and size in screen pixels.
	/// </summary>
	public interface ICommandBarControl
	{
		int Left { get; }
		int Top { get; }
		int Width { get; }
		int Height { get; }
	}
}
