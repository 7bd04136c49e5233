/*
 * Defines the syntax tree nodes for is-expressions, labels, literal expressions, and local
 * constant and variable declarations. Each class passes its own node type code to its base
 * constructor. GetChildRole maps child type codes to roles, and the typed getters fetch children
 * through FindChildByRole using those roles. The Set methods edit children in place while holding
 * a write lock cookie. They walk the filtered children from the start in the order the node
 * expects, then replace, delete or insert the target child. The classes link through their codes:
 * code 228, the label declaration, is the label child of a label statement, and 227 and 231, the
 * is and literal expressions, are among the codes accepted as expression children.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree {
  /// <summary>
  /// An is-expression node whose children are expected in the order: tested expression, sign token
  /// 48, then type operand 267.
  /// </summary>
  internal abstract class IsExpressionStub: ExpressionBase, IIsExpressionNode {
    public const ChildRole OP = (ChildRole) 35;
    public const ChildRole OP_SIGN = (ChildRole) 36;
    public const ChildRole OPERAND = (ChildRole) 37;
    /// <summary>
    /// Code 227 also appears in the expression list below, so one is-expression can be the tested
    /// operand of another.
    /// </summary>
    public   IsExpressionStub(): base((short) 227) {
    }
    public override void Accept(ElementVisitor visitor) {
      visitor.VisitIsExpression((IIsExpression) this);
    }
    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitIsExpressionNode(this);
    }
    /// <summary>
    /// Thirty-three expression codes map to OP, token 48 maps to OP_SIGN and code 267 maps to
    /// OPERAND. Every other child gets NONE, so the getters skip it.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child) {
      switch (child.type) {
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
        case 279: {
          return OP;
        }
        case 48: {
          return OP_SIGN;
        }
        case 267: {
          return OPERAND;
        }
        default: {
          return ChildRole.NONE;
        }
      }
    }
    /// <summary>
    /// Despite its name, this returns the child in the OP role, which is the tested expression. The
    /// type comes from TypeOperand, which reads the OPERAND role.
    /// </summary>
    public IExpression Operand {
      get {
        return (IExpression) FindChildByRole(OP);
      }
    }
    public ITokenNode OperationSign {
      get {
        return (ITokenNode) FindChildByRole(OP_SIGN);
      }
    }
    public ITypeUsageNode TypeOperand {
      get {
        return (ITypeUsageNode) FindChildByRole(OPERAND);
      }
    }
    /// <summary>
    /// Sets the tested expression, which must be the first filtered child. A null param deletes the
    /// existing expression. The return value is the node now in the tree, or null after a deletion.
    /// </summary>
    public virtual IExpression SetOperand(IExpression param) {
      TreeElement anchor = null;
      TreeElement next;
      TreeElement result = null;
      // The cookie is built from IsPhysical() and disposed in the finally block, so it is released
      // even if a ModifyUtil call throws.
      JetBrains.MelbeTra.Shell.WriteLockCookie cookie = JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical());
      try
      {
        anchor = null;
        result = null;
        // With a null anchor, this yields the first filtered child, so only the leading position
        // is examined.
        next = GetNextFilteredChild(anchor);
        if (next == null) {
          // An empty node gets param appended as its only child.
          result = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, (ITreeNode) param);
        } else if (next.type == 169 || next.type == 175 || next.type == 264 || next.type == 277 || next.type == 242 || next.type == 245 || next.type == 189 || next.type == 183 || next.type == 170 || next.type == 164 || next.type == 278 || next.type == 226 || next.type == 231 || next.type == 227 || next.type == 256 || next.type == 176 || next.type == 249 || next.type == 187 || next.type == 258 || next.type == 269 || next.type == 206 || next.type == 177 || next.type == 272 || next.type == 254 || next.type == 268 || next.type == 181 || next.type == 248 || next.type == 270 || next.type == 200 || next.type == 279 || next.type == 167 || next.type == 178 || next.type == 188) {
          if (param != null) {
            result = anchor = (TreeElement) ModifyUtil.ReplaceChild(next, (ITreeNode) param);
          } else {
            // The deleted branch leaves result null, so the caller gets null back.
            anchor = GetNextFilteredChild(next);
            ModifyUtil.DeleteChild(next);
          }
        }
        else
        {
          // The first child is something else, for example the sign 48 when no operand exists.
          // Inserting before it restores the order expression, sign, type.
          result = (TreeElement) ModifyUtil.AddChildBefore(next, (ITreeNode) param);
          anchor = next;
        }
      }
                finally
      {
        cookie.Dispose();
      }
      return (IExpression) result;
    }
    /// <summary>
    /// Sets the type operand only when the expression and the sign already precede it. If either is
    /// missing, it returns null and the tree is left untouched.
    /// </summary>
    public virtual ITypeUsageNode SetTypeOperand(ITypeUsageNode param) {
      TreeElement anchor = null;
      TreeElement next;
      TreeElement result = null;
      JetBrains.MelbeTra.Shell.WriteLockCookie cookie = JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical());
      try
      {
        anchor = null;
        result = null;
        // Step one: the first filtered child must be an expression, otherwise nothing is changed.
        next = GetNextFilteredChild(anchor);
        if (next == null) {
          return (ITypeUsageNode) result;
        }
        if (next.type == 169 || next.type == 175 || next.type == 264 || next.type == 277 || next.type == 242 || next.type == 245 || next.type == 189 || next.type == 183 || next.type == 170 || next.type == 164 || next.type == 278 || next.type == 226 || next.type == 231 || next.type == 227 || next.type == 256 || next.type == 176 || next.type == 249 || next.type == 187 || next.type == 258 || next.type == 269 || next.type == 206 || next.type == 177 || next.type == 272 || next.type == 254 || next.type == 268 || next.type == 181 || next.type == 248 || next.type == 270 || next.type == 200 || next.type == 279 || next.type == 167 || next.type == 178 || next.type == 188) {
          anchor = next;
        }
        else
        {
          return (ITypeUsageNode) result;
        }
        // Step two: the child after the expression must be the sign token 48.
        next = GetNextFilteredChild(anchor);
        if (next == null) {
          return (ITypeUsageNode) result;
        }
        if (next.type == 48) {
          anchor = next;
        }
        else
        {
          return (ITypeUsageNode) result;
        }
        // Step three works on the slot after the sign. For "a is" with no type yet, next is null
        // and param is appended after the sign. If a 267 child is there, it is replaced, or
        // deleted when param is null. Any other child gets param inserted before it.
        next = GetNextFilteredChild(anchor);
        if (next == null) {
          result = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
        } else if (next.type == 267) {
          if (param != null) {
            result = anchor = (TreeElement) ModifyUtil.ReplaceChild(next, param);
          } else {
            anchor = GetNextFilteredChild(next);
            ModifyUtil.DeleteChild(next);
          }
        }
        else
        {
          result = (TreeElement) ModifyUtil.AddChildBefore(next, param);
          anchor = next;
        }
      }
                finally
      {
        cookie.Dispose();
      }
      return (ITypeUsageNode) result;
    }
    /// <summary>
    /// Returns the fixed interface name, not the source text of the node.
    /// </summary>
    public override string ToString() {
      return "IIsExpression";
    }
  }
  /// <summary>
  /// A label declaration whose only role-bearing child is its name token, code 5.
  /// </summary>
  internal abstract class LabelDeclarationStub: DeclaredElementDeclarationBase, ILabelDeclarationNode {
    public const ChildRole CSHARP_NAME = ChildRole.CSHARP_NAME;
    /// <summary>
    /// Code 228 is the code LabelStatementStub maps to CSHARP_LABEL_NAME, so this node is the label
    /// child of a label statement.
    /// </summary>
    public   LabelDeclarationStub(): base((short) 228) {
    }
    public override void Accept(ElementVisitor visitor) {
      visitor.VisitLabelDeclaration((ILabelDeclaration) this);
    }
    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitLabelDeclarationNode(this);
    }
    public override ChildRole GetChildRole(TreeElement child) {
      switch (child.type) {
        case 5: {
          return ChildRole.CSHARP_NAME;
        }
        default: {
          return ChildRole.NONE;
        }
      }
    }
    public IIdentifierNode LabelNameIdentifier {
      get {
        return (IIdentifierNode) FindChildByRole(ChildRole.CSHARP_NAME);
      }
    }
    /// <summary>
    /// The name must be the first filtered child. A type 5 child there is replaced, or deleted when
    /// param is null. Otherwise param is appended to an empty node or inserted before whatever
    /// comes first. It returns the name now in the tree, or null after deletion.
    /// </summary>
    public virtual IIdentifierNode SetLabelNameIdentifier(IIdentifierNode param) {
      TreeElement anchor = null;
      TreeElement next;
      TreeElement result = null;
      JetBrains.MelbeTra.Shell.WriteLockCookie cookie = JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical());
      try
      {
        anchor = null;
        result = null;
        next = GetNextFilteredChild(anchor);
        if (next == null) {
          result = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
        } else if (next.type == 5) {
          if (param != null) {
            result = anchor = (TreeElement) ModifyUtil.ReplaceChild(next, param);
          } else {
            anchor = GetNextFilteredChild(next);
            ModifyUtil.DeleteChild(next);
          }
        }
        else
        {
          result = (TreeElement) ModifyUtil.AddChildBefore(next, param);
          anchor = next;
        }
      }
                finally
      {
        cookie.Dispose();
      }
      return (IIdentifierNode) result;
    }
    public override string ToString() {
      return "ILabelDeclaration";
    }
  }
  /// <summary>
  /// A label reference that only exposes its type 5 name through NameInternal. Unlike the
  /// declaration, it has no Accept overrides and no setter.
  /// </summary>
  internal abstract class LabelReferenceElementStub: CompositeElement {
    public const ChildRole CSHARP_NAME = ChildRole.CSHARP_NAME;
    public   LabelReferenceElementStub(): base((short) 229) {
    }
    public override ChildRole GetChildRole(TreeElement child) {
      switch (child.type) {
        case 5: {
          return ChildRole.CSHARP_NAME;
        }
        default: {
          return ChildRole.NONE;
        }
      }
    }
    public IIdentifierNode NameInternal {
      get {
        return (IIdentifierNode) FindChildByRole(ChildRole.CSHARP_NAME);
      }
    }
    public override string ToString() {
      return "ILabelReferenceElement";
    }
  }
  /// <summary>
  /// Concrete, unlike the abstract classes here, with an internal constructor. It implements both
  /// ILabelStatementNode and ILabelStatement, so Accept passes this without a cast.
  /// </summary>
  internal class LabelStatementStub: StatementBase, ILabelStatementNode, ILabelStatement {
    public const ChildRole CSHARP_LABEL_NAME = ChildRole.CSHARP_LABEL_NAME;
    public const ChildRole CSHARP_COLON = ChildRole.CSHARP_COLON;
    internal   LabelStatementStub(): base((short) 230) {
    }
    public override void Accept(ElementVisitor visitor) {
      visitor.VisitLabelStatement(this);
    }
    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitLabelStatementNode(this);
    }
    /// <summary>
    /// A child of code 228, a LabelDeclarationStub, is the label. Token 104 is the colon.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child) {
      switch (child.type) {
        case 104: {
          return ChildRole.CSHARP_COLON;
        }
        case 228: {
          return ChildRole.CSHARP_LABEL_NAME;
        }
        default: {
          return ChildRole.NONE;
        }
      }
    }
    public ITokenNode Colon {
      get {
        return (ITokenNode) FindChildByRole(ChildRole.CSHARP_COLON);
      }
    }
    public ILabelDeclaration Label {
      get {
        return (ILabelDeclaration) FindChildByRole(ChildRole.CSHARP_LABEL_NAME);
      }
    }
    /// <summary>
    /// Only the first filtered child is examined. If the statement holds only the colon, param is
    /// inserted before it, giving label then colon. A null param deletes an existing label and
    /// returns null. No setter exists for the colon.
    /// </summary>
    public virtual ILabelDeclaration SetLabel(ILabelDeclaration param) {
      TreeElement anchor = null;
      TreeElement next;
      TreeElement result = null;
      JetBrains.MelbeTra.Shell.WriteLockCookie cookie = JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical());
      try
      {
        anchor = null;
        result = null;
        next = GetNextFilteredChild(anchor);
        if (next == null) {
          result = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, (ITreeNode) param);
        } else if (next.type == 228) {
          if (param != null) {
            result = anchor = (TreeElement) ModifyUtil.ReplaceChild(next, (ITreeNode) param);
          } else {
            anchor = GetNextFilteredChild(next);
            ModifyUtil.DeleteChild(next);
          }
        }
        else
        {
          result = (TreeElement) ModifyUtil.AddChildBefore(next, (ITreeNode) param);
          anchor = next;
        }
      }
                finally
      {
        cookie.Dispose();
      }
      return (ILabelDeclaration) result;
    }
    public override string ToString() {
      return "ILabelStatement";
    }
  }
  /// <summary>
  /// A literal expression holding a single token child.
  /// </summary>
  internal abstract class LiteralExpressionStub: ExpressionBase, ILiteralExpressionNode {
    public const ChildRole LITERAL = (ChildRole) 35;
    public   LiteralExpressionStub(): base((short) 231) {
    }
    public override void Accept(ElementVisitor visitor) {
      visitor.VisitLiteralExpression((ILiteralExpression) this);
    }
    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitLiteralExpressionNode(this);
    }
    /// <summary>
    /// Seven different token codes all map to the one LITERAL role, so Literal returns whichever of
    /// them is present.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child) {
      switch (child.type) {
        case 8: {
          return LITERAL;
        }
        case 35: {
          return LITERAL;
        }
        case 11: {
          return LITERAL;
        }
        case 10: {
          return LITERAL;
        }
        case 76: {
          return LITERAL;
        }
        case 53: {
          return LITERAL;
        }
        case 6: {
          return LITERAL;
        }
        default: {
          return ChildRole.NONE;
        }
      }
    }
    public ITokenNode Literal {
      get {
        return (ITokenNode) FindChildByRole(LITERAL);
      }
    }
    public override string ToString() {
      return "ILiteralExpression";
    }
  }
  /// <summary>
  /// A local constant whose children run: name 5, sign 98, then the constant expression. Its type
  /// is not held here but by the parent multiple declaration.
  /// </summary>
  internal abstract class LocalConstantDeclarationStub: LocalVariableDeclarationBase, ILocalConstantDeclarationNode {
    public const ChildRole CSHARP_NAME = ChildRole.CSHARP_NAME;
    public const ChildRole ASSN_SIGN = (ChildRole) 36;
    public const ChildRole CSHARP_CONSTANT_EXPRESSION = ChildRole.CSHARP_CONSTANT_EXPRESSION;
    public   LocalConstantDeclarationStub(): base((short) 232) {
    }
    public override void Accept(ElementVisitor visitor) {
      visitor.VisitLocalConstantDeclaration((ILocalConstantDeclaration) this);
    }
    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitLocalConstantDeclarationNode(this);
    }
    /// <summary>
    /// The expression codes are the same 33 that IsExpressionStub treats as operands.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child) {
      switch (child.type) {
        case 5: {
          return ChildRole.CSHARP_NAME;
        }
        case 98: {
          return ASSN_SIGN;
        }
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
        case 279: {
          return ChildRole.CSHARP_CONSTANT_EXPRESSION;
        }
        default: {
          return ChildRole.NONE;
        }
      }
    }
    public ITokenNode AssignmentSign {
      get {
        return (ITokenNode) FindChildByRole(ASSN_SIGN);
      }
    }
    public IIdentifierNode NameInternal {
      get {
        return (IIdentifierNode) FindChildByRole(ChildRole.CSHARP_NAME);
      }
    }
    public IExpression ValueExpression {
      get {
        return (IExpression) FindChildByRole(ChildRole.CSHARP_CONSTANT_EXPRESSION);
      }
    }
    /// <summary>
    /// Returns the parent only when it is a MultipleLocalConstantDeclarationStub and that parent
    /// reports this node in role 37. Any other parent, or any other role, yields null.
    /// </summary>
    public IMultipleDeclarationNode MultipleDeclaration {
      get {
        CompositeElement compositeElement = this;
        if (compositeElement.parent is MultipleLocalConstantDeclarationStub) {
          if (compositeElement.parent.GetChildRole(compositeElement) != (ChildRole) 37) {
            return null;
          }
          compositeElement = compositeElement.parent;
        }
        else
        {
          return null;
        }
        return (IMultipleDeclarationNode) compositeElement;
      }
    }
    /// <summary>
    /// Applies the same parent test as MultipleDeclaration. It then looks up CSHARP_TYPE twice:
    /// first the parent's type child, then that child's own CSHARP_TYPE child, which is returned as
    /// the name.
    /// </summary>
    public IReferenceName ScalarTypeName {
      get {
        CompositeElement compositeElement = this;
        if (compositeElement.parent is MultipleLocalConstantDeclarationStub) {
          if (compositeElement.parent.GetChildRole(compositeElement) != (ChildRole) 37) {
            return null;
          }
          compositeElement = compositeElement.parent;
        }
        else
        {
          return null;
        }
        IReferenceName referenceName = null;
        // If the parent has no type child, or the type has no inner name, the result stays null.
        CompositeElement typeElement = (CompositeElement) compositeElement.FindChildByRole(ChildRole.CSHARP_TYPE);
        if (typeElement != null) {
          TreeElement nameElement = typeElement.FindChildByRole(ChildRole.CSHARP_TYPE);
          if (nameElement != null) {
            referenceName = (IReferenceName) nameElement;
          }
        }
        return referenceName;
      }
    }
    /// <summary>
    /// Returns the parent's CSHARP_TYPE child itself, one level shallower than ScalarTypeName.
    /// </summary>
    public ITypeUsageNode TypeUsage {
      get {
        CompositeElement compositeElement = this;
        if (compositeElement.parent is MultipleLocalConstantDeclarationStub) {
          if (compositeElement.parent.GetChildRole(compositeElement) != (ChildRole) 37) {
            return null;
          }
          compositeElement = compositeElement.parent;
        }
        else
        {
          return null;
        }
        ITypeUsageNode typeUsageNode = null;
        TreeElement typeElement = compositeElement.FindChildByRole(ChildRole.CSHARP_TYPE);
        if (typeElement != null) {
          typeUsageNode = (ITypeUsageNode) typeElement;
        }
        return typeUsageNode;
      }
    }
    /// <summary>
    /// Unlike the getters, this only needs a non-null parent. It does not test the parent's class
    /// or this node's role. It then hands param to the parent type's SetQualification.
    /// </summary>
    public virtual IReferenceName SetScalarTypeName(IReferenceName param) {
      CompositeElement compositeElement = this;
      compositeElement = compositeElement.parent;
      if (compositeElement == null) {
        return null;
      }
      compositeElement = (CompositeElement) compositeElement.FindChildByRole(ChildRole.CSHARP_TYPE);
      if (compositeElement == null) {
        return null;
      }
      // A type child that is not a TypeUsageStub makes the method return null without editing.
      TypeUsageStub typeUsageStub = compositeElement as TypeUsageStub;
      if (typeUsageStub != null) {
        return (IReferenceName) typeUsageStub.SetQualification((IReferenceNameNode) param);
      }
      else
      {
        return null;
      }
    }
    /// <summary>
    /// Sets the value only after the name and the sign. For a node holding just the name c, it
    /// returns null at the sign check and changes nothing.
    /// </summary>
    public virtual IExpression SetValueExpression(IExpression param) {
      TreeElement anchor = null;
      TreeElement next;
      TreeElement result = null;
      JetBrains.MelbeTra.Shell.WriteLockCookie cookie = JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical());
      try
      {
        anchor = null;
        result = null;
        // The first filtered child must be the name token 5.
        next = GetNextFilteredChild(anchor);
        if (next == null) {
          return (IExpression) result;
        }
        if (next.type == 5) {
          anchor = next;
        }
        else
        {
          return (IExpression) result;
        }
        // The second filtered child must be the sign 98. Missing either one ends the method with
        // null.
        next = GetNextFilteredChild(anchor);
        if (next == null) {
          return (IExpression) result;
        }
        if (next.type == 98) {
          anchor = next;
        }
        else
        {
          return (IExpression) result;
        }
        // The slot after the sign gets the same replace, delete or insert treatment as SetOperand.
        // Deleting the expression keeps the sign.
        next = GetNextFilteredChild(anchor);
        if (next == null) {
          result = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, (ITreeNode) param);
        } else if (next.type == 169 || next.type == 175 || next.type == 264 || next.type == 277 || next.type == 242 || next.type == 245 || next.type == 189 || next.type == 183 || next.type == 170 || next.type == 164 || next.type == 278 || next.type == 226 || next.type == 231 || next.type == 227 || next.type == 256 || next.type == 176 || next.type == 249 || next.type == 187 || next.type == 258 || next.type == 269 || next.type == 206 || next.type == 177 || next.type == 272 || next.type == 254 || next.type == 268 || next.type == 181 || next.type == 248 || next.type == 270 || next.type == 200 || next.type == 279 || next.type == 167 || next.type == 178 || next.type == 188) {
          if (param != null) {
            result = anchor = (TreeElement) ModifyUtil.ReplaceChild(next, (ITreeNode) param);
          } else {
            anchor = GetNextFilteredChild(next);
            ModifyUtil.DeleteChild(next);
          }
        }
        else
        {
          result = (TreeElement) ModifyUtil.AddChildBefore(next, (ITreeNode) param);
          anchor = next;
        }
      }
                finally
      {
        cookie.Dispose();
      }
      return (IExpression) result;
    }
    public override string ToString() {
      return "ILocalConstantDeclaration";
    }
  }
  /// <summary>
  /// A local variable whose children run: name 5, optional sign 98, then an initializer of code
  /// 168, 208, 274 or 280.
  /// </summary>
  internal abstract class LocalVariableDeclarationStub: LocalVariableDeclarationBase, ILocalVariableDeclarationNode {
    /// <summary>
    /// The variable's name, its first identifier.
    /// </summary>
    public IIdentifierNode NameIdentifier {
      get { return NameInternal; }
    }

    public const ChildRole CSHARP_NAME = ChildRole.CSHARP_NAME;
    public const ChildRole ASSN_SIGN = (ChildRole) 36;
    public const ChildRole CSHARP_INITIALIZER = ChildRole.CSHARP_INITIALIZER;
    public   LocalVariableDeclarationStub(): base((short) 233) {
    }
    public override void Accept(ElementVisitor visitor) {
      visitor.VisitLocalVariableDeclaration((ILocalVariableDeclaration) this);
    }
    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitLocalVariableDeclarationNode(this);
    }
    /// <summary>
    /// Four initializer codes share the CSHARP_INITIALIZER role, so Initial returns whichever is
    /// present.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child) {
      switch (child.type) {
        case 98: {
          return ASSN_SIGN;
        }
        case 168: {
          return ChildRole.CSHARP_INITIALIZER;
        }
        case 208: {
          return ChildRole.CSHARP_INITIALIZER;
        }
        case 274: {
          return ChildRole.CSHARP_INITIALIZER;
        }
        case 280: {
          return ChildRole.CSHARP_INITIALIZER;
        }
        case 5: {
          return ChildRole.CSHARP_NAME;
        }
        default: {
          return ChildRole.NONE;
        }
      }
    }
    public ITokenNode AssignmentSign {
      get {
        return (ITokenNode) FindChildByRole(ASSN_SIGN);
      }
    }
    public IVariableInitializer Initial {
      get {
        return (IVariableInitializer) FindChildByRole(ChildRole.CSHARP_INITIALIZER);
      }
    }
    public IIdentifierNode NameInternal {
      get {
        return (IIdentifierNode) FindChildByRole(ChildRole.CSHARP_NAME);
      }
    }
    /// <summary>
    /// This uses the same scheme as the constant's MultipleDeclaration, but requires role 36 under
    /// a MultipleLocalVariableDeclarationStub instead of 37.
    /// </summary>
    public IMultipleDeclarationNode MultipleDeclaration {
      get {
        CompositeElement compositeElement = this;
        if (compositeElement.parent is MultipleLocalVariableDeclarationStub) {
          if (compositeElement.parent.GetChildRole(compositeElement) != (ChildRole) 36) {
            return null;
          }
          compositeElement = compositeElement.parent;
        }
        else
        {
          return null;
        }
        return (IMultipleDeclarationNode) compositeElement;
      }
    }
    /// <summary>
    /// As in the constant class, the name is the inner CSHARP_TYPE child of the parent's
    /// CSHARP_TYPE child.
    /// </summary>
    public IReferenceName ScalarTypeName {
      get {
        CompositeElement compositeElement = this;
        if (compositeElement.parent is MultipleLocalVariableDeclarationStub) {
          if (compositeElement.parent.GetChildRole(compositeElement) != (ChildRole) 36) {
            return null;
          }
          compositeElement = compositeElement.parent;
        }
        else
        {
          return null;
        }
        IReferenceName referenceName = null;
        CompositeElement typeElement = (CompositeElement) compositeElement.FindChildByRole(ChildRole.CSHARP_TYPE);
        if (typeElement != null) {
          TreeElement nameElement = typeElement.FindChildByRole(ChildRole.CSHARP_TYPE);
          if (nameElement != null) {
            referenceName = (IReferenceName) nameElement;
          }
        }
        return referenceName;
      }
    }
    public ITypeUsageNode TypeUsage {
      get {
        CompositeElement compositeElement = this;
        if (compositeElement.parent is MultipleLocalVariableDeclarationStub) {
          if (compositeElement.parent.GetChildRole(compositeElement) != (ChildRole) 36) {
            return null;
          }
          compositeElement = compositeElement.parent;
        }
        else
        {
          return null;
        }
        ITypeUsageNode typeUsageNode = null;
        TreeElement typeElement = compositeElement.FindChildByRole(ChildRole.CSHARP_TYPE);
        if (typeElement != null) {
          typeUsageNode = (ITypeUsageNode) typeElement;
        }
        return typeUsageNode;
      }
    }
    /// <summary>
    /// Unlike SetValueExpression, this creates the sign when it is missing. For a node holding only
    /// x, setting an initializer yields x, then sign 98, then param. With a null param, the sign
    /// and the initializer are both removed.
    /// </summary>
    public virtual IVariableInitializer SetInitial(IVariableInitializer param) {
      TreeElement anchor = null;
      TreeElement next;
      TreeElement result = null;
      JetBrains.MelbeTra.Shell.WriteLockCookie cookie = JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical());
      try
      {
        anchor = null;
        result = null;
        // The first filtered child must be the name. Otherwise it returns null with no edit.
        next = GetNextFilteredChild(anchor);
        if (next == null) {
          return (IVariableInitializer) result;
        }
        if (next.type == 5) {
          anchor = next;
        }
        else
        {
          return (IVariableInitializer) result;
        }
        // If nothing follows the name, a new sign token 98 is created and appended, and the anchor
        // moves onto it so the initializer lands after it.
        next = GetNextFilteredChild(anchor);
        if (next == null) {
          result = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateTreeElement(98));
        } else if (next.type == 98) {
          if (param != null) {
            // The sign stays, and the anchor moves past it to the initializer slot.
            anchor = next;
          } else {
            // Removing the initializer also removes its sign. The anchor stays on the name, so
            // the initializer that followed the sign comes next and goes below.
            ModifyUtil.DeleteChild(next);
          }
        }
        else
        {
          // Any child other than the sign right after the name stops the method, returning null
          // unchanged.
          return (IVariableInitializer) result;
        }
        // The anchor is either the sign, or still the name when the sign was just deleted. In both
        // cases next is the old initializer, if one exists.
        next = GetNextFilteredChild(anchor);
        if (next == null) {
          result = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, (ITreeNode) param);
        } else if (next.type == 280 || next.type == 274 || next.type == 208 || next.type == 168) {
          if (param != null) {
            result = anchor = (TreeElement) ModifyUtil.ReplaceChild(next, (ITreeNode) param);
          } else {
            anchor = GetNextFilteredChild(next);
            ModifyUtil.DeleteChild(next);
          }
        }
        else
        {
          result = (TreeElement) ModifyUtil.AddChildBefore(next, (ITreeNode) param);
          anchor = next;
        }
      }
                finally
      {
        cookie.Dispose();
      }
      return (IVariableInitializer) result;
    }
    /// <summary>
    /// Like the constant version, this only checks for a non-null parent and a TypeUsageStub type
    /// child before delegating to SetQualification.
    /// </summary>
    public virtual IReferenceName SetScalarTypeName(IReferenceName param) {
      CompositeElement compositeElement = this;
      compositeElement = compositeElement.parent;
      if (compositeElement == null) {
        return null;
      }
      compositeElement = (CompositeElement) compositeElement.FindChildByRole(ChildRole.CSHARP_TYPE);
      if (compositeElement == null) {
        return null;
      }
      TypeUsageStub typeUsageStub = compositeElement as TypeUsageStub;
      if (typeUsageStub != null) {
        return (IReferenceName) typeUsageStub.SetQualification((IReferenceNameNode) param);
      }
      else
      {
        return null;
      }
    }
    public override string ToString() {
      return "ILocalVariableDeclaration";
    }
  }
}
