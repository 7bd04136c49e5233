/*
 * Models a stackalloc initializer as a tree node whose children are classified by element type.
 * GetChildRole maps the keyword, the type usage, both brackets and thirty-three expression types
 * to their roles, and the getters look children up through those roles. The two setters follow one
 * pattern under a write lock: walk the children from the first, require a fixed prefix, then
 * replace, delete or insert the target at the next position. SetTypeUsage needs only the keyword
 * first, while SetDimExpr needs the keyword, the type usage and the left bracket in that order.
 * Neither setter adds a missing keyword or bracket, so the size can be set only after the type
 * usage and left bracket are in place.
 */
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
    /// <summary>
    /// Tree node for a stackalloc initializer: keyword, type usage, left bracket, size expression
    /// and right bracket.
    /// </summary>
    internal class UnsafeCodeStackAllocInitializerStub
        : CompositeElement, IUnsafeCodeStackAllocInitializerNode, IUnsafeCodeStackAllocInitializer
    {
        /// <summary>
        /// 35 is cast from a plain integer and matches only the stackalloc keyword, type 69, in
        /// GetChildRole; the other nodes in these files reuse 35 for their own leading token.
        /// </summary>
        public const ChildRole KEYWORD = (ChildRole) 35;
        public const ChildRole CSHARP_TYPE = ChildRole.CSHARP_TYPE;
        public const ChildRole CSHARP_LBRACKET = ChildRole.CSHARP_LBRACKET;
        /// <summary>
        /// 38 is a role number specific to this node, given to every expression type that may
        /// appear as the size.
        /// </summary>
        public const ChildRole EXPR = (ChildRole) 38;
        public const ChildRole CSHARP_RBRACKET = ChildRole.CSHARP_RBRACKET;

        /// <summary>
        /// 280 is this node's own type and is not among the EXPR cases, so an initializer is never
        /// taken as the size of another one.
        /// </summary>
        internal UnsafeCodeStackAllocInitializerStub() : base ((short) 280)
        {
        }

        public override void Accept(ElementVisitor visitor)
        {
            // No cast is needed here because this class implements
            // IUnsafeCodeStackAllocInitializer itself, unlike the abstract expression stubs in
            // these files.
            visitor.VisitUnsafeCodeStackAllocInitializer(this);
        }
        public override void Accept(TreeNodeVisitor visitor)
        {
            // Tree-node visitors get the node interface without a cast.
            visitor.VisitUnsafeCodeStackAllocInitializerNode(this);
        }

        /// <summary>
        /// The size expression can be of many more expression types than the operands of the
        /// pointer nodes. The list in SetDimExpr must match it exactly.
        /// </summary>
        public override ChildRole GetChildRole(TreeElement child)
        {
            // Roles come only from the child's element type, never from its position, so two
            // children of listed types would both get a role even if they were out of order.
            switch (child.type)
            {
                case ((short) 69):
                    {
                        return KEYWORD;
                    }
                // 267 is the type both setters check for the type usage, and it is not among the
                // EXPR cases, so the type usage can never be read as the size.
                case ((short) 267):
                    {
                        return ChildRole.CSHARP_TYPE;
                    }
                // 93 and 94 give the bracket roles; SetDimExpr checks 93 as the last token of its
                // required prefix.
                case ((short)93):
                    {
                        return ChildRole.CSHARP_LBRACKET;
                    }
                case ((short) 94):
                    {
                        return ( ChildRole.CSHARP_RBRACKET);
                    }
                // The thirty-three EXPR cases include 277, 278 and 279, which the pointer access,
                // pointer indirection and sizeof nodes in these files pass to their base
                // constructors, so those expressions can serve as the size.
                case ((short)164):
                    {
                        return EXPR;
                    }
                case ((short)167):
                    {
                        return EXPR;
                    }
                case ((short)169):
                    {
                        return EXPR;
                    }
                case ((short)170):
                    {
                        return EXPR;
                    }
                case ((short)175):
                    {
                        return EXPR;
                    }
                case ((short)176):
                    {
                        return EXPR;
                    }
                case ((short)177):
                    {
                        return EXPR;
                    }
                case ((short)178):
                    {
                        return EXPR;
                    }
                case ((short)181):
                    {
                        return EXPR;
                    }
                case ((short)183):
                    {
                        return EXPR;
                    }
                case ((short)187):
                    {
                        return EXPR;
                    }
                case ((short)188):
                    {
                        return EXPR;
                    }
                case ((short)189):
                    {
                        return EXPR;
                    }
                case ((short)200):
                    {
                        return EXPR;
                    }
                case ((short)206):
                    {
                        return EXPR;
                    }
                case ((short)226):
                    {
                        return EXPR;
                    }
                case ((short)227):
                    {
                        return EXPR;
                    }
                case ((short)231):
                    {
                        return EXPR;
                    }
                case ((short)242):
                    {
                        return EXPR;
                    }
                case ((short)245):
                    {
                        return EXPR;
                    }
                case ((short)248):
                    {
                        return EXPR;
                    }
                case ((short)249):
                    {
                        return EXPR;
                    }
                case ((short)254):
                    {
                        return EXPR;
                    }
                case ((short)256):
                    {
                        return EXPR;
                    }
                case ((short)258):
                    {
                        return EXPR;
                    }
                case ((short)264):
                    {
                        return EXPR;
                    }
                case ((short)268):
                    {
                        return EXPR;
                    }
                case ((short)269):
                    {
                        return EXPR;
                    }
                case ((short)270):
                    {
                        return EXPR;
                    }
                case ((short)272):
                    {
                        return EXPR;
                    }
                case ((short)277):
                    {
                        return EXPR;
                    }
                case ((short)278):
                    {
                        return EXPR;
                    }
                case ((short)279):
                    {
                        return EXPR;
                    }
            }
            // Unlisted children get no role, so the getters never return them, though SetDimExpr
            // and SetTypeUsage may insert before them.
            return ChildRole.NONE;
        }


        public IExpression DimExpr
        {
            // Whichever EXPR type is found is cast to IExpression, so every type in that list has
            // to implement it.
            get { return ((IExpression) (FindChildByRole( EXPR ))); }
        }

        public ITokenNode LBracket
        {
            // Neither setter in this class adds or removes a bracket.
            get { return ((ITokenNode) (FindChildByRole( ChildRole.CSHARP_LBRACKET) )); }
        }

        public ITokenNode RBracket
        {
            get { return ((ITokenNode) (FindChildByRole( ChildRole.CSHARP_RBRACKET) )); }
        }

        public ITokenNode StackallocKeyword
        {
            get { return ((ITokenNode) (FindChildByRole( KEYWORD ))); }
        }

        public ITypeUsageNode TypeUsage
        {
            get { return ((ITypeUsageNode) (FindChildByRole( ChildRole.CSHARP_TYPE) )); }
        }

        /// <summary>
        /// Sets the size expression. The keyword, type usage and left bracket must appear in that
        /// order; if any is missing, nothing is edited and null is returned.
        /// </summary>
        public virtual IExpression SetDimExpr(IExpression param)
        {
            // The using block releases the cookie on every return path, including the early null
            // returns.
            using (WriteLockCookie.Create(IsPhysical()))
            {
                // anchor is the last child matched in the prefix, firstChild holds the result and
                // stays null on each early return, and firstChild_ is the child being inspected.
                TreeElement anchor = null;
                TreeElement firstChild = null;
                TreeElement firstChild_ = null;
                firstChild_ = GetNextFilteredChild(anchor);
                if (firstChild_ == null)
                {
                    // An empty node yields null, since the keyword it needs first is never created
                    // here.
                    return (IExpression) firstChild;
                }

                // 69 is the same type that GetChildRole maps to KEYWORD.
                if (firstChild_.type == ((short)69) /*LanguageImplConstants.KeywordsConstants.STACKALLOC_KEYWORD*/)
                {
                    anchor = firstChild_;
                }
                else
                {
                    return (IExpression) firstChild;
                }

                firstChild_ = GetNextFilteredChild(anchor);
                if (firstChild_ == null)
                {
                    // With the keyword as the only child there is no type usage, so nothing is
                    // added and null is returned.
                    return (IExpression) firstChild;
                }

                // The type usage must follow the keyword directly. For example, after
                // SetTypeUsage(null) has removed the type from keyword, type, left bracket, right
                // bracket, the child after the keyword is the left bracket, so this check fails
                // and null is returned without an edit.
                if (firstChild_.type == ((short)267) /*LanguageImplConstants.CompositeConstants.TYPE_USAGE_NODE*/)
                {
                    anchor = firstChild_;
                }
                else
                {
                    return (IExpression) firstChild;
                }

                firstChild_ = GetNextFilteredChild(anchor);
                if (firstChild_ == null)
                {
                    // Without a left bracket after the type usage there is no position for the
                    // size, so null is returned.
                    return (IExpression) firstChild;
                }

                if (firstChild_.type == ((short)93) /*JetBrains.Psi.CSharp.CSharpTokenType.LBRACKET*/)
                {
                    anchor = firstChild_;
                }
                else
                {
                    return (IExpression) firstChild;
                }

                // If the left bracket is the last child, the expression is appended after it.
                firstChild_ = GetNextFilteredChild(anchor);
                if (firstChild_ == null)
                {
                    // For children keyword, type, left bracket, the size is added after the
                    // bracket and the added node is returned; the right bracket is not added.
                    return (IExpression) (firstChild = (TreeElement) ModifyUtil.AddChildAfter( this, anchor, (ITreeNode) param ));
                }
                
                // Same type set as the EXPR cases in GetChildRole; a type that is in one list but
                // not the other would make a replace turn into an insert.
                if (firstChild_.type == ((short)169) || firstChild_.type == ((short)175) || 
                    firstChild_.type == ((short)264) || firstChild_.type == ((short)277) || 
                    firstChild_.type == ((short)242) || firstChild_.type == ((short)245) || 
                    firstChild_.type == ((short)189) || firstChild_.type == ((short)183) || 
                    firstChild_.type == ((short)170) || firstChild_.type == ((short)164) || 
                    firstChild_.type == ((short)278) || firstChild_.type == ((short)226) || 
                    firstChild_.type == ((short)231) || firstChild_.type == ((short)227) || 
                    firstChild_.type == ((short)256) || firstChild_.type == ((short)176) || 
                    firstChild_.type == ((short)249) || firstChild_.type == ((short)187) || 
                    firstChild_.type == ((short)258) || firstChild_.type == ((short)269) || 
                    firstChild_.type == ((short)206) || firstChild_.type == ((short)177) || 
                    firstChild_.type == ((short)272) || firstChild_.type == ((short)254) || 
                    firstChild_.type == ((short)268) || firstChild_.type == ((short)181) || 
                    firstChild_.type == ((short)248) || firstChild_.type == ((short)270) || 
                    firstChild_.type == ((short)200) || firstChild_.type == ((short)279) || 
                    firstChild_.type == ((short)167) || firstChild_.type == ((short)178) || 
                    firstChild_.type == ((short)188))
                {
                    // A null argument deletes the size expression and returns null.
                    if (param != null)
                    {
                        // An existing size expression is swapped for the argument, and what
                        // ReplaceChild returns is handed back.
                        return (IExpression) (firstChild = (TreeElement) ModifyUtil.ReplaceChild( firstChild_, (ITreeNode) param ));
                    }
                    else
                    {
                        anchor = GetNextFilteredChild(firstChild_);
                        // For example, keyword, type, left bracket, size, right bracket becomes
                        // keyword, type, left bracket, right bracket, and the method returns null.
                        ModifyUtil.DeleteChild(firstChild_);
                    }
                }
                else
                {
                    // When the bracket is followed directly by the right bracket, the expression
                    // goes between them.
                    firstChild = (TreeElement) ModifyUtil.AddChildBefore( firstChild_, (ITreeNode) param );
                    anchor = firstChild_;
                }
                // Reached after a delete, where null is returned, or after an insert before a
                // non-expression child, where the inserted node is returned.
                return (IExpression) firstChild;
            }
        }

        /// <summary>
        /// Sets the type usage directly after the stackalloc keyword. If the keyword does not come
        /// first, nothing changes.
        /// </summary>
        public virtual ITypeUsageNode SetTypeUsage(ITypeUsageNode param)
        {
            // Same locking as SetDimExpr; the cookie is released on every return.
            using (WriteLockCookie.Create(IsPhysical()))
            {
                TreeElement anchor = null;
                TreeElement firstChild = null;
                TreeElement firstChild_ = null;
                firstChild_ = GetNextFilteredChild(anchor);
                if (firstChild_ == null)
                {
                    // An empty node gets no type usage, because the keyword is not created here.
                    return (ITypeUsageNode) firstChild;
                }

                if (firstChild_.type == ((short) 69) /*LanguageImplConstants.KeywordsConstants.STACKALLOC_KEYWORD*/)
                {
                    anchor = firstChild_;
                }
                else
                {
                    // A node that does not start with the keyword is left unchanged and null is
                    // returned.
                    return (ITypeUsageNode) firstChild;
                }

                firstChild_ = GetNextFilteredChild(anchor);
                if (firstChild_ == null)
                {
                    // With the keyword as the only child, the type is appended after it;
                    // SetDimExpr then still needs a left bracket before it can add a size.
                    return (ITypeUsageNode) (firstChild = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, param));
                }
                else
                {
                    if (firstChild_.type == ((short) 267) /*LanguageImplConstants.CompositeConstants.TYPE_USAGE_NODE*/)
                    {
                        if (param != null)
                        {
                            // An existing type usage is replaced, and what ReplaceChild returns is
                            // handed back.
                            return (ITypeUsageNode) (firstChild = (TreeElement)ModifyUtil.ReplaceChild(firstChild_, param));
                        }
                        else
                        {
                            // Deleting the type leaves the keyword next to the bracket; no
                            // replacement is inserted.
                            anchor = GetNextFilteredChild(firstChild_);
                            ModifyUtil.DeleteChild(firstChild_);
                        }
                    }
                    else
                    {
                        // A child other than a type usage after the keyword is kept, and the type
                        // is inserted before it.
                        firstChild = (TreeElement)ModifyUtil.AddChildBefore(firstChild_, param);
                        anchor = firstChild_;
                    }
                }
                // Null after a delete, or the inserted node after an insert before another child.
                return (ITypeUsageNode) firstChild;
            }
        }

        public override string ToString()
        {
            // A fixed label naming the interface, not the node's source text.
            return "IUnsafeCodeStackAllocInitializer";
        }
    }
}
