/*
 * Collects every PSI file the manager reports as created while an instance is alive, subscribing
 * in the constructor and unsubscribing in Dispose. All three members lock on the instance, so an
 * event racing Dispose is either recorded or ignored after the set is dropped.
 */
using System;
using System.Runtime.CompilerServices;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl {
  public class TemporaryPsiCache : IDisposable {
    PsiManager myPsiManager;
    HashSet myCachedPsiFiles = new HashSet();

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TemporaryPsiCache(PsiManager manager) {
      myPsiManager = manager;
      myPsiManager.PsiFileCreated += new PsiFileCreatedEventHandler(PsiManager_PsiFileCreated);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    private void PsiManager_PsiFileCreated(IFile psiFile) {
      if (myCachedPsiFiles != null)
        myCachedPsiFiles.Add(psiFile);

    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Dispose() {
      // A new delegate still unsubscribes, since delegates compare equal by target and method.
      myPsiManager.PsiFileCreated -= new PsiFileCreatedEventHandler(PsiManager_PsiFileCreated);
      myCachedPsiFiles = null;

    }
  }
}
