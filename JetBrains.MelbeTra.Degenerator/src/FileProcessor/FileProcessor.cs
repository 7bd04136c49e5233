using System;
using System.Collections.Generic;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Degenerator.Delegates;
using JetBrains.MelbeTra.Degenerator.FileChanges;
using JetBrains.MelbeTra.Degenerator.PartialManager;

namespace JetBrains.MelbeTra.Degenerator.FileProcessor
{
  /// <summary>
  /// Singleton that records which files got a rewritten copy, so the originals can be swapped only
  /// after the whole solution has been read.
  /// </summary>
  public class FileProcessor
  {
    /// <summary>
    /// Suffix of the rewritten copy written beside each original, e.g. "A.cs" becomes "A.cs.degen".
    /// </summary>
    public const string EXT = ".degen";
    private IList<string> myDegeneratedFiles = new List<string>();
    private AllNonQualifiedReferencesResolver myResolver = new AllNonQualifiedReferencesResolver();
    private PartialCollector myPartialCollector = new PartialCollector();
    private FileChangeApplyManager myApplyManager = new FileChangeApplyManager();

    public static FileProcessor INSTANCE = new FileProcessor();

    private FileProcessor()
    {
    }

    public PartialCollector PartialCollector
    {
      get { return myPartialCollector; }
    }

    /// <summary>
    /// Collects delegate info first, then walks the file for type rewrites; the collector needs the
    /// delegate managers keyed by declaration.
    /// </summary>
    public void ProcessFile(ICSharpFile file, PsiManager psiManager)
    {
      IProjectFile projectFile = file.ProjectItem;
      string oldfileName = projectFile.Location;
      string newFileName = oldfileName + EXT;

      myResolver.ProcessFile(file);
      FileChangeManagerAdapter manager = new FileChangeManagerAdapter();

      DelegatesCollector collector = new DelegatesCollector(psiManager);
      file.ProcessDescendants(collector);

      TypeArgumentsCollector argumentsCollector =
          new TypeArgumentsCollector(manager, collector.Managers, oldfileName);

      // The finally block still applies whatever changes were gathered before a failure, so a file
      // can be written even when the rethrow stops the run.
      try
      {
        file.Accept(argumentsCollector);
      }
      catch (Exception exception)
      {
        Console.Out.WriteLine("Failed file is {0} at exception {1}", oldfileName, exception.Message);
        Console.Out.WriteLine(exception.StackTrace);
        Logger.LogException(exception);
        // Rethrows as a new exception carrying the file name; the original stack trace is only
        // printed to the console.
        throw new Exception(string.Format("Failed file is {0} at exception {1}", oldfileName, exception.Message));
      }
      finally
      {
        if (manager.ChangeNeeded)
        {
          if (Program.DEBUG)
          {
            Console.Out.WriteLine("Applying changes...");
          }
          // Recorded before the copy is written, so AppendChanges expects a ".degen" file for
          // every entry.
          myDegeneratedFiles.Add(oldfileName);
          myApplyManager.ApplyChange(manager, file, newFileName);
        }
      }
    }

    /// <summary>
    /// Deletes each original and moves its ".degen" copy into place; the solution must be closed
    /// first so nothing still holds the files. A file without a copy is left as it is.
    /// </summary>
    public void AppendChanges()
    {
      Console.Out.WriteLine("Changed files count: {0}", myDegeneratedFiles.Count);
      foreach (string fileName in myDegeneratedFiles)
      {
        Console.Out.WriteLine("Changed file: {0}", fileName);
        string newFileName = fileName + EXT;
        // A part of a partial type waits for its other parts; when they were not processed
        // (/file= names one part) no copy is written and the original stays.
        if (!System.IO.File.Exists(newFileName))
        {
          Console.Out.WriteLine("Not changed (its partial type's other parts were not processed): {0}", fileName);
          continue;
        }
        System.IO.File.Delete(fileName);
        System.IO.File.Move(newFileName, fileName);
      }
    }
  }
}
