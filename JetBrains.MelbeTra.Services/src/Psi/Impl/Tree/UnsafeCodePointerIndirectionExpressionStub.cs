/*
 * Models a pointer indirection expression as a tree node whose children are classified by element
 * type. GetChildRole maps the asterisk token to ASTERISK and nineteen expression types to
 * CSHARP_OP1, and the Indirection and Operand getters look children up through those roles.
 * SetOperand edits under a write lock: it walks the children from the first, requires the asterisk
 * up front, and then replaces, deletes or inserts the operand right after it. The setter never
 * adds a missing asterisk, so the asterisk must already be in place before an operand can be set.
 */
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
    /// <summary>
    /// Tree node for pointer indirection: an asterisk token followed by an operand expression.
    /// </summary>
    internal abstract class UnsafeCodePointerIndirectionExpressionStub : ExpressionBase, IUnsafeCodePointerIndirectionExpressionNode
    {
        /// <summary>
        /// 35 is cast from a plain integer, and the other nodes in these files also use it for
        /// their own leading token, such as the sizeof and stackalloc keywords.
        /// </summary>
        public const ChildRole ASTERISK = (ChildRole) 35;
        public const ChildRole CSHARP_OP1 = ChildRole.CSHARP_OP1;

        /// <summary>
        /// 278 is this node's own type and is accepted as an operand, so a nested indirection such
        /// as a double dereference is allowed.
        /// </summary>
        public UnsafeCodePointerIndirectionExpressionStub() : base ((short) 278)
        {
        }

        public override void Accept(ElementVisitor visitor)
        {
            // The cast succeeds only when the concrete subclass implements
            // IUnsafeCodePointerIndirectionExpression, since this abstract class declares only the
            // node interface.
            visitor.VisitUnsafeCodePointerIndirectionExpression((IUnsafeCodePointerIndirectionExpression) this);
        }
        public override void Accept(TreeNodeVisitor visitor)
        {
            // Tree-node visitors receive the node interface directly, with no cast.
            visitor.VisitUnsafeCodePointerIndirectionExpressionNode(this);
        }

        /// <summary>
        /// The operand set here is larger than the one for pointer access: it also includes 181,
        /// 269, 272 and 278.
        /// </summary>
        public override ChildRole GetChildRole(TreeElement child)
        {
            // All nineteen operand cases return the same role, so Operand cannot tell which kind
            // of expression it found, and a type added here must also be added to the list in
            // SetOperand.
            switch (child.type)
            {
                case ((short) 107):
                    {
                        return ASTERISK;
                    }
                case ((short) 167):
                    {
                        return ChildRole.CSHARP_OP1;
                    }
                case ((short) 175):
                    {
                        return ChildRole.CSHARP_OP1;
                    }
                case ((short) 181):
                    {
                        return ChildRole.CSHARP_OP1;
                    }
                case ((short) 183):
                    {
                        return ChildRole.CSHARP_OP1;
                    }
                case ((short) 200):
                    {
                        return ChildRole.CSHARP_OP1;
                    }
                case ((short) 226):
                    {
                        return ChildRole.CSHARP_OP1;
                    }
                case ((short) 231):
                    {
                        return ChildRole.CSHARP_OP1;
                    }
                case ((short) 245):
                    {
                        return ChildRole.CSHARP_OP1;
                    }
                case ((short) 248):
                    {
                        return ChildRole.CSHARP_OP1;
                    }
                case ((short) 249):
                    {
                        return ChildRole.CSHARP_OP1;
                    }
                case ((short) 254):
                    {
                        return ChildRole.CSHARP_OP1;
                    }
                case ((short) 264):
                    {
                        return ChildRole.CSHARP_OP1;
                    }
                case ((short) 268):
                    {
                        return ChildRole.CSHARP_OP1;
                    }
                case ((short) 269):
                    {
                        return ChildRole.CSHARP_OP1;
                    }
                case ((short) 270):
                    {
                        return ChildRole.CSHARP_OP1;
                    }
                case ((short) 272):
                    {
                        return ChildRole.CSHARP_OP1;
                    }
                case ((short) 277):
                    {
                        return ChildRole.CSHARP_OP1;
                    }
                case ((short) 278):
                    {
                        return ChildRole.CSHARP_OP1;
                    }
                case ((short) 279):
                    {
                        return ChildRole.CSHARP_OP1;
                    }
            }
            // Children of unlisted types are never returned by the getters, yet SetOperand may
            // insert the operand before one of them.
            return ChildRole.NONE;
        }

        public ITokenNode Indirection
        {
            get { return ((ITokenNode) (FindChildByRole( ASTERISK ))); }
        }

        public IExpression Operand
        {
            // The result is cast to IExpression, so every type mapped to CSHARP_OP1 has to be a
            // node that implements it.
            get { return ((IExpression) (FindChildByRole( ChildRole.CSHARP_OP1) )); }
        }

        /// <summary>
        /// Sets the operand after the asterisk. If the asterisk is missing or is not the first
        /// child, nothing changes and null is returned.
        /// </summary>
        public virtual IExpression SetOperand(IExpression param)
        {
            // The using block releases the cookie on every return path, including the early null
            // returns.
            using (WriteLockCookie.Create(IsPhysical()))
            {
                // anchor is the last child matched so far, firstChild holds the result and stays
                // null on each early return, and firstChild_ is the child being inspected.
                TreeElement anchor = null;
                TreeElement firstChild = null;
                TreeElement firstChild_ = null;
                firstChild_ = GetNextFilteredChild(anchor);
                // An empty node yields null, because the setter does not create the asterisk and
                // so adds nothing.
                if (firstChild_ == null)
                {
                    return (IExpression) firstChild;
                }

                if (firstChild_.type == ((short)107) /*JetBrains.Psi.CSharp.CSharpTokenType.ASTERISK*/)
                {
                    anchor = firstChild_;
                }
                else
                {
                    // For example, a node whose first child is already an operand with no asterisk
                    // before it returns null and is left as it was.
                    return (IExpression) firstChild;
                }

                firstChild_ = GetNextFilteredChild(anchor);
                // If the asterisk is the last child, the operand is appended after it.
                if (firstChild_ == null)
                {
                    // For children [*], the operand is added after the asterisk, giving [*,
                    // operand], and the added node is returned.
                    return (IExpression) (firstChild = (TreeElement) ModifyUtil.AddChildAfter( this, anchor, (ITreeNode) param ));
                }
                
                // Must list the same operand types as GetChildRole, or an existing operand would
                // be inserted before instead of replaced.
                if (firstChild_.type == ((short)269) || firstChild_.type == ((short)175) || 
                    firstChild_.type == ((short)272) || firstChild_.type == ((short)264) || 
                    firstChild_.type == ((short)254) || firstChild_.type == ((short)277) || 
                    firstChild_.type == ((short)268) || firstChild_.type == ((short)245) || 
                    firstChild_.type == ((short)181) || firstChild_.type == ((short)248) || 
                    firstChild_.type == ((short)183) || firstChild_.type == ((short)270) || 
                    firstChild_.type == ((short)200) || firstChild_.type == ((short)167) || 
                    firstChild_.type == ((short)279) || firstChild_.type == ((short)278) || 
                    firstChild_.type == ((short)226) || firstChild_.type == ((short)231) || 
                    firstChild_.type == ((short)249))
                {
                    // A null argument deletes the current operand and returns null.
                    if (param != null)
                    {
                        // The caller gets back what ReplaceChild returns, cast to IExpression.
                        return (IExpression) (firstChild = (TreeElement) ModifyUtil.ReplaceChild( firstChild_, (ITreeNode) param ));
                    }
                    else
                    {
                        anchor = GetNextFilteredChild(firstChild_);
                        ModifyUtil.DeleteChild(firstChild_);
                    }
                }
                else
                {
                    // An unrecognized child after the asterisk is kept, and the operand is
                    // inserted ahead of it.
                    firstChild = (TreeElement) ModifyUtil.AddChildBefore( firstChild_, (ITreeNode) param );
                    anchor = firstChild_;
                }
                // Reached after a delete, where firstChild is still null so null is returned, or
                // after an insert before an unrecognized child, where the inserted node is
                // returned.
                return (IExpression) firstChild;
            }
        }

        public override string ToString()
        {
            // A fixed label naming the interface, not the node's source text.
            return "IUnsafeCodePointerIndirectionExpression";
        }
    }
}
