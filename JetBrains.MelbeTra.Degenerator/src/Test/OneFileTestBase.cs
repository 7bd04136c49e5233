/*
 * Base NUnit fixture that runs the degenerator over the named files of a single test project and,
 * when asked, checks each resulting .degen file against gold. DoTestFromFiles records the
 * assertion mode and file list in fields that DoTest reads, then hands the files to
 * DoTestSolution. DoTest adds a System reference, commits documents, and processes each C# file
 * through the shared FileProcessor. It then optionally checks against gold and deletes the .degen
 * files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Shell.Test;

using NUnit.Framework;

namespace JetBrains.MelbeTra.Degenerator.Test
{
  [Flags]
  public enum AssertType
  {
    /// <summary>
    /// COMPILE is zero and sets no bit, so tests using it skip the gold check; BOTH has the same
    /// value as CHECK_TO_GOLD.
    /// </summary>
    COMPILE = 0,
    CHECK_TO_GOLD = 0x01,
    BOTH = CHECK_TO_GOLD,
  }

  [TestFixture]
  public class OneFileTestBase : BaseTestWithSingleProject
  {
    /// <summary>
    /// Runs once for the type before its first use, creating a TestShell from the Degenerator
    /// assembly and the named assemblies.xml resource path.
    /// </summary>
    static OneFileTestBase()
    {
      new TestShell(typeof(DegeneratorShell).Assembly, 
                    @"JetBrains.MelbeTra.Degenerator.src.xml.assemblies.xml");
    }

    private AssertType myAssertType;
    private string[] myFiles;

    protected override string RelativeTestDataPath
    {
      get
      {
        return @"Degenerator\oneFileTest";
      }
    }

    protected override void DoTest(IProject project)
    {
      AssemblyName sysName = new AssemblyName();
      sysName.Name = "System";
      // Loading "System" by its simple name yields the file location used for the project
      // reference.
      project.AddAssemblyReference(Assembly.Load(sysName).Location);

      ISolution solution = project.GetSolution();
      // Committing makes the PSI trees reflect the project's documents before the files are read.
      PsiManager.GetInstance(solution).CommitAllDocuments();

      foreach (string file in this.myFiles)
      {
        IProjectFile projectFile = (IProjectFile)project.GetSubItem(file);
        ICSharpFile csfile = PsiManager.PsiFile(projectFile) as ICSharpFile;
        // Files whose PSI is not a C# file are skipped without processing.
        if (csfile != null)
        {
          Assert.IsNotNull(csfile, string.Format(
            "File {0} was not found or there unable to build tree", file));
          this.ProcessPsiFile(csfile, projectFile.Location);
        }
      }

      List<string> degenFilesList = new List<string>();
      foreach(string s in myFiles)
      {
        // Output names follow the input; for example, "test1.cs" becomes "test1.cs.degen" in the
        // test data folder.
        degenFilesList.Add(s + ".degen");
      }

      if ((myAssertType & AssertType.CHECK_TO_GOLD) != 0)
      {
        this.RunCheckToGold(degenFilesList.ToArray());
      }
      foreach (string s in degenFilesList)
      {
        File.Delete(GetTestDataFilePath(s));
      }
    }

    protected void ProcessPsiFile(ICSharpFile file, string filePath)
    {
      FileProcessor.FileProcessor processor = FileProcessor.FileProcessor.INSTANCE;
      processor.ProcessFile(file, file.GetManager());
    }

    private void RunCheckToGold(params string[] files)
    {
      string path;
      foreach (string file in files)
      {
        path = GetTestDataFilePath(file);
        // File.Copy without overwrite throws if a .tmp copy already exists. The finally block
        // removes the copies even when a check fails.
        File.Copy(path, path + ".tmp");
      }
      try
      {
        foreach (string file in files)
        {
          Check(file, string.Format("Failed to check file {0} against gold", file));
        }
      }
      finally
      {
        foreach (string file in files)
        {
          File.Delete(GetTestDataFilePath(file) + ".tmp");
        }
      }
    }

    private void RunCompiler(params string[] fileToCompile)
    {
      FileCompiler fc = new FileCompiler();
      int exitCode = fc.CompileFiles(GetTestDataFilePath(""), fileToCompile);
      Assert.IsTrue(exitCode == 0, "Compiler Exit Code != 0\r\n" + fc.ErrorsText);
    }

    protected void DoTestFromFiles(AssertType type, params string[] files)
    {
      this.myAssertType = type;
      this.myFiles = files;
      DoTestSolution(files);
    }
  }
}
