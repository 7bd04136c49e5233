using System;
using System.Collections.Generic;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Util.DataStructures;

namespace JetBrains.MelbeTra.Component
{
  public delegate void ComponentEventHandler(IComponent component);

  public interface IXmlExternalizableComponent : IComponent, IXmlExternalizable
  {
    string TagName { get; }
  }

  public delegate bool XmlExternalizableComponentPredicate(IXmlExternalizableComponent component);

  internal interface IComponentLoadingHandler
  {
    void ComponentsLoaded(List<ComponentDescriptor> descriptors, Dictionary2<Type, ComponentDescriptor> implTypeToComponentDescriptorMap);
    void ComponentsUnloaded(List<ComponentDescriptor> descriptors);
  }

  /// <summary>
  /// These are bit flags, so a component can name several configurations at once; ALL is 0x7.
  /// </summary>
  [Flags]
  public enum ProgramConfigurations
  {
    STANDALONE = 0x1,
    TEST = 0x2,
    VS_ADDIN = 0x4,
    JETBRAINS_ANNOTATIONS = 0x8,
    /// <summary>
    /// Any new configuration must also be ORed into ALL.
    /// </summary>
    ALL = STANDALONE | TEST | VS_ADDIN | JETBRAINS_ANNOTATIONS,
    /// <summary>
    /// The tests of the add-in (TestShell): the test action manager stands in for the host's.
    /// </summary>
    VsIntegrated = TEST
  }
}
