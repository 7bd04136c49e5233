/*
 * Removes abstract from a member. An overridable declaration becomes virtual and gets empty bodies
 * where it had none, and the last body created is selected in the editor.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  class MakeNonAbstractFix : ModifierFixBase
  {
    public MakeNonAbstractFix(ITypeMemberDeclaration declaration)
      : base(declaration.DeclaredElement as IModifiersOwner)
    {
    }

    protected override bool IsAvailableEx()
    {
      return myOwner.IsAbstract;
    }

    protected override void SetModifiers(IModifiersOwnerDeclaration declaration)
    {
      ITreeNode node = null;
      // A virtual member needs bodies, so the missing ones are created before abstract and
      // override are cleared; the node returned is kept for selection.
      if (declaration.IsOverridable)
      {
        declaration.SetVirtual(true);
        node = SetOverridableEmptyBody((ITypeMemberDeclaration)declaration);
      }
      declaration.SetAbstract(false);
      declaration.SetOverride(false);
      if (node != null)
      {
        // Selecting the new body lets the user type the implementation at once; an editor for that
        // element is asserted to exist.
        IEditor editor = GetEditor(node.ToElement());
        CodeInsightUtil.Assert(editor != null);
        editor.SelectionModel.SelectText(node.GetRange());
      }
    }

    protected override string ModifiersText
    {
      get { return Negate("abstract"); }
    }

    private ITreeNode SetOverridableEmptyBody(ITypeMemberDeclaration declaration)
    {
      ITreeNode node = null;
      IMethodDeclaration method = declaration as IMethodDeclaration;
      // A method gets a body only if it has none. For properties and indexers, every accessor
      // without a body gets one, and the node returned is the last accessor filled, or null if
      // none was filled.
      if (method != null && method.Body == null)
      {
        node = QuickFixUtil.SetEmptyBody(method);
      }
      else
      {
        IPropertyDeclaration property = declaration as IPropertyDeclaration;
        if (property != null)
        {
          foreach (IAccessorDeclaration accessor in property.AccessorDeclarations)
          {
            if (accessor.Body == null)
            {
              node = QuickFixUtil.SetEmptyBody(accessor);
            }
          }
        }
        else
        {
          IIndexerDeclaration indexer = declaration as IIndexerDeclaration;
          if (indexer != null)
          {
            foreach (IAccessorDeclaration accessor in indexer.AccessorDeclarations)
            {
              if (accessor.Body == null)
              {
                node = QuickFixUtil.SetEmptyBody(accessor);
              }
            }
          }
        }
      }
      return node;
    }
  }
}
