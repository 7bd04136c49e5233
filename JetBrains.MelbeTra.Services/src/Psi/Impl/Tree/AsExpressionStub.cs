/*
 * Gives the C# as-expression node its child roles, accessors and setters. GetChildRole assigns OP
 * to the same expression types that the array creation node uses for sizes, OP_SIGN to token type
 * 13, and the operand-type role to type 267. SetOperand looks only at the first child, while
 * SetTypeOperand first checks for an operand and then the sign, so both rely on the order operand,
 * sign, type. TypeName and SetTypeName reach one level deeper, into the type child.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell;
namespace JetBrains.MelbeTra.Psi.Impl.Tree {
  #region Definitions
  /// <summary>
  /// OP casts the same number, 35, as ArrayCreationExpressionStub's KEYWORD; each class maps its
  /// children through its own GetChildRole.
  /// </summary>
  internal abstract class AsExpressionStub: ExpressionBase, IAsExpressionNode, IAsExpression {
    public const ChildRole OP = (ChildRole)35;
    public const ChildRole OP_SIGN = (ChildRole)36;
    public const ChildRole CSHARP_OPERAND_TYPE = ChildRole.CSHARP_OPERAND_TYPE;
  	public AsExpressionStub()
      : base(169) {}
    public override void Accept(ElementVisitor visitor) {
      visitor.VisitAsExpression(this);
    }
    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitAsExpressionNode(this);
    }
    public override ChildRole GetChildRole(TreeElement child) {
      switch(child.type) {
        case 164:
        case 167:
        case 169:
        case 170:
        case 175:
        case 176:
        case 177:
        case 178:
        case 181:
        case 183:
        case 187:
        case 188:
        case 189:
        case 200:
        case 206:
        case 226:
        case 227:
        case 231:
        case 242:
        case 245:
        case 248:
        case 249:
        case 254:
        case 256:
        case 258:
        case 264:
        case 268:
        case 269:
        case 270:
        case 272:
        case 277:
        case 278:
        case 279:
          return OP;
        // Type 13 is the only child type given OP_SIGN, so OperationSign and SetTypeOperand both
        // depend on the sign token having exactly this type.
        case 13:
          return OP_SIGN;
        case 267:
          return ChildRole.CSHARP_OPERAND_TYPE;
      }
      return ChildRole.NONE;
    }
    public IExpression Operand {
      get { return (IExpression)FindChildByRole(OP); }
    }
    public ITokenNode OperationSign {
      get { return (ITokenNode)FindChildByRole(OP_SIGN); }
    }
    public ITypeUsageNode TypeOperand {
      get { return (ITypeUsageNode)FindChildByRole(CSHARP_OPERAND_TYPE); }
    }
    /// <summary>
    /// Looks inside the operand-type child for that child's CSHARP_TYPE child; returns null when
    /// either one is missing.
    /// </summary>
    public IReferenceName TypeName {
      get {
        CompositeElement node = this;
        IReferenceName result = null;
        CompositeElement node1 = (CompositeElement)node.FindChildByRole(CSHARP_OPERAND_TYPE);
        if (node1 != null) {
          TreeElement node2 = node1.FindChildByRole(ChildRole.CSHARP_TYPE);
          if (node2 != null) {
            result = (IReferenceName)node2;
          }
        }
        return result;
      }
    }
    /// <summary>
    /// Looks only at the first filtered child. With no children, param is appended. An
    /// expression-type first child is replaced by param, or deleted when param is null. Any other
    /// first child, such as the sign, gets param inserted before it. Unlike SetTypeOperand, there
    /// is no shape check that can end the call early. Example: once the operand has been deleted
    /// the sign comes first, so a new operand goes back in front of it.
    /// </summary>
    public virtual IExpression SetOperand(IExpression param) {
      using(WriteLockCookie.Create(IsPhysical())) {
        TreeElement anchor = null;
        TreeElement result = null;
        TreeElement oldChild = GetNextFilteredChild(anchor);
        if (oldChild == null) {
          result = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, param);
        }
        else {
          // Same hand-written list as the OP cases in GetChildRole; the two must match.
          if (oldChild.type == 164 || oldChild.type == 167 || oldChild.type == 169 || oldChild.type == 170 || oldChild.type == 175 || oldChild.type == 176 || oldChild.type == 177 || oldChild.type == 178 || oldChild.type == 181 || oldChild.type == 183 || oldChild.type == 187 || oldChild.type == 188 || oldChild.type == 189 || oldChild.type == 200 || oldChild.type == 206 || oldChild.type == 226 || oldChild.type == 227 || oldChild.type == 231 || oldChild.type == 242 || oldChild.type == 245 || oldChild.type == 248 || oldChild.type == 249 || oldChild.type == 254 || oldChild.type == 256 || oldChild.type == 258 || oldChild.type == 264 || oldChild.type == 268 || oldChild.type == 269 || oldChild.type == 270 || oldChild.type == 272 || oldChild.type == 277 || oldChild.type == 278 || oldChild.type == 279) {
            if (param != null) {
              result = anchor = (TreeElement)ModifyUtil.ReplaceChild(oldChild, param);
            }
            else {
              anchor = GetNextFilteredChild(oldChild);
              ModifyUtil.DeleteChild(oldChild);
            }
          }
          else {
            result = (TreeElement)ModifyUtil.AddChildBefore(oldChild, param);
            anchor = oldChild;
          }
        }
        return (IExpression)result;
      }
    }
    /// <summary>
    /// Only acts when the operand-type child is a TypeUsageStub. The array creation node expects a
    /// DeclaredTypeUsageStub in its type position instead.
    /// </summary>
    public virtual IReferenceName SetTypeName(IReferenceName param) {
      CompositeElement node = this;
      node = (CompositeElement)node.FindChildByRole(CSHARP_OPERAND_TYPE);
      if (node == null) {
        return null;
      }
      TypeUsageStub typeUsageNameNode = node as TypeUsageStub;
      if (typeUsageNameNode != null) {
        return (IReferenceName)typeUsageNameNode.SetQualification((IReferenceNameNode)param);
      }
      return null;
    }
    /// <summary>
    /// Requires an expression operand followed by the type-13 sign token; otherwise it returns null
    /// and nothing changes. After the sign, param is appended when nothing follows. A type-267
    /// child is replaced by param, or deleted when param is null. Any other child gets param
    /// inserted before it.
    /// </summary>
    public virtual ITypeUsageNode SetTypeOperand(ITypeUsageNode param) {
      using(WriteLockCookie.Create(IsPhysical())) {
        TreeElement anchor = null;
        TreeElement result = null;
        TreeElement oldChild = GetNextFilteredChild(anchor);
        if (oldChild == null) {
          return null;
        }
        if (oldChild.type == 164 || oldChild.type == 167 || oldChild.type == 169 || oldChild.type == 170 || oldChild.type == 175 || oldChild.type == 176 || oldChild.type == 177 || oldChild.type == 178 || oldChild.type == 181 || oldChild.type == 183 || oldChild.type == 187 || oldChild.type == 188 || oldChild.type == 189 || oldChild.type == 200 || oldChild.type == 206 || oldChild.type == 226 || oldChild.type == 227 || oldChild.type == 231 || oldChild.type == 242 || oldChild.type == 245 || oldChild.type == 248 || oldChild.type == 249 || oldChild.type == 254 || oldChild.type == 256 || oldChild.type == 258 || oldChild.type == 264 || oldChild.type == 268 || oldChild.type == 269 || oldChild.type == 270 || oldChild.type == 272 || oldChild.type == 277 || oldChild.type == 278 || oldChild.type == 279) {
          anchor = oldChild;
        }
        else {
          return null;
        }
        oldChild = GetNextFilteredChild(anchor);
        if (oldChild == null) {
          return null;
        }
        if (oldChild.type == 13) {
          anchor = oldChild;
        }
        else {
          return null;
        }
        oldChild = GetNextFilteredChild(anchor);
        if (oldChild == null) {
          result = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, param);
        }
        else if (oldChild.type == 267) {
          // A null param deletes the existing type operand, and the method then returns null.
          if (param != null) {
            result = anchor = (TreeElement)ModifyUtil.ReplaceChild(oldChild, param);
          }
          else {
            anchor = GetNextFilteredChild(oldChild);
            ModifyUtil.DeleteChild(oldChild);
          }
        }
        else {
          result = (TreeElement)ModifyUtil.AddChildBefore(oldChild, param);
          anchor = oldChild;
        }
        return (ITypeUsageNode)result;
      }
    }
    /// <summary>
    /// Returns the interface name rather than any source text.
    /// </summary>
    public override string ToString() {
      return "IAsExpression";
    }
  }
  #endregion
}
