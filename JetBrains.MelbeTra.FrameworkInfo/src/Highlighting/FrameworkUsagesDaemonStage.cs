/*
 * Registers a daemon stage that builds the framework-usage scan process and runs after the
 * unused-members stage. CreateProcess returns that process only for C# project files with a PSI
 * tree, outside the project named "Degenerator", in solutions whose name starts with
 * "MelbeTra.VS8". In every other case it returns null.
 */
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Daemon.CSharp.Stages;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;
using UnusedMembersStage = JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.UnusedVariablesStage;

namespace JetBrains.MelbeTra.FrameworkInfo.Highlighting
{
  [DaemonStage]
  internal class FrameworkUsagesDaemonStage : IDaemonStage
  {
    public static readonly Key KEY = new Key( "FrameworkUsagesDaemonStage" );

    public Key Key
    {
      get { return KEY; }
    }

    public Key[] StagesBefore
    {
      // Runs after the unused-members stage, so that the file structure collector is available.
      get { return new Key[] { UnusedMembersStage.KEY }; }
    }

    public Key[] StagesAfter
    {
      get { return new Key[0]; }
    }

    public IDaemonStageProcess CreateProcess(IDaemonProcess process)
    {
      IProjectFile projectFile = process.ProjectFile;
      // The null check comes first, so the later calls never dereference a missing project file.
      if( projectFile != null && projectFile.LanguageType == LanguageType.CSHARP
        && PsiManager.PsiFile(projectFile) != null
        && projectFile.GetProject().Name != "Degenerator"
        && projectFile.GetSolution().Name.StartsWith("MelbeTra.VS8"))
        return new FrameworkUsagesDaemonProcess(process);

      return null;
    }

    public bool CanProduceErrors
    {
      get { return true; }
    }
  }
}
