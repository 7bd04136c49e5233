/*
 * Represents an expression whose children are, in order, a keyword token, a left parenthesis, a
 * type usage and a right parenthesis. GetChildRole maps each child's type code to a role, and the
 * four getters look children up by those roles. SetOperand walks the first two children to find
 * the type slot, then inserts, replaces or deletes the type usage there. The edit runs inside a
 * WriteLockCookie created with IsPhysical().
 */
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;


namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
    internal abstract class UnsafeCodeSizeOfExpressionStub
        : ExpressionBase, IUnsafeCodeSizeOfExpressionNode
    {
        /// <summary>
        /// Role 35 is also the value used for the asterisk and for the unsafe keyword in the other
        /// stubs; here it is resolved only through this class's own GetChildRole.
        /// </summary>
        public const ChildRole KEYWORD = (ChildRole) 35;
        public const ChildRole CSHARP_LPAR = ChildRole.CSHARP_LPAR;
        public const ChildRole CSHARP_TYPE = ChildRole.CSHARP_TYPE;
        public const ChildRole CSHARP_RPAR = ChildRole.CSHARP_RPAR;

        /// <summary>
        /// Type code 279 is among the codes that UnsafeCodePointerAccessExpressionStub maps to its
        /// operand role, so this expression can appear there.
        /// </summary>
        public UnsafeCodeSizeOfExpressionStub() : base ((short) 279)
        {
        }

        public override void Accept(ElementVisitor visitor)
        {
            visitor.VisitUnsafeCodeSizeOfExpression((IUnsafeCodeSizeOfExpression) this);
        }
        public override void Accept(TreeNodeVisitor visitor)
        {
            visitor.VisitUnsafeCodeSizeOfExpressionNode(this);
        }

        public override ChildRole GetChildRole(TreeElement child)
        {
            // Codes 89 and 90 are the parentheses and 267 is the type usage; a child with any
            // other code gets NONE.
            switch (child.type)
            {
                case ((short)68):
                    {
                        return KEYWORD;
                    }
                case ((short)90):
                    {
                        return ChildRole.CSHARP_RPAR;
                    }
                case ((short)89):
                    {
                        return ChildRole.CSHARP_LPAR;
                    }
                case ((short)267):
                    {
                        return ChildRole.CSHARP_TYPE;
                    }
            }
            return ChildRole.NONE;
        }

        public ITokenNode LPar
        {
            get { return ((ITokenNode) (FindChildByRole( ChildRole.CSHARP_LPAR) )); }
        }

        public ITypeUsageNode Operand
        {
            get { return ((ITypeUsageNode) (FindChildByRole( ChildRole.CSHARP_TYPE) )); }
        }

        public ITokenNode RPar
        {
            get { return ((ITokenNode) (FindChildByRole( ChildRole.CSHARP_RPAR) )); }
        }

        public ITokenNode SizeofKeyword
        {
            get { return ((ITokenNode) (FindChildByRole( KEYWORD ))); }
        }

        /// <summary>
        /// Returns null without editing unless the children start with the keyword (68) followed by
        /// LPar (89). It never checks or touches RPar.
        /// </summary>
        public virtual ITypeUsageNode SetOperand(ITypeUsageNode param)
        {
            using (WriteLockCookie.Create(IsPhysical()))
            {
                TreeElement anchor = null;
                TreeElement firstChild = null;
                TreeElement firstChild_ = null;
                // The walk starts from a null anchor, and each step moves forward with
                // GetNextFilteredChild.
                firstChild_ = GetNextFilteredChild(anchor);
                if (firstChild_ == null)
                {
                    return (ITypeUsageNode) firstChild;
                }

                if (firstChild_.type == ((short) 68) /*LanguageImplConstants.KeywordsConstants.SIZEOF_KEYWORD*/)
                {
                    anchor = firstChild_;
                }
                else
                {
                    return (ITypeUsageNode) firstChild;
                }

                firstChild_ = GetNextFilteredChild(anchor);
                if (firstChild_ == null)
                {
                    return (ITypeUsageNode) firstChild;
                }

                if (firstChild_.type == ((short) 89) /*JetBrains.Psi.CSharp.CSharpTokenType.LPAR*/)
                {
                    anchor = firstChild_;
                }
                else
                {
                    return (ITypeUsageNode) firstChild;
                }

                firstChild_ = GetNextFilteredChild(anchor);
                if (firstChild_ == null)
                {
                    // Only the keyword and LPar exist, so the type usage is appended after LPar.
                    return (ITypeUsageNode) (firstChild = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, param));
                }
                else
                {
                    if (firstChild_.type == ((short) 267) /*LanguageImplConstants.CompositeConstants.TYPE_USAGE_NODE*/)
                    {
                        if (param != null)
                        {
                            // Example: for [sizeof 68, ( 89, type 267, ) 90], a non-null param
                            // replaces the type node and is returned.
                            return (ITypeUsageNode) (firstChild = (TreeElement)ModifyUtil.ReplaceChild(firstChild_, param));
                        }
                        else
                        {
                            // A null param deletes the existing type usage and returns null; the
                            // parentheses are kept.
                            anchor = GetNextFilteredChild(firstChild_);
                            ModifyUtil.DeleteChild(firstChild_);
                        }
                    }
                    else
                    {
                        // Example: for [sizeof, (, )], the third child is RPar, so param is
                        // inserted before it, giving [sizeof, (, param, )].
                        firstChild = (TreeElement)ModifyUtil.AddChildBefore(firstChild_, param);
                        anchor = firstChild_;
                    }
                }
                return (ITypeUsageNode) firstChild;
            }
        }

        public override string ToString()
        {
            return "IUnsafeCodeSizeOfExpression";
        }
    }
}
