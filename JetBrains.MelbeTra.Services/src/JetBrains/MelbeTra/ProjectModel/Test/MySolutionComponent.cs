using JetBrains.MelbeTra.Component;

namespace JetBrains.MelbeTra.ProjectModel.Test
{
  /// <summary>
  /// A solution component of the test configuration that logs its life cycle, as MyComponent1 does
  /// for MyContainer: every solution made under TestShell has one.
  /// </summary>
  [SolutionComponentInterface(ProgramConfigurations.TEST)]
  [SolutionComponentImplementation]
  public class MySolutionComponent : BaseComponent, ISolutionComponent
  {
    public void AfterSolutionOpened()
    {
      myLog.Append("AfterSolutionOpened()");
    }

    public void BeforeSolutionClosed()
    {
      myLog.Append("BeforeSolutionClosed()");
    }
  }
}
