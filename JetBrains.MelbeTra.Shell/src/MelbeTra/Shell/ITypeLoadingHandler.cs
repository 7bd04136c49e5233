using System;
using System.Collections.Generic;
using System.Reflection;

namespace JetBrains.MelbeTra.Shell
{
  public interface ITypeLoadingHandler
  {
    /// <summary>
    /// Attribute type that should have new loaded type
    /// </summary>
    Type[] AttributeTypes { get; }

    /// <summary>
    /// Receives only types that carry one of the AttributeTypes, together with the assemblies they
    /// came from.
    /// </summary>
    void TypesLoaded(ICollection<Assembly> assemblies, ICollection<Type> types);
    void TypesUnloaded(ICollection<Assembly> assemblies, ICollection<Type> types);
  }
}
