/*
 * Implements the syntax-tree node for a switch label. GetChildRole sorts children by type code
 * into a keyword, a value expression and a colon, and the getters read those roles.
 * SetValueExpression edits the expression slot under a write lock cookie. The code accepts two
 * keyword types, 18 and 26, but only a label whose first child has type 18 can have its expression
 * set.
 */
using System.IO;
using JetBrains.MelbeTra;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Psi.Impl.Tree;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Impl.Types;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Impl.Reflection;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
	internal abstract class SwitchLabelStatementStub : StatementBase
	{
		public SwitchLabelStatementStub() : base (262)
		{
		}
		
		public const ChildRole KEYWORD = ((ChildRole) 35);
		public const ChildRole CSHARP_CONSTANT_EXPRESSION = ChildRole.CSHARP_CONSTANT_EXPRESSION;
		public const ChildRole CSHARP_COLON = ChildRole.CSHARP_COLON;
		/// <summary>
		/// Types 18 and 26 both map to KEYWORD, and 104 maps to the colon. Every other listed type
		/// maps to the constant-expression role, so any of those node kinds counts as the label's
		/// value. All remaining types get NONE.
		/// </summary>
		public override ChildRole GetChildRole(TreeElement child)
		{
			switch(child.type)
			{
				case 18: return KEYWORD;
				case 26: return KEYWORD;
				case 167: return ChildRole.CSHARP_CONSTANT_EXPRESSION;
				case 272: return ChildRole.CSHARP_CONSTANT_EXPRESSION;
				case 245: return ChildRole.CSHARP_CONSTANT_EXPRESSION;
				case 258: return ChildRole.CSHARP_CONSTANT_EXPRESSION;
				case 248: return ChildRole.CSHARP_CONSTANT_EXPRESSION;
				case 178: return ChildRole.CSHARP_CONSTANT_EXPRESSION;
				case 200: return ChildRole.CSHARP_CONSTANT_EXPRESSION;
				case 231: return ChildRole.CSHARP_CONSTANT_EXPRESSION;
				case 226: return ChildRole.CSHARP_CONSTANT_EXPRESSION;
				case 242: return ChildRole.CSHARP_CONSTANT_EXPRESSION;
				case 227: return ChildRole.CSHARP_CONSTANT_EXPRESSION;
				case 254: return ChildRole.CSHARP_CONSTANT_EXPRESSION;
				case 270: return ChildRole.CSHARP_CONSTANT_EXPRESSION;
				case 269: return ChildRole.CSHARP_CONSTANT_EXPRESSION;
				case 268: return ChildRole.CSHARP_CONSTANT_EXPRESSION;
				case 176: return ChildRole.CSHARP_CONSTANT_EXPRESSION;
				case 279: return ChildRole.CSHARP_CONSTANT_EXPRESSION;
				case 189: return ChildRole.CSHARP_CONSTANT_EXPRESSION;
				case 170: return ChildRole.CSHARP_CONSTANT_EXPRESSION;
				case 264: return ChildRole.CSHARP_CONSTANT_EXPRESSION;
				case 183: return ChildRole.CSHARP_CONSTANT_EXPRESSION;
				case 164: return ChildRole.CSHARP_CONSTANT_EXPRESSION;
				case 104: return ChildRole.CSHARP_COLON;
				case 278: return ChildRole.CSHARP_CONSTANT_EXPRESSION;
				case 177: return ChildRole.CSHARP_CONSTANT_EXPRESSION;
				case 206: return ChildRole.CSHARP_CONSTANT_EXPRESSION;
				case 188: return ChildRole.CSHARP_CONSTANT_EXPRESSION;
				case 169: return ChildRole.CSHARP_CONSTANT_EXPRESSION;
				case 277: return ChildRole.CSHARP_CONSTANT_EXPRESSION;
				case 175: return ChildRole.CSHARP_CONSTANT_EXPRESSION;
				case 256: return ChildRole.CSHARP_CONSTANT_EXPRESSION;
				case 181: return ChildRole.CSHARP_CONSTANT_EXPRESSION;
				case 187: return ChildRole.CSHARP_CONSTANT_EXPRESSION;
				case 249: return ChildRole.CSHARP_CONSTANT_EXPRESSION;
			}
			return ChildRole.NONE;
		}
		/// <summary>
		/// Sets, replaces or removes the value after a type-18 keyword and returns the node placed,
		/// or null. For example, with keyword, expression and colon, a non-null param replaces the
		/// expression. With only keyword and colon, param is inserted before the colon. A null
		/// param deletes an existing expression, or does nothing when there is none.
		/// </summary>
		public virtual IExpression SetValueExpression(IExpression  param)
		{
			using(WriteLockCookie.Create(IsPhysical()))
			{
				TreeElement anchor = null;
				TreeElement child = null;
				TreeElement firstElement;
				firstElement = GetNextFilteredChild(null);
				// If the first child has type 26, or any type other than 18, the method skips the
				// edit and returns null.
				if (firstElement.type == 18)
				{
					firstElement = GetNextFilteredChild(anchor);
					if (firstElement == null)
						return (IExpression) child;
					if (firstElement.type == 18)
						anchor = firstElement;
					else
						return (IExpression) child;
				firstElement = GetNextFilteredChild(anchor);
				if (firstElement == null)
				{
					// No child follows the keyword: a non-null param is appended after it, and a
					// null param leaves the label unchanged.
					if (param != null)
						child = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, param);
				}
				else
					if (firstElement.type == 169 || firstElement.type == 175 || firstElement.type == 264 || firstElement.type == 277 || firstElement.type == 242 || firstElement.type == 245 || firstElement.type == 189 || firstElement.type == 183 || firstElement.type == 170 || firstElement.type == 164 || firstElement.type == 278 || firstElement.type == 226 || firstElement.type == 231 || firstElement.type == 227 || firstElement.type == 256 || firstElement.type == 176 || firstElement.type == 249 || firstElement.type == 187 || firstElement.type == 258 || firstElement.type == 269 || firstElement.type == 206 || firstElement.type == 177 || firstElement.type == 272 || firstElement.type == 254 || firstElement.type == 268 || firstElement.type == 181 || firstElement.type == 248 || firstElement.type == 270 || firstElement.type == 200 || firstElement.type == 279 || firstElement.type == 167 || firstElement.type == 178 || firstElement.type == 188)
					{
						// The type list tested above is the same set that GetChildRole maps to
						// CSHARP_CONSTANT_EXPRESSION, so an existing value is either replaced in
						// place or, for a null param, deleted.
						if (param != null)
							child = anchor = (TreeElement)ModifyUtil.ReplaceChild(firstElement, param);
						else
						{
							anchor = GetNextFilteredChild(firstElement);
							ModifyUtil.DeleteChild(firstElement);
						}
					}
					else
					{
						// Another child, such as the colon, follows the keyword: a non-null param
						// goes before it and that child stays.
						if (param != null)
							child = (TreeElement)ModifyUtil.AddChildBefore(firstElement, param);
						anchor = firstElement;
					}
				}
				else
					if (firstElement.type != 26) { return null; }
				return (IExpression) child;
			}
		}
		/// <summary>
		/// The node in the constant-expression role, or null; which of the two keyword types the
		/// label has is read through Keyword.
		/// </summary>
		public IExpression ValueExpression
		{
			get
			{
				return (IExpression) FindChildByRole(ChildRole.CSHARP_CONSTANT_EXPRESSION);
			}
		}
		public ITokenNode Keyword
		{
			get
			{
				return (ITokenNode) FindChildByRole(KEYWORD);
			}
		}
		public ITokenNode Colon
		{
			get
			{
				return (ITokenNode) FindChildByRole(ChildRole.CSHARP_COLON);
			}
		}
		public override string ToString()
		{
			return "ISwitchLabelStatement";
		}
	}
}
