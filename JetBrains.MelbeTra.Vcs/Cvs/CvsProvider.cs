// The product's CVS plug-in: the factory that JetBrains.MelbeTra.Vcs's VcsFactoryManager creates a solution's provider with under the
// id "cvs", and the provider, which runs the cvs client (Debian's cvs package) in the solution's folder, a CVS
// working copy.
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Vcs.SCI;

namespace JetBrains.MelbeTra.Vcs.Cvs
{
  [ShellComponentImplementation]
  [ShellComponentInterface(ProgramConfigurations.VSADDIN_UT)]
  public class CvsVcsFactory : IVcsFactory, IShellComponent
  {
    public static readonly VcsId ID = new VcsId("cvs");

    public void Init()
    {
      VcsFactoryManager.Instance.RegisterFactory(ID, this);
    }

    public void Dispose()
    {
    }

    public IVcsProvider CreateProvider(ISolution solution)
    {
      return new CvsProvider(new FileSystemPath(solution.SolutionFilePath).Directory);
    }
  }

  /// <summary>
  /// Statuses come from "cvs -n update" (M, A, R, C, ? and the files it reports lost); a commit in a transaction
  /// is one "cvs commit" of its files. Each change of statuses it makes is told to the change manager.
  /// </summary>
  public class CvsProvider : IVcsProvider, IVcsProjectItemProvider, IVcsFileProvider, IVcsHistoryProvider, IVcsTransactionProvider, IChangeProvider
  {
    private readonly FileSystemPath myFolder;
    private ArrayList myTransactionPaths = null;
    private string myTransactionComment = "";
    private string myLastError = "";

    public CvsProvider(FileSystemPath folder)
    {
      myFolder = folder;
      ChangeManager.Instance.RegisterChangeProvider(this);
    }

    public VcsId Id { get { return CvsVcsFactory.ID; } }
    public IChangeProvider ChangeProvider { get { return this; } }
    public IVcsTransactionProvider TransactionProvider { get { return this; } }
    public IVcsProjectItemProvider ProjectItemProvider { get { return this; } }
    public IVcsFileProvider FileProvider { get { return this; } }
    public IVcsHistoryProvider HistoryProvider { get { return this; } }

    public void OnBeforeClose()
    {
      ChangeManager.Instance.UnregisterChangeProvider(this);
    }

    public IChange Execute(IChangeMap changeMap)
    {
      return null;
    }

    private string Relative(string path)
    {
      return path.Substring(myFolder.FullPath.Length).TrimStart('/', '\\').Replace('\\', '/');
    }

    /// <summary>
    /// Runs cvs in the working copy and answers what it printed (its messages in myLastError); a failure is a
    /// VcsException with its messages.
    /// </summary>
    private string Run(bool check, params string[] args)
    {
      ProcessStartInfo info = new ProcessStartInfo("cvs");
      info.WorkingDirectory = myFolder.FullPath;
      info.UseShellExecute = false;
      info.RedirectStandardOutput = info.RedirectStandardError = true;
      foreach (string arg in args)
        info.Arguments += (info.Arguments.Length > 0 ? " " : "") + "\"" + arg.Replace("\"", "\\\"") + "\"";
      using (Process process = Process.Start(info))
      {
        string error = "";
        process.ErrorDataReceived += delegate(object sender, DataReceivedEventArgs e) { if (e.Data != null) error += e.Data + "\n"; };
        process.BeginErrorReadLine();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        if (check && process.ExitCode != 0)
          throw new VcsException("cvs " + args[0] + ": " + error);
        myLastError = error;
        return output;
      }
    }

    private void Changed()
    {
      ChangeManager.Instance.OnProviderChanged(this, new VcsStatusChange(new VcsStatusChangeDelta[] {new VcsStatusChangeDelta(null)}), new SimpleTaskExecutor());
    }

    /// <summary>
    /// The status of each file cvs reports as changed, by full path.
    /// </summary>
    private Hashtable GetStatuses()
    {
      Hashtable statuses = new Hashtable();
      foreach (string line in (Run(false, "-n", "-q", "update") + myLastError).Split('\n'))
      {
        string path = null;
        VcsItemStatus status = VcsItemStatus.UNKNOWN;
        if (line.Length > 2 && line[1] == ' ' && "MARC?".IndexOf(line[0]) >= 0)
        {
          path = line.Substring(2);
          status = line[0] == 'M' ? VcsItemStatus.MODIFIED : line[0] == 'A' ? VcsItemStatus.ADDED
            : line[0] == 'R' ? VcsItemStatus.DELETED : line[0] == 'C' ? VcsItemStatus.CONFLICT : VcsItemStatus.UNKNOWN;
        }
        else if (line.EndsWith("' was lost"))
        {
          path = line.Substring(line.IndexOf('`') + 1, line.Length - "' was lost".Length - line.IndexOf('`') - 1);
          status = VcsItemStatus.EXTERNALLY_DELETED;
        }
        if (path != null)
          statuses[new FileSystemPath(Path.Combine(myFolder.FullPath, path))] = status;
      }
      return statuses;
    }

