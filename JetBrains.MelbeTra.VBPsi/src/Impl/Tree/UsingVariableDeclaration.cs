/*
 * Exposes the variable declared in a VB Using statement as a local-variable declared element. Its
 * search scope is the enclosing Using statement. Its name is read, renamed and located through the
 * identifier node that the base class's Name property returns, with the work done by VBImplUtil.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Impl.Search;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
  internal class UsingVariableDeclaration : UsingVariableDeclarationStub, IResolveDeclaration, IUsingVariableDeclaration {
    public override void Accept(DeclaredElementVisitor visitor) {
      throw new System.NotImplementedException();
    }

    public override IValue ToValue(JetBrains.MelbeTra.ProjectModel.LanguageType language) {
      throw new System.NotImplementedException();
    }

    internal UsingVariableDeclaration() {
    }

    public override ISearchDomain GetAccessibilityDomain() {
      // Looks up the Using statement that owns this declaration. A declaration not attached to one
      // gets an empty domain, so searches for its uses find nothing.
      var stmt = UsingStatementNavigator.GetByVariableDeclaration(this);
      if (stmt != null) return SearchDomainFactory.CreateSearchDomain(stmt);
      return EmptySearchDomain.Instance;
    }

    public override DeclaredElementType GetElementType() {
      return DeclaredElementType.LOCAL_VARIABLE;
    }

    public override string DeclaredName { get { return VBImplUtil.DeclaredName(Name); } }

    public override void SetName(string name) {
      // Renames by replacing the identifier in place, whereas the base SetName overload takes a
      // whole identifier node.
      VBImplUtil.ReplaceIdentifier(Name, name);
    }

    public override TextRange GetNameRange() {
      return VBImplUtil.GetNameRange(Name);
    }
  }
}
