using System;
using System.Reflection;
using EnvDTE;
using JetBrains.MelbeTra.Shell.Test;
using JetBrains.MelbeTra.Shell.VS;

namespace JetBrains.MelbeTra.Shell
{
  public sealed class Shell
  {
    private Shell()
    {}

    public static int GetCoreBuild()
    {
      return Assembly.GetExecutingAssembly().GetName().Version.Build;
    }

    public static Version GetCoreVersion()
    {
      return Assembly.GetExecutingAssembly().GetName().Version;
    }

    /// <summary>
    /// Disposes any existing instance before replacing it, so at most one shell is live. An unknown
    /// shell type leaves Instance null.
    /// </summary>
    private static void Init(ShellType shellType)
    {
      if (ourInstance != null)
      {
        ourInstance.Dispose();
        ourInstance = null;
      }

      switch(shellType)
      {
        case ShellType.VSNET:
        {
          ourInstance = new VSShell();
          break;
        }
        case ShellType.UNIT_TEST:
        {
          ourInstance = new Test.TestShell();
          break;
        }
        default:
          break;
      }
    }

    public static void InitUnitTestModel()
    {
      Init(ShellType.UNIT_TEST);
    }

    /// <summary>
    /// VSConnectivity is set up first, because VS services such as the task list get their service
    /// provider from it.
    /// </summary>
    public static void InitVSModel(_DTE applicationObject, AddIn addInInstance)
    {
      VSConnectivity.Init(applicationObject, addInInstance);
      Init(ShellType.VSNET);
    }

    /// <summary>
    /// The shell of another add-in in the host (JetBrains.VSAddin.AbstractAddIn): the same shell, with
    /// the add-in's product, licence and assembly list.
    /// </summary>
    public static void InitVSModel(_DTE applicationObject, AddIn addInInstance, ApplicationDescriptor descriptor)
    {
      VSConnectivity.Init(applicationObject, addInInstance);
      if (ourInstance != null)
        ourInstance.Dispose();
      ourInstance = new VSShell(descriptor);
    }
    
    public static void Release()
    {
      if(ourInstance != null)
      {
        ourInstance.Dispose();
      }
      ourInstance = null;
    }

    public static IShell Instance
    {
      get
      {
        return ourInstance; 
      }
    }

    /// <summary>
    /// False before any Init and after Release.
    /// </summary>
    public static bool IsActive
    {
      get
      {
        return Instance != null;
      }
      
    }

    /// <summary>
    /// A shell made by its program's start (ShellBase) is the instance from its construction on, so
    /// its components can reach it while they are being created.
    /// </summary>
    internal static void SetInstance(IShell shell)
    {
      ourInstance = shell;
    }

    private static IShell ourInstance = null;
  }
}
