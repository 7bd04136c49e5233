/*
 * Defines the syntax-tree node for a VB loop control variable declaration: an identifier, then
 * optionally As and a type usage. GetChildRole maps each child to a name, As-keyword or type role,
 * and the getters fetch children by those roles. SetName and SetType edit the tree under a write
 * lock by walking filtered children in that order. SetType only works once both the identifier and
 * As are present.
 */
using System;
using System.IO;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.VB.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
  /// <summary>
  /// Abstract node class with the role numbers, visitor hooks and accessors.
  /// LoopControlVariableDeclaration adds the declared-element behaviour on top of it.
  /// </summary>
  internal abstract class LoopControlVariableDeclarationStub : JetBrains.MelbeTra.VB.Psi.Impl.Tree.VBNonCachedDeclarationBase, JetBrains.MelbeTra.VB.Psi.ILoopControlVariableDeclarationNode, ILoopControlVariableDeclaration {
    public LoopControlVariableDeclarationStub(): base(ElementType.LOOP_CONTROL_VARIABLE_DECLARATION) {
    }
    
    /// <summary>
    /// Role number for the identifier child.
    /// </summary>
    public const short VB_NAME = ((short)37);
    
    /// <summary>
    /// Role number for the As keyword token.
    /// </summary>
    public const short AS_KEYWORD = ((short)102);
    
    /// <summary>
    /// Role number for the type child, either a predefined or a user type usage.
    /// </summary>
    public const short VB_TYPE_USAGE = ((short)30);
    
    public override void Accept(ElementVisitor visitor) {
      visitor.VisitLoopControlVariableDeclaration(this);
    }
    
    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitLoopControlVariableDeclarationNode(this);
    }
    
    /// <summary>
    /// Type-usage node types that receive the VB_TYPE_USAGE role.
    /// </summary>
    private readonly static NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet(new NodeType[]{ElementType.PREDEFINED_TYPE_USAGE, ElementType.USER_TYPE_USAGE});
    
    /// <summary>
    /// Tests identifier, As token and type usage in turn. Any other child gets role 0.
    /// </summary>
    public override short GetChildRole(TreeElement child) {
      if (((object)(child.type) == (object)(ElementType.V_B_IDENTIFIER)))
        return VB_NAME;
      if (((object)(child.type) == (object)(TokenType.AS_KEYWORD)))
        return AS_KEYWORD;
      if (CHILD_ROLE_0[child.type]) 
        return VB_TYPE_USAGE;
      return 0;
    }
    
    public JetBrains.MelbeTra.Psi.ITokenNode AsKeyword {
      get {
        return (JetBrains.MelbeTra.Psi.ITokenNode)FindChildByRole(AS_KEYWORD);
      }
    }
    
    /// <summary>
    /// The identifier child. DeclaredName, SetName(string) and GetNameRange in the subclass all
    /// read it.
    /// </summary>
    public JetBrains.MelbeTra.VB.Psi.IVBIdentifierNode Name {
      get {
        return (JetBrains.MelbeTra.VB.Psi.IVBIdentifierNode)FindChildByRole(VB_NAME);
      }
    }
    
    /// <summary>
    /// The type-usage child after As, or null when the declaration has no type clause.
    /// </summary>
    public JetBrains.MelbeTra.VB.Psi.ITypeUsageNode Type {
      get {
        return (JetBrains.MelbeTra.VB.Psi.ITypeUsageNode)FindChildByRole(VB_TYPE_USAGE);
      }
    }
    
    /// <summary>
    /// The name slot is the first filtered child. With no children, param is appended. An existing
    /// identifier is replaced by param, or deleted when param is null. Any other first child gets
    /// param inserted before it, so the name comes first. The result is the inserted node, or null
    /// after a deletion or when nothing changes.
    /// </summary>
    public virtual JetBrains.MelbeTra.VB.Psi.IVBIdentifierNode SetName(JetBrains.MelbeTra.VB.Psi.IVBIdentifierNode param) {
      using (JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical()))
        {
          JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement anchor = null;
          
          JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement child = GetNextFilteredChild(anchor);
          
          JetBrains.MelbeTra.VB.Psi.IVBIdentifierNode newChild = null;
          
          child = GetNextFilteredChild(anchor);
          if (child == null) {
            if (param == null) return null;
            newChild = (JetBrains.MelbeTra.VB.Psi.IVBIdentifierNode)(anchor = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildAfter(this, anchor, (JetBrains.MelbeTra.Psi.ITreeNode)param));
          } else  
            if (((object)(child.type) == (object)(ElementType.V_B_IDENTIFIER))) {
              if (param != null) {
                newChild = (JetBrains.MelbeTra.VB.Psi.IVBIdentifierNode)(anchor = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)JetBrains.MelbeTra.Psi.Impl.ModifyUtil.ReplaceChild(child, (JetBrains.MelbeTra.Psi.ITreeNode)param));
              } else {
                anchor = GetNextFilteredChild(child);
                JetBrains.MelbeTra.Psi.Impl.ModifyUtil.DeleteChild(child);
              }
            } else {
              if (param == null) return null;
              newChild = (JetBrains.MelbeTra.VB.Psi.IVBIdentifierNode)(anchor = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildBefore(child, (JetBrains.MelbeTra.Psi.ITreeNode)param));
              TreeElement temp = (anchor);
              (anchor) = (child);
              (child) = (temp);
            }
          return (JetBrains.MelbeTra.VB.Psi.IVBIdentifierNode)newChild;
        }
    }
    
    /// <summary>
    /// Walks identifier, then As, then the type slot. Given children i As Integer, SetType(Long)
    /// replaces Integer and returns Long. Given just i, it returns null without adding anything,
    /// because the As token is missing.
    /// </summary>
    public virtual JetBrains.MelbeTra.VB.Psi.ITypeUsageNode SetType(JetBrains.MelbeTra.VB.Psi.ITypeUsageNode param) {
      using (JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical()))
        {
          JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement anchor = null;
          
          JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement child = GetNextFilteredChild(anchor);
          
          JetBrains.MelbeTra.VB.Psi.ITypeUsageNode newChild = null;
          
          child = GetNextFilteredChild(anchor);
          // With no children there is no identifier to anchor on, so nothing is inserted.
          if (child == null) 
            return (JetBrains.MelbeTra.VB.Psi.ITypeUsageNode)newChild;
          if (((object)(child.type) == (object)(ElementType.V_B_IDENTIFIER))) 
            anchor = child;
          // The first child must be the identifier; otherwise the method stops and returns null.
          if (((object)(child.type) != (object)(ElementType.V_B_IDENTIFIER))) 
            return (JetBrains.MelbeTra.VB.Psi.ITypeUsageNode)newChild;
          
          child = GetNextFilteredChild(anchor);
          if (child == null) 
            return (JetBrains.MelbeTra.VB.Psi.ITypeUsageNode)newChild;
          if (((object)(child.type) == (object)(TokenType.AS_KEYWORD))) 
            anchor = child;
          // The child after the identifier must be As; without it no type can be placed, and null
          // is returned.
          if (((object)(child.type) != (object)(TokenType.AS_KEYWORD))) 
            return (JetBrains.MelbeTra.VB.Psi.ITypeUsageNode)newChild;
          
          child = GetNextFilteredChild(anchor);
          // Nothing follows As. A non-null param is appended after the keyword, and a null param
          // changes nothing.
          if (child == null) {
            if (param == null) return null;
            newChild = (JetBrains.MelbeTra.VB.Psi.ITypeUsageNode)(anchor = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildAfter(this, anchor, (JetBrains.MelbeTra.Psi.ITreeNode)param));
          } else  
            if (((object)(child.type) == (object)(ElementType.USER_TYPE_USAGE)) || ((object)(child.type) == (object)(ElementType.PREDEFINED_TYPE_USAGE))) {
              // An existing type usage is replaced by param, or deleted when param is null, giving
              // a null result.
              if (param != null) {
                newChild = (JetBrains.MelbeTra.VB.Psi.ITypeUsageNode)(anchor = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)JetBrains.MelbeTra.Psi.Impl.ModifyUtil.ReplaceChild(child, (JetBrains.MelbeTra.Psi.ITreeNode)param));
              } else {
                anchor = GetNextFilteredChild(child);
                JetBrains.MelbeTra.Psi.Impl.ModifyUtil.DeleteChild(child);
              }
            } else {
              // The child after As is not a type usage. The new type is inserted before it so that
              // it follows As directly.
              if (param == null) return null;
              newChild = (JetBrains.MelbeTra.VB.Psi.ITypeUsageNode)(anchor = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildBefore(child, (JetBrains.MelbeTra.Psi.ITreeNode)param));
              TreeElement temp = (anchor);
              (anchor) = (child);
              (child) = (temp);
            }
          return (JetBrains.MelbeTra.VB.Psi.ITypeUsageNode)newChild;
        }
    }
    
    /// <summary>
    /// Returns the fixed interface name, not the declaration's source text.
    /// </summary>
    public override string ToString() {
      return "ILoopControlVariableDeclaration";
    }
  }
}
