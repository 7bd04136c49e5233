/*
 * Gives the VB Using-variable declaration node typed children and setters, assuming one of two
 * child orders. The first is identifier, As, object-creation expression (Using x As New T()). The
 * second is identifier, As, type usage, '=', initializer expression. GetChildRole maps each child
 * to a role number matching the public constants, and the getters fetch children by those numbers.
 * Each setter walks the filtered children in the same grammar order under a write lock, keeping
 * the last matched child as the anchor. It then inserts, replaces or deletes its slot and returns
 * the new node, or null when it deleted, changed nothing or met an unexpected shape.
 */
using System;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
  internal abstract class UsingVariableDeclarationStub : VBNonCachedDeclarationBase, IUsingVariableDeclarationNode, IUsingVariableDeclaration {
    /// <summary>
    /// Role numbers that GetChildRole returns and the getters pass to FindChildByRole. EXPRESSION
    /// is the object creation directly after As; VB_INITIALIZER is the expression after '='.
    /// </summary>
    public const short VB_NAME = 37;
    public const short AS_KEYWORD = 102;
    public const short EXPRESSION = 103;
    public const short VB_TYPE_USAGE = 30;
    public const short VB_EQ = 2;
    public const short VB_INITIALIZER = 34;

    public UsingVariableDeclarationStub() : base(ElementType.USING_VARIABLE_DECLARATION) {
    }

    public override void Accept(ElementVisitor visitor) {
      visitor.VisitUsingVariableDeclaration(this);
    }

    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitUsingVariableDeclarationNode(this);
    }

    /// <summary>
    /// Both type-usage kinds share role 30, so this set lets GetChildRole answer for either from
    /// the node type alone.
    /// </summary>
    private static readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet(new NodeType[] { ElementType.PREDEFINED_TYPE_USAGE, ElementType.USER_TYPE_USAGE });

    /// <summary>
    /// Tokens and type usages get their role from their node type alone. Expressions must be found
    /// by position, because an object creation is role 103 right after As but role 34 after '='.
    /// For x As Integer = New T(), the walk passes the identifier, As, the type and '=' before
    /// answering 34 for the object creation. A child of another node, or one out of the expected
    /// order, gets 0.
    /// </summary>
    public override short GetChildRole(TreeElement child) {
      if (child.type == TokenType.EQ) return 2;
      if (child.type == ElementType.V_B_IDENTIFIER) return 37;
      if (child.type == TokenType.AS_KEYWORD) return 102;
      if (CHILD_ROLE_0[child.type]) return 30;
      // The positional walk always starts again from the first filtered child, so it costs more
      // the later the child sits.
      TreeElement child1 = GetNextFilteredChild(null); 
      if (child1 == null) return 0;
      // Children of another node are rejected before the positional walk.
      if (child.parent != this) return 0;
      if (child1.type == ElementType.V_B_IDENTIFIER) {
        if (child1 == child) return 37;
        child1 = GetNextFilteredChild(child1);
        if (child1 == null) return 0;
      }
      else return 0;
      if (child1.type == TokenType.AS_KEYWORD) {
        if (child1 == child) return 102;
        child1 = GetNextFilteredChild(child1);
        if (child1 == null) return 0;
      }
      else return 0;
      // Object-creation form: the expression right after As is the last child that gets a role.
      if (child1.type == ElementType.OBJECT_CREATION_EXPRESSION) {
        if (child1.type == ElementType.OBJECT_CREATION_EXPRESSION) {
          if (child1 == child) return 103;
          child1 = GetNextFilteredChild(child1);
          if (child1 == null) return 0;
        }
        else return 0;
      }
      else if (child1.type == ElementType.PREDEFINED_TYPE_USAGE || child1.type == ElementType.USER_TYPE_USAGE) {
        if (child1.type == ElementType.PREDEFINED_TYPE_USAGE || child1.type == ElementType.USER_TYPE_USAGE) {
          if (child1 == child) return 30;
          child1 = GetNextFilteredChild(child1);
          if (child1 == null) return 0;
        }
        else return 0;
        if (child1.type == TokenType.EQ) {
          if (child1 == child) return 2;
          child1 = GetNextFilteredChild(child1);
          if (child1 == null) return 0;
        }
        else return 0;
        if (child1.type == ElementType.ADDITIVE_EXPRESSION || child1.type == ElementType.ADDRESS_OF_EXPRESSION || child1.type == ElementType.ARRAY_CREATION_EXPRESSION || child1.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || child1.type == ElementType.CAST_EXPRESSION || child1.type == ElementType.CONCATENATION_EXPRESSION || child1.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || child1.type == ElementType.EXPONENTIATION_EXPRESSION || child1.type == ElementType.GET_TYPE_EXPRESSION || child1.type == ElementType.INDEX_EXPRESSION || child1.type == ElementType.INSTANCE_EXPRESSION || child1.type == ElementType.INTEGER_DIVISION_EXPRESSION || child1.type == ElementType.IS_EXPRESSION || child1.type == ElementType.IS_NOT_EXPRESSION || child1.type == ElementType.LIKE_EXPRESSION || child1.type == ElementType.LITERAL_EXPRESSION || child1.type == ElementType.LOGICAL_AND_EXPRESSION || child1.type == ElementType.LOGICAL_NOT_EXPRESSION || child1.type == ElementType.LOGICAL_OR_EXPRESSION || child1.type == ElementType.LOGICAL_XOR_EXPRESSION || child1.type == ElementType.MODULUS_EXPRESSION || child1.type == ElementType.MULTIPLICATIVE_EXPRESSION || child1.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || child1.type == ElementType.OBJECT_CREATION_EXPRESSION || child1.type == ElementType.PARENTHESIZED_EXPRESSION || child1.type == ElementType.REFERENCE_EXPRESSION || child1.type == ElementType.RELATIONAL_EXPRESSION || child1.type == ElementType.SHIFT_EXPRESSION || child1.type == ElementType.TYPE_OF_IS_EXPRESSION || child1.type == ElementType.UNARY_NEGATION_EXPRESSION) {
          if (child1 == child) return 34;
          child1 = GetNextFilteredChild(child1);
          if (child1 == null) return 0;
        }
        else return 0;
      }
      else return 0;
      // Reaching here means the child lies beyond every slot of the expected order.
      return 0;
    }

    public ITokenNode AsKeyword {
      // Role 102 is the number GetChildRole gives the As token.
      get { return (ITokenNode) FindChildByRole(102); }
    }

    public ITokenNode EqSign {
      get { return (ITokenNode) FindChildByRole(2); }
    }

    public IObjectCreationExpressionNode Expression {
      // Only the object creation directly after As has role 103; an object creation used as the
      // initializer after '=' has role 34 and is returned by Initializer instead.
      get { return (IObjectCreationExpressionNode) FindChildByRole(103); }
    }

    public IExpressionNode Initializer {
      get { return (IExpressionNode) FindChildByRole(34); }
    }

    public IVBIdentifierNode Name {
      // The identifier is the one child with the same role and position in both forms.
      get { return (IVBIdentifierNode) FindChildByRole(37); }
    }

    public ITypeUsageNode Type {
      get { return (ITypeUsageNode) FindChildByRole(30); }
    }

    /// <summary>
    /// Adds, replaces or, with null, removes the object creation after As. The declaration must
    /// start with an identifier and As, otherwise nothing changes and null is returned. For x As
    /// New A(), passing New B() replaces the expression and returns the new node, while passing
    /// null deletes it and returns null.
    /// </summary>
    public virtual IObjectCreationExpressionNode SetExpression(IObjectCreationExpressionNode param) {
      // The cookie depends on whether the node is physical, and the using block releases it on
      // every early return too.
      using (WriteLockCookie.Create(IsPhysical())) {
        TreeElement anchor = null; 
        TreeElement current = GetNextFilteredChild(anchor);
        TreeElement findResult = null;
        current = GetNextFilteredChild(anchor); 
        if (current == null) return (IObjectCreationExpressionNode) findResult;
        // The anchor holds the last matched child so that an insertion can go right after it.
        if (current.type == ElementType.V_B_IDENTIFIER) anchor = current;
        else return (IObjectCreationExpressionNode) findResult;
        current = GetNextFilteredChild(anchor);
        if (current == null) return (IObjectCreationExpressionNode) findResult;
        if (current.type == TokenType.AS_KEYWORD) anchor = current;
        else return (IObjectCreationExpressionNode) findResult;
        // A declaration ending at As takes the object creation after the As keyword.
        current = GetNextFilteredChild(anchor);
        if (current == null || current.type == ElementType.OBJECT_CREATION_EXPRESSION) {
          current = GetNextFilteredChild(anchor); 
          if (current == null) {
            if (param == null) return null;
            // Nothing follows As, so the new expression is appended after the As token.
            findResult = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
          }
          else if (current.type == ElementType.OBJECT_CREATION_EXPRESSION) {
            if (param != null) {
              findResult = anchor = (TreeElement) ModificationUtil.ReplaceChild(current, param);
            }
            else {
              // After a deletion the anchor moves to the following child, and findResult stays
              // null, so the caller gets null.
              anchor = GetNextFilteredChild(current);
              ModificationUtil.DeleteChild(current);
            }
          }
          else {
            if (param == null) return null;
            findResult = (TreeElement) ModificationUtil.AddChildBefore(current, param);
            anchor = current;
          }
        }
        else if (current.type != ElementType.PREDEFINED_TYPE_USAGE && current.type != ElementType.USER_TYPE_USAGE) return null;
        return (IObjectCreationExpressionNode) findResult;
      }
    }

    /// <summary>
    /// Sets or removes the expression after '=' in the type-usage form. It needs identifier, As,
    /// type and '=' in that order. A missing '=' or an object creation after As leaves the tree
    /// unchanged and returns null, so '=' must already exist before an initializer can be added.
    /// </summary>
    public virtual IExpressionNode SetInitializer(IExpressionNode param) {
      using (WriteLockCookie.Create(IsPhysical())) {
        TreeElement anchor = null; 
        TreeElement current = GetNextFilteredChild(anchor);
        TreeElement findResult = null;
        current = GetNextFilteredChild(anchor); 
        if (current == null) return (IExpressionNode) findResult;
        if (current.type == ElementType.V_B_IDENTIFIER) anchor = current;
        else return (IExpressionNode) findResult;
        current = GetNextFilteredChild(anchor);
        if (current == null) return (IExpressionNode) findResult;
        if (current.type == TokenType.AS_KEYWORD) anchor = current;
        else return (IExpressionNode) findResult;
        // A declaration ending at As is taken for the object-creation form and left unchanged.
        current = GetNextFilteredChild(anchor);
        if (current == null || current.type == ElementType.OBJECT_CREATION_EXPRESSION) {
          current = GetNextFilteredChild(anchor); 
          if (current == null) return (IExpressionNode) findResult;
          if (current.type == ElementType.OBJECT_CREATION_EXPRESSION) anchor = current;
          else return (IExpressionNode) findResult;
        }
        else if (current.type == ElementType.PREDEFINED_TYPE_USAGE || current.type == ElementType.USER_TYPE_USAGE) {
          current = GetNextFilteredChild(anchor); 
          if (current == null) return (IExpressionNode) findResult;
          // Re-reads the same child and confirms it is a type usage before anchoring on it.
          if (current.type == ElementType.USER_TYPE_USAGE || current.type == ElementType.PREDEFINED_TYPE_USAGE) anchor = current;
          else return (IExpressionNode) findResult;
          current = GetNextFilteredChild(anchor);
          if (current == null) return (IExpressionNode) findResult;
          // Without '=' there is no initializer slot, so nothing is inserted.
          if (current.type == TokenType.EQ) anchor = current;
          else return (IExpressionNode) findResult;
          current = GetNextFilteredChild(anchor);
          if (current == null) {
            if (param == null) return null;
            findResult = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
          }
          else if (current.type == ElementType.OBJECT_CREATION_EXPRESSION || current.type == ElementType.LOGICAL_XOR_EXPRESSION || current.type == ElementType.UNARY_NEGATION_EXPRESSION || current.type == ElementType.INDEX_EXPRESSION || current.type == ElementType.CONCATENATION_EXPRESSION || current.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || current.type == ElementType.IS_EXPRESSION || current.type == ElementType.INTEGER_DIVISION_EXPRESSION || current.type == ElementType.PARENTHESIZED_EXPRESSION || current.type == ElementType.MODULUS_EXPRESSION || current.type == ElementType.LOGICAL_OR_EXPRESSION || current.type == ElementType.IS_NOT_EXPRESSION || current.type == ElementType.ADDRESS_OF_EXPRESSION || current.type == ElementType.RELATIONAL_EXPRESSION || current.type == ElementType.MULTIPLICATIVE_EXPRESSION || current.type == ElementType.EXPONENTIATION_EXPRESSION || current.type == ElementType.LOGICAL_NOT_EXPRESSION || current.type == ElementType.REFERENCE_EXPRESSION || current.type == ElementType.TYPE_OF_IS_EXPRESSION || current.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || current.type == ElementType.CAST_EXPRESSION || current.type == ElementType.LOGICAL_AND_EXPRESSION || current.type == ElementType.GET_TYPE_EXPRESSION || current.type == ElementType.SHIFT_EXPRESSION || current.type == ElementType.INSTANCE_EXPRESSION || current.type == ElementType.ARRAY_CREATION_EXPRESSION || current.type == ElementType.LITERAL_EXPRESSION || current.type == ElementType.ADDITIVE_EXPRESSION || current.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || current.type == ElementType.LIKE_EXPRESSION) {
            if (param != null) {
              findResult = anchor = (TreeElement) ModificationUtil.ReplaceChild(current, param);
            }
            else {
              anchor = GetNextFilteredChild(current);
              ModificationUtil.DeleteChild(current);
            }
          }
          else {
            // Another kind of node after '=' stays in place, and the new initializer goes before
            // it.
            if (param == null) return null;
            findResult = (TreeElement) ModificationUtil.AddChildBefore(current, param);
            anchor = current;
          }
        }
        else return null;
        return (IExpressionNode) findResult;
      }
    }

    /// <summary>
    /// The identifier is expected first. With no children it is appended, an existing identifier is
    /// replaced or deleted, and any other first child gets the new identifier inserted before it.
    /// </summary>
    public virtual IVBIdentifierNode SetName(IVBIdentifierNode param) {
      using (WriteLockCookie.Create(IsPhysical())) {
        TreeElement anchor = null; 
        TreeElement current = GetNextFilteredChild(anchor);
        TreeElement findResult = null;
        current = GetNextFilteredChild(anchor); 
        if (current == null) {
          if (param == null) return null;
          findResult = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else if (current.type == ElementType.V_B_IDENTIFIER) {
          if (param != null) {
            findResult = anchor = (TreeElement) ModificationUtil.ReplaceChild(current, param);
          }
          else {
            anchor = GetNextFilteredChild(current);
            ModificationUtil.DeleteChild(current);
          }
        }
        else {
          if (param == null) return null;
          findResult = (TreeElement) ModificationUtil.AddChildBefore(current, param);
          anchor = current;
        }
        return (IVBIdentifierNode) findResult;
      }
    }

    /// <summary>
    /// Works only in the type-usage form or on a declaration ending at As; with an object creation
    /// after As the type is never inserted and null is returned.
    /// </summary>
    public virtual ITypeUsageNode SetType(ITypeUsageNode param) {
      // Requires an identifier and As first, otherwise returns null unchanged. After As, an
      // existing type usage is replaced or, for null, deleted. With nothing after As the type is
      // appended after the As token.
      using (WriteLockCookie.Create(IsPhysical())) {
        TreeElement anchor = null; 
        TreeElement current = GetNextFilteredChild(anchor);
        TreeElement findResult = null;
        current = GetNextFilteredChild(anchor); 
        if (current == null) return (ITypeUsageNode) findResult;
        if (current.type == ElementType.V_B_IDENTIFIER) anchor = current;
        else return (ITypeUsageNode) findResult;
        current = GetNextFilteredChild(anchor);
        if (current == null) return (ITypeUsageNode) findResult;
        if (current.type == TokenType.AS_KEYWORD) anchor = current;
        else return (ITypeUsageNode) findResult;
        // A declaration ending at As is taken for the type-usage form, so the type goes after As.
        current = GetNextFilteredChild(anchor);
        if (current != null && current.type == ElementType.OBJECT_CREATION_EXPRESSION) {
          current = GetNextFilteredChild(anchor); 
          if (current == null) return (ITypeUsageNode) findResult;
          if (current.type == ElementType.OBJECT_CREATION_EXPRESSION) anchor = current;
          else return (ITypeUsageNode) findResult;
        }
        else if (current == null || current.type == ElementType.PREDEFINED_TYPE_USAGE || current.type == ElementType.USER_TYPE_USAGE) {
          current = GetNextFilteredChild(anchor); 
          if (current == null) {
            if (param == null) return null;
            findResult = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
          }
          else if (current.type == ElementType.USER_TYPE_USAGE || current.type == ElementType.PREDEFINED_TYPE_USAGE) {
            if (param != null) {
              findResult = anchor = (TreeElement) ModificationUtil.ReplaceChild(current, param);
            }
            else {
              anchor = GetNextFilteredChild(current);
              ModificationUtil.DeleteChild(current);
            }
          }
          else {
            if (param == null) return null;
            findResult = (TreeElement) ModificationUtil.AddChildBefore(current, param);
            anchor = current;
          }
        }
        else return null;
        return (ITypeUsageNode) findResult;
      }
    }

    /// <summary>
    /// Returns a fixed label naming the interface, not the declaration's source text.
    /// </summary>
    public override string ToString() {
      return "IUsingVariableDeclaration";
    }
  }
}
