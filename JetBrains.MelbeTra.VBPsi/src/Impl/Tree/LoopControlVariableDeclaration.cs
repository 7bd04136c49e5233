/*
 * Declares a VB loop control variable as a local variable. Its name is read, renamed and located
 * through the Name identifier child using VBImplUtil. Its search domain is the nearest enclosing
 * block or statement.
 */
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.VB.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
  internal class LoopControlVariableDeclaration : LoopControlVariableDeclarationStub, JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve.IResolveDeclaration {
    /// <summary>
    /// A local is seen only inside the statement or block that holds it.
    /// </summary>
    public override ISearchDomain GetAccessibilityDomain()
    {
      ITreeNode holder = Parent;
      // The walk starts at the parent. It stops at the first ancestor that is a block or statement
      // node, or it runs past the root and leaves holder null.
      while (holder != null && !(holder is IBlockNode) && !(holder is IStatementNode))
        holder = holder.Parent;
      // If no such ancestor exists, the search domain shrinks to this declaration node alone.
      return holder == null ? SearchDomainFactory.CreateSearchDomain((ITreeNode) this) : SearchDomainFactory.CreateSearchDomain(holder);
    }

    public override void Accept(DeclaredElementVisitor visitor)
    {
      throw new System.NotImplementedException();
    }

    public override IValue ToValue(LanguageType language)
    {
      throw new System.NotImplementedException();
    }

    
    internal LoopControlVariableDeclaration(): base() {
    }
    
    public override JetBrains.MelbeTra.Psi.DeclaredElementType GetElementType() {
      return JetBrains.MelbeTra.Psi.DeclaredElementType.LOCAL_VARIABLE;
    }
    
    /// <summary>
    /// Built from the Name child, so renaming through SetName changes it.
    /// </summary>
    public override string DeclaredName {
      get {
        return VBImplUtil.DeclaredName(Name);
      }
    }
    
    public override void SetName(string name) {
      VBImplUtil.ReplaceIdentifier(Name, name);
    }
    
    public override JetBrains.MelbeTra.Util.TextRange GetNameRange() {
      return VBImplUtil.GetNameRange(Name);
    }
  }
}
