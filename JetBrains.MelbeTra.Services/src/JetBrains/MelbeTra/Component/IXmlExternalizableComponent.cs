using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Component
{
	/// <summary>
	/// Base interface to be implemented by all application- and project-level components
	/// that implement externalization to XML
	/// </summary>
	public interface IXmlExternalizableComponent: IComponent, IXmlExternalizable
	{								
		/// <summary>
		/// Name of the XML element that holds this component's settings.
		/// </summary>
		string TagName{get;}
	}
}
