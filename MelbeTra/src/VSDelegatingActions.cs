/*
 * Wraps a MelbeTra action so that Visual Studio's own command runs whenever that action is
 * unavailable or declines by throwing NotSupportedException. Subclasses name the VS command and
 * create the wrapped action, and the base reports itself always available.
 */
using System;

using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Shell.VS;
using Action = JetBrains.MelbeTra.Actions.Action;

namespace MelbeTra
{
  #region Delegating actions base
  internal abstract class VSDelegatingActionBase : Action
  {
    private Action myMelbeTraAction = null;
    public abstract string VSActionString { get; }

    public abstract Action MelbeTraAction { get; }

    /// <summary>
    /// The instance from MelbeTraAction is created on first use and cached, because each call to
    /// that getter makes a new one.
    /// </summary>
    public Action Action { get { return myMelbeTraAction ?? (myMelbeTraAction = MelbeTraAction); } }

    public override void Execute(IDataContext invocationContext)
    {
      bool executed = false;
      if (Action.IsAvailable(invocationContext))
      {
        try
        {
          Action.Execute(invocationContext);
          executed = true;
        }
        catch (NotSupportedException)
        {
          // ignore
        }
      }
      // This is reached when the wrapped action was unavailable or threw NotSupportedException;
      // any other exception from it propagates. Errors from the VS command are ignored.
      if (! executed)
      {
        try
        {
          VSConnectivity.ApplicationObject.ExecuteCommand(VSActionString, String.Empty);
        }
        catch {}         // IGNORE
      }
    }

    public override bool IsAvailable(IDataContext context)
    {
      return true;
    }
  }
  #endregion

  #region Specific actions
  internal class VSCodeCompletionAction : VSDelegatingActionBase
  {
    public override string VSActionString { get { return "Edit.CompleteWord"; } }

    public override Action MelbeTraAction { get { return new CodeCompletionAction(); } }
    public override string Description { get { return CodeCompletionAction.ActionDescription; } }
  }

  internal class VSSelectEmbracingConstructAction : VSDelegatingActionBase
  {
    public override string VSActionString { get { return "Edit.SelectCurrentWord"; } }

    public override Action MelbeTraAction { get { return new SelectEmbracingConstructAction(); } }
    public override string Description { get { return SelectEmbracingConstructAction.ActionDescription; } }

    /// <summary>
    /// Unlike the base, this action needs an editor in the data context.
    /// </summary>
    public override bool IsAvailable(IDataContext context)
    {
      return context.GetData ("editor") != null;
    }
  }

  #endregion
}
