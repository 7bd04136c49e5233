/*
 * Shared base for VB method declaration nodes. It reads the declared name, renames it and locates
 * its text range through the Name identifier of IMethodDeclarationNode, using VBImplUtil.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.VB.Psi;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.VB.Psi.Impl;
using JetBrains.MelbeTra.VB;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
  /// <summary>
  /// Each member casts this to IMethodDeclarationNode, so a subclass that does not implement that
  /// interface throws InvalidCastException here.
  /// </summary>
  internal abstract class MethodDeclarationBase : JetBrains.MelbeTra.VB.Psi.Impl.Tree.VBCachedDeclarationBase, JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve.IResolveDeclaration {
    
    /// <summary>
    /// The composite node type is supplied by each concrete method declaration class.
    /// </summary>
    internal MethodDeclarationBase(JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree.CompositeNodeType type): base(type) {
    }
    
    public override string DeclaredName {
      get {
        return VBImplUtil.DeclaredName(((IMethodDeclarationNode)this).Name);
      }
    }
    
    public override void SetName(string name) {
      VBImplUtil.ReplaceIdentifier(((IMethodDeclarationNode)this).Name, name);
    }
    
    public override JetBrains.MelbeTra.Util.TextRange GetNameRange() {
      return VBImplUtil.GetNameRange(((IMethodDeclarationNode)this).Name);
    }
  }
}
