/*
 * Flips the global flag that makes the error stage highlight error elements. The action is always
 * available and has an empty description.
 */
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.CodeInsight.Highlighting.Impl;
using JetBrains.MelbeTra.Resources;

namespace MelbeTra
{
  internal class ErrorElementHighlightingAction : Action
  {
    public override string Description { get { return ""; } }

    public override void Execute(IDataContext invocationContext)
    {
      bool value = AbstractErrorStage.HighlightErrorElements;
      AbstractErrorStage.HighlightErrorElements = ! value;
    }

    public override bool IsAvailable(IDataContext context)
    {
      return true;
    }
  }
}
