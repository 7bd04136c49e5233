/*
 * Class attribute, allowed at most once per class, that records which program configurations a
 * tool applies to. The parameterless form combines INTERNAL_MODE with VS_ADDIN.
 */
using System;
using JetBrains.MelbeTra.Component;

namespace JetBrains.MelbeTra.WindowManagement
{
  [AttributeUsageAttribute (AttributeTargets.Class, AllowMultiple=false)]
  public class ToolDescriptorAttribute : Attribute
  {
    private readonly ProgramConfigurations myProgramConfigurations;
    /// <summary>
    /// False by default; unlike the configurations, it can be set after construction, such as a
    /// named argument in the attribute usage.
    /// </summary>
    private bool myOnlyInternal = false;

    public ToolDescriptorAttribute (ProgramConfigurations programConfigurations)
    {
      myProgramConfigurations = programConfigurations;
    }
    public ToolDescriptorAttribute () : this (ProgramConfigurations.INTERNAL_MODE | ProgramConfigurations.VS_ADDIN) {}

    public ProgramConfigurations ProgramConfiguration
    {
      get
      {
        return myProgramConfigurations;
      }
    }

    public bool OnlyInternal
    {
      get
      {
        return myOnlyInternal;
      }
      set
      {
        myOnlyInternal = value;
      }
    }
  }
}
