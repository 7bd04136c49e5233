using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.TextControl;

namespace JetBrains.MelbeTra.ContextActions.CSharp
{
  /// <summary>
  /// A C# context action: its items run it through Execute, which makes the change named by the
  /// caption with the parameters the item passes.
  /// </summary>
  public interface ICSharpContextAction : IContextAction
  {
    void Execute(ISolution solution, ITextControl textControl, string caption, params object[] param);
  }
}
