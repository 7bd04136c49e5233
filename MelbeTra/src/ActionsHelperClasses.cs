using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Resources;

namespace MelbeTra
{
  /// <summary>
  /// Scopes a find-usages search can cover, from the whole solution down to one file.
  /// </summary>
  internal enum FindUsagesScope
  {
    SOLUTION, CURRENT_FILE, CURRENT_PROJECT
  }

  internal delegate void DefaultActionHandler(MultipleUIContext context);

  /// <summary>
  /// Receives the exit code of a finished build process.
  /// </summary>
#if false // repeat of BuildProcessFinishHandler: the built copy is NantBuildLauncher.cs
  public delegate void BuildProcessFinishHandler(int exitCode);
#endif

  public enum MoveType
  {
    Namespace, File
  }

  public enum OptimizeUsingsScope
  {
    /// <summary>
    /// Scopes of an optimize-usings run, from one file to the whole solution.
    /// </summary>
    FILE, MULTIPLE_FILES, DIRECTIORY, SOLUTION
  }

  public enum ReFormatCodeScope
  {
    SELECTION, FILE, MULTIPLE_FILES, DIRECTIORY, SOLUTION
  }

  public enum SelectionType
  {
    CLICK, MOVE
  }

}
