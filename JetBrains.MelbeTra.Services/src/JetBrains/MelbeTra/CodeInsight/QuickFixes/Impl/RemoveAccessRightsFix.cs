/*
 * Strips access keywords from the declaration of an explicit interface member. The constructor
 * finds the syntax node that holds the modifiers, IsAvailableEx requires an interface
 * qualification plus at least one access keyword, and ExecuteEx removes every public, private,
 * protected or internal token from that node's modifiers list. The node is null when no
 * declaration was given or it is not a modifiers owner, and IsValid then fails.
 */
using System.Collections;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  /// <summary>
  /// Explicit interface implementations cannot carry access modifiers, so all of them are stripped.
  /// </summary>
  class RemoveAccessRightsFix : FixBase
  {
    /// <summary>
    /// Syntax node whose modifiers list is both read and edited; for a member of a multiple
    /// declaration it is the shared declaration node.
    /// </summary>
    private IModifiersOwnerDeclarationNode myDeclarationNode;

    public RemoveAccessRightsFix(ITypeMemberDeclaration overridableDeclaration)
    {
      myDeclarationNode = GetDeclarationNode(overridableDeclaration);
    }

    public override string Text
    {
      get { return ResourcesMessages.GetQFixRemoveAccessRights(); }
    }

    protected override bool IsValid
    {
      // ToElement is called only when a node exists, so a missing node reaches Valid as null
      // instead of throwing.
      get { return Valid(myDeclarationNode == null ? null : myDeclarationNode.ToElement()); }
    }

    protected override bool IsAvailableEx()
    {
      // A member without an interface qualification gives false even if it has access keywords.
      // Only the four access keywords count, so a list holding just "static" or "new" does not
      // make the fix available.
      if (!InterfaceQualified()) return false;
      foreach (ITokenNode token in myDeclarationNode.ModifiersList.Modifiers)
      {
        switch (token.GetTokenType())
        {
          case CSharpTokenType.PUBLIC_KEYWORD:
          case CSharpTokenType.PRIVATE_KEYWORD:
          case CSharpTokenType.PROTECTED_KEYWORD:
          case CSharpTokenType.INTERNAL_KEYWORD:
              return true;
        }
      }
      return false;
    }

    protected override void ExecuteEx(IEditor editor)
    {
      ITokenNode[] tokens = myDeclarationNode.ModifiersList.Modifiers;
      // The array is read once before the loop, so removing a modifier does not affect which
      // tokens are visited.
      foreach (ITokenNode token in tokens)
      {
        switch (token.GetTokenType())
        {
          case CSharpTokenType.PUBLIC_KEYWORD:
          case CSharpTokenType.PRIVATE_KEYWORD:
          case CSharpTokenType.PROTECTED_KEYWORD:
          case CSharpTokenType.INTERNAL_KEYWORD:
            myDeclarationNode.ModifiersList.RemoveModifier(token);
            break;
        }
      }
    }

    protected override ICollection AffectedElements()
    {
      return new IElement[] {myDeclarationNode.ToElement()};
    }

    /// <summary>
    /// Only methods, indexers, properties and events can be interface qualified here; any other
    /// node kind, such as a field, returns false, so the fix is never offered for it.
    /// </summary>
    private bool InterfaceQualified()
    {
      IMethodDeclarationNode methodDeclaration = myDeclarationNode as IMethodDeclarationNode;
      if (methodDeclaration != null) return methodDeclaration.InterfaceQualification != null;
      IIndexerDeclarationNode indexerDeclaration = myDeclarationNode as IIndexerDeclarationNode;
      if (indexerDeclaration != null) return indexerDeclaration.InterfaceQualification != null;
      IPropertyDeclarationNode propertyDeclaration = myDeclarationNode as IPropertyDeclarationNode;
      if (propertyDeclaration != null) return propertyDeclaration.InterfaceQualification != null;
      IEventDeclarationNode eventDeclaration = myDeclarationNode as IEventDeclarationNode;
      if (eventDeclaration != null) return eventDeclaration.InterfaceQualification != null;
      return false;
    }

    /// <summary>
    /// For a field or event declared among several in one declaration, the modifiers belong to the
    /// shared multiple declaration, so that node is used.
    /// </summary>
    private IModifiersOwnerDeclarationNode GetDeclarationNode(ITypeMemberDeclaration overridableDeclaration)
    {
      if (overridableDeclaration == null) return null;
      ITreeNode node = overridableDeclaration.ToTreeNode();
      IMultipleDeclarationMemberNode memberNode = node as IMultipleDeclarationMemberNode;
      return (memberNode != null ? memberNode.MultipleDeclaration : node) as IModifiersOwnerDeclarationNode;
    }
  }
}
