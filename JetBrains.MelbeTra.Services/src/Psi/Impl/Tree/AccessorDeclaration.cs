/*
 * Models a get, set, add or remove accessor in the syntax tree. It also acts as its own declared
 * element and local scope. Most answers come from the enclosing property, event or indexer
 * declaration, which is found by asking the three navigators in turn. That declaration supplies
 * the owner, name, staticness, accessibility and getter return type. The accessor's kind is read
 * from its keyword text, and only non-getters get a lazily created value variable, which is fed to
 * symbol tables and placed first in LocalVariables.
 */
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Impl.Special;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl.Tree {
  internal class AccessorDeclaration : AccessorDeclarationStub, IAccessor, IAccessorDeclaration, ILocalScope, IScope{
    private const char UNDERSCORE = '_'; // '_' - to avoid conflict with user defined names

    //---------- IDeclaredElement implementation
    private ITypeMember GetMyOwner() {
      // Tries property, then event, then indexer, and the first match is the owner. When none
      // matches it returns null, and IsStatic, ShortName, GetAccessibilityDomain and
      // ContainingMember all use that result.
      IDeclaration decl;
      decl = PropertyDeclarationNavigator.GetByAccessorDeclaration(this);
      if (decl != null) return (ITypeMember)decl.DeclaredElement;
      decl = EventDeclarationNavigator.GetByAccessorDeclaration(this);
      if (decl != null) return (ITypeMember)decl.DeclaredElement;
      decl = IndexerDeclarationNavigator.GetByAccessorDeclaration(this);
      if (decl != null) return (ITypeMember)decl.DeclaredElement;
      return null;
    }

    // 'DecalaredName' const is used to have declared element and declaration names the same
    public override string DeclaredName {
      get {
        IDeclaration decl;
        decl = PropertyDeclarationNavigator.GetByAccessorDeclaration(this);
        if (decl == null) decl = EventDeclarationNavigator.GetByAccessorDeclaration(this);
        if (decl == null) decl = IndexerDeclarationNavigator.GetByAccessorDeclaration(this);

        // A property named Count gives "Count_"; with no owner, only the underscore remains.
        string name = (decl == null ? "" : decl.DeclaredName) + UNDERSCORE;
        return name;
      }
    }

    public override void SetName(string name) {
      // The name is derived from the owner in DeclaredName, so renaming the accessor directly
      // always throws.
      throw new System.InvalidOperationException();
    }

    public override TextRange GetNameRange() {
      // Covers the get/set/add/remove keyword, or InvalidRange when that node is absent.
      return AccessorName == null ? TextRange.InvalidRange : AccessorName.GetRange();
    }

    public bool IsPredefined { get { return false; } }

    /// <summary>
    /// An accessor is static when its property, indexer or event is.
    /// </summary>
    public bool IsStatic { get { return GetMyOwner().IsStatic; } }

    /// <summary>
    /// No parameters are reported, so GetParameterIndex answers -1 for any argument; indexer
    /// parameters reach the body through LocalVariables instead.
    /// </summary>
    public IParameter[] Parameters { get { return new IParameter[0]; } }

    public int GetParameterIndex(IParameter parameter) {
      return -1;
    }

    public IType ReturnType {
      get {
        // Only getters take a type from the owner: a property getter returns the property's type,
        // and an indexer getter returns the indexer's return type. Setters, adders, removers and a
        // getter with no such owner all yield void.
        if (Kind == AccessorKind.GETTER) {
          IDeclaration decl;
          decl = PropertyDeclarationNavigator.GetByAccessorDeclaration(this);
          if (decl != null) return ((IProperty)decl.DeclaredElement).Type;
          decl = IndexerDeclarationNavigator.GetByAccessorDeclaration(this);
          if (decl != null) return ((IIndexer)decl.DeclaredElement).ReturnType;
        }
        return Predefined.GetInstance(GetManager().Solution).Type.Void;
      }
    }

    public InvocableSignature Signature {
      get { return new InvocableSignature(this); }
    }

    public void Accept(DeclaredElementVisitor visitor) {
      visitor.VisitAccessor(this);
    }

    public override string ShortName { get { return GetMyOwner().ShortName; } }

    public ISearchDomain GetAccessibilityDomain() {
      return SharedImplUtil.GetAccessibilityDomain(GetMyOwner());
    }

    public DeclaredElementType GetElementType() {
      return DeclaredElementType.ACCESSOR;
    }

    public override object Clone() {
      AccessorDeclaration copy = (AccessorDeclaration)base.Clone();
      // Dropping the cache makes the copy build its own value variable, bound to the copy, on
      // first use.
      copy.myValueVariable = null;
      return copy;
    }

    // ---------- IScope
    private IVariable myValueVariable = null;

    private IVariable ValueVariable {
      get {
        // Created once under a lock on this node; for getters it stays null.
        lock (this) {
          if (myValueVariable == null && Kind != AccessorKind.GETTER)
            myValueVariable = new ValueVariable(this);
        }
        return myValueVariable;
      }
    }

    public void AddGlobalDeclarations(IWritableSymbolTable table, int level) {
      IVariable variable = ValueVariable;
      if (variable != null)
        table.AddSymbol(variable, this, level);
    }

    public void AddDeclarationsBeforeElement(IWritableSymbolTable table, IElement element, int level) {
    }

    public void AddDeclarationsAfterElement(IWritableSymbolTable table, IElement element, int level) {
    }

    //// ---------- ILocalScope
    public ITypeMember ContainingMember { get { return GetMyOwner(); } }

    public AccessorKind Kind {
      get {
        // Any text other than get, set or add maps to REMOVER.
        string name = AccessorName.GetText();
        if (name == "get") return AccessorKind.GETTER;
        if (name == "set") return AccessorKind.SETTER;
        if (name == "add") return AccessorKind.ADDER;
        return AccessorKind.REMOVER;
      }
    }

    public override IBlock SetBody(IBlock param) {
      return SharedImplUtil.SetFunctionBody(this, param);
    }

    public IVariable[] LocalVariables {
      get {
        // Value comes first, followed by the indexer's parameters. For a setter of this[int i, int
        // j] the result is [value, i, j], and its getter gives [i, j]. A property setter gives
        // [value], and a property getter gives the shared empty array.
        IVariable value = ValueVariable;
        bool insertValue = value != null;
        IIndexerDeclaration decl = IndexerDeclarationNavigator.GetByAccessorDeclaration(this);
        if (decl == null) {
          if (insertValue)
            return new IVariable[] { value };
          else
            return EmptyArray.VARIABLE;
        }

        IIndexer indexer = (IIndexer)decl.DeclaredElement;
        IParameter[] pars = indexer.Parameters;
        if (pars.Length == 0) {
          if (insertValue)
            return new IVariable[] { value };
          else
            return EmptyArray.VARIABLE;
        }
        if (insertValue) {
          IVariable[] result = new IVariable[pars.Length + 1];
          result[0] = value;
          pars.CopyTo(result, 1);
          return result;
        }
        else {
          IVariable[] result = new IVariable[pars.Length];
          pars.CopyTo(result, 0);
          return result;
        }
      }
    }
  }
}
