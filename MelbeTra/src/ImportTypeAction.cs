/*
 * Lets the user pick one of several type candidates from a popup at an anchor element, then binds
 * a reference to the chosen type or passes it to a given handler. The action-system members are
 * stubs that report unavailable or throw, so callers use the static Execute overloads. The
 * reference overload wraps the reference in a ReferenceBinder, which turns it into a handler. The
 * nested performer sorts the candidates, supplies list items and the caption to the alternatives
 * UI, and runs the handler on the pick.
 */
using System;
using EnsureWritableResult = JetBrains.MelbeTra.Editor.EnsureWritableResult;
using System.Collections;

using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

using JetBrains.MelbeTra.CodeInsight.QuickFixes;
using Action = JetBrains.MelbeTra.Actions.Action;
using JetBrains.MelbeTra;

namespace MelbeTra
{
  internal class ImportTypeAction : Action
  {
    public override string Description { get { return Messages.GetMessage("IDS_ACTION_IMPORT_TYPE"); } }

    public override bool IsAvailable(IDataContext context)
    {
      return false;
    }

    public override void Execute(IDataContext invocationContext)
    {
      throw new ApplicationException("Unexpected call");
    }

    public static void Execute (IEditor editor, IElement anchor, IDeclaredElementInfo[] types, IReference reference)
    {
      Execute (editor, anchor, types, ReferenceBinder.CreateHandler(reference));
    }

    public static void Execute(IEditor editor, IElement anchor, IDeclaredElementInfo[] types, ImportTypeHandler handler)
    {
      Logger.Assert(anchor != null && editor != null && types != null && handler != null);
      MultipleUIContext context = new MultipleUIContext(new ImportTypeHandlerContext(types, handler));
      context.Editor = editor;
      context.Anchor = anchor;
      MultipleAlternativesUI.ShowMultipleAlternatives(context);
    }

    class ImportTypeHandlerContext : IStandardActionPerformer
    {
      ImportTypeHandler myHandler;
      IDeclaredElementInfo[] myTypes;
      static IComparer ourComparer;

      public ImportTypeHandlerContext (IDeclaredElementInfo[] types, ImportTypeHandler handler) {
        myTypes = types;
        // Array.Sort works in place on the caller's own array, so the caller also sees the new
        // order.
        Array.Sort (myTypes, Comparer);
        myHandler = handler;
      }

      public IListItemDescriptor MakeDescriptor(object element) {
        IDeclaredElementInfo info = (IDeclaredElementInfo)element;
        ITypeElement typeElement = info.GetDeclaredElement() as ITypeElement;
        if (typeElement != null) {
          return new NameListItemDescriptor(
              new StringPair(typeElement.QualifiedName, null), typeElement);
        }
        // A candidate whose declared element is not a type element gets a null descriptor.
        return null;
      }

      public System.Collections.ICollection Elements { get { return myTypes; } }

      public string ActionCaption { get { return Messages.GetMessage("IDS_ACTION_IMPORT_TYPE"); } }

      /// <summary>
      /// Handler failures are logged rather than propagated, so the editor is reactivated either
      /// way.
      /// </summary>
      public void Action(MultipleUIContext context, object element) {
        IDeclaredElementInfo info = (IDeclaredElementInfo)element;
        ITypeElement typeElement = (ITypeElement)info.GetDeclaredElement();
        try {
          myHandler(typeElement);
        } catch (Exception exception) {
          Logger.LogException(exception);
        }
        context.Editor.Activate();
      }
      /// <summary>
      /// Creates one comparer lazily and shares it among all instances.
      /// </summary>
      static IComparer Comparer {
        get {
          if (ourComparer == null) {
            ourComparer = new InfoComparer();
          }
          return ourComparer;
        }
      }

      class InfoComparer : IComparer
      {
        /// <summary>
        /// Puts source-declared elements before compiled ones, then orders by qualified name. For
        /// example, a source type B sorts ahead of a compiled type A.
        /// </summary>
        public int Compare(object x, object y) {
          IDeclaredElementInfo info1 = (IDeclaredElementInfo)x;
          IDeclaredElementInfo info2 = (IDeclaredElementInfo)y;
          bool b1 = info1.GetDeclaredElement() is ICompiledElement;
          bool b2 = info2.GetDeclaredElement() is ICompiledElement;
          if (b1 && ! b2) return 1;
          if (! b1 && b2) return -1;

          return String.Compare (info1.QualifiedName, info2.QualifiedName);
        }
      }
    }

    class ReferenceBinder
    {
      IReference myReference;

      ReferenceBinder(IReference reference)
      {
        myReference = reference;
      }

      public static ImportTypeHandler CreateHandler (IReference reference)
      {
        return new ImportTypeHandler(new ReferenceBinder(reference).BindTo);
      }

      /// <summary>
      /// Binds inside a write lock and, when a command processor exists, inside an "import type"
      /// command. If the document holding the reference cannot be made writable, the bind is
      /// skipped, but the command is still ended.
      /// </summary>
      public void BindTo (ITypeElement typeElement)
      {
        using(WriteLockCookie.Create())
        {
          CommandProcessor commandProcessor = CommandProcessor.Instance;
          if(commandProcessor!=null)commandProcessor.BeginCommand("import type");
          IDocumentManager documentManager = Shell.Instance.DocumentManager;
          IDocument document = documentManager.GetDocument(myReference.GetElement().GetContainingFile().ProjectItem);
          if (documentManager.EnsureWritable(document) == EnsureWritableResult.OK)
          {
            myReference.BindTo(typeElement);
          }
          if(commandProcessor!=null)commandProcessor.EndCommand();
        }
      }
    }
  }
}
