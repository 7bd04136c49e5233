/*
 * Implements the syntax-tree node for a using alias directive, whose children are expected in the
 * order keyword, alias identifier, equals sign, imported type and semicolon. GetChildRole maps
 * each child's type code to a role, and the getters look children up by those roles. The two
 * setters walk the children from the start in that order and return null if a required predecessor
 * is missing. Otherwise they replace, delete or insert the target child while holding a write lock
 * cookie.
 */
#pragma warning disable 108

namespace JetBrains.MelbeTra.Psi.Impl.Tree {
  using JetBrains.MelbeTra.Shell;
  internal abstract class UsingAliasDirectiveStub : CompositeElement
  {
    public const ChildRole KEYWORD = (ChildRole) 35;
    public const ChildRole ALIAS_NAME = (ChildRole) 36;
    public const ChildRole EQ = (ChildRole) 37;
    public const ChildRole CSHARP_TYPE = ChildRole.CSHARP_TYPE;
    public const ChildRole CSHARP_SEMICOLON = ChildRole.CSHARP_SEMICOLON;
    /// <summary>
    /// Passes 282 as this node's type code; UsingListStub maps children of type 282 to its import
    /// role.
    /// </summary>
    public UsingAliasDirectiveStub() : base(282) { }
    
    public override ChildRole GetChildRole(TreeElement child)
    {
      // Type codes are matched exactly, so a child whose type is not listed gets ChildRole.NONE
      // and cannot be found by the role-based getters.
      switch (child.type) {
        case 98: return (ChildRole) 37;
        case 255: return ChildRole.CSHARP_TYPE;
        case 95: return ChildRole.CSHARP_SEMICOLON;
        case 5: return (ChildRole) 36;
        case 84: return (ChildRole) 35;
      }
      return ChildRole.NONE;
    }
    public IIdentifierNode Alias { get {
      return (IIdentifierNode) this.FindChildByRole((ChildRole) 36);
    } }
    public virtual IIdentifierNode SetAlias(IIdentifierNode param) {
      // The cookie is disposed in the finally block, so it is released on the early returns as
      // well as on exceptions.
      WriteLockCookie cookie = WriteLockCookie.Create(this.IsPhysical());
      try {
        TreeElement anchor = null; TreeElement result = null;
        TreeElement child = GetNextFilteredChild(anchor);
        if (child == null) return (IIdentifierNode) (object) result;
        // The alias may only follow the keyword (type 84); if the first filtered child is anything
        // else, nothing changes and null is returned.
        if (child.type == 84) anchor = child;
        else return (IIdentifierNode) (object) result;
        child = GetNextFilteredChild(anchor);
        if (child == null) result = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
        else if (child.type == 5) {
          if (param != null) result = anchor = (TreeElement) ModifyUtil.ReplaceChild(child, param);
          else {
            anchor = GetNextFilteredChild(child);
            ModifyUtil.DeleteChild(child);
          }
        }
        else {
          // Any other child after the keyword, for example the equals sign, means no alias is
          // present yet, so param is inserted before that child.
          result = (TreeElement) ModifyUtil.AddChildBefore(child, param);
          anchor = child;
        }
        return (IIdentifierNode) (object) result;
      } finally { cookie.Dispose(); }
    }
    
    public ITokenNode EquivalenceSign { get {
      return (ITokenNode) this.FindChildByRole((ChildRole) 37);
    } }
    public IReferenceName ImportedSymbol { get {
      return (IReferenceName) this.FindChildByRole(ChildRole.CSHARP_TYPE);
    } }
    public virtual IReferenceName SetImportedSymbol(IReferenceName param) {
      WriteLockCookie cookie = WriteLockCookie.Create(this.IsPhysical());
      try {
        TreeElement anchor = null; TreeElement result = null;
        TreeElement child = GetNextFilteredChild(anchor);
        if (child == null) return (IReferenceName) (object) result;
        // Each required predecessor is checked in turn: keyword (84), alias (5), then equals sign
        // (98); a missing or mismatched child returns null with the tree untouched.
        if (child.type == 84) anchor = child;
        else return (IReferenceName) (object) result;
        child = GetNextFilteredChild(anchor);
        if (child == null) return (IReferenceName) (object) result;
        if (child.type == 5) anchor = child;
        else return (IReferenceName) (object) result;
        child = GetNextFilteredChild(anchor);
        if (child == null) return (IReferenceName) (object) result;
        if (child.type == 98) anchor = child;
        else return (IReferenceName) (object) result;
        child = GetNextFilteredChild(anchor);
        if (child == null) result = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
        else if (child.type == 255) {
          if (param != null) result = anchor = (TreeElement) ModifyUtil.ReplaceChild(child, param);
          else {
            anchor = GetNextFilteredChild(child);
            ModifyUtil.DeleteChild(child);
          }
        }
        else {
          result = (TreeElement) ModifyUtil.AddChildBefore(child, param);
          anchor = child;
        }
        return (IReferenceName) (object) result;
      } finally { cookie.Dispose(); }
    }
    
    public ITokenNode Semicolon { get {
      return (ITokenNode) this.FindChildByRole(ChildRole.CSHARP_SEMICOLON);
    } }
    public ITokenNode UsingKeyword { get {
      return (ITokenNode) this.FindChildByRole((ChildRole) 35);
    } }
    public override string ToString() {
      return "IUsingAliasDirective";
    }
  }
}
