/*
 * Queues PSI edits for one file, applies them inside a transaction when the file is finished, and
 * saves the edited text beside the source with a ".degenerated" suffix. FileProcessionFinished
 * drives the flow: CommitAllChanges runs every atomic change first, then the remaining changes in
 * ChangeComparer order, and the ChangesCookie commits the transaction when disposed. Both queues
 * are emptied after each file, while each finished path is kept so CommitAllChangesEx can later
 * move each side file over its original.
 */
using System.Collections.Generic;
using System.IO;
using System;

using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Degenerator.Changes;
using IChange = JetBrains.MelbeTra.Degenerator.Changes.IChange;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.Degenerator {

internal class ChangeManager : IShellComponent {
  const String DEGENERATOR_EXT = ".degenerated";

  List<IChange> myChanges = new List<IChange>();
  List<IChange> myAtomicChanges = new List<IChange>();
  List<string> myFilesToRename = new List<string>();

  public static ChangeManager Instance {
    get {
      return (ChangeManager) ((ComponentContainer)Shell.Shell.Instance)
                                               .GetComponent(typeof(ChangeManager));
    }
  }

  public void AppendChange(IChange change) {
    myChanges.Add(change);
  }

  public void AppendAtomicChange(IChange change) {
    myAtomicChanges.Add(change);
  }

  private void CommitAtomicChanges(ISolution solution) {
    PsiManager psiManager = PsiManager.GetInstance(solution);
    foreach (IChange change in myAtomicChanges) {
       change.Do();
    }
  }

  /// <summary>
  /// Sorts shorter ranges first, and at equal length puts the later start offset first. For two
  /// 5-character ranges at offsets 10 and 40, Compare(at10, at40) returns 1, so the one at 40 is
  /// applied first.
  /// </summary>
  class ChangeComparer : IComparer<IChange> {
    public int Compare(IChange x, IChange y) {
      TextRange xRange = x.Element.GetTreeTextRange();
      TextRange yRange = y.Element.GetTreeTextRange();
      if (xRange.Length < yRange.Length) return -1;
      if (xRange.Length > yRange.Length) return  1;

      if (xRange.StartOffset < yRange.StartOffset)  return  1;
      if (xRange.StartOffset > yRange.StartOffset)  return -1;

      return 0;
    }
  }

  private void CommitOtherChanges(ISolution solution) {
    PsiManager psiManager = PsiManager.GetInstance(solution);
    myChanges.Sort(new ChangeComparer());
    foreach (IChange change in myChanges) {
      change.Do();
    }
  }

  public void FileProcessionFinished(IProjectFile file) {
    System.Console.Out.WriteLine("FileProcessionFilished: " + ToString());
    ISolution solution = SolutionManager.Instance.CurrentSolution;
    PsiManager psiManager = PsiManager.GetInstance(solution);
    using(TemporaryChangeCookie cookie = new TemporaryChangeCookie(psiManager)) {
      CommitAllChanges(solution);
      // The queues are cleared only after the commit, so the next file starts with empty queues.
      myAtomicChanges.Clear();
      myChanges.Clear();
      myFilesToRename.Add(file.Location);
      using (TextWriter writer = File.CreateText(file.Location + DEGENERATOR_EXT)) {
        writer.Write(((IElement) psiManager.GetPsiFile(file).ToTreeNode()).GetText());
      }
    }
  }


  public void CommitAllChangesEx() {
    // Replaces each recorded original with the side file that FileProcessionFinished wrote for it;
    // File.Move throws if that side file is missing.
    foreach(String file in myFilesToRename) {
      File.Delete(file);
      File.Move(file + DEGENERATOR_EXT, file);
    }
  }

  public void CommitAllChanges(ISolution solution) {
    PsiManager psiManager = PsiManager.GetInstance(solution);
    using(ChangesCookie cookie = new ChangesCookie(psiManager)) {
      CommitAtomicChanges(solution);
      CommitOtherChanges(solution);
    }
  }

  public override string ToString() {
    return "Change Manager: " + myChanges.Count + " changes registered, "
        + myAtomicChanges.Count + " atomic changes";
  }

  public void Init() {
  }

  public void Dispose() {
  }
}


class ChangesCookie : PsiTransactionCookie {
  public ChangesCookie(PsiManager manager) : base(manager) {
  }

  /// <summary>
  /// Disposing commits the transaction, so leaving the using block in CommitAllChanges commits both
  /// change lists together.
  /// </summary>
  public override void Dispose() {
    myManager.CommitTransaction();
  }
}
}
