/*
 * Offers to import a type for an unresolved reference by listing same-named types from the
 * project's declarations cache. The constructor normalizes the reference from its element, and
 * IsAvailable does so again. IsAvailable also rejects qualified names, names inside using
 * directives and unsupported elements. Alternatives filters candidates by access rights and, for
 * attribute names, adds attribute classes found under the suffixed name. Execute shows these
 * candidates in the quick-fix UI, which calls back with the chosen type to bind the reference
 * under a write lock and a command.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using QuickFixesMessages = JetBrains.MelbeTra.Resources.Messages;
using EnsureWritableResult = JetBrains.MelbeTra.Editor.EnsureWritableResult;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  [Serializable]
  internal class ImportTypeQuickFix : IPopupQuickFix
  {
    /// <summary>
    /// Returned as text when the reference's element is no longer valid or no candidate type
    /// exists.
    /// </summary>
    private const string ERROR = "<ERROR>";

    /// <summary>
    /// When the element is a reference expression or a reference name, that element's own reference
    /// replaces the given one; otherwise the given reference is kept.
    /// </summary>
    public ImportTypeQuickFix(IReference reference)
    {
      IElement element = reference.GetElement();
      IReferenceExpression expression = element as IReferenceExpression;
      if (expression != null)
      {
        myReference = expression.Reference;
        return;
      }
      IReferenceName name = element as IReferenceName;
      if (name != null)
      {
        myReference = name.Reference;
        return;
      }
      myReference = reference;
    }

    /// <summary>
    /// Public types pass at once. Internal and protected internal types pass only if their
    /// qualified name resolves from the reference's position without an access-rights error.
    /// Non-types and all other access levels fail.
    /// </summary>
    private bool CheckAccessRights(IDeclaredElementInfo info, PsiManager manager, IElement element)
    {
      if (info.IsTypeElement)
      {
        switch (info.GetAccessRights())
        {
          case AccessRights.PUBLIC:
            return true;

          case AccessRights.INTERNAL:
          case AccessRights.PROTECTED_INTERNAL:
            {
              IReferenceExpression expression = manager.ElementFactory.CreateReferenceExpression(info.QualifiedName);
              // The dummy expression resolves as if it stood at the reference, so the check
              // reflects visibility from that spot.
              expression.ToTreeNode().SetResolveContextForDummyContainer(element.ToTreeNode());

              ResolveErrorType resolveResult = expression.Reference.CheckResolveResult();
              switch (resolveResult)
              {
                case ResolveErrorType.ACCESS_RIGHTS:
                case ResolveErrorType.MULTIPLE_CANDIDATES_WITH_INCORRECT_ACCESS_RIGHTS:
                  return false;
              }
              return true;
            }
        }
      }
      return false;
    }

    private ArrayList Alternatives()
    {
      ArrayList alternatives = new ArrayList();
      IElement element = myReference.GetElement();

      IDeclaredElement element2 = myReference.Resolve();
      // A reference that already resolves stays a candidate only when it resolved to a property
      // through an unqualified reference name; any other resolved target yields no alternatives.
      if (element2 != null)
      {
        if (!(element2 is IProperty))
          return alternatives;
        IReferenceName name = element as IReferenceName;
        if (name == null || name.Qualifier != null)
          return alternatives;
      }
      PsiManager manager = element.GetManager();
      string name2 = myReference.GetName();
      DeclarationsCacheScope scope = DeclarationsCacheScope.ProjectScope(element.GetContainingFile().GetProject(), true);
      IDeclarationsCache declarationsCache = manager.GetDeclarationsCache(scope);
      foreach (IDeclaredElementInfo info in declarationsCache.GetElementsByShortName(name2))
      {
        if (this.CheckAccessRights(info, manager, element))
          alternatives.Add(info);
      }
      // For a name used as an attribute, the name with the short name of TypeFactory.ATTRIBUTE
      // appended is also searched. Hits are kept only if they are classes that derive from the
      // predefined attribute type.
      if (AttributeNavigator.GetByName(element as IReferenceName) != null)
      {
        string shortName = name2 + StringUtil.ShortName(TypeFactory.ATTRIBUTE);
        ITypeElement attribute = Predefined.GetInstance(manager.Solution).Type.Attribute.GetTypeElement();
        foreach (IDeclaredElementInfo info2 in declarationsCache.GetElementsByShortName(shortName))
        {
          if (this.CheckAccessRights(info2, manager, element))
          {
            ITypeElement declaredElement = info2.GetDeclaredElement() as ITypeElement;
            if ((declaredElement != null) && ((declaredElement is IClass) && declaredElement.IsSubtypeOf(attribute)))
              alternatives.Add(info2);
          }
        }
      }
      return alternatives;
    }

    /// <summary>
    /// Reassigns myReference to the reference of whichever element kind is found, so later calls to
    /// Alternatives and Text use it. Doc-comment elements count only for qualifiable doc-comment
    /// references.
    /// </summary>
    public bool IsAvailable()
    {
      IElement element = myReference.GetElement();
      if (!QuickFixUtil.IsValid(element))
        return false;
      IReferenceExpression expression = element as IReferenceExpression;
      if (expression != null)
      {
        myReference = expression.Reference;
        if (expression.QualifierExpression != null)
          return false;
        return (this.Alternatives().Count > 0);
      }
      IReferenceName name = element as IReferenceName;
      if (name != null)
      {
        myReference = name.Reference;
        // Names inside a using directive are not offered the fix.
        if ((name.Qualifier != null) || (element.GetContainingElement(typeof (IUsingDirective), false) != null))
          return false;
        return (this.Alternatives().Count > 0);
      }
      IAttribute attribute = element as IAttribute;
      if (attribute != null)
      {
        myReference = attribute.TypeReference;
        if (attribute.Name.Qualifier != null)
          return false;
        return (Alternatives().Count > 0);
      }
      IDocCommentBlockNode node = element.ToTreeNode() as IDocCommentBlockNode;
      return ((node != null) && ((myReference.ReferenceType == ReferenceType.DOC_COMMENT_QUALIFIABLE) && (Alternatives().Count > 0)));
    }

    public string FamilyText
    {
      get { return Text; }
    }

    public string Text
    {
      get
      {
        IElement element = myReference.GetElement();
        if (!QuickFixUtil.IsValid(element))
          return ERROR;
        string name = myReference.GetName();
        return QuickFixesMessages.GetMessage("IDS_QFIX_IMPORT_TYPE", name);
      }
    }

    public IQuickFixAction[] Actions
    {
      get { return new IQuickFixAction[] {this}; }
    }

    private bool IsValid
    {
      get { return myReference != null && QuickFixUtil.IsValid(myReference.GetElement()); }
    }

    private void Execute(ITypeElement element)
    {
      // Binding runs under the write lock, and inside a command when a command processor exists;
      // the finally block releases the lock even if binding throws.
      WriteLockCookie writeLock = WriteLockCookie.Create();
      try
      {
        CommandProcessor commandProcessor = CommandProcessor.Instance;
        if (commandProcessor != null)
          commandProcessor.BeginCommand("import type");
        IDocumentManager documentManager = Shell.Shell.Instance.DocumentManager;
        IDocument document = documentManager.GetDocument(myReference.GetElement().GetContainingFile().ProjectItem);
        // The reference is rebound only if its document could be made writable and the chosen type
        // is still valid; otherwise the command ends with no change.
        if (documentManager.EnsureWritable(document) == EnsureWritableResult.SUCCESS && element.IsValid())
          QuickFixUtil.BindTo(myReference, element);
        if (commandProcessor != null)
          commandProcessor.EndCommand();
      }
      finally
      {
        writeLock.Dispose();
      }
    }

    public void Execute(IEditor editor)
    {
      if (!IsAvailable())
        return;
      IQuickFixUI quickFixUI = JetBrains.MelbeTra.UI.UIManager.Instance.QuickFixUI;
      // Alternatives is recomputed here, after IsAvailable has settled myReference.
      IDeclaredElementInfo[] alternatives = (IDeclaredElementInfo[]) this.Alternatives().ToArray(typeof(IDeclaredElementInfo));
      quickFixUI.ImportType(editor, myReference.GetElement(), alternatives, new ImportTypeHandler(this.Execute));
    }

    public string PopupText
    {
      get
      {
        if (!IsValid)
          return ERROR;
        // The popup names the first candidate and appends a further message when there is more
        // than one.
        ArrayList alternatives = Alternatives();
        if (alternatives.Count <= 0)
          return ERROR;
        IDeclaredElementInfo info = (IDeclaredElementInfo) alternatives[0];
        string message = QuickFixesMessages.GetMessage("IDS_QFIX_POPUP_IMPORT_TYPE", info.QualifiedName);
        if (alternatives.Count > 1)
          message += QuickFixesMessages.GetMessage("IDS_QFIX_IMPORT_TYPE_ALTERNATIVES");
        return message;
      }
    }

    private IReference myReference;
  }
}
