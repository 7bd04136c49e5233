/*
 * Defines tree nodes for a do statement and an element-access expression. Each node assigns its
 * children to roles by numeric node type and offers typed getters and setters over those roles.
 * The getters ask FindChildByRole for the role constants that GetChildRole returns. The Set
 * methods walk the children in source order with a cursor, match each expected slot by type, and
 * then insert, replace or delete the child in the target slot. Every setter holds a write lock for
 * the whole edit and returns the node now in the slot, or null when the slot was deleted or the
 * children don't follow the expected order.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Shell;
/// <summary>
/// Node for a do statement. Its setters walk the children in this order: the KEYWORD token (type
/// 28), a body statement, the KEYWORD2 token (type 88), CSHARP_LPAR (type 89), then the condition;
/// GetChildRole also recognises CSHARP_RPAR (type 90) and CSHARP_SEMICOLON (type 95).
/// </summary>
internal class DoStatementStub : StatementBase, IDoStatementNode, IStatementNode, _IStatementNode, ITreeNode, IDoStatement, IStatement, _IStatement, IElement{
/// <summary>
/// Passes node type 199 to the base. This class's GetChildRole maps that same type to CSHARP_BODY,
/// so a do statement nested directly as the body of another one is taken as its body.
/// </summary>
internal DoStatementStub() : base(199)
{
}

/// <summary>
/// KEYWORD, KEYWORD2 and CONDITION are plain casts of 35, 61 and 63, while the other four constants
/// reuse shared ChildRole members; only the child types listed in GetChildRole ever get these
/// roles.
/// </summary>
public const ChildRole KEYWORD = (ChildRole) (35);
public const ChildRole CSHARP_BODY = ChildRole.CSHARP_BODY;
public const ChildRole KEYWORD2 = (ChildRole) (61);
public const ChildRole CSHARP_LPAR = ChildRole.CSHARP_LPAR;
public const ChildRole CONDITION = (ChildRole) (63);
public const ChildRole CSHARP_RPAR = ChildRole.CSHARP_RPAR;
public const ChildRole CSHARP_SEMICOLON = ChildRole.CSHARP_SEMICOLON;

/// <summary>
/// There are two visitor entry points: element visitors reach this node through VisitDoStatement,
/// and tree-node visitors through VisitDoStatementNode.
/// </summary>
public override void Accept(ElementVisitor visitor)
{
	visitor.VisitDoStatement(this);
}

public override void Accept(TreeNodeVisitor visitor)
{
	visitor.VisitDoStatementNode(this);
}

/// <summary>
/// The slot depends on the child's type alone, not on its position. For example, a child of type
/// 164 is CONDITION and one of type 209 is CSHARP_BODY wherever it sits, because many statement
/// types share CSHARP_BODY and many expression types share CONDITION. A type with no case here gets
/// ChildRole.NONE and matches none of the roles above.
/// </summary>
public override ChildRole GetChildRole(TreeElement child)
{
	switch (child.type) {
	case 209:
		return ChildRole.CSHARP_BODY;
	case 285:
		return ChildRole.CSHARP_BODY;
	case 90:
		return ChildRole.CSHARP_RPAR;
	case 217:
		return ChildRole.CSHARP_BODY;
	case 180:
		return ChildRole.CSHARP_BODY;
	case 215:
		return ChildRole.CSHARP_BODY;
	case 199:
		return ChildRole.CSHARP_BODY;
	// Type 88 is the only type given KEYWORD2. WhileKeyword reads it, and SetCondition's walk
	// expects it right after the body.
	case 88:
		return KEYWORD2;
	case 266:
		return ChildRole.CSHARP_BODY;
	case 193:
		return ChildRole.CSHARP_BODY;
	case 28:
		return KEYWORD;
	case 234:
		return ChildRole.CSHARP_BODY;
	case 184:
		return ChildRole.CSHARP_BODY;
	case 286:
		return ChildRole.CSHARP_BODY;
	case 201:
		return ChildRole.CSHARP_BODY;
	case 257:
		return ChildRole.CSHARP_BODY;
	case 275:
		return ChildRole.CSHARP_BODY;
	case 262:
		return ChildRole.CSHARP_BODY;
	case 95:
		return ChildRole.CSHARP_SEMICOLON;
	case 281:
		return ChildRole.CSHARP_BODY;
	case 164:
		return CONDITION;
	case 167:
		return CONDITION;
	case 169:
		return CONDITION;
	case 170:
		return CONDITION;
	case 175:
		return CONDITION;
	case 176:
		return CONDITION;
	case 177:
		return CONDITION;
	case 178:
		return CONDITION;
	case 181:
		return CONDITION;
	case 183:
		return CONDITION;
	case 187:
		return CONDITION;
	case 188:
		return CONDITION;
	case 189:
		return CONDITION;
	case 200:
		return CONDITION;
	case 206:
		return CONDITION;
	case 226:
		return CONDITION;
	case 227:
		return CONDITION;
	case 231:
		return CONDITION;
	case 242:
		return CONDITION;
	case 245:
		return CONDITION;
	case 248:
		return CONDITION;
	case 249:
		return CONDITION;
	case 254:
		return CONDITION;
	case 256:
		return CONDITION;
	case 258:
		return CONDITION;
	case 264:
		return CONDITION;
	case 268:
		return CONDITION;
	case 269:
		return CONDITION;
	case 270:
		return CONDITION;
	case 272:
		return CONDITION;
	case 277:
		return CONDITION;
	case 278:
		return CONDITION;
	case 279:
		return CONDITION;
	case 179:
		return ChildRole.CSHARP_BODY;
	case 222:
		return ChildRole.CSHARP_BODY;
	case 195:
		return ChildRole.CSHARP_BODY;
	case 223:
		return ChildRole.CSHARP_BODY;
	case 263:
		return ChildRole.CSHARP_BODY;
	case 89:
		return ChildRole.CSHARP_LPAR;
	case 265:
		return ChildRole.CSHARP_BODY;
	case 221:
		return ChildRole.CSHARP_BODY;
	case 230:
		return ChildRole.CSHARP_BODY;
	case 271:
		return ChildRole.CSHARP_BODY;
	default:
		return ChildRole.NONE;
	}
}

/// <summary>
/// The getters below differ only in the role they look up and the interface they cast the result
/// to. Each one finds a child only if GetChildRole has given that child the role.
/// </summary>
public IStatement Body
{
	get
	{
		return (IStatement) FindChildByRole(ChildRole.CSHARP_BODY);
	}}
public IExpression Condition
{
	get
	{
		return (IExpression) FindChildByRole(CONDITION);
	}}
/// <summary>
/// Reads the KEYWORD role, which GetChildRole gives only to type 28.
/// </summary>
public ITokenNode DoKeyword
{
	get
	{
		return (ITokenNode) FindChildByRole(KEYWORD);
	}}
public ITokenNode LPar
{
	get
	{
		return (ITokenNode) FindChildByRole(ChildRole.CSHARP_LPAR);
	}}
public ITokenNode RPar
{
	get
	{
		return (ITokenNode) FindChildByRole(ChildRole.CSHARP_RPAR);
	}}
public ITokenNode Semicolon
{
	get
	{
		return (ITokenNode) FindChildByRole(ChildRole.CSHARP_SEMICOLON);
	}}
public ITokenNode WhileKeyword
{
	get
	{
		return (ITokenNode) FindChildByRole(KEYWORD2);
	}}
/// <summary>
/// Puts param in the body slot right after the KEYWORD child. An existing body is replaced by
/// param, or deleted when param is null. Returns the node now in the slot, or null after a deletion
/// or when the first child is not type 28.
/// </summary>
public virtual IStatement SetBody(IStatement param)
{
	// The using block disposes the write-lock cookie on every exit path, including each early
	// return below.
	using(WriteLockCookie.Create(IsPhysical()))
	{
		// firstChild is a cursor: GetNextFilteredChild(firstChild) gives the child after it, and
		// the code relies on a null cursor giving the first child. oldNode stays null unless a
		// node is added or replaced.
		TreeElement firstChild = null;
		TreeElement oldNode = null;
		{
			TreeElement tmpNode = GetNextFilteredChild(firstChild);
			if(tmpNode == null)
				return (IStatement) oldNode;
			else{
				// Type 28 is the only type GetChildRole maps to KEYWORD. Any other first child
				// means the layout is not the expected one, so nothing is edited.
				if(tmpNode.type == 28)
					firstChild = tmpNode;
				else
					return (IStatement) oldNode;
			}
		}
		{
			TreeElement tmpNode = GetNextFilteredChild(firstChild);
			// With no child after the do keyword, the new body is appended after it. Otherwise the
			// next child is checked against every statement type that can be a body; any other
			// type drops to the final check.
			if(tmpNode == null)
				oldNode = firstChild = (TreeElement) ModifyUtil.AddChildAfter(this, firstChild, (ITreeNode) param);
			else if(tmpNode.type == 179 || tmpNode.type == 180 || tmpNode.type == 184 || tmpNode.type == 193 || tmpNode.type == 199 || tmpNode.type == 201 || tmpNode.type == 215 || tmpNode.type == 217 || tmpNode.type == 221 || tmpNode.type == 222 || tmpNode.type == 223 || tmpNode.type == 234 || tmpNode.type == 257 || tmpNode.type == 263 || tmpNode.type == 265 || tmpNode.type == 266 || tmpNode.type == 271 || tmpNode.type == 275 || tmpNode.type == 281 || tmpNode.type == 285 || tmpNode.type == 286 || tmpNode.type == 195 || tmpNode.type == 209 || tmpNode.type == 230 || tmpNode.type == 262)
			{
				tmpNode = GetNextFilteredChild(firstChild);
				// Any body type goes on to the insert, replace or delete step below.
				if(GetChildRole(tmpNode) == ChildRole.CSHARP_BODY)
				{
					// The cursor is still on the keyword, so this reads the same child again; that
					// child becomes the target of the replace or delete.
					tmpNode = GetNextFilteredChild(firstChild);
					if(tmpNode == null)
						oldNode = firstChild = (TreeElement) ModifyUtil.AddChildAfter(this, firstChild, (ITreeNode) param);
					else{
						if(GetChildRole(tmpNode) == ChildRole.CSHARP_BODY)
						{
							// A null param means removal. The cursor moves to the following child
							// before the body is deleted, and oldNode stays null, so the method
							// returns null.
							if(param != null)
								oldNode = firstChild = (TreeElement) ModifyUtil.ReplaceChild(tmpNode, (ITreeNode) param);
							else{
								firstChild = GetNextFilteredChild(tmpNode);
								ModifyUtil.DeleteChild(tmpNode);
							}
						}else{
							oldNode = (TreeElement) ModifyUtil.AddChildBefore(tmpNode, (ITreeNode) param);
							firstChild = tmpNode;
						}
					}
				}else{
					// Any type outside both lists returns null.
					if(!(tmpNode.type == 201 || tmpNode.type == 223 || tmpNode.type == 263 || tmpNode.type == 199 || tmpNode.type == 215 || tmpNode.type == 217 || tmpNode.type == 286 || tmpNode.type == 180 || tmpNode.type == 193 || tmpNode.type == 221 || tmpNode.type == 222 || tmpNode.type == 257 || tmpNode.type == 265 || tmpNode.type == 266 || tmpNode.type == 184 || tmpNode.type == 271 || tmpNode.type == 234 || tmpNode.type == 285 || tmpNode.type == 275 || tmpNode.type == 281))
						return null;
				}
			}else{
				// For example, when type 88 follows the keyword directly, no body is inserted and
				// the method returns null.
				if(!(tmpNode.type == 195 || tmpNode.type == 209 || tmpNode.type == 230 || tmpNode.type == 262))
					return null;
			}
		}
		// Holds the appended or replacing node, or null after a deletion.
		return (IStatement) oldNode;
	}
}
/// <summary>
/// Walks KEYWORD (28), the body, KEYWORD2 (88) and CSHARP_LPAR (89) in that order, then edits the
/// condition slot. A mismatch anywhere along the way returns null without editing. At the slot, a
/// missing child means param is appended, a condition-typed child is replaced (or deleted when
/// param is null), and any other child gets param inserted before it.
/// </summary>
public virtual IExpression SetCondition(IExpression param)
{
	using(WriteLockCookie.Create(IsPhysical()))
	{
		TreeElement firstChild = null;
		TreeElement oldNode = null;
		{
			TreeElement tmpNode = GetNextFilteredChild(firstChild);
			if(tmpNode == null)
				return (IExpression) oldNode;
			else{
				if(tmpNode.type == 28)
					firstChild = tmpNode;
				else
					return (IExpression) oldNode;
			}
		}
		{
			// The body is matched in two steps. First its type is sorted into a group: the list
			// below, or the four types checked further down. Then each group reads the same child
			// again and confirms its exact type before moving the cursor past it. Example: a body
			// of type 263 is in this list, then falls into the 223-or-263 group, then its own
			// branch, which leaves firstChild on it.
			TreeElement tmpNode = GetNextFilteredChild(firstChild);
			if(tmpNode.type == 179 || tmpNode.type == 180 || tmpNode.type == 184 || tmpNode.type == 193 || tmpNode.type == 199 || tmpNode.type == 201 || tmpNode.type == 215 || tmpNode.type == 217 || tmpNode.type == 221 || tmpNode.type == 222 || tmpNode.type == 223 || tmpNode.type == 234 || tmpNode.type == 257 || tmpNode.type == 263 || tmpNode.type == 265 || tmpNode.type == 266 || tmpNode.type == 271 || tmpNode.type == 275 || tmpNode.type == 281 || tmpNode.type == 285 || tmpNode.type == 286)
			{
				tmpNode = GetNextFilteredChild(firstChild);
				if(tmpNode.type == 179)
				{
					tmpNode = GetNextFilteredChild(firstChild);
					if(tmpNode == null)
						return (IExpression) oldNode;
					else{
						if(tmpNode.type == 179)
							firstChild = tmpNode;
						else
							return (IExpression) oldNode;
					}
				}else{
					if(tmpNode.type == 201)
					{
						tmpNode = GetNextFilteredChild(firstChild);
						if(tmpNode == null)
							return (IExpression) oldNode;
						else{
							if(tmpNode.type == 201)
								firstChild = tmpNode;
							else
								return (IExpression) oldNode;
						}
					}else{
						if(tmpNode.type == 223 || tmpNode.type == 263)
						{
							tmpNode = GetNextFilteredChild(firstChild);
							if(tmpNode.type == 223)
							{
								tmpNode = GetNextFilteredChild(firstChild);
								if(tmpNode == null)
									return (IExpression) oldNode;
								else{
									if(tmpNode.type == 223)
										firstChild = tmpNode;
									else
										return (IExpression) oldNode;
								}
							}else{
								if(tmpNode.type == 263)
								{
									tmpNode = GetNextFilteredChild(firstChild);
									if(tmpNode == null)
										return (IExpression) oldNode;
									else{
										if(tmpNode.type == 263)
											firstChild = tmpNode;
										else
											return (IExpression) oldNode;
									}
								}else
									return null;
							}
						}else{
							if(tmpNode.type == 199 || tmpNode.type == 215 || tmpNode.type == 217 || tmpNode.type == 286)
							{
								tmpNode = GetNextFilteredChild(firstChild);
								if(tmpNode.type == 286)
								{
									tmpNode = GetNextFilteredChild(firstChild);
									if(tmpNode == null)
										return (IExpression) oldNode;
									else{
										if(tmpNode.type == 286)
											firstChild = tmpNode;
										else
											return (IExpression) oldNode;
									}
								}else{
									if(tmpNode.type == 199)
									{
										tmpNode = GetNextFilteredChild(firstChild);
										if(tmpNode == null)
											return (IExpression) oldNode;
										else{
											if(tmpNode.type == 199)
												firstChild = tmpNode;
											else
												return (IExpression) oldNode;
										}
									}else{
										if(tmpNode.type == 215)
										{
											tmpNode = GetNextFilteredChild(firstChild);
											if(tmpNode == null)
												return (IExpression) oldNode;
											else{
												if(tmpNode.type == 215)
													firstChild = tmpNode;
												else
													return (IExpression) oldNode;
											}
										}else{
											if(tmpNode.type == 217)
											{
												tmpNode = GetNextFilteredChild(firstChild);
												if(tmpNode == null)
													return (IExpression) oldNode;
												else{
													if(tmpNode.type == 217)
														firstChild = tmpNode;
													else
														return (IExpression) oldNode;
												}
											}else
												return null;
										}
									}
								}
							}else{
								if(tmpNode.type == 180 || tmpNode.type == 193 || tmpNode.type == 221 || tmpNode.type == 222 || tmpNode.type == 257 || tmpNode.type == 265)
								{
									tmpNode = GetNextFilteredChild(firstChild);
									if(tmpNode.type == 180)
									{
										tmpNode = GetNextFilteredChild(firstChild);
										if(tmpNode == null)
											return (IExpression) oldNode;
										else{
											if(tmpNode.type == 180)
												firstChild = tmpNode;
											else
												return (IExpression) oldNode;
										}
									}else{
										if(tmpNode.type == 193)
										{
											tmpNode = GetNextFilteredChild(firstChild);
											if(tmpNode == null)
												return (IExpression) oldNode;
											else{
												if(tmpNode.type == 193)
													firstChild = tmpNode;
												else
													return (IExpression) oldNode;
											}
										}else{
											if(tmpNode.type == 221 || tmpNode.type == 222)
											{
												tmpNode = GetNextFilteredChild(firstChild);
												if(tmpNode.type == 222)
												{
													tmpNode = GetNextFilteredChild(firstChild);
													if(tmpNode == null)
														return (IExpression) oldNode;
													else{
														if(tmpNode.type == 222)
															firstChild = tmpNode;
														else
															return (IExpression) oldNode;
													}
												}else{
													if(tmpNode.type == 221)
													{
														tmpNode = GetNextFilteredChild(firstChild);
														if(tmpNode == null)
															return (IExpression) oldNode;
														else{
															if(tmpNode.type == 221)
																firstChild = tmpNode;
															else
																return (IExpression) oldNode;
														}
													}else
														return null;
												}
											}else{
												if(tmpNode.type == 257)
												{
													tmpNode = GetNextFilteredChild(firstChild);
													if(tmpNode == null)
														return (IExpression) oldNode;
													else{
														if(tmpNode.type == 257)
															firstChild = tmpNode;
														else
															return (IExpression) oldNode;
													}
												}else{
													if(tmpNode.type == 265)
													{
														tmpNode = GetNextFilteredChild(firstChild);
														if(tmpNode == null)
															return (IExpression) oldNode;
														else{
															if(tmpNode.type == 265)
																firstChild = tmpNode;
															else
																return (IExpression) oldNode;
														}
													}else
														return null;
												}
											}
										}
									}
								}else{
									if(tmpNode.type == 266)
									{
										tmpNode = GetNextFilteredChild(firstChild);
										if(tmpNode == null)
											return (IExpression) oldNode;
										else{
											if(tmpNode.type == 266)
												firstChild = tmpNode;
											else
												return (IExpression) oldNode;
										}
									}else{
										if(tmpNode.type == 184)
										{
											tmpNode = GetNextFilteredChild(firstChild);
											if(tmpNode == null)
												return (IExpression) oldNode;
											else{
												if(tmpNode.type == 184)
													firstChild = tmpNode;
												else
													return (IExpression) oldNode;
											}
										}else{
											if(tmpNode.type == 271)
											{
												tmpNode = GetNextFilteredChild(firstChild);
												if(tmpNode == null)
													return (IExpression) oldNode;
												else{
													if(tmpNode.type == 271)
														firstChild = tmpNode;
													else
														return (IExpression) oldNode;
												}
											}else{
												if(tmpNode.type == 234)
												{
													tmpNode = GetNextFilteredChild(firstChild);
													if(tmpNode == null)
														return (IExpression) oldNode;
													else{
														if(tmpNode.type == 234)
															firstChild = tmpNode;
														else
															return (IExpression) oldNode;
													}
												}else{
													if(tmpNode.type == 285)
													{
														tmpNode = GetNextFilteredChild(firstChild);
														if(tmpNode == null)
															return (IExpression) oldNode;
														else{
															if(tmpNode.type == 285)
																firstChild = tmpNode;
															else
																return (IExpression) oldNode;
														}
													}else{
														if(tmpNode.type == 275)
														{
															tmpNode = GetNextFilteredChild(firstChild);
															if(tmpNode == null)
																return (IExpression) oldNode;
															else{
																if(tmpNode.type == 275)
																	firstChild = tmpNode;
																else
																	return (IExpression) oldNode;
															}
														}else{
															if(tmpNode.type == 281)
															{
																tmpNode = GetNextFilteredChild(firstChild);
																if(tmpNode == null)
																	return (IExpression) oldNode;
																else{
																	if(tmpNode.type == 281)
																		firstChild = tmpNode;
																	else
																		return (IExpression) oldNode;
																}
															}else
																return null;
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}else{
				// These are the four remaining body types. Together with the list above they cover
				// every type GetChildRole maps to CSHARP_BODY, so any other type in this position
				// returns null.
				if(tmpNode.type == 195 || tmpNode.type == 209 || tmpNode.type == 230 || tmpNode.type == 262)
				{
					tmpNode = GetNextFilteredChild(firstChild);
					if(tmpNode.type == 209)
					{
						tmpNode = GetNextFilteredChild(firstChild);
						if(tmpNode == null)
							return (IExpression) oldNode;
						else{
							if(tmpNode.type == 209)
								firstChild = tmpNode;
							else
								return (IExpression) oldNode;
						}
					}else{
						if(tmpNode.type == 195)
						{
							tmpNode = GetNextFilteredChild(firstChild);
							if(tmpNode == null)
								return (IExpression) oldNode;
							else{
								if(tmpNode.type == 195)
									firstChild = tmpNode;
								else
									return (IExpression) oldNode;
							}
						}else{
							if(tmpNode.type == 230)
							{
								tmpNode = GetNextFilteredChild(firstChild);
								if(tmpNode == null)
									return (IExpression) oldNode;
								else{
									if(tmpNode.type == 230)
										firstChild = tmpNode;
									else
										return (IExpression) oldNode;
								}
							}else{
								if(tmpNode.type == 262)
								{
									tmpNode = GetNextFilteredChild(firstChild);
									if(tmpNode == null)
										return (IExpression) oldNode;
									else{
										if(tmpNode.type == 262)
											firstChild = tmpNode;
										else
											return (IExpression) oldNode;
									}
								}else
									return null;
							}
						}
					}
				}else
					return null;
			}
		}
		{
			// After the body, type 88 and then type 89 must follow in that order. A missing child
			// or another type stops the walk and returns oldNode, which is still null.
			TreeElement tmpNode = GetNextFilteredChild(firstChild);
			if(tmpNode == null)
				return (IExpression) oldNode;
			else{
				if(tmpNode.type == 88)
					firstChild = tmpNode;
				else
					return (IExpression) oldNode;
			}
		}
		{
			TreeElement tmpNode = GetNextFilteredChild(firstChild);
			if(tmpNode == null)
				return (IExpression) oldNode;
			else{
				if(tmpNode.type == 89)
					firstChild = tmpNode;
				else
					return (IExpression) oldNode;
			}
		}
		{
			// The condition slot follows CSHARP_LPAR. Example: children 28, 209, 88, 89, 90, 95
			// reach here with the cursor on 89. Type 90 is not a condition type, so param is
			// inserted before it and the inserted node is returned.
			TreeElement tmpNode = GetNextFilteredChild(firstChild);
			if(tmpNode == null)
				return (IExpression) (oldNode = firstChild = (TreeElement) ModifyUtil.AddChildAfter(this, firstChild, (ITreeNode) param));
			else if(tmpNode.type == 169 || tmpNode.type == 175 || tmpNode.type == 264 || tmpNode.type == 277 || tmpNode.type == 242 || tmpNode.type == 245 || tmpNode.type == 189 || tmpNode.type == 183 || tmpNode.type == 170 || tmpNode.type == 164 || tmpNode.type == 278 || tmpNode.type == 226 || tmpNode.type == 231 || tmpNode.type == 227 || tmpNode.type == 256 || tmpNode.type == 176 || tmpNode.type == 249 || tmpNode.type == 187 || tmpNode.type == 258 || tmpNode.type == 269 || tmpNode.type == 206 || tmpNode.type == 177 || tmpNode.type == 272 || tmpNode.type == 254 || tmpNode.type == 268 || tmpNode.type == 181 || tmpNode.type == 248 || tmpNode.type == 270 || tmpNode.type == 200 || tmpNode.type == 279 || tmpNode.type == 167 || tmpNode.type == 178 || tmpNode.type == 188)
			{
				// The list above holds exactly the 33 types GetChildRole maps to CONDITION. With a
				// null param the matched child is deleted and the method returns null.
				if(param != null)
					return (IExpression) (oldNode = firstChild = (TreeElement) ModifyUtil.ReplaceChild(tmpNode, (ITreeNode) param));
				else{
					firstChild = GetNextFilteredChild(tmpNode);
					ModifyUtil.DeleteChild(tmpNode);
				}
			}else{
				// Any other child here, such as type 90, means there is no condition, so param
				// goes in front of it and the cursor moves to that child.
				oldNode = (TreeElement) ModifyUtil.AddChildBefore(tmpNode, (ITreeNode) param);
				firstChild = tmpNode;
			}
		}
		return (IExpression) oldNode;
	}
}

/// <summary>
/// Returns a fixed interface name, not the node's source text.
/// </summary>
public override string ToString()
{
	return "IDoStatement";
}
}


/// <summary>
/// Abstract node for an element access, with node type 200 passed to the base. Its setters expect
/// the operand first, then CSHARP_LBRACKET (type 93), then the argument list (type 166).
/// GetChildRole also places type 94 under CSHARP_RBRACKET.
/// </summary>
internal abstract class ElementAccessExpressionStub : ExpressionBase
{
public ElementAccessExpressionStub() : base(200)
{
}

/// <summary>
/// OP has the same value, 35, as DoStatementStub.KEYWORD, and ARGUMENT_LIST is 37; both are plain
/// casts.
/// </summary>
public const ChildRole OP = (ChildRole) (35);
public const ChildRole CSHARP_LBRACKET = ChildRole.CSHARP_LBRACKET;
public const ChildRole ARGUMENT_LIST = (ChildRole) (37);
public const ChildRole CSHARP_RBRACKET = ChildRole.CSHARP_RBRACKET;

/// <summary>
/// Fifteen expression types map to OP, and type 200 is one of them, so an element-access node
/// nested as the first child counts as the operand. All fifteen are also among the condition types
/// DoStatementStub accepts.
/// </summary>
public override ChildRole GetChildRole(TreeElement child)
{
	switch (child.type) {
	case 94:
		return ChildRole.CSHARP_RBRACKET;
	case 166:
		return ARGUMENT_LIST;
	case 93:
		return ChildRole.CSHARP_LBRACKET;
	case 175:
		return OP;
	case 167:
		return OP;
	case 200:
		return OP;
	case 264:
		return OP;
	case 183:
		return OP;
	case 270:
		return OP;
	case 279:
		return OP;
	case 248:
		return OP;
	case 231:
		return OP;
	case 226:
		return OP;
	case 277:
		return OP;
	case 254:
		return OP;
	case 249:
		return OP;
	case 245:
		return OP;
	case 268:
		return OP;
	default:
		return ChildRole.NONE;
	}
}

public IArgumentListNode ArgumentList
{
	get
	{
		return (IArgumentListNode) FindChildByRole(ARGUMENT_LIST);
	}}
public ITokenNode LBracket
{
	get
	{
		return (ITokenNode) FindChildByRole(ChildRole.CSHARP_LBRACKET);
	}}
public IExpression Operand
{
	get
	{
		return (IExpression) FindChildByRole(OP);
	}}
public ITokenNode RBracket
{
	get
	{
		return (ITokenNode) FindChildByRole(ChildRole.CSHARP_RBRACKET);
	}}
/// <summary>
/// Collects the CSHARP_ARGUMENT children of the ARGUMENT_LIST child, not of this node. Because
/// retVal starts as the shared empty array, a node without an argument list returns that array
/// rather than null.
/// </summary>
public IArgument[] Arguments
{
	get
	{
		CompositeElement compositeNode = this;
		IArgument[] retVal = EmptyArrays.EMPTY_IArgument;
		CompositeElement tmpNode = (CompositeElement) compositeNode.FindChildByRole(ARGUMENT_LIST);
		if(tmpNode != null)
		{
			retVal = (IArgument[]) tmpNode.FindChildrenByRole(ChildRole.CSHARP_ARGUMENT, retVal);
		}
		return retVal;
	}}
/// <summary>
/// Requires the first child to be one of the fifteen OP types and the next to be type 93; otherwise
/// it returns null and edits nothing. Example: children 175, 93, 94 reach the slot with the cursor
/// on 93; type 94 is not 166, so the list is inserted between the brackets and returned.
/// </summary>
public virtual IArgumentListNode SetArgumentList(IArgumentListNode param)
{
	using(WriteLockCookie.Create(IsPhysical()))
	{
		TreeElement firstChild = null;
		TreeElement oldNode = null;
		{
			TreeElement tmpNode = GetNextFilteredChild(firstChild);
			if(tmpNode == null)
				return (IArgumentListNode) oldNode;
			else{
				// These are the same fifteen types as the OP cases in GetChildRole. The operand
				// must come first, or the bracket and the list are never reached.
				if(tmpNode.type == 175 || tmpNode.type == 167 || tmpNode.type == 200 || tmpNode.type == 264 || tmpNode.type == 183 || tmpNode.type == 270 || tmpNode.type == 279 || tmpNode.type == 248 || tmpNode.type == 231 || tmpNode.type == 226 || tmpNode.type == 277 || tmpNode.type == 254 || tmpNode.type == 249 || tmpNode.type == 245 || tmpNode.type == 268)
					firstChild = tmpNode;
				else
					return (IArgumentListNode) oldNode;
			}
		}
		{
			TreeElement tmpNode = GetNextFilteredChild(firstChild);
			if(tmpNode == null)
				return (IArgumentListNode) oldNode;
			else{
				if(tmpNode.type == 93)
					firstChild = tmpNode;
				else
					return (IArgumentListNode) oldNode;
			}
		}
		{
			TreeElement tmpNode = GetNextFilteredChild(firstChild);
			// The cursor is on the type-93 child here. With nothing after it the list is appended;
			// a type-166 child is replaced, or deleted when param is null.
			if(tmpNode == null)
				return (IArgumentListNode) (oldNode = firstChild = (TreeElement) ModifyUtil.AddChildAfter(this, firstChild, param));
			else if(tmpNode.type == 166)
			{
				if(param != null)
					return (IArgumentListNode) (oldNode = firstChild = (TreeElement) ModifyUtil.ReplaceChild(tmpNode, param));
				else{
					firstChild = GetNextFilteredChild(tmpNode);
					ModifyUtil.DeleteChild(tmpNode);
				}
			}else{
				oldNode = (TreeElement) ModifyUtil.AddChildBefore(tmpNode, param);
				firstChild = tmpNode;
			}
		}
		return (IArgumentListNode) oldNode;
	}
}
/// <summary>
/// The operand slot is the very first child, so the cursor stays null. With no children, param is
/// added through AddChildAfter with a null anchor. An OP-typed first child is replaced, or deleted
/// when param is null. Any other first child, for example type 93 when the operand is missing, gets
/// param inserted before it. Returns the new node, or null after a deletion.
/// </summary>
public virtual IExpression SetOperand(IExpression param)
{
	using(WriteLockCookie.Create(IsPhysical()))
	{
		TreeElement firstChild = null;
		TreeElement oldNode = null;
		{
			TreeElement tmpNode = GetNextFilteredChild(firstChild);
			if(tmpNode == null)
				return (IExpression) (oldNode = firstChild = (TreeElement) ModifyUtil.AddChildAfter(this, firstChild, (ITreeNode) param));
			else if(tmpNode.type == 175 || tmpNode.type == 167 || tmpNode.type == 200 || tmpNode.type == 264 || tmpNode.type == 183 || tmpNode.type == 270 || tmpNode.type == 279 || tmpNode.type == 248 || tmpNode.type == 231 || tmpNode.type == 226 || tmpNode.type == 277 || tmpNode.type == 254 || tmpNode.type == 249 || tmpNode.type == 245 || tmpNode.type == 268)
			{
				if(param != null)
					return (IExpression) (oldNode = firstChild = (TreeElement) ModifyUtil.ReplaceChild(tmpNode, (ITreeNode) param));
				else{
					firstChild = GetNextFilteredChild(tmpNode);
					ModifyUtil.DeleteChild(tmpNode);
				}
			}else{
				oldNode = (TreeElement) ModifyUtil.AddChildBefore(tmpNode, (ITreeNode) param);
				firstChild = tmpNode;
			}
		}
		return (IExpression) oldNode;
	}
}

/// <summary>
/// Returns a fixed interface name, not the node's source text.
/// </summary>
public override string ToString()
{
	return "IElementAccessExpression";
}

/// <summary>
/// These edit single arguments and are implemented by derived classes. This class only reads
/// arguments through Arguments and swaps the whole list through SetArgumentList.
/// </summary>
public abstract IArgument AddArgumentBefore(IArgument param, IArgument anchor);
public abstract IArgument AddArgumentAfter(IArgument param, IArgument anchor);
public abstract void RemoveArgument(IArgument param);
}
}