    public CommitTarget[] CommitTargets
    {
      get
      {
        ArrayList targets = new ArrayList();
        foreach (DictionaryEntry entry in GetStatuses())
        {
          VcsItemStatus status = (VcsItemStatus) entry.Value;
          CommitTargetActionDescription[] actions = status != VcsItemStatus.UNKNOWN ? new CommitTargetActionDescription[0]
            : new CommitTargetActionDescription[] {new CommitTargetActionDescription("Add to CVS", null, new CommitTargetAction(CreateFile))};
          targets.Add(new CommitTarget((FileSystemPath) entry.Key, status, actions));
        }
        return (CommitTarget[]) targets.ToArray(typeof (CommitTarget));
      }
    }

    public VcsItemStatus GetStatus(IProjectItem item)
    {
      object status = GetStatuses()[new FileSystemPath(item.Location)];
      return status == null ? VcsItemStatus.UP_TO_DATE : (VcsItemStatus) status;
    }

    #region Transactions

    public void StartTransaction()
    {
      myTransactionPaths = new ArrayList();
    }

    public void CommitTransaction()
    {
      ArrayList paths = myTransactionPaths;
      myTransactionPaths = null;
      if (paths.Count == 0)
        return;
      paths.InsertRange(0, new string[] {"-Q", "commit", "-m", myTransactionComment});
      Run(true, (string[]) paths.ToArray(typeof (string)));
      Changed();
    }

    public void RollBackTransaction()
    {
      myTransactionPaths = null;
    }

    #endregion

    public void Commit(FileSystemPath path, string comment)
    {
      if (myTransactionPaths != null)
      {
        myTransactionPaths.Add(Relative(path.FullPath));
        myTransactionComment = comment;
        return;
      }
      Run(true, "-Q", "commit", "-m", comment, Relative(path.FullPath));
      Changed();
    }

    /// <summary>
    /// A removed file comes back (cvs add), any other goes back to the revision it was updated to.
    /// </summary>
    public void RollbackLocalChanges(FileSystemPath path)
    {
      if (Equals(GetStatuses()[path], VcsItemStatus.DELETED))
        Run(true, "-Q", "add", Relative(path.FullPath));
      else
        Run(true, "-Q", "update", "-C", Relative(path.FullPath));
      Changed();
    }

    /// <summary>
    /// The text of the revision the file was last updated to (empty for a file not in the repository).
    /// </summary>
    public string GetLastUpdatedText(FileSystemPath path)
    {
      return Run(false, "-Q", "update", "-p", "-r", "BASE", Relative(path.FullPath));
    }

    /// <summary>
    /// Files checked out read-only (a watched module) are made writable by "cvs edit".
    /// </summary>
    public bool EnsureWritable(IProjectItem[] items)
    {
      ArrayList args = new ArrayList(new string[] {"-Q", "edit"});
      foreach (IProjectItem item in items)
        args.Add(Relative(item.Location));
      try
      {
        Run(true, (string[]) args.ToArray(typeof (string)));
        return true;
      }
      catch (VcsException)
      {
        return false;
      }
    }

    public void CheckIn(IProjectItem item, string comment)
    {
      Commit(new FileSystemPath(item.Location), comment);
    }

    public void CheckOut(IProjectItem item)
    {
      EnsureWritable(new IProjectItem[] {item});
    }

    public void Add(IProjectItem item)
    {
      CreateFile(new FileSystemPath(item.Location));
    }

    public void Remove(IProjectItem item)
    {
      DeleteFile(new FileSystemPath(item.Location));
    }

    /// <summary>
    /// A file or folder made here is added to the repository (a file that exists already is only added).
    /// </summary>
    public void CreateFile(FileSystemPath path)
    {
      if (!File.Exists(path.FullPath))
        File.Create(path.FullPath).Close();
      Run(true, "-Q", "add", Relative(path.FullPath));
      Changed();
    }

    public void CreateDirectory(FileSystemPath path)
    {
      Directory.CreateDirectory(path.FullPath);
      Run(true, "-Q", "add", Relative(path.FullPath));
    }

    public void DeleteFile(FileSystemPath path)
    {
      File.Delete(path.FullPath);
      Run(true, "-Q", "remove", Relative(path.FullPath));
      Changed();
    }

    /// <summary>
    /// cvs keeps folders; an empty one is deleted from the disk only.
    /// </summary>
    public void DeleteDirectory(FileSystemPath path)
    {
      Directory.Delete(path.FullPath);
    }
  }
}
