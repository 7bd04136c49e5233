/*
 * Lets the caret, placed on a base type listed in a class declaration, jump to the class members
 * that override or implement members of that base type. FindSelectedInheritedTypeElement turns the
 * base type under the caret into a type. FindMemberToNavigate keeps each overridable member whose
 * immediate super member comes from a type, other than object, that converts to or from it.
 * ExecuteInternal keeps the declarations in the current document, navigates to the first and
 * highlights them all when there are several, or shows a tooltip when there are none.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using IDE;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Highlighting;
using JetBrains.MelbeTra.UI;
using JetBrains.UI.RichText;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ContextActions.CSharp
{
  [CSharpContextAction]
  public class ImplementationNavigatorAction : OneItemContextActionBase
  {
    public ImplementationNavigatorAction(ICSharpContextActionDataProvider provider)
      : base(provider)
    {
      CheckDocumentRange = false;
    }

    private IClassDeclaration FindClassDeclaration()
    {
      return (IClassDeclaration) GetSelectedElement(typeof (IClassDeclaration));
    }

    /// <summary>
    /// Returns the type of the inherited-type usage whose range holds the caret. It returns null
    /// when decl is null or the caret is on no such usage.
    /// </summary>
    private IDeclaredType FindSelectedInheritedTypeElement(IClassLikeDeclaration decl)
    {
      if (decl == null)
        return null;

      IClassDeclarationNode node = (IClassDeclarationNode) decl.ToTreeNode();
      IDeclaredTypeUsageNode[] typeReferences = node.InheritedTypeUsages;

      for (int i = 0; i < typeReferences.Length; i++)
      {
        if (typeReferences[i].GetTreeTextRange().Contains(TreeOffset))
        {
          return TypeFactory.CreateType(typeReferences[i]);
        }
      }
      return null;
    }

    /// <summary>
    /// A member is added once for each matching immediate super member, so the list can hold the
    /// same member more than once.
    /// </summary>
    private ArrayList FindMemberToNavigate(ITypeElement cls, IDeclaredType declaredType)
    {
      ArrayList foundMembers = new ArrayList();
      if (cls == null || declaredType == null)
        return foundMembers;

      IDeclaredType objectType = PsiManager.Predefined.Type.Object; // Don't suggest navigating into object

      foreach (ITypeMember clsMember in cls.GetMembers())
      {
        IOverridableMember overridable = clsMember as IOverridableMember;

        if (overridable != null)
        {
          foreach (OverridableMemberInstance t in OverridableMemberInstance.GetImmediateSuperMembers(overridable, false))
          {
            ITypeElement storedType = t.Member.GetContainingType();
            if(storedType != null)
            {
              IDeclaredType substituted = TypeFactory.CreateType(storedType, t.Substitution);

              // Either direction of convertibility counts, so a super member declared in the
              // selected type, in one of its bases or in a type derived from it matches.
              if (substituted != objectType)
                if (declaredType.IsImplicitlyConvertibleTo(substituted) || substituted.IsImplicitlyConvertibleTo(declaredType))
                  foundMembers.Add(overridable);
            }
          }
        }
      }
      
      return foundMembers;
    }

    protected override bool IsAvailableInternal()
    {
      IClassLikeDeclaration decl = FindClassDeclaration();
      IDeclaredType selectedInherited = FindSelectedInheritedTypeElement(decl);

      if (decl == null || selectedInherited == null)
        return false;

      // Only a declared element that is a class or a struct qualifies.
      if (decl.DeclaredElement is IClass || decl.DeclaredElement is IStruct)
        return true;

      return false;
    }

    protected override void ExecuteInternal()
    {
      ArrayList members = GetMembersToNavigate();
      TextHighlightingManager usageHighlighting = TextHighlightingManager.Instance;
      ArrayList usages = new ArrayList();
      ITextControl tc = TextControl;
      IDocument doc = Document;
      DocumentManager docMan = DocumentManager.GetInstance(Solution);
      ITypeMember typeMember = null;
      // Declarations in other documents are skipped, and typeMember is the first member with a
      // declaration here, which is the one navigated to.
      foreach (ITypeMember member in members)
        foreach (IDeclaration declaration in member.GetDeclarations())
          if (docMan.GetDocument(declaration.GetContainingFile().ProjectItem) == doc)
          {
            if(typeMember == null) typeMember = member;

            usages.Add(new HighlightingEntry(declaration.GetNameRange(),
                                                  HighlightingType.Read));
          }

      // With one declaration the caret only navigates; with more, every declaration name is also
      // highlighted as a read usage.
      if (usages.Count == 0)
      {
        UIManager.Instance.ShowToolTip(new RichText("No implementations were found in this file", new RichTextParameters()), tc,
                                       tc.GetScreenPositionFromOffset(tc.CaretModel.Offset), RelativeToolTipPosition.BottomLeft);
      } else  if(usages.Count == 1)
      {
        global::IDE.NavigationUtil.NavigateToElement(typeMember);
      } else
      {
        global::IDE.NavigationUtil.NavigateToElement(typeMember);
        usageHighlighting.Highlight(tc, (HighlightingEntry[]) usages.ToArray(typeof(HighlightingEntry)));
      }
    }

    /// <summary>
    /// Repeats IsAvailableInternal's lookups from the current caret and dereferences decl, so a
    /// class declaration must be selected.
    /// </summary>
    public ArrayList GetMembersToNavigate()
    {
      IClassDeclaration decl = FindClassDeclaration();
      IDeclaredType selectedInherited = FindSelectedInheritedTypeElement(decl);

      return FindMemberToNavigate(decl.DeclaredElement, selectedInherited);
    }

    public override string Text
    {
      get
      {
        return "Navigate to overriding members";
      }
    }

  }
}
