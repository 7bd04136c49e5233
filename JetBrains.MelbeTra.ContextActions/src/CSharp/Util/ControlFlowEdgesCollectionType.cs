/*
 * A flags enum for choosing which control-flow edges to collect: ENTRIES is zero, so EXITS is the
 * only set bit.
 */
namespace JetBrains.MelbeTra.ContextActions.CSharp.Util
{
  using System;

  [Flags]
  internal enum ControlFlowEdgesCollectionType
  {
    ENTRIES = 0, EXITS = 1
  }
}
