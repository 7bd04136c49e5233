/*
 * Typed syntax-tree nodes for enum declarations, enum members and equality expressions. Each class
 * maps its children's numeric element types to named roles in GetChildRole, and its properties
 * look children up by those roles. The Set methods take a write lock and walk the filtered
 * children in the order the grammar expects, keeping an anchor on the last child they matched. At
 * the target slot they replace, delete or insert a child. DeclaringEnum and
 * OwnerNamespaceDeclaration climb exactly two parents and check the role at each step, and enum
 * member edits are handed to the body node.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree {
	/// <summary>
	/// Enum declaration node. The setters expect its children in the order attributes (174),
	/// modifiers (236), keyword (31), name (5), base (202), body (203), and GetChildRole also
	/// recognizes a trailing semicolon (95).
	/// </summary>
	internal abstract class EnumDeclarationStub : EnumDeclarationBase, IEnumDeclarationNode, IMemberOwnerDeclarationNode, _IMemberOwnerDeclarationNode, ITypeDeclarationNode, _ITypeDeclarationNode, IModifiersOwnerDeclarationNode, _IModifiersOwnerDeclarationNode, IDocCommentBlockOwnerNode, ITypeMemberDeclarationNode, _ITypeMemberDeclarationNode, IMetaInfoTargetDeclarationNode, _IMetaInfoTargetDeclarationNode, IDeclarationNode, _IDeclarationNode, ITreeNode, IEnumDeclaration, IMemberOwnerDeclaration, _IMemberOwnerDeclaration, ITypeDeclaration, _ITypeDeclaration, ITypeMemberDeclaration, _ITypeMemberDeclaration, IModifiersOwnerDeclaration, _IModifiersOwnerDeclaration, IMetaInfoTargetDeclaration, _IMetaInfoTargetDeclaration, IDeclaration, _IDeclaration, IElement, IModifiersOwner
	{
		public const ChildRole CSHARP_ATTRIBUTES = ChildRole.CSHARP_ATTRIBUTES;
		/// <summary>
		/// MODIFIERS and KEYWORD reuse the raw role numbers 36 and 37. EnumMemberDeclarationStub
		/// gives 37 to EQ and EqualityExpressionStub gives 36 to OP_SIGN, so a numeric role only
		/// means something relative to the parent that returned it.
		/// </summary>
		public const ChildRole MODIFIERS = (ChildRole)36;
		public const ChildRole KEYWORD = (ChildRole)37;
		public const ChildRole CSHARP_NAME = ChildRole.CSHARP_NAME;
		public const ChildRole CSHARP_BASE = ChildRole.CSHARP_BASE;
		public const ChildRole CSHARP_BLOCK = ChildRole.CSHARP_BLOCK;
		public const ChildRole CSHARP_SEMICOLON = ChildRole.CSHARP_SEMICOLON;
		/// <summary>
		/// 204 is passed to the base as this node's own element type. The sibling classes below
		/// pass 205 and 206.
		/// </summary>
		public EnumDeclarationStub() : 
				base(204)
		{
		}
		public override void Accept(ElementVisitor visitor)
		{
			visitor.VisitEnumDeclaration(this);
		}
		public override void Accept(TreeNodeVisitor visitor)
		{
			visitor.VisitEnumDeclarationNode(this);
		}
		/// <summary>
		/// Roles here depend only on the child's element type, not its position, so a repeated type
		/// gets the same role each time. Any type not listed yields ChildRole.NONE.
		/// </summary>
		public override ChildRole GetChildRole(TreeElement child)
		{
			short type = child.type;
			switch (type)
			{
				case 5:
				{
					return ChildRole.CSHARP_NAME;
				}
				case 31:
				{
					return KEYWORD;
				}
				case 95:
				{
					return ChildRole.CSHARP_SEMICOLON;
				}
				case 174:
				{
					return ChildRole.CSHARP_ATTRIBUTES;
				}
				case 202:
				{
					return ChildRole.CSHARP_BASE;
				}
				case 203:
				{
					return ChildRole.CSHARP_BLOCK;
				}
				case 236:
				{
					return MODIFIERS;
				}
			}
			return ChildRole.NONE;
		}
		public IAttributeSectionListNode AttributesInternal
		{
			get
			{
				return (IAttributeSectionListNode)this.FindChildByRole(ChildRole.CSHARP_ATTRIBUTES);
			}
		}
		public ITreeNode Body
		{
			get
			{
				return this.FindChildByRole(ChildRole.CSHARP_BLOCK);
			}
		}
		public ITokenNode EnumKeyword
		{
			get
			{
				return (ITokenNode)this.FindChildByRole(KEYWORD);
			}
		}
		public IEnumBaseNode ExtendedIntegralTypeInternal
		{
			get
			{
				return (IEnumBaseNode)this.FindChildByRole(ChildRole.CSHARP_BASE);
			}
		}
		public IIdentifierNode NameInternal
		{
			get
			{
				return (IIdentifierNode)this.FindChildByRole(ChildRole.CSHARP_NAME);
			}
		}
		public ITokenNode Semicolon
		{
			get
			{
				return (ITokenNode)this.FindChildByRole(ChildRole.CSHARP_SEMICOLON);
			}
		}
		/// <summary>
		/// Flattens the attribute structure. For each role-35 child of the attribute-section list
		/// it takes that child's role-38 child and collects all of its role-35 children. With no
		/// section list, or with sections lacking a role-38 child, the result is an empty array,
		/// never null. Each collected element must implement IAttribute, or
		/// ArrayList.ToArray(typeof(IAttribute)) throws InvalidCastException.
		/// </summary>
		public IAttribute[] Attributes
		{
			get
			{
				CompositeElement _this = this;
				System.Collections.ArrayList result = new System.Collections.ArrayList();
				CompositeElement attrSections = (CompositeElement)_this.FindChildByRole(ChildRole.CSHARP_ATTRIBUTES);
				if (((object)attrSections != null))
				{
					foreach (CompositeElement attrSection in attrSections.FindChildrenByRole((ChildRole)35))
					{
						CompositeElement attrList = (CompositeElement)attrSection.FindChildByRole((ChildRole)38);
						if (((object)attrList != null))
						{
							foreach (TreeElement child in attrList.FindChildrenByRole((ChildRole)35))
							{
								result.Add(child);
							}
						}
					}
				}
				return (IAttribute[])result.ToArray(typeof(IAttribute));
			}
		}
		/// <summary>
		/// Null when there is no block child. The Add and Remove enum member methods below use this
		/// value without a null check.
		/// </summary>
		public IEnumBodyNode BodyInternal
		{
			get
			{
				CompositeElement _this = this;
				IEnumBodyNode result = null;
				TreeElement child = _this.FindChildByRole(ChildRole.CSHARP_BLOCK);
				if (((object)child != null))
				{
					result = (IEnumBodyNode)child;
				}
				return (IEnumBodyNode)result;
			}
		}
		/// <summary>
		/// Starts from the shared empty array, so a declaration without a body returns an empty
		/// array rather than null. That empty array is passed as the second argument to
		/// FindChildrenByRole, and the returned array replaces it. Members are the body's role-36
		/// children, the same role DeclaringEnum checks on the way up.
		/// </summary>
		public IEnumMemberDeclaration[] EnumMemberDeclarations
		{
			get
			{
				CompositeElement _this = this;
				IEnumMemberDeclaration[] result = EmptyArrays.EMPTY_IEnumMemberDeclaration;
				CompositeElement child = (CompositeElement)_this.FindChildByRole(ChildRole.CSHARP_BLOCK);
				if (((object)child != null))
				{
					result = (IEnumMemberDeclaration[])child.FindChildrenByRole((ChildRole)36, (System.Array)result);
				}
				return (IEnumMemberDeclaration[])result;
			}
		}
		/// <summary>
		/// Looks one level down, inside the body. It returns null when either the body or its left
		/// brace is absent.
		/// </summary>
		public ITokenNode LBrace
		{
			get
			{
				CompositeElement _this = this;
				ITokenNode result = null;
				CompositeElement child = (CompositeElement)_this.FindChildByRole(ChildRole.CSHARP_BLOCK);
				if (((object)child != null))
				{
					TreeElement childResult = child.FindChildByRole(ChildRole.CSHARP_LBRACE);
					if (((object)childResult != null))
					{
						result = (ITokenNode)childResult;
					}
				}
				return (ITokenNode)result;
			}
		}
		/// <summary>
		/// Returns the modifiers list's role-35 children as tokens, or the shared empty array when
		/// there is no modifiers list.
		/// </summary>
		public ITokenNode[] ModifiersInternal
		{
			get
			{
				CompositeElement _this = this;
				ITokenNode[] result = EmptyArrays.EMPTY_ITokenNode;
				CompositeElement modifiers = (CompositeElement)_this.FindChildByRole(MODIFIERS);
				if (((object)modifiers != null))
				{
					result = (ITokenNode[])modifiers.FindChildrenByRole((ChildRole)35, (System.Array)result);
				}
				return (ITokenNode[])result;
			}
		}
		public IModifiersListNode ModifiersList
		{
			get
			{
				CompositeElement _this = this;
				IModifiersListNode result = null;
				TreeElement child = _this.FindChildByRole(MODIFIERS);
				if (((object)child != null))
				{
					result = (IModifiersListNode)child;
				}
				return (IModifiersListNode)result;
			}
		}
		/// <summary>
		/// Succeeds only for the exact shape namespace declaration, then namespace body in
		/// CSHARP_BLOCK, then this enum in role 38. If the parent is not a NamespaceBodyStub, or
		/// the grandparent is not a NamespaceDeclarationStub, or either role check fails, the
		/// result is null.
		/// </summary>
		public INamespaceDeclaration OwnerNamespaceDeclaration
		{
			get
			{
				CompositeElement _this = this;
				{
					if (((object)_this.parent is NamespaceBodyStub))
					{
						if ((_this.parent.GetChildRole(_this) != (ChildRole)38))
						{
							return null;
						}
						_this = _this.parent;
					}
					else
					{
						return null;
					}
				}
				{
					if (((object)_this.parent is NamespaceDeclarationStub))
					{
						if ((_this.parent.GetChildRole(_this) != ChildRole.CSHARP_BLOCK))
						{
							return null;
						}
						_this = _this.parent;
					}
					else
					{
						return null;
					}
				}
				return (INamespaceDeclaration)_this;
			}
		}
		/// <summary>
		/// Mirrors LBrace. It looks inside the body for the right brace and returns null if either
		/// is missing.
		/// </summary>
		public ITokenNode RBrace
		{
			get
			{
				CompositeElement _this = this;
				ITokenNode result = null;
				CompositeElement child = (CompositeElement)_this.FindChildByRole(ChildRole.CSHARP_BLOCK);
				if (((object)child != null))
				{
					TreeElement childResult = child.FindChildByRole(ChildRole.CSHARP_RBRACE);
					if (((object)childResult != null))
					{
						result = (ITokenNode)childResult;
					}
				}
				return (ITokenNode)result;
			}
		}
		/// <summary>
		/// Returns the type child of the base clause (202). It is null when there is no base clause
		/// or when the clause has no type child.
		/// </summary>
		public IDeclaredTypeUsageNode UnderlyingTypeUsage
		{
			get
			{
				CompositeElement _this = this;
				IDeclaredTypeUsageNode result = null;
				CompositeElement baseNode = (CompositeElement)_this.FindChildByRole(ChildRole.CSHARP_BASE);
				if (((object)baseNode != null))
				{
					TreeElement child = baseNode.FindChildByRole(ChildRole.CSHARP_TYPE);
					if (((object)child != null))
					{
						result = (IDeclaredTypeUsageNode)child;
					}
				}
				return (IDeclaredTypeUsageNode)result;
			}
		}
		/// <summary>
		/// The write lock is created for physical trees and released in the finally block, so it is
		/// freed on every early return and on exceptions.
		/// </summary>
		public virtual ITreeNode SetBody(ITreeNode param)
		{
			JetBrains.MelbeTra.Shell.WriteLockCookie @lock = JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical());
			try {
				// anchor marks the last matched child, and null means "before the first child".
				// childResult stays null unless a node is actually added or replaced, so every
				// early return reports null.
				TreeElement anchor = null;
				TreeElement childResult = null;
				TreeElement firstChild = GetNextFilteredChild(anchor);
				// An optional child is taken as the anchor only when its type matches. Otherwise
				// the anchor stays put and the next check looks at the same child again.
				if (((object)firstChild != null) && (firstChild.type == 174)) {
					firstChild = GetNextFilteredChild(anchor);
					if (((object)firstChild == null)) {
						return (ITreeNode)childResult;
					}
					if (firstChild.type == 174) {
						anchor = firstChild;
					}
					else {
						return (ITreeNode)childResult;
					}
				}
				firstChild = GetNextFilteredChild(anchor);
				if (((object)firstChild != null) && (firstChild.type == 236)) {
					firstChild = GetNextFilteredChild(anchor);
					if (((object)firstChild == null)) {
						return (ITreeNode)childResult;
					}
					if (firstChild.type == 236) {
						anchor = firstChild;
					}
					else {
						return (ITreeNode)childResult;
					}
				}
				// The keyword (31) and name (5) are required. If either is missing or out of
				// order, the method returns null and leaves the tree unchanged.
				firstChild = GetNextFilteredChild(anchor);
				if (((object)firstChild == null)) {
					return (ITreeNode)childResult;
				}
				if (firstChild.type == 31) {
					anchor = firstChild;
				}
				else {
					return (ITreeNode)childResult;
				}
				firstChild = GetNextFilteredChild(anchor);
				if (((object)firstChild == null)) {
					return (ITreeNode)childResult;
				}
				if (firstChild.type == 5) {
					anchor = firstChild;
				}
				else {
					return (ITreeNode)childResult;
				}
				firstChild = GetNextFilteredChild(anchor);
				if (((object)firstChild != null) && (firstChild.type == 202)) {
					firstChild = GetNextFilteredChild(anchor);
					if (((object)firstChild == null)) {
						return (ITreeNode)childResult;
					}
					if (firstChild.type == 202) {
						anchor = firstChild;
					}
					else {
						return (ITreeNode)childResult;
					}
				}
				// For children [31, 5, 203] and a non-null param: attributes and modifiers are
				// skipped, the anchor lands on the name, and the base check sees 203 and skips.
				// The body is then replaced and the new node is returned. With a null param the
				// body is deleted and null is returned.
				firstChild = GetNextFilteredChild(anchor);
				if (((object)firstChild == null)) {
					// Nothing follows the name or base, so the body is appended right after the
					// anchor.
					childResult = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, param);
				}
				else if ((firstChild.type == 203)) {
					if ((param != null)) {
						childResult = anchor = (TreeElement)ModifyUtil.ReplaceChild(firstChild, param);
					}
					else {
						anchor = GetNextFilteredChild(firstChild);
						ModifyUtil.DeleteChild(firstChild);
					}
				}
				else {
					// Some other child such as the semicolon (95) follows. The body is inserted
					// before it, which keeps the body ahead of the semicolon.
					childResult = (TreeElement)ModifyUtil.AddChildBefore((ITreeNode)firstChild, param);
					anchor = firstChild;
				}
				return (ITreeNode)childResult;
			}
			finally {
				@lock.Dispose();
			}
		}
		/// <summary>
		/// Only the optional attributes may come before the modifiers list, so the slot checked is
		/// the first child after the attributes.
		/// </summary>
		public virtual IModifiersListNode SetModifiersList(IModifiersListNode param)
		{
			JetBrains.MelbeTra.Shell.WriteLockCookie @lock = JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical());
			try {
				TreeElement anchor = null;
				TreeElement childResult = null;
				TreeElement firstChild = GetNextFilteredChild(anchor);
				if (((object)firstChild != null) && (firstChild.type == 174)) {
					firstChild = GetNextFilteredChild(anchor);
					if (((object)firstChild == null)) {
						return (IModifiersListNode)childResult;
					}
					if (firstChild.type == 174) {
						anchor = firstChild;
					}
					else {
						return (IModifiersListNode)childResult;
					}
				}
				firstChild = GetNextFilteredChild(anchor);
				if (((object)firstChild == null)) {
					childResult = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, (ITreeNode)param);
				}
				else if ((firstChild.type == 236)) {
					// A non-null param replaces the existing list and is returned. A null param
					// deletes the list and null is returned.
					if ((param != null)) {
						childResult = anchor = (TreeElement)ModifyUtil.ReplaceChild(firstChild, param);
					}
					else {
						anchor = GetNextFilteredChild(firstChild);
						ModifyUtil.DeleteChild(firstChild);
					}
				}
				else {
					// For children [31, 5, ...] with no modifiers list, the first child is the
					// keyword, so the new list is inserted in front of it.
					childResult = (TreeElement)ModifyUtil.AddChildBefore((ITreeNode)firstChild, (ITreeNode)param);
					anchor = firstChild;
				}
				return (IModifiersListNode)childResult;
			}
			finally {
				@lock.Dispose();
			}
		}
		/// <summary>
		/// A fixed label of the interface name, not the source text.
		/// </summary>
		public override string ToString()
		{
			return "IEnumDeclaration";
		}

		/// <summary>
		/// The element is converted to its tree node and the call is delegated to the body, and the
		/// inserted node is converted back. A null anchor is passed through as null. The
		/// declaration must have a body, because BodyInternal is dereferenced directly.
		/// </summary>
		public IEnumMemberDeclaration AddEnumMemberDeclarationBefore(IEnumMemberDeclaration param, IEnumMemberDeclaration anchor)
		{
			return (IEnumMemberDeclaration) BodyInternal.AddMemberBefore((IEnumMemberDeclarationNode) param.ToTreeNode(), anchor == null ? null : (IEnumMemberDeclarationNode) anchor.ToTreeNode()).ToElement();
		}

		/// <summary>
		/// Same delegation as AddEnumMemberDeclarationBefore. The body decides the position
		/// relative to the anchor, and the declaration must have a body.
		/// </summary>
		public IEnumMemberDeclaration AddEnumMemberDeclarationAfter(IEnumMemberDeclaration param, IEnumMemberDeclaration anchor)
		{
			return (IEnumMemberDeclaration) BodyInternal.AddMemberAfter((IEnumMemberDeclarationNode) param.ToTreeNode(), anchor == null ? null : (IEnumMemberDeclarationNode) anchor.ToTreeNode()).ToElement();
		}

		/// <summary>
		/// Removal is also done by the body, so the declaration must have one.
		/// </summary>
		public void RemoveEnumMemberDeclaration(IEnumMemberDeclaration param)
		{
			BodyInternal.RemoveMember((IEnumMemberDeclarationNode) param.ToTreeNode());
		}
	}
	/// <summary>
	/// Enum member node with element type 205. Its children are attributes (174), name (5), '='
	/// (98) and a value expression.
	/// </summary>
	internal abstract class EnumMemberDeclarationStub : TypeMemberDeclarationBase
	{
		public const ChildRole CSHARP_ATTRIBUTES = ChildRole.CSHARP_ATTRIBUTES;
		public const ChildRole CSHARP_NAME = ChildRole.CSHARP_NAME;
		/// <summary>
		/// EQ and VALUE reuse the raw role numbers 37 and 38, which mean KEYWORD and other things
		/// in sibling classes.
		/// </summary>
		public const ChildRole EQ = (ChildRole)37;
		public const ChildRole VALUE = (ChildRole)38;
		public EnumMemberDeclarationStub() : 
				base(205)
		{
		}
		/// <summary>
		/// The long case list is the set of 33 expression element types accepted as a value. The
		/// same 33 types, in a different order, are tested in SetValueExpression and throughout
		/// EqualityExpressionStub. 206, the equality expression itself, is among them.
		/// </summary>
		public override ChildRole GetChildRole(TreeElement child)
		{
			short type = child.type;
			switch (type)
			{
				case 5:
				{
					return ChildRole.CSHARP_NAME;
				}
				case 98:
				{
					return EQ;
				}
				case 174:
				{
					return ChildRole.CSHARP_ATTRIBUTES;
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
				case 279:
				{
					return VALUE;
				}
			}
			return ChildRole.NONE;
		}
		public IAttributeSectionListNode AttributesInternal
		{
			get
			{
				return (IAttributeSectionListNode)this.FindChildByRole(ChildRole.CSHARP_ATTRIBUTES);
			}
		}
		public ITokenNode EquivalenceOp
		{
			get
			{
				return (ITokenNode)this.FindChildByRole(EQ);
			}
		}
		public IIdentifierNode NameInternal
		{
			get
			{
				return (IIdentifierNode)this.FindChildByRole(ChildRole.CSHARP_NAME);
			}
		}
		/// <summary>
		/// Whichever child has one of the 33 expression types is returned as the value. It is null
		/// when the member has no initializer.
		/// </summary>
		public IExpression ValueExpression
		{
			get
			{
				return (IExpression)this.FindChildByRole(VALUE);
			}
		}
		/// <summary>
		/// Same flattening as EnumDeclarationStub.Attributes. It returns an empty array when there
		/// are no attributes and throws InvalidCastException if a collected child is not an
		/// IAttribute.
		/// </summary>
		public IAttribute[] Attributes
		{
			get
			{
				CompositeElement _this = this;
				System.Collections.ArrayList result = new System.Collections.ArrayList();
				CompositeElement attrSections = (CompositeElement)_this.FindChildByRole(ChildRole.CSHARP_ATTRIBUTES);
				if (((object)attrSections != null))
				{
					foreach (CompositeElement attrSection in attrSections.FindChildrenByRole((ChildRole)35))
					{
						CompositeElement attrList = (CompositeElement)attrSection.FindChildByRole((ChildRole)38);
						if (((object)attrList != null))
						{
							foreach (TreeElement child in attrList.FindChildrenByRole((ChildRole)35))
							{
								result.Add(child);
							}
						}
					}
				}
				return (IAttribute[])result.ToArray(typeof(IAttribute));
			}
		}
		/// <summary>
		/// Climbs two levels. The parent must be an EnumBodyStub holding this member in role 36,
		/// and the grandparent must be an EnumDeclarationStub holding that body in CSHARP_BLOCK.
		/// Any other shape gives null.
		/// </summary>
		public IEnumDeclaration DeclaringEnum
		{
			get
			{
				CompositeElement _this = this;
				{
					if (((object)_this.parent is EnumBodyStub))
					{
						if ((_this.parent.GetChildRole(_this) != (ChildRole)36))
						{
							return null;
						}
						_this = _this.parent;
					}
					else
					{
						return null;
					}
				}
				{
					if (((object)_this.parent is EnumDeclarationStub))
					{
						if ((_this.parent.GetChildRole(_this) != ChildRole.CSHARP_BLOCK))
						{
							return null;
						}
						_this = _this.parent;
					}
					else
					{
						return null;
					}
				}
				return (IEnumDeclaration)_this;
			}
		}
		/// <summary>
		/// Walks past the optional attributes and the required name, then handles the '=' slot and
		/// the value slot in turn. If the name is missing, or something other than '=' follows it,
		/// the method returns null without changes.
		/// </summary>
		public virtual IExpression SetValueExpression(IExpression param)
		{
			JetBrains.MelbeTra.Shell.WriteLockCookie @lock = JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical());
			try {
				TreeElement anchor = null;
				TreeElement childResult = null;
				TreeElement firstChild = GetNextFilteredChild(anchor);
				if (((object)firstChild != null) && (firstChild.type == 174)) {
					firstChild = GetNextFilteredChild(anchor);
					if (((object)firstChild == null)) {
						return (IExpression)childResult;
					}
					if (firstChild.type == 174) {
						anchor = firstChild;
					}
					else {
						return (IExpression)childResult;
					}
				}
				firstChild = GetNextFilteredChild(anchor);
				if (((object)firstChild == null)) {
					return (IExpression)childResult;
				}
				if (firstChild.type == 5) {
					anchor = firstChild;
				}
				else {
					return (IExpression)childResult;
				}
				// For children [5] and param X: nothing follows the name, so '=' is appended and
				// becomes the anchor, and X is then appended after it, giving [5, 98, X]. X is
				// returned, because childResult is overwritten by the second add.
				firstChild = GetNextFilteredChild(anchor);
				// The member ends at the name, so a fresh '=' token (98) is appended and becomes
				// the anchor. When param is null, nothing is added and null is returned.
				if (((object)firstChild == null)) {
					if ((param == null)) {
						return (IExpression)childResult;
					}
					childResult = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, (ITreeNode)TreeElementFactory.CreateTreeElement(98));
				}
				else if ((firstChild.type == 98)) {
					if ((param != null)) {
						// An existing '=' is reused as the anchor, so the value slot after it is
						// checked next.
						anchor = firstChild;
					}
					else {
						// The anchor stays on the name, so the value expression is reached next.
						ModifyUtil.DeleteChild(firstChild);
					}
				}
				else {
					return (IExpression)childResult;
				}
				// For [5, 98, V] with a null param, the '=' is deleted first, then V is found
				// after the name and deleted, leaving [5] and returning null.
				firstChild = GetNextFilteredChild(anchor);
				if (((object)firstChild == null)) {
					childResult = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, (ITreeNode)param);
				}
				else if ((firstChild.type == 169) || (firstChild.type == 175) || (firstChild.type == 264) || (firstChild.type == 277) || (firstChild.type == 242) || (firstChild.type == 245) || (firstChild.type == 189) || (firstChild.type == 183) || (firstChild.type == 170) || (firstChild.type == 164) || (firstChild.type == 278) || (firstChild.type == 226) || (firstChild.type == 231) || (firstChild.type == 227) || (firstChild.type == 256) || (firstChild.type == 176) || (firstChild.type == 249) || (firstChild.type == 187) || (firstChild.type == 258) || (firstChild.type == 269) || (firstChild.type == 206) || (firstChild.type == 177) || (firstChild.type == 272) || (firstChild.type == 254) || (firstChild.type == 268) || (firstChild.type == 181) || (firstChild.type == 248) || (firstChild.type == 270) || (firstChild.type == 200) || (firstChild.type == 279) || (firstChild.type == 167) || (firstChild.type == 178) || (firstChild.type == 188)) {
					if ((param != null)) {
						childResult = anchor = (TreeElement)ModifyUtil.ReplaceChild(firstChild, (ITreeNode)param);
					}
					else {
						anchor = GetNextFilteredChild(firstChild);
						ModifyUtil.DeleteChild(firstChild);
					}
				}
				else {
					// A non-expression child follows, so param is inserted before it and returned.
					childResult = (TreeElement)ModifyUtil.AddChildBefore((ITreeNode)firstChild, (ITreeNode)param);
					anchor = firstChild;
				}
				return (IExpression)childResult;
			}
			finally {
				@lock.Dispose();
			}
		}
		public override string ToString()
		{
			return "IEnumMemberDeclaration";
		}
	}
	/// <summary>
	/// Equality expression node with element type 206. Its children are a left operand, a sign
	/// token (113 or 116) and a right operand, and both operands must have one of the 33 expression
	/// types.
	/// </summary>
	internal abstract class EqualityExpressionStub : BinaryExpressionBase, IEqualityExpressionNode, IBinaryExpressionNode, IExpressionNode, _IExpressionNode, ITreeNode, IEqualityExpression, IBinaryExpression, IExpression, _IExpression, IElement
	{
		public const ChildRole CSHARP_OP1 = ChildRole.CSHARP_OP1;
		public const ChildRole OP_SIGN = (ChildRole)36;
		public const ChildRole CSHARP_OP2 = ChildRole.CSHARP_OP2;
		public EqualityExpressionStub() : 
				base(206)
		{
		}
		public override void Accept(ElementVisitor visitor)
		{
			visitor.VisitEqualityExpression(this);
		}
		public override void Accept(TreeNodeVisitor visitor)
		{
			visitor.VisitEqualityExpressionNode(this);
		}
		/// <summary>
		/// The two sign types are classified by type alone. Any other child gets its role from its
		/// position, found by scanning from the first filtered child through the expected pattern:
		/// expression, sign, expression.
		/// </summary>
		public override ChildRole GetChildRole(TreeElement child)
		{
			switch (child.type) {
				case 113: return OP_SIGN;
				case 116: return OP_SIGN;
				default:
					// A null anchor yields the first filtered child, the same convention the
					// setters use.
					TreeElement first_child = GetNextFilteredChild(null);
					if (((object)first_child == null)) return ChildRole.NONE;
					// A child belonging to another parent never gets an operand role here.
					if (((object)child.parent != (object)this)) return ChildRole.NONE;
					if ((first_child.type == 164) || (first_child.type == 167) || (first_child.type == 169) || (first_child.type == 170) || (first_child.type == 175) || (first_child.type == 176) || (first_child.type == 177) || (first_child.type == 178) || (first_child.type == 181) || (first_child.type == 183) || (first_child.type == 187) || (first_child.type == 188) || (first_child.type == 189) || (first_child.type == 200) || (first_child.type == 206) || (first_child.type == 226) || (first_child.type == 227) || (first_child.type == 231) || (first_child.type == 242) || (first_child.type == 245) || (first_child.type == 248) || (first_child.type == 249) || (first_child.type == 254) || (first_child.type == 256) || (first_child.type == 258) || (first_child.type == 264) || (first_child.type == 268) || (first_child.type == 269) || (first_child.type == 270) || (first_child.type == 272) || (first_child.type == 277) || (first_child.type == 278) || (first_child.type == 279)) {
						if (((object)first_child == (object)child))
							return ChildRole.CSHARP_OP1;
						first_child = GetNextFilteredChild(first_child);
						if (((object)first_child == null))
							return ChildRole.NONE;
					} else return ChildRole.NONE;
					// For [A(169), 113, B(175)] asked about B: A is an expression but not B, so
					// the scan moves on; 113 is a sign but not B, so it moves on again; B is an
					// expression and is the child, so the result is CSHARP_OP2.
					if ((first_child.type == 113)) {
						if ((first_child.type == 113)) {
							if (((object)first_child == (object)child))
								return OP_SIGN;
							first_child = GetNextFilteredChild(first_child);
							if (((object)first_child == null))
								return ChildRole.NONE;
						} else return ChildRole.NONE;
					} else if ((first_child.type == 116)) {
						if ((first_child.type == 116)) {
							if (((object)first_child == (object)child))
								return OP_SIGN;
							first_child = GetNextFilteredChild(first_child);
							if (((object)first_child == null))
								return ChildRole.NONE;
						} else return ChildRole.NONE;
					} else return ChildRole.NONE;
					// Any break in the pattern, such as a missing sign or a left operand of an
					// unlisted type, makes every later child NONE.
					if ((first_child.type == 164) || (first_child.type == 167) || (first_child.type == 169) || (first_child.type == 170) || (first_child.type == 175) || (first_child.type == 176) || (first_child.type == 177) || (first_child.type == 178) || (first_child.type == 181) || (first_child.type == 183) || (first_child.type == 187) || (first_child.type == 188) || (first_child.type == 189) || (first_child.type == 200) || (first_child.type == 206) || (first_child.type == 226) || (first_child.type == 227) || (first_child.type == 231) || (first_child.type == 242) || (first_child.type == 245) || (first_child.type == 248) || (first_child.type == 249) || (first_child.type == 254) || (first_child.type == 256) || (first_child.type == 258) || (first_child.type == 264) || (first_child.type == 268) || (first_child.type == 269) || (first_child.type == 270) || (first_child.type == 272) || (first_child.type == 277) || (first_child.type == 278) || (first_child.type == 279)) {
						if (((object)first_child == (object)child))
							return ChildRole.CSHARP_OP2;
						first_child = GetNextFilteredChild(first_child);
						if (((object)first_child == null))
							return ChildRole.NONE;
					} else return ChildRole.NONE;
					return ChildRole.NONE;
			}
		}
		/// <summary>
		/// Because operand roles come from the positional scan, RightOperand is also null whenever
		/// the left operand is missing or has an unlisted type, even if a right-hand expression is
		/// present.
		/// </summary>
		public IExpression LeftOperand
		{
			get
			{
				return (IExpression)this.FindChildByRole(ChildRole.CSHARP_OP1);
			}
		}
		public ITokenNode OperationSign
		{
			get
			{
				return (ITokenNode)this.FindChildByRole(OP_SIGN);
			}
		}
		public IExpression RightOperand
		{
			get
			{
				return (IExpression)this.FindChildByRole(ChildRole.CSHARP_OP2);
			}
		}
		/// <summary>
		/// Looks only at the first filtered child. An expression there is replaced, or deleted when
		/// param is null. An empty node gets param appended. Any other first child, such as a sign
		/// when the left operand is missing, gets param inserted before it.
		/// </summary>
		public virtual IExpression SetLeftOperand(IExpression param)
		{
			JetBrains.MelbeTra.Shell.WriteLockCookie @lock = JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical());
			try {
				TreeElement anchor = null;
				TreeElement childResult = null;
				TreeElement firstChild = GetNextFilteredChild(anchor);
				if (((object)firstChild == null)) {
					childResult = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, (ITreeNode)param);
				}
				else if ((firstChild.type == 169) || (firstChild.type == 175) || (firstChild.type == 264) || (firstChild.type == 277) || (firstChild.type == 242) || (firstChild.type == 245) || (firstChild.type == 189) || (firstChild.type == 183) || (firstChild.type == 170) || (firstChild.type == 164) || (firstChild.type == 278) || (firstChild.type == 226) || (firstChild.type == 231) || (firstChild.type == 227) || (firstChild.type == 256) || (firstChild.type == 176) || (firstChild.type == 249) || (firstChild.type == 187) || (firstChild.type == 258) || (firstChild.type == 269) || (firstChild.type == 206) || (firstChild.type == 177) || (firstChild.type == 272) || (firstChild.type == 254) || (firstChild.type == 268) || (firstChild.type == 181) || (firstChild.type == 248) || (firstChild.type == 270) || (firstChild.type == 200) || (firstChild.type == 279) || (firstChild.type == 167) || (firstChild.type == 178) || (firstChild.type == 188)) {
					if ((param != null)) {
						childResult = anchor = (TreeElement)ModifyUtil.ReplaceChild(firstChild, (ITreeNode)param);
					}
					else {
						anchor = GetNextFilteredChild(firstChild);
						ModifyUtil.DeleteChild(firstChild);
					}
				}
				else {
					childResult = (TreeElement)ModifyUtil.AddChildBefore((ITreeNode)firstChild, (ITreeNode)param);
					anchor = firstChild;
				}
				return (IExpression)childResult;
			}
			finally {
				@lock.Dispose();
			}
		}
		/// <summary>
		/// The left operand and a sign must already be present. If either is missing, null is
		/// returned and the tree is unchanged.
		/// </summary>
		public virtual IExpression SetRightOperand(IExpression param)
		{
			JetBrains.MelbeTra.Shell.WriteLockCookie @lock = JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical());
			try {
				TreeElement anchor = null;
				TreeElement childResult = null;
				TreeElement firstChild = GetNextFilteredChild(anchor);
				if (((object)firstChild == null))
				{
					return (IExpression)childResult;
				}
				if ((firstChild.type == 169) || (firstChild.type == 175) || (firstChild.type == 264) || (firstChild.type == 277) || (firstChild.type == 242) || (firstChild.type == 245) || (firstChild.type == 189) || (firstChild.type == 183) || (firstChild.type == 170) || (firstChild.type == 164) || (firstChild.type == 278) || (firstChild.type == 226) || (firstChild.type == 231) || (firstChild.type == 227) || (firstChild.type == 256) || (firstChild.type == 176) || (firstChild.type == 249) || (firstChild.type == 187) || (firstChild.type == 258) || (firstChild.type == 269) || (firstChild.type == 206) || (firstChild.type == 177) || (firstChild.type == 272) || (firstChild.type == 254) || (firstChild.type == 268) || (firstChild.type == 181) || (firstChild.type == 248) || (firstChild.type == 270) || (firstChild.type == 200) || (firstChild.type == 279) || (firstChild.type == 167) || (firstChild.type == 178) || (firstChild.type == 188))
				{
					anchor = firstChild;
				}
				else
				{
					return (IExpression)childResult;
				}
				firstChild = GetNextFilteredChild(anchor);
				if (((object)firstChild == null))
				{
					return (IExpression)childResult;
				}
				// The sign may be either 113 or 116, and whichever is found becomes the anchor, so
				// the right operand slot is the child after it.
				if ((firstChild.type == 113))
				{
					firstChild = GetNextFilteredChild(anchor);
					if (((object)firstChild == null))
					{
						return (IExpression)childResult;
					}
					if ((firstChild.type == 113))
					{
						anchor = firstChild;
					}
					else
					{
						return (IExpression)childResult;
					}
				}
				else if ((firstChild.type == 116))
				{
					firstChild = GetNextFilteredChild(anchor);
					if (((object)firstChild == null))
					{
						return (IExpression)childResult;
					}
					if ((firstChild.type == 116))
					{
						anchor = firstChild;
					}
					else
					{
						return (IExpression)childResult;
					}
				}
				else
				{
					return null;
				}
				// For [A, 116] and param B: nothing follows the sign, so B is appended, giving [A,
				// 116, B], and B is returned. An existing right operand is replaced, or deleted
				// when param is null.
				firstChild = GetNextFilteredChild(anchor);
				if (((object)firstChild == null))
				{
					childResult = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, (ITreeNode)param);
				}
				else if ((firstChild.type == 169) || (firstChild.type == 175) || (firstChild.type == 264) || (firstChild.type == 277) || (firstChild.type == 242) || (firstChild.type == 245) || (firstChild.type == 189) || (firstChild.type == 183) || (firstChild.type == 170) || (firstChild.type == 164) || (firstChild.type == 278) || (firstChild.type == 226) || (firstChild.type == 231) || (firstChild.type == 227) || (firstChild.type == 256) || (firstChild.type == 176) || (firstChild.type == 249) || (firstChild.type == 187) || (firstChild.type == 258) || (firstChild.type == 269) || (firstChild.type == 206) || (firstChild.type == 177) || (firstChild.type == 272) || (firstChild.type == 254) || (firstChild.type == 268) || (firstChild.type == 181) || (firstChild.type == 248) || (firstChild.type == 270) || (firstChild.type == 200) || (firstChild.type == 279) || (firstChild.type == 167) || (firstChild.type == 178) || (firstChild.type == 188))
				{
					if ((param != null))
					{
						childResult = anchor = (TreeElement)ModifyUtil.ReplaceChild(firstChild, (ITreeNode)param);
					}
					else
					{
						anchor = GetNextFilteredChild(firstChild);
						ModifyUtil.DeleteChild(firstChild);
					}
				}
				else
				{
					// A non-expression child follows the sign, so param is inserted in front of
					// it.
					childResult = (TreeElement)ModifyUtil.AddChildBefore((ITreeNode)firstChild, (ITreeNode)param);
					anchor = firstChild;
				}
				return (IExpression)childResult;
			}
			finally {
				@lock.Dispose();
			}
		}
		public override string ToString()
		{
			return "IEqualityExpression";
		}
	}
}
