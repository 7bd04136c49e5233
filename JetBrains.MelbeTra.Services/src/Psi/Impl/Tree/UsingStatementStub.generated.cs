/*
 * Implements an abstract syntax-tree node for a using statement whose children come in this order:
 * a keyword token, a left parenthesis, either an expression or a declaration, a right parenthesis,
 * and a body statement. GetChildRole sorts each child into one of these slots by its numeric type
 * code, and the read accessors look children up through those roles. The three setters work
 * differently: each walks the children from the first one, in that fixed order, and checks each
 * type code. A setter returns null as soon as the layout doesn't match. Once it reaches its slot,
 * it replaces, deletes or inserts a child while holding a write lock.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree {
	using JetBrains.MelbeTra.Psi;

	using JetBrains.MelbeTra.Psi.Impl.Tree;
	using JetBrains.MelbeTra.Psi.Impl.Resolve;

	using JetBrains.MelbeTra.Shell;

	#region UsingStatementStub

	internal abstract class UsingStatementStub : StatementBase, IUsingStatementNode {
		/// <summary>
		/// GetChildRole, the accessors and the setters repeat the numbers 35, 37 and 38 as literals
		/// rather than using these constants. Any change to a value here has to be made in those
		/// places too.
		/// </summary>
		public const ChildRole KEYWORD      = (ChildRole) 35;
		public const ChildRole CSHARP_LPAR  = ChildRole.CSHARP_LPAR;
		public const ChildRole EXPR         = (ChildRole) 37;
		public const ChildRole DECL         = (ChildRole) 38;
		public const ChildRole CSHARP_RPAR  = ChildRole.CSHARP_RPAR;
		public const ChildRole CSHARP_BODY  = ChildRole.CSHARP_BODY;

		/// <summary>
		/// 285 is this node's own type code. GetChildRole maps that same code to the body role, so
		/// a using statement nested as another using statement's body is classified as the body.
		/// </summary>
		public UsingStatementStub() : base(285) {
		}

		/// <summary>
		/// The cast works only when the runtime object also implements IUsingStatement.
		/// </summary>
		public override void Accept(ElementVisitor visitor) {
			visitor.VisitUsingStatement((IUsingStatement) this);
		}

		public override void Accept(TreeNodeVisitor visitor) {
			visitor.VisitUsingStatementNode(this);
		}

		/// <summary>
		/// Maps a child's type code to its slot. Code 84 goes to the keyword role, 89 and 90 to the
		/// parentheses, and only 241 to the declaration role 38. One long list goes to expression
		/// role 37 and another to the body role. Any code not listed returns NONE, so a caller
		/// can't tell that child apart from unrecognised content.
		/// </summary>
		public override ChildRole GetChildRole(TreeElement child) {
			switch (child.type) {
				// The expression-role and body-role code lists here must match the case lists in
				// the setters below. If a code is added in one place but not the other, the
				// accessors and the setters will disagree about that child.
				case 84 : return ((ChildRole) 35);
				case 89 : return ChildRole.CSHARP_LPAR;
				case 90 : return ChildRole.CSHARP_RPAR;
				case 164 : return ((ChildRole) 37);
				case 167 : return ((ChildRole) 37);
				case 169 : return ((ChildRole) 37);
				case 170 : return ((ChildRole) 37);
				case 175 : return ((ChildRole) 37);
				case 176 : return ((ChildRole) 37);
				case 177 : return ((ChildRole) 37);
				case 178 : return ((ChildRole) 37);
				case 179 : return ChildRole.CSHARP_BODY;
				case 180 : return ChildRole.CSHARP_BODY;
				case 181 : return ((ChildRole) 37);
				case 183 : return ((ChildRole) 37);
				case 184 : return ChildRole.CSHARP_BODY;
				case 187 : return ((ChildRole) 37);
				case 188 : return ((ChildRole) 37);
				case 189 : return ((ChildRole) 37);
				case 193 : return ChildRole.CSHARP_BODY;
				case 195 : return ChildRole.CSHARP_BODY;
				case 199 : return ChildRole.CSHARP_BODY;
				case 200 : return ((ChildRole) 37);
				case 201 : return ChildRole.CSHARP_BODY;
				case 206 : return ((ChildRole) 37);
				case 209 : return ChildRole.CSHARP_BODY;
				case 215 : return ChildRole.CSHARP_BODY;
				case 217 : return ChildRole.CSHARP_BODY;
				case 221 : return ChildRole.CSHARP_BODY;
				case 222 : return ChildRole.CSHARP_BODY;
				case 223 : return ChildRole.CSHARP_BODY;
				case 226 : return ((ChildRole) 37);
				case 227 : return ((ChildRole) 37);
				case 230 : return ChildRole.CSHARP_BODY;
				case 231 : return ((ChildRole) 37);
				case 234 : return ChildRole.CSHARP_BODY;
				case 241 : return ((ChildRole) 38);
				case 242 : return ((ChildRole) 37);
				case 245 : return ((ChildRole) 37);
				case 248 : return ((ChildRole) 37);
				case 249 : return ((ChildRole) 37);
				case 254 : return ((ChildRole) 37);
				case 256 : return ((ChildRole) 37);
				case 257 : return ChildRole.CSHARP_BODY;
				case 258 : return ((ChildRole) 37);
				case 262 : return ChildRole.CSHARP_BODY;
				case 263 : return ChildRole.CSHARP_BODY;
				case 264 : return ((ChildRole) 37);
				case 265 : return ChildRole.CSHARP_BODY;
				case 266 : return ChildRole.CSHARP_BODY;
				case 268 : return ((ChildRole) 37);
				case 269 : return ((ChildRole) 37);
				case 270 : return ((ChildRole) 37);
				case 271 : return ChildRole.CSHARP_BODY;
				case 272 : return ((ChildRole) 37);
				case 275 : return ChildRole.CSHARP_BODY;
				case 277 : return ((ChildRole) 37);
				case 278 : return ((ChildRole) 37);
				case 279 : return ((ChildRole) 37);
				case 281 : return ChildRole.CSHARP_BODY;
				case 285 : return ChildRole.CSHARP_BODY;
				case 286 : return ChildRole.CSHARP_BODY;
			}
			return ChildRole.NONE;
		}

		/// <summary>
		/// Finds the child by role, so any of the many body type codes qualifies.
		/// </summary>
		public IStatement Body {
			get {
				return (IStatement) this.FindChildByRole(ChildRole.CSHARP_BODY);
			}
		}

		/// <summary>
		/// Only type code 241 gets role 38, so this returns a child only when the parentheses hold
		/// that kind of node.
		/// </summary>
		public IMultipleLocalVariableDeclarationNode Declaration {
			get {
				return (IMultipleLocalVariableDeclarationNode) this.FindChildByRole((ChildRole) 38);
			}
		}

		/// <summary>
		/// Finds the child by role 37, so any code in the expression list qualifies.
		/// </summary>
		public IExpression Expression {
			get {
				return (IExpression) this.FindChildByRole((ChildRole) 37);
			}
		}

		public ITokenNode LPar {
			get {
				return (ITokenNode) this.FindChildByRole(ChildRole.CSHARP_LPAR);
			}
		}

		public ITokenNode RPar {
			get {
				return (ITokenNode) this.FindChildByRole(ChildRole.CSHARP_RPAR);
			}
		}

		public ITokenNode UsingKeyword {
			get {
				return (ITokenNode) this.FindChildByRole((ChildRole) 35);
			}
		}

		/// <summary>
		/// Starts from the shared empty array, so when there is no declaration child the caller
		/// gets an empty array rather than null.
		/// </summary>
		public ILocalVariableDeclaration[] VariableDeclarations {
			get {
				CompositeElement tree = this;
				ILocalVariableDeclaration[] ret = EmptyArrays.EMPTY_ILocalVariableDeclaration;

				CompositeElement section = (CompositeElement) tree.FindChildByRole((ChildRole) 38);
				// Gathers only the declaration's own children that have role 36. Other children of
				// the declaration are not included.
				if (section != null)
					ret = (ILocalVariableDeclaration[]) section.FindChildrenByRole((ChildRole) 36, ret);

				return ret;
			}
		}

		/// <summary>
		/// Walks the children in order: keyword 84, left parenthesis 89, the expression or
		/// declaration, right parenthesis 90, then the body. If any checked child is missing or has
		/// an unexpected code, the method returns null and leaves the tree unchanged. Otherwise it
		/// returns the body node it added or replaced, or null after a deletion.
		/// </summary>
		public virtual IStatement SetBody(IStatement param) {
			// The write lock is held for the whole walk and edit, and is released when the using
			// block ends.
			using(WriteLockCookie.Create(this.IsPhysical())) {
				TreeElement prevChild = null;
				TreeElement nextChild = null;
				// A null prevChild asks for the first filtered child, and each later call asks for
				// the child after prevChild.
				TreeElement child = this.GetNextFilteredChild(prevChild);
				if (child == null) return null;
				if (child.type == 84) {
					prevChild = child;
				} else {
					return null;
				}
				child = this.GetNextFilteredChild(prevChild);
				if (child == null) return null;
				if (child.type == 89) {
					prevChild = child;
				} else {
					return null;
				}
				child = this.GetNextFilteredChild(prevChild);
				switch (child.type) {
					case 164 :
					case 167 :
					case 169 :
					case 170 :
					case 175 :
					case 176 :
					case 177 :
					case 178 :
					case 181 :
					case 183 :
					case 187 :
					case 188 :
					case 189 :
					case 200 :
					case 206 :
					case 226 :
					case 227 :
					case 231 :
					case 242 :
					case 245 :
					case 248 :
					case 249 :
					case 254 :
					case 256 :
					case 258 :
					case 264 :
					case 268 :
					case 269 :
					case 270 :
					case 272 :
					case 277 :
					case 278 :
					case 279 : {
						// prevChild still points at the left parenthesis, so this call returns the
						// same child that the outer switch just checked. That child then becomes
						// prevChild.
						child = this.GetNextFilteredChild(prevChild);
						if (child == null) return null;
						switch (child.type) {
							case 169 :
							case 175 :
							case 264 :
							case 277 :
							case 242 :
							case 245 :
							case 189 :
							case 183 :
							case 170 :
							case 164 :
							case 278 :
							case 226 :
							case 231 :
							case 227 :
							case 256 :
							case 176 :
							case 249 :
							case 187 :
							case 258 :
							case 269 :
							case 206 :
							case 177 :
							case 272 :
							case 254 :
							case 268 :
							case 181 :
							case 248 :
							case 270 :
							case 200 :
							case 279 :
							case 167 :
							case 178 :
							case 188 : {
								prevChild = child;
								break;
							}
							default : {
								return null;
							}
						}
						break;
					}
					case 241 : {
						// As in the expression case, this re-reads the same child and accepts it
						// only if its code is 241.
						child = this.GetNextFilteredChild(prevChild);
						if (child == null) return null;
						if (child.type == 241) {
							prevChild = child;
						} else {
							return null;
						}
						break;
					}
					default : {
						return null;
					}
				}
				// The right parenthesis has to follow directly after the expression or declaration
				// for the body slot to be reached.
				child = this.GetNextFilteredChild(prevChild);
				if (child == null) return null;
				if (child.type == 90) {
					prevChild = child;
				} else {
					return null;
				}
				child = this.GetNextFilteredChild(prevChild);
				// When nothing follows the right parenthesis, param is appended after it and
				// returned as the new body.
				if (child == null) return (IStatement) ModifyUtil.AddChildAfter(this, prevChild, (ITreeNode) param);
				// The child after the right parenthesis must have a body-role code. Any other code
				// makes the method return null without editing.
				switch (child.type) {
					case 179 :
					case 180 :
					case 184 :
					case 193 :
					case 199 :
					case 201 :
					case 215 :
					case 217 :
					case 221 :
					case 222 :
					case 223 :
					case 234 :
					case 257 :
					case 263 :
					case 265 :
					case 266 :
					case 271 :
					case 275 :
					case 281 :
					case 285 :
					case 286 :
					case 195 :
					case 209 :
					case 230 :
					case 262 : {
						// prevChild is still the right parenthesis, so this call and the one at
						// the next level both return that same body child.
						child = this.GetNextFilteredChild(prevChild);
						switch (child.type) {
							case 179 :
							case 201 :
							case 223 :
							case 263 :
							case 199 :
							case 215 :
							case 217 :
							case 286 :
							case 180 :
							case 193 :
							case 221 :
							case 222 :
							case 257 :
							case 265 :
							case 266 :
							case 184 :
							case 271 :
							case 234 :
							case 285 :
							case 275 :
							case 281 :
							case 195 :
							case 209 :
							case 230 :
							case 262 : {
								child = this.GetNextFilteredChild(prevChild);
								if (child == null) {
									nextChild = prevChild = (TreeElement) ModifyUtil.AddChildAfter(this, prevChild, (ITreeNode) param);
									break;
								}
								// Uses GetChildRole to confirm the child is in the body slot
								// before it is overwritten.
								if (this.GetChildRole(child) == ChildRole.CSHARP_BODY) {
									if (param != null) {
										nextChild = prevChild = (TreeElement) ModifyUtil.ReplaceChild(child, (ITreeNode) param);
									}
									else {
										// When param is null, the body is deleted. nextChild stays
										// null, so the method returns null.
										prevChild = this.GetNextFilteredChild(child);
										ModifyUtil.DeleteChild(child);
									}
								}
								else {
									nextChild = (TreeElement) ModifyUtil.AddChildBefore(child, (ITreeNode) param);
									prevChild = child;
								}
								break;
							}
							default : {
								return null;
							}
						}
						break;
					}
					default : {
						return null;
					}
				}
				// nextChild is the node that ended up in the body slot, as returned by ModifyUtil.
				return (IStatement) nextChild;
			}
		}
		
		/// <summary>
		/// Uses the same keyword and parenthesis walk as SetBody, then edits the slot right after
		/// the left parenthesis whatever its occupant is. Example: for children "using ( x ) s",
		/// where x has an expression code, the inner switch accepts x and replaces it with param.
		/// Setting a declaration therefore displaces an existing expression, because the slot holds
		/// one or the other.
		/// </summary>
		public virtual IMultipleLocalVariableDeclarationNode SetDeclaration(IMultipleLocalVariableDeclarationNode param) {
			using(WriteLockCookie.Create(this.IsPhysical())) {
				TreeElement prevChild = null;
				TreeElement nextChild = null;
				TreeElement child = this.GetNextFilteredChild(prevChild);
				if (child == null) return null;
				if (child.type == 84) {
					prevChild = child;
				} else {
					return null;
				}
				child = this.GetNextFilteredChild(prevChild);
				if (child == null) return null;
				if (child.type == 89) {
					prevChild = child;
				} else {
					return null;
				}
				// Unlike the two children before it, this child is read without a null check
				// before its type code is used.
				child = this.GetNextFilteredChild(prevChild);
				switch (child.type) {
					case 164 :
					case 167 :
					case 169 :
					case 170 :
					case 175 :
					case 176 :
					case 177 :
					case 178 :
					case 181 :
					case 183 :
					case 187 :
					case 188 :
					case 189 :
					case 200 :
					case 206 :
					case 226 :
					case 227 :
					case 231 :
					case 242 :
					case 245 :
					case 248 :
					case 249 :
					case 254 :
					case 256 :
					case 258 :
					case 264 :
					case 268 :
					case 269 :
					case 270 :
					case 272 :
					case 277 :
					case 278 :
					case 279 : {
						child = this.GetNextFilteredChild(prevChild);
						// If no child follows, param is appended after the left parenthesis and
						// returned.
						if (child == null) {
							nextChild = prevChild = (TreeElement) ModifyUtil.AddChildAfter(this, prevChild, (ITreeNode) param);
						}
						else {
							switch (child.type) {
								case 169 :
								case 175 :
								case 264 :
								case 277 :
								case 242 :
								case 245 :
								case 189 :
								case 183 :
								case 170 :
								case 164 :
								case 278 :
								case 226 :
								case 231 :
								case 227 :
								case 256 :
								case 176 :
								case 249 :
								case 187 :
								case 258 :
								case 269 :
								case 206 :
								case 177 :
								case 272 :
								case 254 :
								case 268 :
								case 181 :
								case 248 :
								case 270 :
								case 200 :
								case 279 :
								case 167 :
								case 178 :
								case 188 : {
									// A null param removes the current occupant of the slot.
									// prevChild moves to the child after it, and the method
									// returns null.
									if (param != null) {
										nextChild = prevChild = (TreeElement) ModifyUtil.ReplaceChild(child, (ITreeNode) param);
									}
									else {
										prevChild = this.GetNextFilteredChild(child);
										ModifyUtil.DeleteChild(child);
									}
									break;
								}
								default : {
									nextChild = (TreeElement) ModifyUtil.AddChildBefore(child, (ITreeNode) param);
									prevChild = child;
									break;
								}
							}
						}
						break;
					}
					// The slot already holds a 241 declaration, which is replaced or deleted in
					// the same way.
					case 241 : {
						child = this.GetNextFilteredChild(prevChild);
						if (child == null) {
							nextChild = prevChild = (TreeElement) ModifyUtil.AddChildAfter(this, prevChild, (ITreeNode) param);
						}
						else {
							switch (child.type) {
								case 241 : {
									if (param != null) {
										nextChild = prevChild = (TreeElement) ModifyUtil.ReplaceChild(child, (ITreeNode) param);
									}
									else {
										prevChild = this.GetNextFilteredChild(child);
										ModifyUtil.DeleteChild(child);
									}
									break;
								}
								default : {
									nextChild = (TreeElement) ModifyUtil.AddChildBefore(child, (ITreeNode) param);
									prevChild = child;
									break;
								}
							}
						}
						break;
					}
					default : {
						return null;
					}
				}
				return (IMultipleLocalVariableDeclarationNode) nextChild;
			}
		}
		
		/// <summary>
		/// Mirrors SetDeclaration step for step. Example: for "using ( d ) s", where d has code
		/// 241, the 241 branch replaces d with the expression param, so the slot changes from a
		/// declaration to an expression.
		/// </summary>
		public virtual IExpression SetExpression(IExpression param) {
			using(WriteLockCookie.Create(this.IsPhysical())) {
				TreeElement prevChild = null;
				TreeElement nextChild = null;
				TreeElement child = this.GetNextFilteredChild(prevChild);
				if (child == null) return null;
				if (child.type == 84) {
					prevChild = child;
				} else {
					return null;
				}
				child = this.GetNextFilteredChild(prevChild);
				if (child == null) return null;
				if (child.type == 89) {
					prevChild = child;
				} else {
					return null;
				}
				child = this.GetNextFilteredChild(prevChild);
				switch (child.type) {
					case 164 :
					case 167 :
					case 169 :
					case 170 :
					case 175 :
					case 176 :
					case 177 :
					case 178 :
					case 181 :
					case 183 :
					case 187 :
					case 188 :
					case 189 :
					case 200 :
					case 206 :
					case 226 :
					case 227 :
					case 231 :
					case 242 :
					case 245 :
					case 248 :
					case 249 :
					case 254 :
					case 256 :
					case 258 :
					case 264 :
					case 268 :
					case 269 :
					case 270 :
					case 272 :
					case 277 :
					case 278 :
					case 279 : {
						child = this.GetNextFilteredChild(prevChild);
						if (child == null) {
							nextChild = prevChild = (TreeElement) ModifyUtil.AddChildAfter(this, prevChild, (ITreeNode) param);
						}
						else {
							switch (child.type) {
								case 169 :
								case 175 :
								case 264 :
								case 277 :
								case 242 :
								case 245 :
								case 189 :
								case 183 :
								case 170 :
								case 164 :
								case 278 :
								case 226 :
								case 231 :
								case 227 :
								case 256 :
								case 176 :
								case 249 :
								case 187 :
								case 258 :
								case 269 :
								case 206 :
								case 177 :
								case 272 :
								case 254 :
								case 268 :
								case 181 :
								case 248 :
								case 270 :
								case 200 :
								case 279 :
								case 167 :
								case 178 :
								case 188 : {
									// Replacing keeps the position between the parentheses. The
									// method returns the node that ModifyUtil reports as inserted.
									if (param != null) {
										nextChild = prevChild = (TreeElement) ModifyUtil.ReplaceChild(child, (ITreeNode) param);
									}
									else {
										prevChild = this.GetNextFilteredChild(child);
										ModifyUtil.DeleteChild(child);
									}
									break;
								}
								default : {
									nextChild = (TreeElement) ModifyUtil.AddChildBefore(child, (ITreeNode) param);
									prevChild = child;
									break;
								}
							}
						}
						break;
					}
					case 241 : {
						child = this.GetNextFilteredChild(prevChild);
						if (child == null) {
							nextChild = prevChild = (TreeElement) ModifyUtil.AddChildAfter(this, prevChild, (ITreeNode) param);
						}
						else {
							switch (child.type) {
								case 241 : {
									// This replaces a declaration with an expression. After that,
									// Declaration and VariableDeclarations find nothing in role
									// 38.
									if (param != null) {
										nextChild = prevChild = (TreeElement) ModifyUtil.ReplaceChild(child, (ITreeNode) param);
									}
									else {
										prevChild = this.GetNextFilteredChild(child);
										ModifyUtil.DeleteChild(child);
									}
									break;
								}
								default : {
									nextChild = (TreeElement) ModifyUtil.AddChildBefore(child, (ITreeNode) param);
									prevChild = child;
									break;
								}
							}
						}
						break;
					}
					default : {
						return null;
					}
				}
				return (IExpression) nextChild;
			}
		}

		/// <summary>
		/// Returns the same fixed text for every instance, whatever its children are.
		/// </summary>
		public override string ToString() {
			return "IUsingStatement";
		}
	}

	#endregion
	
	

}
