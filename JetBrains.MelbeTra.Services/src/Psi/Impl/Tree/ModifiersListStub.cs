/*
 * Gives a typed view of a modifiers list node that gives its modifier keyword tokens the MODIFIER
 * role and reads them back as a token array.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree {
  internal abstract class ModifiersListStub
              : CompositeElement {
    #region ChildRole constants

    public const ChildRole MODIFIER = (ChildRole)35;

    #endregion

    public ModifiersListStub()
      : base(236) {
      }

    /// <summary>
    /// Type codes not listed here, including any other keyword, get NONE and are not returned by
    /// Modifiers.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child) {
      switch(child.type) {
        case 12:
        case 34:
        case 47:
        case 52:
        case 57:
        case 59:
        case 60:
        case 61:
        case 62:
        case 66:
        case 70:
        case 82:
        case 85:
        case 87:
        // The partial keyword's code comes from the contextual keyword lexer, not from a fixed
        // number.
        case JetBrains.MelbeTra.Parsing.ContextualKeywordLexer.PARTIAL_KEYWORD:
          return MODIFIER;
      }
      return ChildRole.NONE;
    }

    public ITokenNode[] Modifiers {
      // With no modifier children this returns the shared empty array, never null.
      get {return (ITokenNode[])FindChildrenByRole(MODIFIER, EmptyArrays.EMPTY_ITokenNode);}
    }

    public override string ToString() {
      return "IModifiersList";
    }
  }
}
