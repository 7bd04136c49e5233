/*
 * ActionManagerBase variant registered as a shell component for the VsIntegrated configuration.
 * The ProcessTypesLoading switch, on by default, decides whether type load and unload
 * notifications reach the base class, and turning it off makes both overrides do nothing. The
 * parameterless data context is built from the inherited myDataRules with a null first argument.
 * The point-based overload and ShowContextMenu throw NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.ActionManagement
{
  [ShellComponentImplementation(ProgramConfigurations.VsIntegrated)]
  public class TestActionManager : ActionManagerBase
  {
    /// <summary>
    /// Casts ActionManager.Instance, so it throws InvalidCastException when the current manager is
    /// of another type.
    /// </summary>
    public static TestActionManager Instance
    {
      get { return (TestActionManager) ActionManager.Instance; }
    }

    private bool myProcessTypesLoading = true;

    public bool ProcessTypesLoading
    {
      get { return myProcessTypesLoading; }
      set { myProcessTypesLoading = value; }
    }

    public override void TypesLoaded(ICollection<Assembly> assemblies, ICollection<Type> types)
    {
      if (myProcessTypesLoading)
        base.TypesLoaded(assemblies, types);
    }

    public override void TypesUnloaded(ICollection<Assembly> assemblies, ICollection<Type> types)
    {
      if (myProcessTypesLoading)
        base.TypesUnloaded(assemblies, types);
    }

    public override IDataContext GetDataContext()
    {
      return DataContextImpl.GetDataContext(null, myDataRules);
    }

    public override IDataContext GetDataContext(Point p)
    {
      throw new NotImplementedException();
    }

    public override void ShowContextMenu(IActionGroup group, Control control, Point screenPoint)
    {
      throw new NotImplementedException();
    }
  }
}
