/*
 * Solution component registered only for the VS add-in configuration; its lifecycle methods are
 * empty, so all behaviour comes from the base TypeBrowser.
 */
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.UnitTestRunner.VSAddin.Src.TypeBrowser
{
  [SolutionComponentImplementation(ProgramConfigurations.VS_ADDIN)]
  public class TypeBrowserImpl : JetBrains.MelbeTra.TypeBrowser.TypeBrowser, ISolutionComponent
  {
    #region ISolutionComponent Members

    public void AfterSolutionOpened()
    {
    }

    public void BeforeSolutionClosed()
    {
    }

    #endregion

    #region IComponent Members

    public void Init()
    {
    }

    public void Dispose()
    {
    }

    #endregion
  }
}
