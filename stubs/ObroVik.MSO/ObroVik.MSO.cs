// Stand-in for the add-in framework that the add-in module derives from, which can't be had
// here. It plays the part that the framework plays between the Office host and the module: on
// connect it adds the module's command bars to the host, one placeholder control per advanced
// control, and starts the module's control adapters; on disconnect it undoes that.
using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace ObroVik
{
	public enum OBDELIXOfficeHostApp
	{
		ohaExcel,
		ohaWord,
		ohaOutlook,
		ohaPowerPoint
	}

	public enum OBDELIXMsoBarPosition
	{
		obdelixMsoBarLeft = 0,
		obdelixMsoBarTop = 1,
		obdelixMsoBarRight = 2,
		obdelixMsoBarBottom = 3,
		obdelixMsoBarFloating = 4
	}
}

namespace ObroVik.MSO
{
	/// <summary>
	/// The base of an add-in module: the class that the host loads.
	/// </summary>
	public class OBDELIXAddinModule : Component
	{
		protected IContainer components;
		private object hostApplication;
		private ArrayList adapters = new ArrayList();

		public object HostApplication
		{
			get { return this.hostApplication; }
		}

		public OBDELIXOfficeHostApp HostType
		{
			get
			{
				string name = Convert.ToString(Late.Get(this.hostApplication, "Name"));
				if (name.IndexOf("Excel") != -1) return OBDELIXOfficeHostApp.ohaExcel;
				if (name.IndexOf("PowerPoint") != -1) return OBDELIXOfficeHostApp.ohaPowerPoint;
				if (name.IndexOf("Outlook") != -1) return OBDELIXOfficeHostApp.ohaOutlook;
				return OBDELIXOfficeHostApp.ohaWord;
			}
		}

		public ArrayList CommandBars
		{
			get
			{
				ArrayList bars = new ArrayList();
				foreach (IComponent component in this.components.Components)
					if (component is OBDELIXCommandBar)
						bars.Add(component);
				return bars;
			}
		}

		/// <summary>
		/// What the host calls when it loads the add-in.
		/// </summary>
		public void OnConnection(object application)
		{
			this.hostApplication = application;
			foreach (OBDELIXCommandBar bar in this.CommandBars)
				bar.Connect(application);
			// Each control adapter is started through its (owner, 0) constructor.
			foreach (IComponent component in this.components.Components)
			{
				ConstructorInfo start = component.GetType().GetConstructor(new Type[] { typeof(object), typeof(int) });
				if (start != null)
					this.adapters.Add(start.Invoke(new object[] { this, 0 }));
			}
		}

		/// <summary>
		/// What the host calls when it unloads the add-in.
		/// </summary>
		public void OnDisconnection()
		{
			foreach (IDisposable adapter in this.adapters)
				adapter.Dispose();
			this.adapters.Clear();
			foreach (OBDELIXCommandBar bar in this.CommandBars)
				bar.Disconnect();
			this.hostApplication = null;
		}
	}

	/// <summary>
	/// A command bar of the module. Connected, CommandBarObj is the host's bar.
	/// </summary>
	public class OBDELIXCommandBar : Component
	{
		private string commandBarName = string.Empty;
		private OBDELIXMsoBarPosition position = OBDELIXMsoBarPosition.obdelixMsoBarTop;
		private object commandBarObj;
		private ArrayList controls = new ArrayList();

		public OBDELIXCommandBar() { }

		public OBDELIXCommandBar(IContainer container) { container.Add(this); }

		public string CommandBarName
		{
			get { return this.commandBarName; }
			set { this.commandBarName = value; }
		}

		public OBDELIXMsoBarPosition Position
		{
			get { return this.position; }
			set { this.position = value; }
		}

		public ArrayList Controls
		{
			get { return this.controls; }
		}

		public object CommandBarObj
		{
			get { return this.commandBarObj; }
		}

		public bool IsConnected
		{
			get { return this.commandBarObj != null; }
		}

		internal void Connect(object application)
		{
			object bars = Late.Get(application, "CommandBars");
			this.commandBarObj = Late.Call(bars, "Add", this.commandBarName, (int)this.position, false, true);
			object barControls = Late.Get(this.commandBarObj, "Controls");
			foreach (OBDELIXCommandBarAdvancedControl advanced in this.controls)
			{
				// msoControlButton, the placeholder that the adapter puts the control over.
				object placeholder = Late.Call(barControls, "Add", 1);
				Late.Set(placeholder, "Tag", advanced.ControlTag);
				if (advanced.Control != null)
				{
					Late.Set(placeholder, "Width", advanced.Control.Width);
					Late.Set(placeholder, "Height", advanced.Control.Height);
				}
				advanced.ControlObj = placeholder;
			}
			Late.Set(this.commandBarObj, "Visible", true);
		}

		internal void Disconnect()
		{
			if (this.commandBarObj != null)
				Late.Call(this.commandBarObj, "Delete");
			foreach (OBDELIXCommandBarAdvancedControl advanced in this.controls)
				advanced.ControlObj = null;
			this.commandBarObj = null;
		}
	}

	/// <summary>
	/// A command bar control that an ordinary .NET control stands in for.
	/// </summary>
	public class OBDELIXCommandBarAdvancedControl : Component
	{
		private Control control;
		private string controlTag = string.Empty;
		private object controlObj;

		public OBDELIXCommandBarAdvancedControl() { }

		public OBDELIXCommandBarAdvancedControl(IContainer container) { container.Add(this); }

		public Control Control
		{
			get { return this.control; }
			set { this.control = value; }
		}

		public string ControlTag
		{
			get { return this.controlTag; }
			set { this.controlTag = value; }
		}

		public object ControlObj
		{
			get { return this.controlObj; }
			set { this.controlObj = value; }
		}
	}

	internal static class Late
	{
		internal static object Get(object target, string name)
		{
			return target.GetType().InvokeMember(name, BindingFlags.GetProperty, null, target, null);
		}

		internal static void Set(object target, string name, object value)
		{
			target.GetType().InvokeMember(name, BindingFlags.SetProperty, null, target, new object[] { value });
		}

		internal static object Call(object target, string name, params object[] args)
		{
			return target.GetType().InvokeMember(name, BindingFlags.InvokeMethod, null, target, args);
		}
	}
}
