/*
 * Builds a test component container over the resources assembly that finds components through the
 * two attributes declared below and initializes them in its constructor. Both attributes are
 * enabled for all configurations, and writing to XML is not supported.
 */
using System;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Resources;

namespace JetBrains.MelbeTra.Shell.Test
{
  public class MyContainer : ComponentContainer
  {
    public MyContainer()
      : base(typeof(ResourceLoader).Assembly)
    {
      InitializeComponents();
    }

    protected override Type InterfaceAttributeType
    {
      get { return typeof(MyInterfaceAttribute); }
    }

    protected override Type ImplementationAttributeType
    {
      get { return typeof(MyImplAttribute); }
    }

    protected override Type ExactContainerInterfaceType
    {
      get { return typeof(MyInterfaceAttribute); }
    }

    public override void WriteToXml()
    {
      throw new NotSupportedException();
    }
  }

  [AttributeUsage(AttributeTargets.Class)]
  public class MyInterfaceAttribute : ComponentAttributeBase
  {
    /// <summary>
    /// ALL enables the attribute in every program configuration.
    /// </summary>
    public MyInterfaceAttribute() : base(ProgramConfigurations.ALL) {}
  }

  [AttributeUsage(AttributeTargets.Class)]
  public class MyImplAttribute : ComponentAttributeBase
  {
    public MyImplAttribute() : base(ProgramConfigurations.ALL) {}
  }
}
