using System;

namespace JetBrains.MelbeTra.Component
{
	/// <summary>
	/// Base interface to be implemented by all application- and project-level components
	/// </summary>
	public interface IComponent: IDisposable
	{
		/// <summary>
		/// Called once after construction, before the component is used; Dispose releases what Init
		/// acquired.
		/// </summary>
		void Init();
	}
}
