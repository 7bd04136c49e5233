/*
 * Represents a switch statement node whose filtered children are expected in this order: switch
 * keyword, left parenthesis, condition, right parenthesis, block. GetChildRole gives each child a
 * role from its type, and the getters read children back through FindChildByRole with those roles.
 * SetBlock and SetCondition walk the same fixed order under a write lock. Each returns null
 * without changes as soon as a child is missing or out of place; otherwise it inserts, replaces or
 * deletes its target child.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{

	using JetBrains.MelbeTra.Shell;

	internal class SwitchStatementStub : StatementBase, ISwitchStatementNode, ISwitchStatement
	{
		/// <summary>
		/// KEYWORD and CONDITION are numeric roles of this node type, while the parenthesis and
		/// block roles reuse shared ChildRole values, which the getters query directly.
		/// </summary>
		public const ChildRole KEYWORD = (ChildRole)35;
		public const ChildRole CSHARP_LPAR = ChildRole.CSHARP_LPAR;
		public const ChildRole CONDITION = (ChildRole)37;
		public const ChildRole CSHARP_RPAR = ChildRole.CSHARP_RPAR;
		public const ChildRole CSHARP_BLOCK = ChildRole.CSHARP_BLOCK;

		internal SwitchStatementStub() : base(263)
		{
		}

		/// <summary>
		/// Element visitors get the ISwitchStatement view of this node, and tree-node visitors,
		/// below, get the ISwitchStatementNode view.
		/// </summary>
		public override void Accept(ElementVisitor visitor)
		{
			visitor.VisitSwitchStatement(this);
		}

		public override void Accept(TreeNodeVisitor visitor)
		{
			visitor.VisitSwitchStatementNode(this);
		}

		/// <summary>
		/// Roles depend only on the child's type, not its position. The set of types given
		/// CONDITION here matches the set tested in SetBlock and SetCondition, so a change to one
		/// list has to be made in all three.
		/// </summary>
		public override ChildRole GetChildRole(TreeElement child)
		{
			short type = child.type;
			switch (type)
			{
				case TokenType.SWITCH_KEYWORD:
					return KEYWORD;
				case TokenType.LPARENTH:
					return CSHARP_LPAR;
				case TokenType.RPARENTH:
					return CSHARP_RPAR;
				// Type 179 is also the type the setters treat as the block.
				case 179:
					return CSHARP_BLOCK;
				case 164:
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
				case 189:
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
				case 269:
				case 270:
				case 272:
				case 277:
				case 278:
				case 279:
					return CONDITION;
			}

			return ChildRole.NONE;
		}

		public IBlock Block
		{
			get
			{
				return (IBlock) FindChildByRole(ChildRole.CSHARP_BLOCK);
			}
		}

		public IExpression Condition
		{
			get
			{
				// The cast assumes every child type mapped to CONDITION implements IExpression.
				return (IExpression) FindChildByRole(CONDITION);
			}
		}

		public ITokenNode LPar
		{
			get
			{
				return (ITokenNode) FindChildByRole(ChildRole.CSHARP_LPAR);
			}
		}

		public ITokenNode RPar
		{
			get
			{
				return (ITokenNode) FindChildByRole(ChildRole.CSHARP_RPAR);
			}
		}

		public ITokenNode SwitchKeyword
		{
			get
			{
				return (ITokenNode) FindChildByRole(KEYWORD);
			}
		}

		/// <summary>
		/// Walks past the keyword, left parenthesis, condition and right parenthesis, returning
		/// null unchanged if any is absent or of another type. It then appends param at the end,
		/// replaces an existing type-179 child, deletes that child when param is null, or inserts
		/// param before whatever other child follows. For example, with children switch ( x ) and
		/// no block, param is added after the right parenthesis and returned.
		/// </summary>
		public virtual IBlock SetBlock(IBlock param)
		{
			TreeElement lastChild = null;
			IBlock result;
			// The whole walk and edit run inside the write-lock cookie, created with IsPhysical().
			using(WriteLockCookie.Create(IsPhysical()))
			{
				lastChild = null;
				result = null;
				TreeElement first = GetNextFilteredChild(lastChild);
				if (first == null)
				{
					return result;
				}
				if (first.type == TokenType.SWITCH_KEYWORD)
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
				if (first.type == TokenType.LPARENTH)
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
				if (first.type == 169 || first.type == 175 || first.type == 264 || first.type == 277 || first.type == 242 || first.type == 245 || first.type == 189 || first.type == 183 || first.type == 170 || first.type == 164 || first.type == 278 || first.type == 226 || first.type == 231 || first.type == 227 || first.type == 256 || first.type == 176 || first.type == 249 || first.type == 187 || first.type == 258 || first.type == 269 || first.type == 206 || first.type == 177 || first.type == 272 || first.type == 254 || first.type == 268 || first.type == 181 || first.type == 248 || first.type == 270 || first.type == 200 || first.type == 279 || first.type == 167 || first.type == 178 || first.type == 188)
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
				if (first.type == TokenType.RPARENTH)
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
						// After a deletion the result stays null.
						lastChild = GetNextFilteredChild(first);
						ModifyUtil.DeleteChild(first);
					}
				}
				else
				{
					// The following child is not a block, so param goes in front of it and that
					// child is kept.
					result = (IBlock) ModifyUtil.AddChildBefore(first, (ITreeNode) param);
					lastChild = first;
				}
				return result;
			}
		}

		/// <summary>
		/// Follows the same walk as SetBlock but stops after the left parenthesis. With nothing
		/// after it, param is appended; a child of a condition type is replaced, or deleted when
		/// param is null; any other child, such as the right parenthesis, gets param inserted
		/// before it.
		/// </summary>
		public virtual IExpression SetCondition(IExpression param)
		{
			TreeElement lastChild = null;
			IExpression result;
			using(WriteLockCookie.Create(IsPhysical()))
			{
				lastChild = null;
				result = null;
				TreeElement first = GetNextFilteredChild(lastChild);
				if (first == null)
				{
					return result;
				}
				if (first.type == TokenType.SWITCH_KEYWORD)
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
				if (first.type == TokenType.LPARENTH)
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
					result = (IExpression) (lastChild = (TreeElement) ModifyUtil.AddChildAfter(this, lastChild, (ITreeNode) param));
					return result;
				}
				if (first.type == 169 || first.type == 175 || first.type == 264 || first.type == 277 || first.type == 242 || first.type == 245 || first.type == 189 || first.type == 183 || first.type == 170 || first.type == 164 || first.type == 278 || first.type == 226 || first.type == 231 || first.type == 227 || first.type == 256 || first.type == 176 || first.type == 249 || first.type == 187 || first.type == 258 || first.type == 269 || first.type == 206 || first.type == 177 || first.type == 272 || first.type == 254 || first.type == 268 || first.type == 181 || first.type == 248 || first.type == 270 || first.type == 200 || first.type == 279 || first.type == 167 || first.type == 178 || first.type == 188)
				{
					if (param != null)
					{
						result = (IExpression) (lastChild = (TreeElement) ModifyUtil.ReplaceChild(first, (ITreeNode) param));
					}
					else
					{
						lastChild = GetNextFilteredChild(first);
						ModifyUtil.DeleteChild(first);
					}
				}
				else
				{
					result = (IExpression) ModifyUtil.AddChildBefore(first, (ITreeNode) param);
					lastChild = first;
				}
				return result;
			}
		}

		/// <summary>
		/// ToString gives the interface name rather than the source text.
		/// </summary>
		public override string ToString()
		{
			return "ISwitchStatement";
		}}
}
