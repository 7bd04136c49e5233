/*
 * Represents an expression made of three ordered children: an operand expression, an operator
 * token and an identifier. GetChildRole turns each child's numeric type code into a role. The
 * getters use those roles to find a child. The setters walk the children in that fixed order and
 * insert, replace or delete the node in one slot. Every edit runs inside a WriteLockCookie created
 * with IsPhysical(). The two Accept overloads dispatch the node either to an element visitor or to
 * a tree-node visitor.
 */
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
    internal abstract class UnsafeCodePointerAccessExpressionStub
        : ExpressionBase, IUnsafeCodePointerAccessExpressionNode
    {
        /// <summary>
        /// Roles that the getters and GetChildRole share; OPERATOR has no named ChildRole member
        /// here and is built from its numeric value.
        /// </summary>
        public const ChildRole CSHARP_OP1 = ChildRole.CSHARP_OP1;
        public const ChildRole OPERATOR = (ChildRole) 36;
        public const ChildRole CSHARP_REFERENCE = ChildRole.CSHARP_REFERENCE;

        /// <summary>
        /// Passes 277 as this node's type code; 277 is also in the set that GetChildRole maps to
        /// CSHARP_OP1, so a nested node of this same kind can fill the operand slot.
        /// </summary>
        public UnsafeCodePointerAccessExpressionStub()
            : base((short) 277)
        {
        }

        public override void Accept(ElementVisitor visitor)
        {
            // The node is cast explicitly to the element interface before dispatch; an instance
            // that did not implement it would make the cast throw InvalidCastException.
            visitor.VisitUnsafeCodePointerAccessExpression((IUnsafeCodePointerAccessExpression) this);
        }
        public override void Accept(TreeNodeVisitor visitor)
        {
            visitor.VisitUnsafeCodePointerAccessExpressionNode(this);
        }

        public override ChildRole GetChildRole(TreeElement child)
        {
            // Order of the cases does not matter; each type code maps to exactly one role, and
            // several codes can share a role.
            switch (child.type)
            {
                case ((short) 5):
                    {
                        return ChildRole.CSHARP_REFERENCE;
                    }
                case ((short) 134):
                    {
                        return OPERATOR;
                    }
                // The fifteen codes from here down all map to CSHARP_OP1 and are the same set
                // tested in SetNameIdentifier and SetPointerExpression, so adding an operand kind
                // means updating all three places.
                case ((short) 167):
                    {
                        return ChildRole.CSHARP_OP1;
                    }
                case ((short) 175):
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
                case ((short) 270):
                    {
                        return ChildRole.CSHARP_OP1;
                    }
                case ((short) 277):
                    {
                        return ChildRole.CSHARP_OP1;
                    }
                case ((short) 279):
                    {
                        return ChildRole.CSHARP_OP1;
                    }
            }
            // A child with any unlisted code gets NONE, so no role-based getter returns it.
            return ChildRole.NONE;
        }


        /// <summary>
        /// Each getter returns the child whose role GetChildRole reports; a missing child gives
        /// null, and a child of an unexpected runtime type makes the explicit cast throw.
        /// </summary>
        public IIdentifierNode NameIdentifier
        {
            get
            {
                return ((IIdentifierNode) (FindChildByRole(ChildRole.CSHARP_REFERENCE)));
            }
        }
        public ITokenNode OperationSign
        {
            get
            {
                return ((ITokenNode) (FindChildByRole(OPERATOR)));
            }
        }
        public IExpression PointerExpression
        {
            get
            {
                return ((IExpression) (FindChildByRole(ChildRole.CSHARP_OP1)));
            }
        }

        /// <summary>
        /// Finds the identifier slot by checking the operand, then the operator, then the third
        /// child. If the operand or operator is missing or out of place, it returns null and
        /// changes nothing. Otherwise it returns the inserted or replacing node, or null when the
        /// identifier was deleted.
        /// </summary>
        public virtual IIdentifierNode SetNameIdentifier(IIdentifierNode param)
        {
            using (WriteLockCookie.Create(IsPhysical()))
            {
                TreeElement anchor = null;
                TreeElement firstChild = null;
                TreeElement firstChild_ = null;
                // The walk starts from a null anchor and advances with GetNextFilteredChild; the
                // first child must carry one of the operand codes.
                firstChild_ = GetNextFilteredChild(anchor);
                if (firstChild_ == null)
                {
                    return (IIdentifierNode) firstChild;
                }

                if (firstChild_.type == ((short) 175) || firstChild_.type == ((short) 264) ||
                    firstChild_.type == ((short) 254) || firstChild_.type == ((short) 277) ||
                    firstChild_.type == ((short) 268) || firstChild_.type == ((short) 245) ||
                    firstChild_.type == ((short) 248) || firstChild_.type == ((short) 183) ||
                    firstChild_.type == ((short) 270) || firstChild_.type == ((short) 167) ||
                    firstChild_.type == ((short) 279) || firstChild_.type == ((short) 200) ||
                    firstChild_.type == ((short) 226) || firstChild_.type == ((short) 231) ||
                    firstChild_.type == ((short) 249))
                {
                    anchor = firstChild_;
                }
                else
                {
                    return (IIdentifierNode) firstChild;
                }

                // The second child must be the operator token, or the method stops without
                // editing.
                firstChild_ = GetNextFilteredChild(anchor);
                if (firstChild_ == null)
                {
                    return (IIdentifierNode) firstChild;
                }

                if (firstChild_.type == ((short) 134) /*JetBrains.Psi.CSharp.CSharpTokenType.OPERATOR*/)
                {
                    anchor = firstChild_;
                }
                else
                {
                    return (IIdentifierNode) firstChild;
                }

                firstChild_ = GetNextFilteredChild(anchor);
                if (firstChild_ == null)
                {
                    // Only the operand and operator exist, so param is added directly after the
                    // operator.
                    return (IIdentifierNode) (firstChild = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, param));
                }
                else
                {
                    if (firstChild_.type == ((short) 5) /*JetBrains.Psi.CSharp.CSharpTokenType.IDENTIFIER*/)
                    {
                        if (param != null)
                        {
                            // Example: for children [operand 167, operator 134, identifier 5] and
                            // a non-null param, the identifier is replaced and the new node is
                            // returned.
                            return (IIdentifierNode) (firstChild = (TreeElement)ModifyUtil.ReplaceChild(firstChild_, param));
                        }
                        else
                        {
                            // A null param deletes the existing identifier; firstChild stays null,
                            // so null is returned.
                            anchor = GetNextFilteredChild(firstChild_);
                            ModifyUtil.DeleteChild(firstChild_);
                        }
                    }
                    else
                    {
                        // The third child is not an identifier, so param is inserted in front of
                        // it and that child stays in place.
                        firstChild = (TreeElement)ModifyUtil.AddChildBefore(firstChild_, param);
                        anchor = firstChild_;
                    }
                }
                return (IIdentifierNode) firstChild;
            }
        }

        /// <summary>
        /// Edits only the first slot, because the operand leads the child sequence. It returns the
        /// inserted or replacing node, or null after a deletion.
        /// </summary>
        public virtual IExpression SetPointerExpression(IExpression param)
        {
            using (WriteLockCookie.Create(IsPhysical()))
            {
                TreeElement anchor = null;
                TreeElement firstChild = null;
                TreeElement firstChild_ = null;
                firstChild_ = GetNextFilteredChild(anchor);
                if (firstChild_ == null)
                {
                    // No children at all, so param is added using a null anchor instead of after
                    // an existing child.
                    return (IExpression) (firstChild = (TreeElement) ModifyUtil.AddChildAfter( this, anchor, (ITreeNode) param ));
                }
                
                // Same fifteen operand codes as GetChildRole maps to CSHARP_OP1.
                if (firstChild_.type == ((short)175) || firstChild_.type == ((short)264) || 
                    firstChild_.type == ((short)254) || firstChild_.type == ((short)277) || 
                    firstChild_.type == ((short)268) || firstChild_.type == ((short)245) || 
                    firstChild_.type == ((short)248) || firstChild_.type == ((short)183) || 
                    firstChild_.type == ((short)270) || firstChild_.type == ((short)167) || 
                    firstChild_.type == ((short)279) || firstChild_.type == ((short)200) || 
                    firstChild_.type == ((short)226) || firstChild_.type == ((short)231) || 
                    firstChild_.type == ((short)249))
                {
                    if (param != null)
                    {
                        return (IExpression) (firstChild = (TreeElement) ModifyUtil.ReplaceChild( firstChild_, (ITreeNode) param ));
                    }
                    else
                    {
                        // A null param removes the current operand; the operator and identifier
                        // that follow are kept.
                        anchor = GetNextFilteredChild(firstChild_);
                        ModifyUtil.DeleteChild(firstChild_);
                    }
                }
                else
                {
                    // The first child is not an operand (for instance, it is already the
                    // operator), so param is placed before it.
                    firstChild = (TreeElement) ModifyUtil.AddChildBefore( firstChild_, (ITreeNode) param );
                    anchor = firstChild_;
                }
                return (IExpression) firstChild;
            }
        }

        /// <summary>
        /// Returns the interface name, not the node's source text.
        /// </summary>
        public override string ToString()
        {
            return "IUnsafeCodePointerAccessExpression";
        }
    }
}
