/*
 * Represents a lock statement as a tree node whose children, in order, are a keyword, a left
 * parenthesis, a monitor expression, a right parenthesis and a body statement. GetChildRole maps
 * each child's numeric type code to one of these roles, and the read-only properties look a child
 * up by that role and cast it. SetBody and SetMonitor walk the children in that fixed order under
 * a write-lock cookie, checking each code in turn. They then insert, replace or delete the target
 * child. Both visitor overloads dispatch to this node, and ToString returns a fixed name.
 */
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
    // stub for node lock-statement, constructor visibility: internal
    internal class LockStatementStub : StatementBase, ILockStatementNode, ILockStatement
    {
        /// <summary>
        /// Role values shared by GetChildRole, the property getters and the setters; KEYWORD and
        /// EXPR are cast from numbers, while the other three alias existing ChildRole members, so
        /// FindChildByRole(CSHARP_LPAR) and FindChildByRole(ChildRole.CSHARP_LPAR) are the same
        /// lookup.
        /// </summary>
        public const ChildRole KEYWORD = (ChildRole)35;
        public const ChildRole CSHARP_LPAR = ChildRole.CSHARP_LPAR;
        public const ChildRole EXPR = (ChildRole)37;
        public const ChildRole CSHARP_RPAR = ChildRole.CSHARP_RPAR;
        public const ChildRole CSHARP_BODY = ChildRole.CSHARP_BODY;

        /// <summary>
        /// Passes type code 234 to StatementBase; 234 also appears in the body code lists below, so
        /// a nested node of this class counts as a body child.
        /// </summary>
        internal LockStatementStub()
            : base((short)234)
        {
        }


        /// <summary>
        /// One overload calls VisitLockStatement on an ElementVisitor and the other calls
        /// VisitLockStatementNode on a TreeNodeVisitor, matching the two interfaces this class
        /// implements.
        /// </summary>
        public override void Accept(ElementVisitor visitor)
        {
            visitor.VisitLockStatement(this);
        }


        public override void Accept(TreeNodeVisitor visitor)
        {
            visitor.VisitLockStatementNode(this);
        }


        /// <summary>
        /// Classifies a child by its type code alone, not by its position, so a child whose code is
        /// listed gets its role wherever it sits among the children.
        /// </summary>
        public override ChildRole GetChildRole(TreeElement child)
        {
            switch (child.type)
            {
                // Code 49 is the only code mapped to KEYWORD, and the setters accept only 49 as
                // the first child.
                case (short)49:
                    {
                        return KEYWORD;
                    }
                // Code 180 maps to the body role here on its own, and again later through the same
                // role in the setters' body checks.
                case (short)180:
                    {
                        return CSHARP_BODY;
                    }
                case (short)90:
                    {
                        return CSHARP_RPAR;
                    }
                case (short)89:
                    {
                        return CSHARP_LPAR;
                    }
                // These codes form the expression set; SetBody and SetMonitor test the same codes
                // in a different order when they check the monitor slot.
                case (short)164:
                case (short)167:
                case (short)169:
                case (short)170:
                case (short)175:
                case (short)176:
                case (short)177:
                case (short)178:
                case (short)181:
                case (short)183:
                case (short)187:
                case (short)188:
                case (short)189:
                case (short)200:
                case (short)206:
                case (short)226:
                case (short)227:
                case (short)231:
                case (short)242:
                case (short)245:
                case (short)248:
                case (short)249:
                case (short)254:
                case (short)256:
                case (short)258:
                case (short)264:
                case (short)268:
                case (short)269:
                case (short)270:
                case (short)272:
                case (short)277:
                case (short)278:
                case (short)279:
                    {
                        return EXPR;
                    }
                // Codes listed here or under 180, 195 and 199 all yield CSHARP_BODY, which SetBody
                // relies on when it asks GetChildRole whether the child after the right
                // parenthesis is a body.
                case (short)179:
                case (short)184:
                case (short)193:
                case (short)201:
                case (short)209:
                case (short)215:
                case (short)217:
                case (short)221:
                case (short)222:
                case (short)223:
                case (short)230:
                case (short)234:
                case (short)257:
                case (short)262:
                case (short)263:
                case (short)265:
                case (short)266:
                case (short)271:
                case (short)275:
                case (short)281:
                case (short)285:
                case (short)286:
                    {
                        return CSHARP_BODY;
                    }
                case (short)195:
                case (short)199:
                    {
                        return CSHARP_BODY;
                    }
            }
            // Any code not listed, for example 50, falls through to ChildRole.NONE.
            return ChildRole.NONE;
        }


        /// <summary>
        /// Each getter returns whatever FindChildByRole yields for its role, cast to the expected
        /// interface type.
        /// </summary>
        public IStatement Body
        {
            get
            {
                return (IStatement)FindChildByRole(CSHARP_BODY);
            }
        }

        public ITokenNode LPar
        {
            get
            {
                return (ITokenNode)FindChildByRole(ChildRole.CSHARP_LPAR);
            }
        }

        public ITokenNode LockKeyword
        {
            get
            {
                return (ITokenNode)FindChildByRole(KEYWORD);
            }
        }

        public IExpression Monitor
        {
            get
            {
                return (IExpression)FindChildByRole(EXPR);
            }
        }

        public ITokenNode RPar
        {
            get
            {
                return (ITokenNode)FindChildByRole(CSHARP_RPAR);
            }
        }


        /// <summary>
        /// Matches the keyword (49), left parenthesis (89), a monitor expression and the right
        /// parenthesis (90) in that order; if any is missing or has another code it returns first,
        /// which is still null, without changing the tree.
        /// </summary>
        public virtual IStatement SetBody(IStatement param)
        {
            // The whole match-and-edit sequence runs inside the using block, so the cookie is
            // disposed on every return path.
            using (JetBrains.MelbeTra.Shell.WriteLockCookie cookie = JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical()))
            {
                // here holds the last matched child, so each GetNextFilteredChild(here) call looks
                // at the child after it; first stays null unless an insert or replace assigns it.
                TreeElement here = null;
                TreeElement first = null;
                {
                    TreeElement child = GetNextFilteredChild(here);
                    if (child == null)
                    {
                        return (IStatement)first;
                    }
                    if (child.type == (short)49)
                    {
                        here = child;
                    }
                    else
                    {
                        return (IStatement)first;
                    }
                }
                {
                    TreeElement child = GetNextFilteredChild(here);
                    if (child == null)
                    {
                        return (IStatement)first;
                    }
                    if (child.type == (short)89)
                    {
                        here = child;
                    }
                    else
                    {
                        return (IStatement)first;
                    }
                }
                {
                    TreeElement child = GetNextFilteredChild(here);
                    if (child == null)
                    {
                        return (IStatement)first;
                    }
                    // The same codes as the EXPR cases in GetChildRole, listed in another order.
                    if ((child.type == (short)206) || (child.type == (short)227) || (child.type == (short)242) || (child.type == (short)245) || (child.type == (short)248) || (child.type == (short)249) || (child.type == (short)254) || (child.type == (short)256) || (child.type == (short)258) || (child.type == (short)264) || (child.type == (short)268) || (child.type == (short)269) || (child.type == (short)270) || (child.type == (short)272) || (child.type == (short)277) || (child.type == (short)278) || (child.type == (short)279) || (child.type == (short)231) || (child.type == (short)226) || (child.type == (short)183) || (child.type == (short)187) || (child.type == (short)181) || (child.type == (short)175) || (child.type == (short)169) || (child.type == (short)176) || (child.type == (short)177) || (child.type == (short)178) || (child.type == (short)164) || (child.type == (short)167) || (child.type == (short)170) || (child.type == (short)188) || (child.type == (short)189) || (child.type == (short)200))
                    {
                        here = child;
                    }
                    else
                    {
                        return (IStatement)first;
                    }
                }
                {
                    TreeElement child = GetNextFilteredChild(here);
                    if (child == null)
                    {
                        return (IStatement)first;
                    }
                    if (child.type == (short)90)
                    {
                        here = child;
                    }
                    else
                    {
                        return (IStatement)first;
                    }
                }
                {
                    // At the body slot, if nothing follows the right parenthesis, param is added
                    // after it and the added node is returned.
                    TreeElement child = GetNextFilteredChild(here);
                    if (child == null)
                    {
                        return (IStatement)(first = here = (TreeElement)ModifyUtil.AddChildAfter(this, here, (ITreeNode)param));
                    }
                    // A child after the right parenthesis whose code is not in this body list
                    // makes SetBody return null and leaves the tree unchanged.
                    if ((child.type != (short)179) && (child.type != (short)180) && (child.type != (short)184) && (child.type != (short)193) && (child.type != (short)195) && (child.type != (short)199) && (child.type != (short)201) && (child.type != (short)209) && (child.type != (short)215) && (child.type != (short)217) && (child.type != (short)221) && (child.type != (short)222) && (child.type != (short)223) && (child.type != (short)230) && (child.type != (short)234) && (child.type != (short)257) && (child.type != (short)262) && (child.type != (short)263) && (child.type != (short)265) && (child.type != (short)266) && (child.type != (short)271) && (child.type != (short)275) && (child.type != (short)281) && (child.type != (short)285) && (child.type != (short)286))
                    {
                        return null;
                    }
                    {
                        // here has not moved since the right parenthesis matched, so child2 and
                        // child3 below are fetched with the same argument as child.
                        TreeElement child2 = GetNextFilteredChild(here);
                        // A body child of any of these codes is changed here.
                        if (GetChildRole(child2) == CSHARP_BODY)
                        {
                            {
                                TreeElement child3 = GetNextFilteredChild(here);
                                if (child3 == null)
                                {
                                    return (IStatement)(first = here = (TreeElement)ModifyUtil.AddChildAfter(this, here, (ITreeNode)param));
                                }
                                if (GetChildRole(child3) == CSHARP_BODY)
                                {
                                    // Example: for children 49, 89, an expression, 90 and a body
                                    // with code 180, a non-null param replaces the 180 child and
                                    // the new node is returned; with a null param the body is
                                    // deleted and null is returned.
                                    if (param != null)
                                    {
                                        return (IStatement)(first = here = (TreeElement)ModifyUtil.ReplaceChild(child3, (ITreeNode)param));
                                    }
                                    // The next sibling is read before the body child is deleted.
                                    here = GetNextFilteredChild(child3);
                                    ModifyUtil.DeleteChild(child3);
                                    return (IStatement)first;
                                }
                                else
                                {
                                    // The child after the closing parenthesis is not a body, so
                                    // param is inserted in front of it and the existing child
                                    // stays.
                                    return (IStatement)(first = (TreeElement)ModifyUtil.AddChildBefore(child3, (ITreeNode)param));
                                }
                            }
                        }
                        else if ((child2.type == (short)180) || (child2.type == (short)184) || (child2.type == (short)193) || (child2.type == (short)199) || (child2.type == (short)215) || (child2.type == (short)217) || (child2.type == (short)221) || (child2.type == (short)222) || (child2.type == (short)223) || (child2.type == (short)234) || (child2.type == (short)257) || (child2.type == (short)263) || (child2.type == (short)265) || (child2.type == (short)266) || (child2.type == (short)271) || (child2.type == (short)275) || (child2.type == (short)281) || (child2.type == (short)285) || (child2.type == (short)286) || (child2.type == (short)201))
                        {
                            // For these codes the method returns first without editing.
                            return (IStatement)first;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Walks the keyword (49) and left parenthesis (89) like SetBody, returning null if either
        /// is missing or has another code, then edits only the slot right after the left
        /// parenthesis.
        /// </summary>
        public virtual IExpression SetMonitor(IExpression param)
        {
            using (JetBrains.MelbeTra.Shell.WriteLockCookie cookie = JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical()))
            {
                TreeElement here = null;
                TreeElement first = null;
                {
                    TreeElement child = GetNextFilteredChild(here);
                    if (child == null)
                    {
                        return (IExpression)first;
                    }
                    if (child.type == (short)49)
                    {
                        here = child;
                    }
                    else
                    {
                        return (IExpression)first;
                    }
                }
                {
                    TreeElement child = GetNextFilteredChild(here);
                    if (child == null)
                    {
                        return (IExpression)first;
                    }
                    if (child.type == (short)89)
                    {
                        here = child;
                    }
                    else
                    {
                        return (IExpression)first;
                    }
                }
                {
                    // If nothing follows the left parenthesis, param is added after it and
                    // returned.
                    TreeElement child = GetNextFilteredChild(here);
                    if (child == null)
                    {
                        return (IExpression)(first = here = (TreeElement)ModifyUtil.AddChildAfter(this, here, (ITreeNode)param));
                    }
                    else if ((child.type == (short)206) || (child.type == (short)227) || (child.type == (short)242) || (child.type == (short)245) || (child.type == (short)248) || (child.type == (short)249) || (child.type == (short)254) || (child.type == (short)256) || (child.type == (short)258) || (child.type == (short)264) || (child.type == (short)268) || (child.type == (short)269) || (child.type == (short)270) || (child.type == (short)272) || (child.type == (short)277) || (child.type == (short)278) || (child.type == (short)279) || (child.type == (short)231) || (child.type == (short)226) || (child.type == (short)183) || (child.type == (short)187) || (child.type == (short)181) || (child.type == (short)175) || (child.type == (short)169) || (child.type == (short)176) || (child.type == (short)177) || (child.type == (short)178) || (child.type == (short)164) || (child.type == (short)167) || (child.type == (short)170) || (child.type == (short)188) || (child.type == (short)189) || (child.type == (short)200))
                    {
                        // An existing expression child is replaced by a non-null param, or deleted
                        // when param is null, in which case null is returned.
                        if (param != null)
                        {
                            return (IExpression)(first = here = (TreeElement)ModifyUtil.ReplaceChild(child, (ITreeNode)param));
                        }
                        here = GetNextFilteredChild(child);
                        ModifyUtil.DeleteChild(child);
                        return (IExpression)first;
                    }
                    else
                    {
                        // Example: for children 49, 89, 90 with no expression, child is the 90
                        // node, so param is inserted before it and the inserted node is returned.
                        return (IExpression)(first = (TreeElement)ModifyUtil.AddChildBefore(child, (ITreeNode)param));
                    }
                }
            }
        }


        /// <summary>
        /// Returns the interface name, not the source text of the statement.
        /// </summary>
        public override string ToString()
        {
            return "ILockStatement";
        }
    }
}
