/*
 * Models a Visual Basic variable declaration list in the syntax tree. The list holds one or more
 * declarations separated by commas, then an optional As clause (optional New, a type usage, an
 * argument list), then an optional equals sign and initializer expression. GetChildRole turns each
 * child's node type into a role code, and the read-only properties fetch children by those codes.
 * SetArgumentList, SetInitializer and SetType each walk the children in that order, keeping an
 * anchor on the last matched child, and replace, insert or delete at their target slot, filling
 * missing required children ahead of it with error elements.
 */
using System;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Psi.ExtensionsAPI;
using JetBrains.MelbeTra.VB.Psi;
using JetBrains.MelbeTra.VB.Psi;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
    /// <summary>
    /// A child's meaning comes from its node type alone, through GetChildRole, not from its
    /// position; the setter methods below are where child order is checked.
    /// </summary>
    internal class VariableDeclarationListStub : VBCompositeElement, IVariableDeclarationListNode
    {
        /// <summary>
        /// Role codes that GetChildRole returns and that the properties pass to FindChildByRole and
        /// FindChildrenByRole; each child kind needs its own distinct code, and 0 is kept for
        /// children with no role.
        /// </summary>
        public  const short DECLARATION = 101;
        public  const short VB_COMMA = 5;
        public  const short AS_KEYWORD = 103;
        public  const short NEW_KEYWORD = 104;
        public  const short VB_TYPE_USAGE = 30;
        public  const short VB_ARGUMENT_LIST = 29;
        public  const short VB_EQ = 2;
        public  const short VB_INITIALIZER = 34;

        /// <summary>
        /// Fixes this node's type to VARIABLE_DECLARATION_LIST; being internal, instances can only
        /// be created within this assembly.
        /// </summary>
        internal VariableDeclarationListStub() : base(ElementType.VARIABLE_DECLARATION_LIST) {}

        /// <summary>
        /// Double dispatch: the visitor receives this node through its declaration-list overload.
        /// </summary>
        public override void Accept(TreeNodeVisitor visitor)
        {
            visitor.VisitVariableDeclarationListNode(this);
        }

        /// <summary>
        /// Every expression node type accepted as the initializer after the equals sign;
        /// GetChildRole maps each of them to VB_INITIALIZER. The three setter methods spell out the
        /// same types one by one in their own conditions, so adding an expression kind here means
        /// adding it to those conditions as well, or the walks will stop at it.
        /// </summary>
        private static readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet(
            ElementType.ADDITIVE_EXPRESSION,
            ElementType.ADDRESS_OF_EXPRESSION,
            ElementType.ARRAY_CREATION_EXPRESSION,
            ElementType.ARRAY_ELEMENT_INITIALIZER,
            ElementType.BUILT_IN_TYPE_NAME_EXPRESSION,
            ElementType.CAST_EXPRESSION,
            ElementType.CONCATENATION_EXPRESSION,
            ElementType.DICTIONARY_ACCESS_EXPRESSION,
            ElementType.EXPONENTIATION_EXPRESSION,
            ElementType.GET_TYPE_EXPRESSION,
            ElementType.INDEX_EXPRESSION,
            ElementType.INSTANCE_EXPRESSION,
            ElementType.INTEGER_DIVISION_EXPRESSION,
            ElementType.IS_EXPRESSION,
            ElementType.IS_NOT_EXPRESSION,
            ElementType.LIKE_EXPRESSION,
            ElementType.LITERAL_EXPRESSION,
            ElementType.LOGICAL_AND_EXPRESSION,
            ElementType.LOGICAL_NOT_EXPRESSION,
            ElementType.LOGICAL_OR_EXPRESSION,
            ElementType.LOGICAL_XOR_EXPRESSION,
            ElementType.MODULUS_EXPRESSION,
            ElementType.MULTIPLICATIVE_EXPRESSION,
            ElementType.NAMESPACE_PREFIX_EXPRESSION,
            ElementType.OBJECT_CREATION_EXPRESSION,
            ElementType.PARENTHESIZED_EXPRESSION,
            ElementType.REFERENCE_EXPRESSION,
            ElementType.RELATIONAL_EXPRESSION,
            ElementType.SHIFT_EXPRESSION,
            ElementType.TYPE_OF_IS_EXPRESSION,
            ElementType.UNARY_NEGATION_EXPRESSION);

        /// <summary>
        /// The two type-usage node types that fill the Type slot; the setters test the same pair
        /// directly rather than through this set.
        /// </summary>
        private static readonly NodeTypeSet CHILD_ROLE_1 = new NodeTypeSet(
            ElementType.PREDEFINED_TYPE_USAGE,
            ElementType.USER_TYPE_USAGE);

        /// <summary>
        /// Checks the single node types first and then the two sets, returning the first match. For
        /// example, a LITERAL_EXPRESSION child fails all six single checks, is found in
        /// CHILD_ROLE_0 and gets VB_INITIALIZER (34), the role the Initializer property looks up.
        /// Error elements and any type not listed fall through to 0.
        /// </summary>
        public override short GetChildRole(TreeElement child)
        {
            if (child.type == TokenType.NEW_KEYWORD) return NEW_KEYWORD;
            if (child.type == TokenType.EQ) return VB_EQ;
            if (child.type == TokenType.COMMA) return VB_COMMA;
            if (child.type == ElementType.ARGUMENT_LIST) return VB_ARGUMENT_LIST;
            if (child.type == ElementType.VARIABLE_DECLARATION) return DECLARATION;
            if (child.type == TokenType.AS_KEYWORD) return AS_KEYWORD;
            if (CHILD_ROLE_0[child.type]) return VB_INITIALIZER;
            if (CHILD_ROLE_1[child.type]) return VB_TYPE_USAGE;
            return 0;
        }

        /// <summary>
        /// Looks up the child whose role is VB_ARGUMENT_LIST and casts it to the argument-list
        /// interface; the other single-child properties below work the same way with their own role
        /// codes.
        /// </summary>
        public IArgumentListNode ArgumentList
        {
            get { return (IArgumentListNode) FindChildByRole(VB_ARGUMENT_LIST); }
        }

        public ITokenNode AsKeyword
        {
            get { return (ITokenNode) FindChildByRole(AS_KEYWORD); }
        }

        /// <summary>
        /// Gathers the comma tokens between declarations; the typed empty array goes in with the
        /// role, and the cast to ITokenNode[] needs the returned array to have that element type.
        /// </summary>
        public ITokenNode[] Comma
        {
            get { return (ITokenNode[]) FindChildrenByRole(VB_COMMA, EmptyArrays.EMPTY_ITokenNode); }
        }

        /// <summary>
        /// Gathers all children with the DECLARATION role; for 'Dim a, b, c As Integer' that is
        /// three declarations.
        /// </summary>
        public IVariableDeclarationNode[] Declarations
        {
            get { return (IVariableDeclarationNode[]) FindChildrenByRole(DECLARATION, EmptyArrays.EMPTY_IVariableDeclarationNode); }
        }

        public ITokenNode EqSign
        {
            get { return (ITokenNode) FindChildByRole(VB_EQ); }
        }

        /// <summary>
        /// Any child of a CHILD_ROLE_0 type qualifies here, and the cast needs each of those node
        /// types to implement IVariableInitializerNode.
        /// </summary>
        public IVariableInitializerNode Initializer
        {
            get { return (IVariableInitializerNode) FindChildByRole(VB_INITIALIZER); }
        }

        public ITokenNode NewKeyword
        {
            get { return (ITokenNode) FindChildByRole(NEW_KEYWORD); }
        }

        /// <summary>
        /// Returns the USER_TYPE_USAGE or PREDEFINED_TYPE_USAGE child, both mapped to
        /// VB_TYPE_USAGE.
        /// </summary>
        public ITypeUsageNode Type
        {
            get { return (ITypeUsageNode) FindChildByRole(VB_TYPE_USAGE); }
        }

        /// <summary>
        /// Puts param in the argument-list slot, or removes the list when param is null, and
        /// returns the node now in that slot. Ahead of the slot it expects declarations and commas,
        /// then As, an optional New and a type usage. If the child after the declarations is
        /// neither absent nor As, it returns null before changing anything. Example: for 'Dim x As
        /// Foo' with a new list, As and Foo are matched, New is skipped, nothing follows Foo, so
        /// param is added after Foo and returned.
        /// </summary>
        public virtual IArgumentListNode SetArgumentList(IArgumentListNode param)
        {
          // The using block disposes the cookie on every exit, so each early return below still
          // releases it.
          using(WriteLockCookie.Create(IsPhysical()))
          {
            // anchorNode is the last child matched so far and starts null, so the first
            // GetNextFilteredChild call yields the first child; result is what gets returned and
            // can hold an inserted error element when no argument list is placed.
            TreeElement anchorNode = null;
            TreeElement result = null;

            // The list must begin with a declaration; no children, or any other first child, makes
            // the call return null with nothing changed.
            TreeElement child0 = GetNextFilteredChild(anchorNode);
            if (child0 == null) return null;
            else if (child0.type == ElementType.VARIABLE_DECLARATION) anchorNode = child0;
            else return null;
            // Peeks at the next child each round and consumes a comma and declaration pair while a
            // comma follows. For 'Dim a, b, c As Integer' it runs twice and leaves the anchor on
            // c; a comma not followed by a declaration returns null.
            while (GetNextFilteredChild(anchorNode) != null && GetNextFilteredChild(anchorNode).type == TokenType.COMMA)
            {
              {
                TreeElement child1 = GetNextFilteredChild(anchorNode);
                if (child1 == null) return null;
                else if (child1.type == TokenType.COMMA) anchorNode = child1;
                else return null;
              }

              {
                TreeElement child1 = GetNextFilteredChild(anchorNode);
                if (child1 == null) return null;
                else if (child1.type == ElementType.VARIABLE_DECLARATION) anchorNode = child1;
                else return null;
              }
            }

            {
              TreeElement child1 = GetNextFilteredChild(anchorNode);
              // With nothing after the declarations, an error element is added in the place of As
              // and becomes both anchor and result, so later children can still be placed after
              // it.
              if (child1 == null) result = anchorNode = (TreeElement) ModificationUtil.AddChildAfter(this, anchorNode, TreeElementFactory.CreateErrorElement(string.Empty));
              else if (child1.type == TokenType.AS_KEYWORD)
              {
                // An existing As is kept when setting; when clearing, it is deleted and the anchor
                // moves to the child after it, which is read before the delete while As is still
                // in the list.
                if (param != null) anchorNode = child1;
                else
                {
                  anchorNode = GetNextFilteredChild(child1);
                  ModificationUtil.DeleteChild(child1);
                }
              }
              else return null;
            }

            // New is optional: the block below runs only when the peeked next child is New;
            // otherwise the walk goes straight to the type.
            TreeElement child2 = GetNextFilteredChild(anchorNode);
            if (child2 != null && child2.type == TokenType.NEW_KEYWORD)
            {
              {
                TreeElement child5 = GetNextFilteredChild(anchorNode);
                if (child5 == null) result = anchorNode = (TreeElement) ModificationUtil.AddChildAfter(this, anchorNode, TreeElementFactory.CreateErrorElement(string.Empty));
                else if (child5.type == TokenType.NEW_KEYWORD)
                {
                  if (param != null) anchorNode = child5;
                  else
                  {
                    anchorNode = GetNextFilteredChild(child5);
                    ModificationUtil.DeleteChild(child5);
                  }
                }
                else return (IArgumentListNode) result;
              }
            }

            {
              // The type usage is required before the argument list: a missing one becomes an
              // error element, and any other child ends the call returning result, which is still
              // null unless an error element was added earlier.
              TreeElement child1 = GetNextFilteredChild(anchorNode);
              if (child1 == null) result = anchorNode = (TreeElement) ModificationUtil.AddChildAfter(this, anchorNode, TreeElementFactory.CreateErrorElement(string.Empty));
              else if (child1.type == ElementType.USER_TYPE_USAGE || child1.type == ElementType.PREDEFINED_TYPE_USAGE)
              {
                if (param != null) anchorNode = child1;
                else
                {
                  anchorNode = GetNextFilteredChild(child1);
                  ModificationUtil.DeleteChild(child1);
                }
              }
              else return (IArgumentListNode) result;
            }

            // The target slot has three cases: no child left, an existing ARGUMENT_LIST, or some
            // other child in its place.
            TreeElement child3 = GetNextFilteredChild(anchorNode);
            if (child3 == null)
            {
              // Clearing when no list exists leaves the tree alone and returns null; setting
              // appends param after the anchor.
              if (param == null) return null;
              else result = anchorNode = (TreeElement) ModificationUtil.AddChildAfter(this, anchorNode, param);
            }
            else if (child3.type == ElementType.ARGUMENT_LIST)
            {
              // Setting hands back the node ReplaceChild reports as placed rather than param
              // itself; clearing deletes the list and moves the anchor to the child that followed
              // it.
              if (param != null) result = anchorNode = (TreeElement) ModificationUtil.ReplaceChild(child3, param);
              else
              {
                anchorNode = GetNextFilteredChild(child3);
                ModificationUtil.DeleteChild(child3);
              }
            }
            else
            {
              // Another child occupies the slot, such as '=' in 'Dim x As Foo = y': param is
              // inserted in front of it and the anchor moves onto that child.
              if (param == null) return null;
              else
              {
                result = (TreeElement) ModificationUtil.AddChildBefore(child3, param);
                anchorNode = child3;
              }
            }

            // An optional equals sign and initializer after the slot are walked: when setting,
            // each part is only matched and result stays the argument list; when clearing, each
            // matched part is deleted.
            TreeElement child4 = GetNextFilteredChild(anchorNode);
            if (child4 != null && child4.type == TokenType.EQ)
            {
              {
                TreeElement child5 = GetNextFilteredChild(anchorNode);
                if (child5 == null) result = anchorNode = (TreeElement) ModificationUtil.AddChildAfter(this, anchorNode, TreeElementFactory.CreateErrorElement(string.Empty));
                else if (child5.type == TokenType.EQ)
                {
                  if (param != null) anchorNode = child5;
                  else
                  {
                    anchorNode = GetNextFilteredChild(child5);
                    ModificationUtil.DeleteChild(child5);
                  }
                }
                else return (IArgumentListNode) result;
              }

              {
                TreeElement child5 = GetNextFilteredChild(anchorNode);
                // Any expression type from the long condition counts as the initializer; if
                // nothing follows '=', an error element is added there and also becomes the
                // result.
                if (child5 == null) result = anchorNode = (TreeElement) ModificationUtil.AddChildAfter(this, anchorNode, TreeElementFactory.CreateErrorElement(string.Empty));
                else if (child5.type == ElementType.ADDITIVE_EXPRESSION ||
                    child5.type == ElementType.ADDRESS_OF_EXPRESSION ||
                    child5.type == ElementType.ARRAY_CREATION_EXPRESSION ||
                    child5.type == ElementType.ARRAY_ELEMENT_INITIALIZER ||
                    child5.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
                    child5.type == ElementType.CAST_EXPRESSION ||
                    child5.type == ElementType.CONCATENATION_EXPRESSION ||
                    child5.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
                    child5.type == ElementType.EXPONENTIATION_EXPRESSION ||
                    child5.type == ElementType.GET_TYPE_EXPRESSION ||
                    child5.type == ElementType.INDEX_EXPRESSION ||
                    child5.type == ElementType.INSTANCE_EXPRESSION ||
                    child5.type == ElementType.INTEGER_DIVISION_EXPRESSION ||
                    child5.type == ElementType.IS_EXPRESSION ||
                    child5.type == ElementType.IS_NOT_EXPRESSION ||
                    child5.type == ElementType.LIKE_EXPRESSION ||
                    child5.type == ElementType.LITERAL_EXPRESSION ||
                    child5.type == ElementType.LOGICAL_AND_EXPRESSION ||
                    child5.type == ElementType.LOGICAL_NOT_EXPRESSION ||
                    child5.type == ElementType.LOGICAL_OR_EXPRESSION ||
                    child5.type == ElementType.LOGICAL_XOR_EXPRESSION ||
                    child5.type == ElementType.MODULUS_EXPRESSION ||
                    child5.type == ElementType.MULTIPLICATIVE_EXPRESSION ||
                    child5.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
                    child5.type == ElementType.OBJECT_CREATION_EXPRESSION ||
                    child5.type == ElementType.PARENTHESIZED_EXPRESSION ||
                    child5.type == ElementType.REFERENCE_EXPRESSION ||
                    child5.type == ElementType.RELATIONAL_EXPRESSION ||
                    child5.type == ElementType.SHIFT_EXPRESSION ||
                    child5.type == ElementType.TYPE_OF_IS_EXPRESSION ||
                    child5.type == ElementType.UNARY_NEGATION_EXPRESSION)
                {
                  if (param != null) anchorNode = child5;
                  else
                  {
                    anchorNode = GetNextFilteredChild(child5);
                    ModificationUtil.DeleteChild(child5);
                  }
                }
                else return (IArgumentListNode) result;
              }
            }

            // Normally the argument list placed above; after a clear it is null unless an error
            // element was inserted on the way.
            return (IArgumentListNode) result;
          }
        }

        /// <summary>
        /// Puts param in the initializer slot after '=', or removes the initializer when param is
        /// null, and returns the placed node. Unlike the other setters, the As clause is optional
        /// here and is walked only when As directly follows the declarations. Example: for 'Dim x =
        /// 5' with a new expression, x is matched, the clause is skipped, '=' is matched, and the
        /// LITERAL_EXPRESSION is replaced by param.
        /// </summary>
        public virtual IVariableInitializerNode SetInitializer(IVariableInitializerNode param)
        {
          using(WriteLockCookie.Create(IsPhysical()))
          {
            TreeElement anchorNode = null;
            TreeElement result = null;

            // As in SetArgumentList, the call changes nothing and returns null unless the first
            // child is a declaration.
            TreeElement child0 = GetNextFilteredChild(anchorNode);
            if (child0 == null) return null;
            else if (child0.type == ElementType.VARIABLE_DECLARATION) anchorNode = child0;
            else return null;
            while (anchorNode.type == TokenType.COMMA)
            {
              {
                TreeElement child1 = GetNextFilteredChild(anchorNode);
                if (child1 == null) return null;
                else if (child1.type == TokenType.COMMA) anchorNode = child1;
                else return null;
              }

              {
                TreeElement child1 = GetNextFilteredChild(anchorNode);
                if (child1 == null) return null;
                else if (child1.type == ElementType.VARIABLE_DECLARATION) anchorNode = child1;
                else return null;
              }
            }

            // child6 only peeks; without As, the walk moves straight to the equals sign.
            TreeElement child6 = GetNextFilteredChild(anchorNode);
            if (child6 != null && child6.type == TokenType.AS_KEYWORD)
            {
              {
                TreeElement child2 = GetNextFilteredChild(anchorNode);
                if (child2 == null) result = anchorNode = (TreeElement) ModificationUtil.AddChildAfter(this, anchorNode, TreeElementFactory.CreateErrorElement(string.Empty));
                else if (child2.type == TokenType.AS_KEYWORD)
                {
                  if (param != null) anchorNode = child2;
                  else
                  {
                    anchorNode = GetNextFilteredChild(child2);
                    ModificationUtil.DeleteChild(child2);
                  }
                }
                else return null;
              }

              // Inside the As clause, New and the argument list stay optional while the type usage
              // is required.
              TreeElement child7 = GetNextFilteredChild(anchorNode);
              if (child7 != null && child7.type == TokenType.NEW_KEYWORD)
              {
                {
                  TreeElement child4 = GetNextFilteredChild(anchorNode);
                  if (child4 == null) result = anchorNode = (TreeElement) ModificationUtil.AddChildAfter(this, anchorNode, TreeElementFactory.CreateErrorElement(string.Empty));
                  else if (child4.type == TokenType.NEW_KEYWORD)
                  {
                    if (param != null) anchorNode = child4;
                    else
                    {
                      anchorNode = GetNextFilteredChild(child4);
                      ModificationUtil.DeleteChild(child4);
                    }
                  }
                  else return (IVariableInitializerNode) result;
                }
              }

              {
                // A missing type after As becomes an error element; any other child ends the call
                // returning result.
                TreeElement child4 = GetNextFilteredChild(anchorNode);
                if (child4 == null) result = anchorNode = (TreeElement) ModificationUtil.AddChildAfter(this, anchorNode, TreeElementFactory.CreateErrorElement(string.Empty));
                else if (child4.type == ElementType.USER_TYPE_USAGE || child4.type == ElementType.PREDEFINED_TYPE_USAGE)
                {
                  if (param != null) anchorNode = child4;
                  else
                  {
                    anchorNode = GetNextFilteredChild(child4);
                    ModificationUtil.DeleteChild(child4);
                  }
                }
                else return (IVariableInitializerNode) result;
              }

              // The argument list after the type is matched only when present; when clearing it is
              // deleted like the other parts of the clause.
              TreeElement child8 = GetNextFilteredChild(anchorNode);
              if (child8 != null && child8.type == ElementType.ARGUMENT_LIST)
              {
                {
                  TreeElement child5 = GetNextFilteredChild(anchorNode);
                  if (child5 == null) result = anchorNode = (TreeElement) ModificationUtil.AddChildAfter(this, anchorNode, TreeElementFactory.CreateErrorElement(string.Empty));
                  else if (child5.type == ElementType.ARGUMENT_LIST)
                  {
                    if (param != null) anchorNode = child5;
                    else
                    {
                      anchorNode = GetNextFilteredChild(child5);
                      ModificationUtil.DeleteChild(child5);
                    }
                  }
                  else return (IVariableInitializerNode) result;
                }
              }
            }

            {
              // The equals sign is required before the initializer. For 'Dim x As Integer' with a
              // new expression, nothing follows Integer, so an error element is added there, and
              // the expression is then appended after that error element.
              TreeElement child2 = GetNextFilteredChild(anchorNode);
              if (child2 == null) result = anchorNode = (TreeElement) ModificationUtil.AddChildAfter(this, anchorNode, TreeElementFactory.CreateErrorElement(string.Empty));
              else if (child2.type == TokenType.EQ)
              {
                if (param != null) anchorNode = child2;
                else
                {
                  anchorNode = GetNextFilteredChild(child2);
                  ModificationUtil.DeleteChild(child2);
                }
              }
              else return (IVariableInitializerNode) result;
            }

            // child3 is the initializer slot; every branch here either returns or falls straight
            // through to the final return, so no child after the slot is walked.
            TreeElement child3 = GetNextFilteredChild(anchorNode);
            if (child3 == null)
            {
              // Clearing with no initializer present returns null; setting appends param after the
              // anchor and returns it at once.
              if (param == null) return null;
              else return (IVariableInitializerNode) (anchorNode = (TreeElement) ModificationUtil.AddChildAfter(this, anchorNode, param));
            }
            else if (child3.type == ElementType.ADDITIVE_EXPRESSION ||
                child3.type == ElementType.ADDRESS_OF_EXPRESSION ||
                child3.type == ElementType.ARRAY_CREATION_EXPRESSION ||
                child3.type == ElementType.ARRAY_ELEMENT_INITIALIZER ||
                child3.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
                child3.type == ElementType.CAST_EXPRESSION ||
                child3.type == ElementType.CONCATENATION_EXPRESSION ||
                child3.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
                child3.type == ElementType.EXPONENTIATION_EXPRESSION ||
                child3.type == ElementType.GET_TYPE_EXPRESSION ||
                child3.type == ElementType.INDEX_EXPRESSION ||
                child3.type == ElementType.INSTANCE_EXPRESSION ||
                child3.type == ElementType.INTEGER_DIVISION_EXPRESSION ||
                child3.type == ElementType.IS_EXPRESSION ||
                child3.type == ElementType.IS_NOT_EXPRESSION ||
                child3.type == ElementType.LIKE_EXPRESSION ||
                child3.type == ElementType.LITERAL_EXPRESSION ||
                child3.type == ElementType.LOGICAL_AND_EXPRESSION ||
                child3.type == ElementType.LOGICAL_NOT_EXPRESSION ||
                child3.type == ElementType.LOGICAL_OR_EXPRESSION ||
                child3.type == ElementType.LOGICAL_XOR_EXPRESSION ||
                child3.type == ElementType.MODULUS_EXPRESSION ||
                child3.type == ElementType.MULTIPLICATIVE_EXPRESSION ||
                child3.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
                child3.type == ElementType.OBJECT_CREATION_EXPRESSION ||
                child3.type == ElementType.PARENTHESIZED_EXPRESSION ||
                child3.type == ElementType.REFERENCE_EXPRESSION ||
                child3.type == ElementType.RELATIONAL_EXPRESSION ||
                child3.type == ElementType.SHIFT_EXPRESSION ||
                child3.type == ElementType.TYPE_OF_IS_EXPRESSION ||
                child3.type == ElementType.UNARY_NEGATION_EXPRESSION)
            {
              // Setting replaces the existing expression and returns what ReplaceChild reports;
              // clearing deletes it and returns result, null unless an error element was added
              // earlier.
              if (param != null) return (IVariableInitializerNode) (anchorNode = (TreeElement) ModificationUtil.ReplaceChild(child3, param));
              else
              {
                anchorNode = GetNextFilteredChild(child3);
                ModificationUtil.DeleteChild(child3);
                return (IVariableInitializerNode) result;
              }
            }
            else
            {
              // A non-expression child in the slot is kept; param is inserted in front of it and
              // returned.
              if (param == null) return null;
              else
              {
                result = (TreeElement) ModificationUtil.AddChildBefore(child3, param);
                anchorNode = child3;
              }
            }

            return (IVariableInitializerNode) result;
          }
        }

        /// <summary>
        /// Puts param in the type slot after As and an optional New, or removes the type when param
        /// is null, and returns the placed node. As is required: with nothing after the
        /// declarations an error element is added in its place, and any other child there returns
        /// null unchanged. Example: for 'Dim x As Integer = 1' with a new type, As is matched, New
        /// is skipped, the PREDEFINED_TYPE_USAGE is replaced, and the '= 1' tail is walked and
        /// kept.
        /// </summary>
        public virtual ITypeUsageNode SetType(ITypeUsageNode param)
        {
          using(WriteLockCookie.Create(IsPhysical()))
          {
            TreeElement anchorNode = null;
            TreeElement result = null;

            TreeElement child0 = GetNextFilteredChild(anchorNode);
            if (child0 == null) return null;
            else if (child0.type == ElementType.VARIABLE_DECLARATION) anchorNode = child0;
            else return null;
            // Same comma and declaration loop as in SetArgumentList, consuming pairs only while
            // the peeked next child is a comma.
            while (GetNextFilteredChild(anchorNode) != null && GetNextFilteredChild(anchorNode).type == TokenType.COMMA)
            {
              {
                TreeElement child1 = GetNextFilteredChild(anchorNode);
                if (child1 == null) return null;
                else if (child1.type == TokenType.COMMA) anchorNode = child1;
                else return null;
              }

              {
                TreeElement child1 = GetNextFilteredChild(anchorNode);
                if (child1 == null) return null;
                else if (child1.type == ElementType.VARIABLE_DECLARATION) anchorNode = child1;
                else return null;
              }
            }

            {
              // Matches the required As the same way as in SetArgumentList: missing becomes an
              // error element, kept when setting, deleted when clearing.
              TreeElement child1 = GetNextFilteredChild(anchorNode);
              if (child1 == null) result = anchorNode = (TreeElement) ModificationUtil.AddChildAfter(this, anchorNode, TreeElementFactory.CreateErrorElement(string.Empty));
              else if (child1.type == TokenType.AS_KEYWORD)
              {
                if (param != null) anchorNode = child1;
                else
                {
                  anchorNode = GetNextFilteredChild(child1);
                  ModificationUtil.DeleteChild(child1);
                }
              }
              else return null;
            }

            // New is optional between As and the type, so it is matched only when the peeked child
            // is New.
            TreeElement child2 = GetNextFilteredChild(anchorNode);
            if (child2 != null && child2.type == TokenType.NEW_KEYWORD)
            {
              {
                TreeElement child5 = GetNextFilteredChild(anchorNode);
                if (child5 == null) result = anchorNode = (TreeElement) ModificationUtil.AddChildAfter(this, anchorNode, TreeElementFactory.CreateErrorElement(string.Empty));
                else if (child5.type == TokenType.NEW_KEYWORD)
                {
                  if (param != null) anchorNode = child5;
                  else
                  {
                    anchorNode = GetNextFilteredChild(child5);
                    ModificationUtil.DeleteChild(child5);
                  }
                }
                else return (ITypeUsageNode) result;
              }
            }

            {
              // The type slot: nothing left means append param or return null; an existing type
              // usage is replaced or deleted; any other child, such as an argument list or '=',
              // gets param inserted in front of it and becomes the anchor.
              TreeElement child1 = GetNextFilteredChild(anchorNode);
              if (child1 == null)
              {
                if (param == null) return null;
                else result = anchorNode = (TreeElement) ModificationUtil.AddChildAfter(this, anchorNode, param);
              }
              else if (child1.type == ElementType.USER_TYPE_USAGE || child1.type == ElementType.PREDEFINED_TYPE_USAGE)
              {
                if (param != null) result = anchorNode = (TreeElement) ModificationUtil.ReplaceChild(child1, param);
                else
                {
                  anchorNode = GetNextFilteredChild(child1);
                  ModificationUtil.DeleteChild(child1);
                }
              }
              else
              {
                if (param == null) return null;
                else
                {
                  result = (TreeElement) ModificationUtil.AddChildBefore(child1, param);
                  anchorNode = child1;
                }
              }
            }

            // After the type, an optional argument list and then an optional equals sign and
            // initializer are matched, kept when setting and deleted when clearing.
            TreeElement child3 = GetNextFilteredChild(anchorNode);
            if (child3 != null && child3.type == ElementType.ARGUMENT_LIST)
            {
              {
                TreeElement child5 = GetNextFilteredChild(anchorNode);
                if (child5 == null) result = anchorNode = (TreeElement) ModificationUtil.AddChildAfter(this, anchorNode, TreeElementFactory.CreateErrorElement(string.Empty));
                else if (child5.type == ElementType.ARGUMENT_LIST)
                {
                  if (param != null) anchorNode = child5;
                  else
                  {
                    anchorNode = GetNextFilteredChild(child5);
                    ModificationUtil.DeleteChild(child5);
                  }
                }
                else return (ITypeUsageNode) result;
              }
            }

            TreeElement child4 = GetNextFilteredChild(anchorNode);
            if (child4 != null && child4.type == TokenType.EQ)
            {
              {
                TreeElement child5 = GetNextFilteredChild(anchorNode);
                if (child5 == null) result = anchorNode = (TreeElement) ModificationUtil.AddChildAfter(this, anchorNode, TreeElementFactory.CreateErrorElement(string.Empty));
                else if (child5.type == TokenType.EQ)
                {
                  if (param != null) anchorNode = child5;
                  else
                  {
                    anchorNode = GetNextFilteredChild(child5);
                    ModificationUtil.DeleteChild(child5);
                  }
                }
                else return (ITypeUsageNode) result;
              }

              {
                TreeElement child5 = GetNextFilteredChild(anchorNode);
                if (child5 == null) result = anchorNode = (TreeElement) ModificationUtil.AddChildAfter(this, anchorNode, TreeElementFactory.CreateErrorElement(string.Empty));
                else if (child5.type == ElementType.ADDITIVE_EXPRESSION ||
                    child5.type == ElementType.ADDRESS_OF_EXPRESSION ||
                    child5.type == ElementType.ARRAY_CREATION_EXPRESSION ||
                    child5.type == ElementType.ARRAY_ELEMENT_INITIALIZER ||
                    child5.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
                    child5.type == ElementType.CAST_EXPRESSION ||
                    child5.type == ElementType.CONCATENATION_EXPRESSION ||
                    child5.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
                    child5.type == ElementType.EXPONENTIATION_EXPRESSION ||
                    child5.type == ElementType.GET_TYPE_EXPRESSION ||
                    child5.type == ElementType.INDEX_EXPRESSION ||
                    child5.type == ElementType.INSTANCE_EXPRESSION ||
                    child5.type == ElementType.INTEGER_DIVISION_EXPRESSION ||
                    child5.type == ElementType.IS_EXPRESSION ||
                    child5.type == ElementType.IS_NOT_EXPRESSION ||
                    child5.type == ElementType.LIKE_EXPRESSION ||
                    child5.type == ElementType.LITERAL_EXPRESSION ||
                    child5.type == ElementType.LOGICAL_AND_EXPRESSION ||
                    child5.type == ElementType.LOGICAL_NOT_EXPRESSION ||
                    child5.type == ElementType.LOGICAL_OR_EXPRESSION ||
                    child5.type == ElementType.LOGICAL_XOR_EXPRESSION ||
                    child5.type == ElementType.MODULUS_EXPRESSION ||
                    child5.type == ElementType.MULTIPLICATIVE_EXPRESSION ||
                    child5.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
                    child5.type == ElementType.OBJECT_CREATION_EXPRESSION ||
                    child5.type == ElementType.PARENTHESIZED_EXPRESSION ||
                    child5.type == ElementType.REFERENCE_EXPRESSION ||
                    child5.type == ElementType.RELATIONAL_EXPRESSION ||
                    child5.type == ElementType.SHIFT_EXPRESSION ||
                    child5.type == ElementType.TYPE_OF_IS_EXPRESSION ||
                    child5.type == ElementType.UNARY_NEGATION_EXPRESSION)
                {
                  if (param != null) anchorNode = child5;
                  else
                  {
                    anchorNode = GetNextFilteredChild(child5);
                    ModificationUtil.DeleteChild(child5);
                  }
                }
                else return (ITypeUsageNode) result;
              }
            }

            // Normally the type usage placed above; after a clear it is null unless an error
            // element was inserted during the walk.
            return (ITypeUsageNode) result;
          }
        }

        public virtual IVariableDeclarationNode AddDeclarationBefore(IVariableDeclarationNode param, IVariableDeclarationNode anchor)
        {
            throw new NotImplementedException("AddDeclarationBefore");
        }

        public virtual IVariableDeclarationNode AddDeclarationAfter(IVariableDeclarationNode param, IVariableDeclarationNode anchor)
        {
            throw new NotImplementedException("AddDeclarationAfter");
        }

        public virtual void RemoveDeclaration(IVariableDeclarationNode param)
        {
            throw new NotImplementedException("RemoveDeclaration");
        }

        /// <summary>
        /// Returns the same fixed text for every instance, whatever its children.
        /// </summary>
        public override string ToString()
        {
            return "IVariableDeclarationList";
        }
    }
}
