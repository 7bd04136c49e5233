/*
 * Tree elements for a general catch clause, a goto-case statement and a goto statement, each built
 * over a fixed element type code passed to its base constructor. Each class maps child type codes
 * to child roles in GetChildRole, and its typed properties read children back by role through
 * FindChildByRole. The setters take a write-lock cookie, walk the filtered children in the order
 * the statement's syntax fixes, keyword first, and then replace, delete or insert the target
 * child. The role mapping and the type checks in a setter must name the same codes, or the getter
 * and the setter will pick different children.
 */
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.Psi.Impl.Tree {
	internal abstract class GeneralCatchClauseStub: CompositeElement {
		/// <summary>
		/// The numeric roles 35, 36 and 38 are local to an element kind; all three classes here
		/// reuse 35 for their leading keyword.
		/// </summary>
		public const ChildRole KEYWORD = (ChildRole) 35;
		public const ChildRole CSHARP_BODY = ChildRole.CSHARP_BODY;
		
		public GeneralCatchClauseStub(): base(220) {
		}
		
		/// <summary>
		/// Only the keyword code and block code 179 get roles; every other child, including a type
		/// 162 element, gets NONE, so the properties below never return it.
		/// </summary>
		public override ChildRole GetChildRole(TreeElement child) {
			switch(child.type) {
				case 19: {
					return KEYWORD;
				}
				case 179: {
					return ChildRole.CSHARP_BODY;
				}
			}
			return ChildRole.NONE;
		}
		
		public IBlock Body {
			get {
				return (IBlock) this.FindChildByRole(ChildRole.CSHARP_BODY);
			}
		}
		
		public ITokenNode CatchKeyword {
			get {
				return (ITokenNode) this.FindChildByRole(KEYWORD);
			}
		}
		
		/// <summary>
		/// Returns the node now holding the body, or null when nothing was inserted, when the body
		/// was deleted, or when the first filtered child is not the catch keyword.
		/// </summary>
		public virtual IBlock SetBody(IBlock param) {
			// The cookie is created from IsPhysical() and released when the using block ends,
			// early returns included.
			using (JetBrains.MelbeTra.Shell.WriteLockCookie.Create(this.IsPhysical())) {
				TreeElement anchor = null;
				TreeElement result = null;
				// With anchor still null this fetches the first filtered child, which must be the
				// catch keyword; otherwise the tree is left untouched.
				TreeElement current = this.GetNextFilteredChild(anchor);
				if (current == null) {
					return (IBlock) result;
				}
				if (current.type == 19) {
					anchor = current;
				} else {
					return (IBlock) result;
				}
				current = this.GetNextFilteredChild(anchor);
				if (current == null || current.type == 179) {
					// The anchor has not moved, so this yields the same child that was just
					// tested.
					current = this.GetNextFilteredChild(anchor);
					if (current == null) {
						// Nothing follows the keyword, so the body is appended after it.
						result = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
					} else {
						if (current.type == 179) {
							if (param != null) {
								// An existing block is swapped for param, and the new node becomes
								// the result.
								result = anchor = (TreeElement) ModifyUtil.ReplaceChild(current, param);
							} else {
								// For a null param the next child is taken before the delete, so
								// the anchor stays on a node that is still in the tree.
								anchor = this.GetNextFilteredChild(current);
								ModifyUtil.DeleteChild(current);
							}
						} else {
							// Any other child comes after the body's slot, so param goes in front
							// of it and the anchor stays on that child.
							result = (TreeElement) ModifyUtil.AddChildBefore(current, param);
							anchor = current;
						}
					}
				} else {
					if (current.type == 162) {
						current = this.GetNextFilteredChild(anchor);
						if (current == null) {
							result = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateTreeElement(162));
						} else {
							if (current.type == 162) {
								if (param != null) {
									anchor = current;
								} else {
									anchor = this.GetNextFilteredChild(current);
									ModifyUtil.DeleteChild(current);
								}
							} else {
								return (IBlock) result;
							}
						}
					} else {
						// Same placement rules as the branch above, for a child that is neither a
						// block nor type 162.
						current = this.GetNextFilteredChild(anchor);
						if (current == null) {
							result = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
						} else {
							if (current.type == 179) {
								if (param != null) {
									result = anchor = (TreeElement) ModifyUtil.ReplaceChild(current, param);
								} else {
									anchor = this.GetNextFilteredChild(current);
									ModifyUtil.DeleteChild(current);
								}
							} else {
								result = (TreeElement) ModifyUtil.AddChildBefore(current, param);
								anchor = current;
							}
						}
					}
				}
				return (IBlock) result;
			}
		}
		
		public override string ToString() {
			return "IGeneralCatchClause";
		}
	}
	
	/// <summary>
	/// Covers both the goto-case form, where a value sits between the case keyword and the
	/// semicolon, and the goto-default form, which has no value.
	/// </summary>
	internal abstract class GotoCaseStatementStub: StatementBase {
		public const ChildRole KEYWORD = (ChildRole) 35;
		public const ChildRole KEYWORD2 = (ChildRole) 36;
		public const ChildRole CSHARP_CONSTANT_EXPRESSION = ChildRole.CSHARP_CONSTANT_EXPRESSION;
		public const ChildRole KEYWORD3 = (ChildRole) 38;
		public const ChildRole CSHARP_SEMICOLON = ChildRole.CSHARP_SEMICOLON;
		
		public GotoCaseStatementStub(): base(221) {
		}
		
		/// <summary>
		/// Any of the listed expression codes fills the constant-expression role, so
		/// ValueExpression returns whichever of them is found.
		/// </summary>
		public override ChildRole GetChildRole(TreeElement child) {
			switch(child.type) {
				case 18: {
					return KEYWORD2;
				}
				case 26: {
					return KEYWORD3;
				}
				case 95: {
					return ChildRole.CSHARP_SEMICOLON;
				}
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
				case 270:
				case 269:
				case 272:
				case 277:
				case 278:
				case 164:
				case 279:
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
				case 189: {
					return ChildRole.CSHARP_CONSTANT_EXPRESSION;
				}
				case 41: {
					return KEYWORD;
				}
			}
			return ChildRole.NONE;
		}
		
		public ITokenNode CaseKeyword {
			get {
				return (ITokenNode) this.FindChildByRole(KEYWORD2);
			}
		}
		
		public ITokenNode DefaultKeyword {
			get {
				return (ITokenNode) this.FindChildByRole(KEYWORD3);
			}
		}
		
		public ITokenNode GotoKeyword {
			get {
				return (ITokenNode) this.FindChildByRole(KEYWORD);
			}
		}
		
		public ITokenNode Semicolon {
			get {
				return (ITokenNode) this.FindChildByRole(ChildRole.CSHARP_SEMICOLON);
			}
		}
		
		public IExpression ValueExpression {
			get {
				return (IExpression) this.FindChildByRole(ChildRole.CSHARP_CONSTANT_EXPRESSION);
			}
		}
		
		/// <summary>
		/// Example: for goto, case, an existing value and a semicolon, a non-null param replaces
		/// the value and is returned; a null param removes it and null is returned.
		/// </summary>
		public virtual IExpression SetValueExpression(IExpression param) {
			using (JetBrains.MelbeTra.Shell.WriteLockCookie.Create(this.IsPhysical())) {
				TreeElement anchor = null;
				TreeElement result = null;
				TreeElement current = this.GetNextFilteredChild(anchor);
				if (current == null) {
					return (IExpression) result;
				}
				// The first filtered child must be the goto keyword, else null is returned with no
				// change.
				if (current.type == 41) {
					anchor = current;
				} else {
					return (IExpression) result;
				}
				current = this.GetNextFilteredChild(anchor);
				if (current == null) {
					return (IExpression) result;
				}
				// Code 18 is the child GetChildRole maps to the case keyword; only this form has a
				// value slot.
				if (current.type == 18) {
					current = this.GetNextFilteredChild(anchor);
					if (current == null) {
						return (IExpression) result;
					}
					if (current.type == 18) {
						anchor = current;
					} else {
						return (IExpression) result;
					}
					current = this.GetNextFilteredChild(anchor);
					if (current == null) {
						result = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
					} else {
						// These are the same 33 codes GetChildRole maps to
						// CSHARP_CONSTANT_EXPRESSION; a code missing here would get param inserted
						// before it instead of being replaced.
						if (current.type == 169 || current.type == 175 || current.type == 264 || current.type == 277 || current.type == 242 || current.type == 245 || current.type == 189 || current.type == 183 || current.type == 170 || current.type == 164 || current.type == 278 || current.type == 226 || current.type == 231 || current.type == 227 || current.type == 256 || current.type == 176 || current.type == 249 || current.type == 187 || current.type == 258 || current.type == 269 || current.type == 206 || current.type == 177 || current.type == 272 || current.type == 254 || current.type == 268 || current.type == 181 || current.type == 248 || current.type == 270 || current.type == 200 || current.type == 279 || current.type == 167 || current.type == 178 || current.type == 188) {
							if (param != null) {
								result = anchor = (TreeElement) ModifyUtil.ReplaceChild(current, param);
							} else {
								anchor = this.GetNextFilteredChild(current);
								ModifyUtil.DeleteChild(current);
							}
						} else {
							// Typically the semicolon, when no value is present: param is placed
							// between the case keyword and it.
							result = (TreeElement) ModifyUtil.AddChildBefore(current, param);
							anchor = current;
						}
					}
				} else {
					// The default form (code 26) and any other child both leave the tree unchanged
					// and return null.
					if (current.type != 26) {
						return null;
					}
				}
				return (IExpression) result;
			}
		}
		
		public override string ToString() {
			return "IGotoCaseStatement";
		}
	}
	
	/// <summary>
	/// The only concrete class of the three, it also implements the node and statement interfaces
	/// and so takes part in both visitor kinds.
	/// </summary>
	internal class GotoStatementStub: StatementBase, IGotoStatementNode, IGotoStatement {
		public const ChildRole KEYWORD = (ChildRole) 35;
		public const ChildRole CSHARP_LABEL_REFERENCE = ChildRole.CSHARP_LABEL_REFERENCE;
		public const ChildRole CSHARP_SEMICOLON = ChildRole.CSHARP_SEMICOLON;
		
		internal GotoStatementStub(): base(222) {
		}
		
		/// <summary>
		/// Double dispatch: each visitor kind gets its own goto-specific callback.
		/// </summary>
		public override void Accept(ElementVisitor visitor) {
			visitor.VisitGotoStatement(this);
		}
		
		public override void Accept(TreeNodeVisitor visitor) {
			visitor.VisitGotoStatementNode(this);
		}
		
		/// <summary>
		/// Code 229 is the label reference read by Target and placed by SetTarget.
		/// </summary>
		public override ChildRole GetChildRole(TreeElement child) {
			switch(child.type) {
				case 95: {
					return ChildRole.CSHARP_SEMICOLON;
				}
				case 41: {
					return KEYWORD;
				}
				case 229: {
					return ChildRole.CSHARP_LABEL_REFERENCE;
				}
			}
			return ChildRole.NONE;
		}
		
		public ITokenNode GotoKeyword {
			get {
				return (ITokenNode) this.FindChildByRole(KEYWORD);
			}
		}
		
		public ITokenNode Semicolon {
			get {
				return (ITokenNode) this.FindChildByRole(ChildRole.CSHARP_SEMICOLON);
			}
		}
		
		public ILabelReferenceElement Target {
			get {
				return (ILabelReferenceElement) this.FindChildByRole(ChildRole.CSHARP_LABEL_REFERENCE);
			}
		}
		
		/// <summary>
		/// Example: for goto followed only by a semicolon, the child after the keyword is not 229,
		/// so param is inserted before the semicolon and returned.
		/// </summary>
		public virtual ILabelReferenceElement SetTarget(ILabelReferenceElement param) {
			using (JetBrains.MelbeTra.Shell.WriteLockCookie.Create(this.IsPhysical())) {
				TreeElement anchor = null;
				TreeElement result = null;
				TreeElement current = this.GetNextFilteredChild(anchor);
				if (current == null) {
					return (ILabelReferenceElement) result;
				}
				if (current.type == 41) {
					anchor = current;
				} else {
					return (ILabelReferenceElement) result;
				}
				current = this.GetNextFilteredChild(anchor);
				if (current == null) {
					// A statement with nothing after the keyword gets the label appended.
					result = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
				} else {
					if (current.type == 229) {
						if (param != null) {
							// An existing label reference is swapped for param.
							result = anchor = (TreeElement) ModifyUtil.ReplaceChild(current, param);
						} else {
							// The next child is read before the delete, and null is returned since
							// no node was added.
							anchor = this.GetNextFilteredChild(current);
							ModifyUtil.DeleteChild(current);
						}
					} else {
						result = (TreeElement) ModifyUtil.AddChildBefore(current, param);
						anchor = current;
					}
				}
				return (ILabelReferenceElement) result;
			}
		}
		
		public override string ToString() {
			return "IGotoStatement";
		}
	}
}
