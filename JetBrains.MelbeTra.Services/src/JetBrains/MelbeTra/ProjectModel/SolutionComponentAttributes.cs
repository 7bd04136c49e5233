using System;
using JetBrains.MelbeTra.Component;

namespace JetBrains.MelbeTra.ProjectModel
{
  /// <summary>
  /// Component attributes for solution-level components, which each solution (SolutionBase) makes
  /// when it is opened; the configurations argument restricts which program configurations use
  /// the component.
  /// </summary>
  [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class)]
  public class SolutionComponentInterfaceAttribute : ComponentAttributeBase
  {
    public SolutionComponentInterfaceAttribute(ProgramConfigurations programConfigurations)
      : base(programConfigurations)
    {
    }
  }

  [AttributeUsage(AttributeTargets.Class)]
  public class SolutionComponentImplementationAttribute : ComponentAttributeBase
  {
    /// <summary>
    /// With no argument, the component applies in all program configurations.
    /// </summary>
    public SolutionComponentImplementationAttribute()
      : base(ProgramConfigurations.ALL)
    {
    }

    public SolutionComponentImplementationAttribute(ProgramConfigurations programConfigurations)
      : base(programConfigurations)
    {
    }
  }
}
