// Stand-in for the Office interop assemblies (Office core, Excel, PowerPoint, Word), which can't
// be had here: declarations of the types and members that the add-in names, as the interop
// assemblies declare them, interfaces and enums alone. Nothing here implements them.
namespace Microsoft.Office.Core
{
	/// <summary>
	/// Only msoTrue and msoFalse are declared here; Office's MsoTriState also has msoCTrue,
	/// msoTriStateToggle and msoTriStateMixed.
	/// </summary>
	public enum MsoTriState
	{
		msoTrue = -1,
		msoFalse = 0
	}

	/// <summary>
	/// Office's MsoShadowType has many more members than msoShadow6.
	/// </summary>
	public enum MsoShadowType
	{
		msoShadow6 = 6
	}
}

namespace Microsoft.Office.Interop.Excel
{
	public interface _Application
	{
		Workbook ActiveWorkbook { get; }
	}

	public interface Workbook
	{
		object ActiveSheet { get; }
	}

	public interface Worksheet
	{
		Shapes Shapes { get; }
	}

	public interface Shapes
	{
		Shape AddPicture(string Filename, Microsoft.Office.Core.MsoTriState LinkToFile, Microsoft.Office.Core.MsoTriState SaveWithDocument, float Left, float Top, float Width, float Height);
	}

	public interface Shape
	{
		ShadowFormat Shadow { get; }
	}

	public interface ShadowFormat
	{
		Microsoft.Office.Core.MsoShadowType Type { get; set; }
		float Transparency { get; set; }
	}
}

namespace Microsoft.Office.Interop.PowerPoint
{
	public interface _Application
	{
		DocumentWindow ActiveWindow { get; }
	}

	public interface DocumentWindow
	{
		Selection Selection { get; }
	}

	public interface Selection
	{
		SlideRange SlideRange { get; }
	}

	public interface SlideRange
	{
		Shapes Shapes { get; }
	}

	public interface Shapes
	{
		Shape AddPicture(string FileName, Microsoft.Office.Core.MsoTriState LinkToFile, Microsoft.Office.Core.MsoTriState SaveWithDocument, float Left, float Top, float Width, float Height);
	}

	public interface Shape
	{
		ShadowFormat Shadow { get; }
	}

	public interface ShadowFormat
	{
		Microsoft.Office.Core.MsoShadowType Type { get; set; }
		float Transparency { get; set; }
	}
}

namespace Microsoft.Office.Interop.Word
{
	public interface _Application
	{
		Document ActiveDocument { get; }
	}

	public interface Document
	{
		Window ActiveWindow { get; }
	}

	public interface Window
	{
		Selection Selection { get; }
	}

	public interface Selection
	{
		ShapeRange ShapeRange { get; }
	}

	public interface ShapeRange
	{
		CanvasShapes CanvasItems { get; }
	}

	public interface CanvasShapes
	{
		Shape AddPicture(string FileName, ref object LinkToFile, ref object SaveWithDocument, ref object Left, ref object Top, ref object Width, ref object Height);
	}

	public interface Shape
	{
		ShadowFormat Shadow { get; }
	}

	public interface ShadowFormat
	{
		Microsoft.Office.Core.MsoShadowType Type { get; set; }
		float Transparency { get; set; }
	}
}
