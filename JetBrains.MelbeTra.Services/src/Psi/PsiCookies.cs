using System;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.Psi
{
  /// <summary>
  /// Brackets a temporary change of the PSI (PsiManager.StartTemporaryChange and
  /// FinishTemporaryChange): the tree edits made meanwhile are rolled back on Dispose.
  /// </summary>
  public class TemporaryChangeCookie : IDisposable
  {
    private readonly PsiManager myManager;

    public TemporaryChangeCookie(PsiManager manager)
    {
      myManager = manager;
      myManager.StartTemporaryChange();
    }

    public void Dispose()
    {
      myManager.FinishTemporaryChange();
    }
  }

  /// <summary>
  /// Brackets edits of the physical trees, the ones parsed from project files: the write lock is
  /// held meanwhile.
  /// </summary>
  public class PhysicalChangeCookie : IDisposable
  {
    private readonly WriteLockCookie myLock;

    public PhysicalChangeCookie(PsiManager manager)
    {
      myLock = WriteLockCookie.Create(true);
    }

    public void Dispose()
    {
      myLock.Dispose();
    }
  }

  /// <summary>
  /// A PSI transaction (PsiManager.StartTransaction), committed on Dispose.
  /// </summary>
  public class PsiTransactionCookie : IDisposable
  {
    protected readonly PsiManager myManager;

    public PsiTransactionCookie(PsiManager manager)
    {
      myManager = manager;
      myManager.StartTransaction();
    }

    public virtual void Dispose()
    {
      myManager.CommitTransaction();
    }
  }
}
