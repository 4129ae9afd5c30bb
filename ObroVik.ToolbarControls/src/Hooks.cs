using System;
using System.Collections;

namespace ObroVik.ToolbarControls
{
	/// <summary>
	/// The window hooks of one adapter manager. A hook adds itself when it is built and leaves
	/// when it is disposed.
	/// </summary>
	internal class Hooks : CollectionBase, IDisposable
	{
		private OBDELIXAdapterManager owner;

		internal Hooks(OBDELIXAdapterManager owner)
		{
			this.owner = owner;
		}

		public void Dispose()
		{
			// Each hook's Dispose takes it out of this list.
			while (List.Count > 0)
				((CustomHook)List[List.Count - 1]).Dispose();
		}

		internal void Add(CustomHook hook)
		{
			List.Add(hook);
		}

		internal void Remove(CustomHook hook)
		{
			if (List.IndexOf(hook) != -1)
				List.Remove(hook);
		}

		internal OBDELIXAdapterManager Owner
		{
			get { return this.owner; }
		}
	}
}
