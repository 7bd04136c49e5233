using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
    using System;
    using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
    using JetBrains.MelbeTra.Shell;

    /// <summary>
    /// Entry point in GetTypeExpression. <dl><dt><b>Definition:</b></dt><dd><code>
    /// <pre>// Get type expressiona<br/>// GetTypeExpression = [GETTYPE_KEYWORD] LPAR [TypeUsage] RPAR ;<br/></pre>
    /// </code></dd></dl>
    /// </summary>
    /// <remarks>
    /// Element type : <see cref="ElementType.GET_TYPE_EXPRESSION"/>
    /// <br/>
    /// Syntax: 
    /// <br/>
    /// 	<see cref="IGetTypeExpression">IGetTypeExpression</see>::=     'GETTYPE'lparth ('UserTypeUsage' | 'PredefinedTypeUsage')rparth;
    /// 
    /// <para> Representation: GetTypeKeyword -> Lpar -> Type -> Rpar <br/>
    /// <img src="RepresentationOfGetTypeExpression_migzbx_25.png"/>
    /// 
    /// </para>
    /// </remarks>
    /// <seealso cref="IGetTypeExpression"/>
    /// <seealso cref="IGetTypeExpressionNode"/>
    internal class GetTypeExpressionStub : JetBrains.MelbeTra.VB.Psi.Impl.Tree.VBExpressionBase, IGetTypeExpressionNode, IGetTypeExpression
    {
        /// <summary>
        /// Index of 'GetType' keyword token node, with or without surrounding whitespace according to 'parse and format settings'. Role value: <see cref="ElementType.GET_TYPE_KEYWORD"/>.
        /// 
        /// </summary>
        /// <seealso cref="GetTypeKeyword"/>
        /// <seealso cref="GetTypeExpressionStub.GetChildRole"/>
        public const short VB_KEYWORD = (short)20;
        
        /// <summary>
        /// Index of Lpar token node, with or without surrounding whitespace according to 'parse and format settings'. Role value: <see cref="TokenType.LPARENTH"/>.
        /// 
        /// </summary>
        /// <seealso cref="LPar"/>
        /// <seealso cref="GetTypeExpressionStub.GetChildRole"/>
        public const short VB_LPARENTH = (short)7;
        
        /// <summary>
        /// GetType argument, node type can be: <br/>
        /// 	<see cref="ElementType.USER_TYPE_USAGE"/>, <see cref="ElementType.PREDEFINED_TYPE_USAGE"/> <br/>
        /// . Default cardinality: 1? Role value: <see cref="ElementType.USER_TYPE_USAGE"/>, <see cref="ElementType.PREDEFINED_TYPE_USAGE"/>.
        /// </summary>
        /// <seealso cref="Type"/>
        /// <seealso cref="GetTypeExpressionStub.GetChildRole"/>
        public const short VB_TYPE_USAGE = (short)30;
        
        /// <summary>
        /// Index of Rpar token node, with or without surrounding whitespace according to 'parse and format settings'. Role value: <see cref="TokenType.RPARENTH"/>.
        /// 
        /// </summary>
        /// <seealso cref="RPar"/>
        /// <seealso cref="GetTypeExpressionStub.GetChildRole"/>
        public const short VB_RPARENTH = (short)8;
        
        /// <summary>
        /// The type of child associated with role VB_TYPE_USAGE. Cardinality = '1?'. Node types: PREDEFINED_TYPE_USAGE, USER_TYPE_USAGE. <dl><dt><b>Definition:</b></dt><dd> <code>'GETTYPE'lparth ('UserTypeUsage' | 'PredefinedTypeUsage')rparth</code></dd></dl>
        /// </summary>
        /// <seealso cref="VB_TYPE_USAGE"/>
        private static readonly NodeTypeSet CHILD_ROLE_0;
        
        /// <summary>
        /// Built once per type, so every call to GetChildRole tests membership in the same set
        /// instead of comparing two element types each time.
        /// </summary>
        static GetTypeExpressionStub()
        {
            // Only these two element types get the VB_TYPE_USAGE role; a type usage of any other
            // element type gets role 0 and is not returned by Type.
            CHILD_ROLE_0 = new NodeTypeSet(new NodeType[] { ElementType.PREDEFINED_TYPE_USAGE, ElementType.USER_TYPE_USAGE });
        }
        
        /// <summary>
        /// The constructor.
        /// 
        /// </summary>
        internal GetTypeExpressionStub() : 
                base(ElementType.GET_TYPE_EXPRESSION)
        {
        }
        
        /// <summary>
        /// Element visitors see this node as a GetType expression; the tree-node overload below
        /// serves TreeNodeVisitor.
        /// </summary>
        public override void Accept(ElementVisitor visitor)
        {
            visitor.VisitGetTypeExpression(this);
        }
        
        public override void Accept(TreeNodeVisitor visitor)
        {
            visitor.VisitGetTypeExpressionNode(this);
        }
        
        /// <summary>
        /// Returns child role, or 0, if unsuccessful.
        /// 
        /// </summary>
        /// <param name="child">Whose role will be obtained.</param>
        /// <returns>Child role that is valid for GeteTypeExpression.</returns>
        /// <see cref="this.VB_KEYWORD">this.VB_KEYWORD</see>
        /// <see cref="this.VB_LPARENTH">this.VB_LPARENTH</see>
        /// <see cref="this.VB_TYPE_USAGE">this.VB_TYPE_USAGE</see>
        /// <see cref="this.VB_RPARENTH">this.VB_RPARENTH</see>
        public override short GetChildRole(TreeElement child)
        {
            // Tokens are tested before the type set because each token maps to one fixed role; any
            // child matching nothing, whitespace included, gets role 0.
            if (child.type == TokenType.RPARENTH)
            {
                return VB_RPARENTH;
            }
            
            if (child.type == TokenType.LPARENTH)
            {
                return VB_LPARENTH;
            }
            
            if (child.type == TokenType.GETTYPE_KEYWORD)
            {
                return VB_KEYWORD;
            }
            
            if (CHILD_ROLE_0[child.type])
            {
                return VB_TYPE_USAGE;
            }
            return 0;
        }
        
        /// <summary>
        /// Corresponds to child, in terms of bl, IGetTypeExpressionNode.
        /// </summary>
        /// <seealso cref="this.VB_KEYWORD">this.VB_KEYWORD</seealso>
        public ITokenNode GetTypeKeyword
        {
            get
            {
                // Returns null when no child has this role, for example in a partly parsed
                // expression; the cast fails only if a non-token child were given this role.
                return ((ITokenNode)(this.FindChildByRole(VB_KEYWORD)));
            }
        }
        
        /// <summary>
        /// Corresponds to child, in terms of bl, IGetTypeExpressionNode.
        /// </summary>
        /// <seealso cref="this.VB_LPARENTH">this.VB_LPARENTH</seealso>
        public ITokenNode LPar
        {
            get
            {
                return ((ITokenNode)(this.FindChildByRole(VB_LPARENTH)));
            }
        }
        
        /// <summary>
        /// Corresponds to child, in terms of bl, IGetTypeExpressionNode.
        /// </summary>
        /// <seealso cref="this.VB_RPARENTH">this.VB_RPARENTH</seealso>
        public ITokenNode RPar
        {
            get
            {
                return ((ITokenNode)(this.FindChildByRole(VB_RPARENTH)));
            }
        }
        
        /// <summary>
        /// Corresponds to child, in terms of bl, IGetTypeExpressionNode.
        /// </summary>
        /// <seealso cref="this.VB_TYPE_USAGE">this.VB_TYPE_USAGE</seealso>
        public ITypeUsageNode Type
        {
            get
            {
                // Null when the parentheses are empty or the argument has an element type outside
                // CHILD_ROLE_0.
                return ((ITypeUsageNode)(this.FindChildByRole(VB_TYPE_USAGE)));
            }
        }
        
        /// <summary>
        /// Walks the children in grammar order, GetType then "(" then the type, and gives up with
        /// null as soon as the order breaks. A non-null param replaces or inserts the type; a null
        /// param removes it. Returns the node now in the tree, or null if nothing was added.
        /// </summary>
        public virtual ITypeUsageNode SetType(ITypeUsageNode param)
        {
            // The cookie is disposed in the finally block, so the lock is released on every early
            // return and on exceptions.
            WriteLockCookie VB_LOCAL_WRITE_COOKIE = WriteLockCookie.Create(this.IsPhysical());
            try
            {
                TreeElement VB_LOCAL_ITERATOR = null;
                VB_LOCAL_ITERATOR = this.GetNextFilteredChild(null);
                TreeElement VB_LOCAL_ANCHOR = null;
                TreeElement VB_LOCAL_RESULT = null;
                // Repeats the call above; both start from the first filtered child, so the
                // iterator ends up holding the same node.
                VB_LOCAL_ITERATOR = this.GetNextFilteredChild(null);
                if ((VB_LOCAL_ITERATOR == null))
                {
                    return ((ITypeUsageNode)(VB_LOCAL_RESULT));
                }
                else
                {
                    if ((VB_LOCAL_ITERATOR.type == TokenType.GETTYPE_KEYWORD))
                    {
                        VB_LOCAL_ANCHOR = VB_LOCAL_ITERATOR;
                    }
                    else
                    {
                        // If the first child is not the GetType keyword, the tree is left
                        // unchanged, even when param is non-null.
                        return ((ITypeUsageNode)(VB_LOCAL_RESULT));
                    }
                }
                
                VB_LOCAL_ITERATOR = this.GetNextFilteredChild(VB_LOCAL_ANCHOR);
                if ((VB_LOCAL_ITERATOR == null))
                {
                    return ((ITypeUsageNode)(VB_LOCAL_RESULT));
                }
                else
                {
                    if ((VB_LOCAL_ITERATOR.type == TokenType.LPARENTH))
                    {
                        VB_LOCAL_ANCHOR = VB_LOCAL_ITERATOR;
                    }
                    else
                    {
                        return ((ITypeUsageNode)(VB_LOCAL_RESULT));
                    }
                }
                
                // The child after "(" decides the action: none means append, a type usage means
                // replace or delete, anything else (such as ")") means insert before it.
                VB_LOCAL_ITERATOR = this.GetNextFilteredChild(VB_LOCAL_ANCHOR);
                if ((VB_LOCAL_ITERATOR == null))
                {
                    if ((param == null))
                    {
                        // Nothing to remove and nothing to add, so null is returned.
                        return null;
                    }
                    
                    // The node AddChildAfter returns is kept as the result; it can differ from the
                    // param instance that was passed in.
                    VB_LOCAL_ANCHOR = ((TreeElement)(JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildAfter(this, VB_LOCAL_ANCHOR, param)));
                    VB_LOCAL_RESULT = VB_LOCAL_ANCHOR;
                }
                else
                {
                    if (((VB_LOCAL_ITERATOR.type == ElementType.USER_TYPE_USAGE) 
                                || (VB_LOCAL_ITERATOR.type == ElementType.PREDEFINED_TYPE_USAGE)))
                    {
                        if ((param != null))
                        {
                            // The replacement node is returned because ReplaceChild may insert a
                            // node other than param.
                            VB_LOCAL_ANCHOR = ((TreeElement)(JetBrains.MelbeTra.Psi.Impl.ModifyUtil.ReplaceChild(VB_LOCAL_ITERATOR, param)));
                            VB_LOCAL_RESULT = VB_LOCAL_ANCHOR;
                        }
                        else
                        {
                            // Found before the delete, since the iterator is detached once it is
                            // removed. The result stays null after a removal.
                            VB_LOCAL_ANCHOR = this.GetNextFilteredChild(VB_LOCAL_ITERATOR);
                            JetBrains.MelbeTra.Psi.Impl.ModifyUtil.DeleteChild(VB_LOCAL_ITERATOR);
                        }
                    }
                    else
                    {
                        if ((param == null))
                        {
                            return null;
                        }
                        
                        // For "GetType()" the new type is inserted before ")", which gives
                        // GetType(T).
                        VB_LOCAL_RESULT = ((TreeElement)(JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildBefore(VB_LOCAL_ITERATOR, param)));
                        VB_LOCAL_ANCHOR = VB_LOCAL_ITERATOR;
                    }
                }
                
                return ((ITypeUsageNode)(VB_LOCAL_RESULT));
            }
            finally
            {
                VB_LOCAL_WRITE_COOKIE.Dispose();
            }
        }
        
        /// <summary>
        /// Returns string representation as in Reflector.           
        /// </summary>
        public override string ToString()
        {
            return "IGetTypeExpression";
        }
    }
}
