/*
 * Represents a VB import alias clause in the syntax tree, laid out as identifier, equals token,
 * reference name (Alias = Name), and lets callers read or replace the alias and the imported name.
 * GetChildRole assigns role numbers to those three child kinds, and the getters look children up
 * by those numbers. The setters instead walk the children in order with GetNextFilteredChild and
 * depend on that fixed layout. Each edit runs while holding a write-lock cookie that is disposed
 * in a finally block.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using TokenType=JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType;
using ElementType=JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType;
using Resolve=JetBrains.MelbeTra.Psi.Resolve;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
    internal class ImportAliasClauseStub : VBCompositeElement, IImportAliasClauseNode, IImportClauseNode, IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, IImportAliasClause, IImportClause, IVBElement, JetBrains.MelbeTra.Psi.IElement {
            
            /// <summary>
            /// These values match the literals returned by GetChildRole and passed to
            /// FindChildByRole, so a change here must be made there too.
            /// </summary>
            public const short VB_NAME = 37;
            
            public const short VB_EQ = 2;
            
            public const short VB_TYPE_USAGE = 30;
            
            internal ImportAliasClauseStub()
                : base(ElementType.IMPORT_ALIAS_CLAUSE) {
            }
            
            public override void Accept(ElementVisitor visitor) {
                visitor.VisitImportAliasClause(this);
            }
            
            public override void Accept(TreeNodeVisitor visitor) {
                visitor.VisitImportAliasClauseNode(this);
            }
            
            /// <summary>
            /// Maps each child type to exactly one role: the EQ token gets 2, the identifier 37 and
            /// the reference name 30. Anything else gets 0 and is invisible to the getters.
            /// </summary>
            public override short GetChildRole(JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement child) {
                if ((object)child.type == (object)TokenType.EQ) {
                    return 2;
                }
                if ((object)child.type == (object)ElementType.V_B_IDENTIFIER) {
                    return 37;
                }
                if ((object)child.type == (object)ElementType.REFERENCE_NAME) {
                    return 30;
                }
                return 0;
            }
            
            public IVBIdentifierNode Alias {
                get {
                    return ((IVBIdentifierNode)(this.FindChildByRole(37)));
                }
            }
            
            public ITokenNode EqSign {
                get {
                    return ((ITokenNode)(this.FindChildByRole(2)));
                }
            }
            
            /// <summary>
            /// ImportedSymbol and ImportedSymbolNode return the same role-30 child, cast to the
            /// element interface and the tree-node interface respectively.
            /// </summary>
            public IReferenceName ImportedSymbol {
                get {
                    return ((IReferenceName)(this.FindChildByRole(30)));
                }
            }
            
            public IReferenceNameNode ImportedSymbolNode {
                get {
                    return ((IReferenceNameNode)(this.FindChildByRole(30)));
                }
            }
            
            /// <summary>
            /// Treats the first child as the alias slot. With no children, a non-null param is
            /// added. If the first child is an identifier, it is replaced, or deleted when param is
            /// null. Otherwise param is inserted before whatever comes first. A null param with no
            /// identifier to delete returns null and changes nothing.
            /// </summary>
            public virtual IVBIdentifierNode SetAlias(IVBIdentifierNode param) {
                // The cookie is created from IsPhysical() and disposed in finally, so it is
                // released on each early return and if a ModifyUtil call throws.
                JetBrains.MelbeTra.Shell.WriteLockCookie cookie = JetBrains.MelbeTra.Shell.WriteLockCookie.Create(base.IsPhysical());
                try {
                    JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement anchor = null;
                    // With a null anchor the walk starts at the first child.
                    JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement current = this.GetNextFilteredChild(anchor);
                    JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement result = null;
                    if ((object)current == null) {
                        if (param == null) {
                            return null;
                        }
                        // There is no filtered child at all here, so param becomes the first one.
                        result = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)(JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildAfter(this, anchor, param));
                    } else if ((object)current.type == (object)ElementType.V_B_IDENTIFIER) {
                        if (param != null) {
                            result = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)(JetBrains.MelbeTra.Psi.Impl.ModifyUtil.ReplaceChild(current, param));
                        } else {
                            // After a delete, result stays null, so the method returns null rather
                            // than the removed node.
                            JetBrains.MelbeTra.Psi.Impl.ModifyUtil.DeleteChild(current);
                        }
                    } else {
                        if (param == null) {
                            return null;
                        }
                        result = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)(JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildBefore(current, param));
                    }
                    // Returns the node that ModifyUtil handed back, not param itself.
                    return ((IVBIdentifierNode)(result));
                } finally {
                    cookie.Dispose();
                }
            }
            
            /// <summary>
            /// Requires the first child to be the identifier and the second the EQ token; otherwise
            /// it returns null without editing, so a clause lacking an alias gets no symbol through
            /// this method. The third slot is then handled as SetAlias handles the first: append
            /// after EQ when absent, replace or delete a REFERENCE_NAME, or insert before any other
            /// node. For A = System.Text the children are identifier, EQ, REFERENCE_NAME, so a
            /// non-null param replaces System.Text.
            /// </summary>
            public virtual IReferenceName SetImportedSymbol(IReferenceName param) {
                JetBrains.MelbeTra.Shell.WriteLockCookie cookie = JetBrains.MelbeTra.Shell.WriteLockCookie.Create(base.IsPhysical());
                try {
                    JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement anchor = null;
                    JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement current = this.GetNextFilteredChild(anchor);
                    if ((object)current == null || (object)current.type != (object)ElementType.V_B_IDENTIFIER) {
                        return null;
                    }
                    anchor = current;
                    current = this.GetNextFilteredChild(anchor);
                    if ((object)current == null || (object)current.type != (object)TokenType.EQ) {
                        return null;
                    }
                    anchor = current;
                    current = this.GetNextFilteredChild(anchor);
                    JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement result = null;
                    if ((object)current == null) {
                        if (param == null) {
                            return null;
                        }
                        // anchor now points at the EQ token, so the symbol is placed directly
                        // after it.
                        result = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)(JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildAfter(this, anchor, (JetBrains.MelbeTra.Psi.ITreeNode)param));
                    } else if ((object)current.type == (object)ElementType.REFERENCE_NAME) {
                        if (param != null) {
                            // param is cast to ITreeNode for ModifyUtil; a value that is not also
                            // a tree node makes the cast throw InvalidCastException.
                            result = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)(JetBrains.MelbeTra.Psi.Impl.ModifyUtil.ReplaceChild(current, (JetBrains.MelbeTra.Psi.ITreeNode)param));
                        } else {
                            JetBrains.MelbeTra.Psi.Impl.ModifyUtil.DeleteChild(current);
                        }
                    } else {
                        if (param == null) {
                            return null;
                        }
                        result = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)(JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildBefore(current, (JetBrains.MelbeTra.Psi.ITreeNode)param));
                    }
                    return ((IReferenceName)(result));
                } finally {
                    cookie.Dispose();
                }
            }
            
            /// <summary>
            /// Follows the same identifier, EQ, reference-name walk as SetImportedSymbol, but takes
            /// and returns the tree-node view, so param goes to ModifyUtil without a cast.
            /// </summary>
            public virtual IReferenceNameNode SetImportedSymbolNode(IReferenceNameNode param) {
                JetBrains.MelbeTra.Shell.WriteLockCookie cookie = JetBrains.MelbeTra.Shell.WriteLockCookie.Create(base.IsPhysical());
                try {
                    JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement anchor = null;
                    JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement current = this.GetNextFilteredChild(anchor);
                    if ((object)current == null || (object)current.type != (object)ElementType.V_B_IDENTIFIER) {
                        return null;
                    }
                    anchor = current;
                    current = this.GetNextFilteredChild(anchor);
                    if ((object)current == null || (object)current.type != (object)TokenType.EQ) {
                        return null;
                    }
                    anchor = current;
                    current = this.GetNextFilteredChild(anchor);
                    JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement result = null;
                    if ((object)current == null) {
                        if (param == null) {
                            return null;
                        }
                        result = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)(JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildAfter(this, anchor, param));
                    } else if ((object)current.type == (object)ElementType.REFERENCE_NAME) {
                        if (param != null) {
                            result = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)(JetBrains.MelbeTra.Psi.Impl.ModifyUtil.ReplaceChild(current, param));
                        } else {
                            JetBrains.MelbeTra.Psi.Impl.ModifyUtil.DeleteChild(current);
                        }
                    } else {
                        if (param == null) {
                            return null;
                        }
                        result = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)(JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildBefore(current, param));
                    }
                    return ((IReferenceNameNode)(result));
                } finally {
                    cookie.Dispose();
                }
            }
            
            /// <summary>
            /// Returns a fixed interface-name label, not the clause text.
            /// </summary>
            public override string ToString() {
                return "IImportAliasClause";
            }
        }
}
