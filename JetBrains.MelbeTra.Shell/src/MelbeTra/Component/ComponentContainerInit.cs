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
  /// These are bit flags, so a component can name several configurations at once. A shell runs as
  /// one of the single flags (VSShell as VS_ADDIN, TestShell as TEST, a standalone program as
  /// STANDALONE, FrameworkReaderShell as JETBRAINS_ANNOTATIONS); the other names are the sets of
  /// configurations in which what they name holds.
  /// </summary>
  [Flags]
  public enum ProgramConfigurations
  {
    STANDALONE = 0x1,
    TEST = 0x2,
    VS_ADDIN = 0x4,
    JETBRAINS_ANNOTATIONS = 0x8,
    /// <summary>
    /// A standalone program hosting a Visual Studio that lacks the add-in's integration; no shell
    /// here runs as it.
    /// </summary>
    STANDALONE_BRAINDEAD_VS = 0x10,
    /// <summary>
    /// Any new configuration must also be ORed into ALL.
    /// </summary>
    ALL = STANDALONE | TEST | VS_ADDIN | JETBRAINS_ANNOTATIONS | STANDALONE_BRAINDEAD_VS,
    All = ALL,
    /// <summary>The add-in and its unit tests.</summary>
    VSADDIN_UT = VS_ADDIN | TEST,
    /// <summary>The product itself, the add-in.</summary>
    MELBETRA = VS_ADDIN,
    /// <summary>Where a user sees windows: the add-in, a standalone program and the tests (the VCS settings of
    /// VSADDIN_UT and the solution explorer of HOST_SOLUTION ask for the VCS manager of this set).</summary>
    UI_FEATURES = VS_ADDIN | STANDALONE | TEST,
    /// <summary>Where tool windows live in an environment: the add-in and a standalone program.</summary>
    HAS_ENVIRONMENT = VS_ADDIN | STANDALONE,
    /// <summary>The program is its own host, with its own windows: a standalone program.</summary>
    HOST_WITH_UI = STANDALONE,
    /// <summary>The program is its own host, with or without windows: a standalone program, the tests.</summary>
    HOST_WITHOUT_UI = STANDALONE | TEST,
    /// <summary>The solution is the program's own, not the host's: a standalone program, the tests.</summary>
    HOST_SOLUTION = STANDALONE | TEST,
    /// <summary>The shells running in internal mode: TestShell.</summary>
    INTERNAL_MODE = TEST,
    /// <summary>The action tests, whose action manager is TestActionManager (VS_ADDIN has ActionManagerImpl).</summary>
    VsIntegrated = TEST
  }
}
