/*
 * Bit flags describing a change, which can combine; for example, COMPLETELY_NEW | TEMPORARY_CHANGE
 * is 5.
 */
namespace JetBrains.MelbeTra.Psi {
  using System;

  [Flags]
  public enum PsiChangedElementType : short {
    COMPLETELY_NEW = 1,
    INCREMENTALLY_CHANGED = 2,
    TEMPORARY_CHANGE = 4
  }
}
