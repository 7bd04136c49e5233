/*
 * Shows a popup list of candidate types at an anchor element in an editor and passes the one the
 * user picks to a handler supplied by the caller. The action-system entry points are stubs:
 * IsAvailable reports false and the instance Execute throws, so the only way in is the static
 * Execute, which takes the editor, anchor, types and handler. It wraps the types and handler in a
 * nested performer. The alternatives UI asks that performer for list items, the caption and the
 * pick callback.
 */
using System;

using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources;

using JetBrains.MelbeTra.CodeInsight.QuickFixes;
using Action = JetBrains.MelbeTra.Actions.Action;
using JetBrains.MelbeTra;
using Resources = JetBrains.MelbeTra.Resources;

namespace MelbeTra
{
  internal class CastAction : Action
  {
    public override string Description { get { return Messages.GetMessage("IDS_ACTION_CAST"); } }

    public override bool IsAvailable(IDataContext context)
    {
      return false;
    }

    public override void Execute(IDataContext invocationContext)
    {
      throw new ApplicationException("Unexpected call");
    }

    public static void Execute (IEditor editor, IElement anchor, IType[] types, CastHandler handler)
    {
      Logger.Assert(anchor != null && editor != null && types != null && handler != null);
      MultipleUIContext context = new MultipleUIContext(new CastHandlerContext(types, handler));
      context.Editor = editor;
      context.Anchor = anchor;
      MultipleAlternativesUI.ShowMultipleAlternatives(context);
    }

    class CastHandlerContext : IStandardActionPerformer
    {
      CastHandler myHandler;
      IType[] myTypes;

      public CastHandlerContext(IType[] types, CastHandler handler) {
        myTypes = types;
        myHandler = handler;
      }

      public IListItemDescriptor MakeDescriptor(object element) {
        // The cast relies on Elements handing out the IType array given to the constructor.
        IType type = (IType)element;
        return new NameListItemDescriptor(
          new StringPair(type.GetLongPresentableName(), null),
          Resources.ResourceLoader.GetImage("lamp.gif"));
      }

      public System.Collections.ICollection Elements { get { return myTypes; } }

      public string ActionCaption { get { return Messages.GetMessage("IDS_ACTION_CAST"); } }

      /// <summary>
      /// Handler exceptions are logged, not rethrown, so the editor is reactivated after the pick
      /// whether or not the handler succeeded.
      /// </summary>
      public void Action(MultipleUIContext context, object obj) {
        IType type = (IType)obj;
        try {
          myHandler(type);
        }
        catch (Exception exception) {
          Logger.LogException(exception);
        }
        context.Editor.Activate();
      }
    }
  }
}
