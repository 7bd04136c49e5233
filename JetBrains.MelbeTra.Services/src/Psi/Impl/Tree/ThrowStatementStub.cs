/*
 * Models a throw statement node whose children are classified by type code into keyword,
 * thrown-expression and semicolon roles. The getters find children by role, and SetException edits
 * the child list under a write lock. SetException walks the filtered children in order: the
 * keyword first, then the expression or whatever follows it.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{

	using JetBrains.MelbeTra.Shell;

	/// <summary>
	/// Node for a throw statement: throw keyword, optional exception expression, semicolon.
	/// </summary>
	internal class ThrowStatementStub : StatementBase, IThrowStatementNode, IThrowStatement
	{
		public const ChildRole KEYWORD = (ChildRole)35;
		public const ChildRole EXPR = (ChildRole)36;
		public const ChildRole CSHARP_SEMICOLON = ChildRole.CSHARP_SEMICOLON;

		internal ThrowStatementStub() : base(265)
		{
		}

		public override void Accept(ElementVisitor visitor)
		{
			visitor.VisitThrowStatement(this);
		}

		public override void Accept(TreeNodeVisitor visitor)
		{
			visitor.VisitThrowStatementNode(this);
		}

		/// <summary>
		/// Any child code not listed here, such as whitespace or a comment, gets NONE, so it is
		/// never returned by the role getters.
		/// </summary>
		public override ChildRole GetChildRole(TreeElement child)
		{
			short type = child.type;
			// The expression type list here must stay equal to the one in SetException.
			switch (type)
			{
				case TokenType.THROW_KEYWORD:
					return KEYWORD;
				case TokenType.SEMICOLON:
					return CSHARP_SEMICOLON;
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
					return EXPR;
			}

			return ChildRole.NONE;
		}

		public IExpression Exception
		{
			get
			{
				// Null when no child has the EXPR role, as for a bare "throw;" statement.
				return (IExpression) FindChildByRole(EXPR);
			}
		}

		public ITokenNode Semicolon
		{
			get
			{
				return (ITokenNode) FindChildByRole(ChildRole.CSHARP_SEMICOLON);
			}
		}

		public ITokenNode ThrowKeyword
		{
			get
			{
				return (ITokenNode) FindChildByRole(KEYWORD);
			}
		}

		/// <summary>
		/// Sets, replaces or, with a null param, removes the thrown expression, returning null if
		/// the node does not start with the throw keyword.
		/// </summary>
		public virtual IExpression SetException(IExpression param)
		{
			TreeElement lastChild = null;
			IExpression result;
			using(WriteLockCookie.Create(IsPhysical()))
			{
				lastChild = null;
				result = null;
				// Passing a null previous child asks for the first filtered child, which must be
				// the throw keyword or nothing is changed.
				TreeElement first = GetNextFilteredChild(lastChild);
				if (first == null)
				{
					return result;
				}
				if (first.type == TokenType.THROW_KEYWORD)
				{
					lastChild = first;
				}
				else
				{
					return result;
				}
				// Only the keyword is present: the expression is appended after it.
				first = GetNextFilteredChild(lastChild);
				if (first == null)
				{
					result = (IExpression) (lastChild = (TreeElement) ModifyUtil.AddChildAfter(this, lastChild, (ITreeNode) param));
					return result;
				}
				// Same expression codes as GetChildRole, in another order. An existing expression
				// is replaced by param, or deleted when param is null.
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
					// The child after the keyword is not an expression, for example the semicolon,
					// so the new one goes in front of it: "throw ;" with param e becomes "throw
					// e;".
					result = (IExpression) ModifyUtil.AddChildBefore(first, (ITreeNode) param);
					lastChild = first;
				}
				// Null after a deletion, because result is only set when a node is added or
				// replaced.
				return result;
			}
		}

		/// <summary>
		/// Returns a fixed interface name, not the statement's text.
		/// </summary>
		public override string ToString()
		{
			return "IThrowStatement";
		}}
}
