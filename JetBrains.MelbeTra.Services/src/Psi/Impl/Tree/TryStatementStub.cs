/*
 * Represents a try statement whose filtered children are expected in this order: try keyword, try
 * block, any number of catch clauses of type 220 or 260, then an optional finally keyword and
 * finally block. Both blocks have type 179, so GetChildRole finds their roles by position, while
 * the getters read children back by role. SetTry and SetFinallyBlock walk the same order under a
 * write lock and return null without changes when the order breaks. The catch helpers delegate to
 * ChildRoleUtil, with the try block and finally keyword as default anchors.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{

	using JetBrains.MelbeTra.Shell;

	internal class TryStatementStub : StatementBase, ITryStatementNode, ITryStatement
	{
		/// <summary>
		/// Numeric roles belong to this node type; CSHARP_BLOCK marks the try block and CSHARP_BODY
		/// the finally block.
		/// </summary>
		public const ChildRole KEYWORD1 = (ChildRole)35;
		public const ChildRole CSHARP_BLOCK = ChildRole.CSHARP_BLOCK;
		public const ChildRole CATCH = (ChildRole)37;
		public const ChildRole KEYWORD2 = (ChildRole)38;
		public const ChildRole CSHARP_BODY = ChildRole.CSHARP_BODY;

		internal TryStatementStub() : base(266)
		{
		}

		public override void Accept(ElementVisitor visitor)
		{
			visitor.VisitTryStatement(this);
		}

		public override void Accept(TreeNodeVisitor visitor)
		{
			visitor.VisitTryStatementNode(this);
		}

		/// <summary>
		/// Keywords and catch clauses are classified by type alone, while any other child, such as
		/// a type-179 block, is located by walking the children from the start. For example, in try
		/// {A} catch (...) {...} finally {B}, {A} is the first type-179 child and gets
		/// CSHARP_BLOCK, and {B}, reached after the catches and the finally keyword, gets
		/// CSHARP_BODY.
		/// </summary>
		public override ChildRole GetChildRole(TreeElement child)
		{
		 switch(child.type)
		{
			case TokenType.FINALLY_KEYWORD:
			{
			   return KEYWORD2;
			}
			case TokenType.TRY_KEYWORD:
			{
			   return KEYWORD1;
			}
			case 220:
			{
			   return CATCH;
			}
			case 260:
			{
			   return CATCH;
			}
		}
		TreeElement first = GetNextFilteredChild(null);
		  if(first == null)
		{
		return ChildRole.NONE;
		}
		  // A node that is not a direct child cannot match any position in the walk.
		  if(child.parent != this)
		{
		return ChildRole.NONE;
		}
		  if (first.type == TokenType.TRY_KEYWORD)
		{
		  if (first == child)
		{
		return KEYWORD1;
		}
		  first = GetNextFilteredChild(first);
		  if(first == null)
		{
		return ChildRole.NONE;
		}
		}
		else
		{
		return ChildRole.NONE;
		}
		  if(first.type == 179)
		{
		  if (first == child)
		{
		return CSHARP_BLOCK;
		}
		  first = GetNextFilteredChild(first);
		  if(first == null)
		{
		return ChildRole.NONE;
		}
		}
		else
		{
		return ChildRole.NONE;
		}
		  // Skips the whole run of catch clauses; the first child of another type ends the run.
		  while (first.type == 220 || first.type == 260)
		{
		  if (first == child)
		{
		return CATCH;
		}
		  first = GetNextFilteredChild(first);
		  if(first == null)
		{
		return ChildRole.NONE;
		}
		}
		  if(first.type == TokenType.FINALLY_KEYWORD)
		{
		  if (first == child)
		{
		return KEYWORD2;
		}
		  first = GetNextFilteredChild(first);
		  if(first == null)
		{
		return ChildRole.NONE;
		}
		  if (first.type == 179)
		{
		  if (first == child)
		{
		return CSHARP_BODY;
		}
		}
		else
		{
		return ChildRole.NONE;
		}
		}

		   // Reached when the child after the catches is not a finally keyword, for example a
		   // type-179 block with no keyword before it.
		   return ChildRole.NONE;
		}

		public ICatchClause[] Catches
		{
			get
			{
				return (ICatchClause[]) FindChildrenByRole(CATCH, EmptyArrays.EMPTY_ICatchClause);
			}
		}

		public IBlock FinallyBlock
		{
			get
			{
				return (IBlock) FindChildByRole(CSHARP_BODY);
			}
		}

		public ITokenNode FinallyKeyword
		{
			get
			{
				return (ITokenNode) FindChildByRole(KEYWORD2);
			}
		}

		public IBlock Try
		{
			get
			{
				return (IBlock) FindChildByRole(ChildRole.CSHARP_BLOCK);
			}
		}

		public ITokenNode TryKeyword
		{
			get
			{
				return (ITokenNode) FindChildByRole(KEYWORD1);
			}
		}

		/// <summary>
		/// Walks the try keyword and try block, returning null unchanged if either is missing, then
		/// skips all catch clauses. A missing finally part is built by appending a new finally
		/// keyword and then the block. An existing block is replaced, or, when param is null, both
		/// the keyword and the block are deleted and null is returned.
		/// </summary>
		public virtual IBlock SetFinallyBlock(IBlock param)
		{
			TreeElement lastChild = null;
			IBlock result;
			using(WriteLockCookie.Create(IsPhysical()))
			{
				lastChild = null;
				result = null;
				TreeElement first = GetNextFilteredChild(lastChild);
				if (first == null)
				{
					return result;
				}
				if (first.type == TokenType.TRY_KEYWORD)
				{
					lastChild = first;
				}
				else
				{
					return result;
				}
				first = GetNextFilteredChild(lastChild);
				if (first == null)
				{
					return result;
				}
				if (first.type == 179)
				{
					lastChild = first;
				}
				else
				{
					return result;
				}
				// Leaves lastChild on the last catch clause, or on the try block when there are no
				// catch clauses.
				while(true)
				{
					first = GetNextFilteredChild(lastChild);
					if (first == null || (first.type != 220 && first.type != 260))
					{
						break;
					}
					lastChild = first;
				}
				// The child after the catches decides the case: nothing, a finally keyword, or
				// anything else, which aborts the edit.
				first = GetNextFilteredChild(lastChild);
				if (first == null)
				{
					if (param == null)
					{
						return result;
					}
					// The new keyword becomes lastChild, so the block is then appended after it.
					lastChild = (TreeElement) ModifyUtil.AddChildAfter(this, lastChild, TreeElementFactory.CreateTreeElement(TokenType.FINALLY_KEYWORD));
				}
				else if (first.type == TokenType.FINALLY_KEYWORD)
				{
					if (param != null)
					{
						lastChild = first;
					}
					else
					{
						// lastChild stays before the keyword so the finally block is found next.
						ModifyUtil.DeleteChild(first);
					}
				}
				else
				{
					return result;
				}
				first = GetNextFilteredChild(lastChild);
				if (first == null)
				{
					result = (IBlock) (lastChild = (TreeElement) ModifyUtil.AddChildAfter(this, lastChild, (ITreeNode) param));
					return result;
				}
				if (first.type == 179)
				{
					if (param != null)
					{
						result = (IBlock) (lastChild = (TreeElement) ModifyUtil.ReplaceChild(first, (ITreeNode) param));
					}
					else
					{
						lastChild = GetNextFilteredChild(first);
						ModifyUtil.DeleteChild(first);
					}
				}
				else
				{
					result = (IBlock) ModifyUtil.AddChildBefore(first, (ITreeNode) param);
					lastChild = first;
				}
				return result;
			}
		}

		/// <summary>
		/// Same pattern as SwitchStatementStub.SetBlock, but only the try keyword comes before the
		/// block: it appends, replaces, deletes or inserts before the next child, and returns the
		/// new block or null.
		/// </summary>
		public virtual IBlock SetTry(IBlock param)
		{
			TreeElement lastChild = null;
			IBlock result;
			using(WriteLockCookie.Create(IsPhysical()))
			{
				lastChild = null;
				result = null;
				TreeElement first = GetNextFilteredChild(lastChild);
				if (first == null)
				{
					return result;
				}
				if (first.type == TokenType.TRY_KEYWORD)
				{
					lastChild = first;
				}
				else
				{
					return result;
				}
				first = GetNextFilteredChild(lastChild);
				if (first == null)
				{
					result = (IBlock) (lastChild = (TreeElement) ModifyUtil.AddChildAfter(this, lastChild, (ITreeNode) param));
					return result;
				}
				if (first.type == 179)
				{
					if (param != null)
					{
						result = (IBlock) (lastChild = (TreeElement) ModifyUtil.ReplaceChild(first, (ITreeNode) param));
					}
					else
					{
						lastChild = GetNextFilteredChild(first);
						ModifyUtil.DeleteChild(first);
					}
				}
				else
				{
					result = (IBlock) ModifyUtil.AddChildBefore(first, (ITreeNode) param);
					lastChild = first;
				}
				return result;
			}
		}

		public override string ToString()
		{
			return "ITryStatement";
		}

		/// <summary>
		/// With no anchor a catch clause goes last, before the finally part.
		/// </summary>
		public ICatchClause AddCatcheBefore(ICatchClause param, ICatchClause anchor)
		{
			// KEYWORD2, the finally keyword role, is the default position anchor, and a null
			// anchor is passed through as null.
			return (ICatchClause) ChildRoleUtil.AddBefore(this, param.ToTreeNode(), anchor == null ? null : anchor.ToTreeNode(), KEYWORD2).ToElement();
		}

		/// <summary>
		/// With no anchor a catch clause goes first, after the try block.
		/// </summary>
		public ICatchClause AddCatcheAfter(ICatchClause param, ICatchClause anchor)
		{
			// CSHARP_BLOCK, the try block role, is the default anchor here.
			return (ICatchClause) ChildRoleUtil.AddAfter(this, param.ToTreeNode(), anchor == null ? null : anchor.ToTreeNode(), CSHARP_BLOCK).ToElement();
		}

		public void RemoveCatche(ICatchClause param)
		{
			ChildRoleUtil.Remove(param.ToTreeNode());
		}
	}
}
