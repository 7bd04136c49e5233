/*
 * Declares a disposable container's contract for finding its components by type and for reading
 * and writing their configuration as XML.
 */
using System;
using System.Collections.Generic;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Component
{
  public interface IComponentContainer : IDisposable
  {
    /// <summary>
    /// Callers are steered to the generic overload below in place of this Type-taking lookup.
    /// </summary>
    [Obsolete("Use GetComponent<T>() instead")]
    IComponent GetComponent(Type componentInterfaceType);
    T GetComponent<T>();
    
    ICollection<IComponent> GetComponents();
    ICollection<IComponent> GetComponents(Type implementedInterfaceType);
    void ReadFromXml();
    void WriteToXml();
    System.Xml.XmlElement GetConfigElementForComponent(IComponent component);
  }
}
