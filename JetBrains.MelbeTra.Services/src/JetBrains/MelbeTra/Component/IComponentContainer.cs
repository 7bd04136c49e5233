/*
 * Holds components and looks them up by interface type or lists them all or by type. It reads and
 * writes their settings as XML, initializes components from a parent XML node and gives the config
 * element for one component.
 */
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Util;
using System;
using System.Xml;

namespace JetBrains.MelbeTra.Component
{
	public interface IComponentContainer : IDisposable
	{
		IComponent GetComponent(Type componentInterfaceType);
		IComponent[] GetComponents();
		IComponent[] GetComponents(Type type);

		void ReadFromXml();
		void WriteToXml();

		void InitializeComponentsFromXml(XmlNode parentNode);
		XmlElement GetConfigElementForComponent(IComponent component);
	}
}
