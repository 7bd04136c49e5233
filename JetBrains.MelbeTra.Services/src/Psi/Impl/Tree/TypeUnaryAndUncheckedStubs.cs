/*
 * Defines syntax tree node classes for typeof expressions, type usages, unary operator
 * expressions, unchecked expressions and statements, and address-of expressions. Each class passes
 * a fixed numeric node type to its base constructor and maps each child's numeric type to a
 * ChildRole in GetChildRole. Its typed properties then find children through FindChildByRole using
 * those roles. The Set methods edit the children in place: they walk the filtered children past a
 * fixed prefix of tokens, then replace, delete or insert the node in the next slot, all inside a
 * WriteLockCookie scope.
 */
using System;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
	/// <summary>
	/// Node for a typeof expression, laid out as keyword (type 78), left parenthesis (89), type
	/// usage (267, the value TypeUsageStub passes to its base constructor) and right parenthesis
	/// (90).
	/// </summary>
	internal abstract class TypeofExpressionStub: ExpressionBase, ITypeofExpressionNode, IPrimaryExpressionNode, IUnaryExpressionNode, IExpressionNode, _IExpressionNode, ITreeNode, ITypeofExpression, IExpression, _IExpression, IElement
	{
		/// <summary>
		/// Role 35 is reused as a different role by other classes here (OP_SIGN, AND, the unchecked
		/// keyword). It only gains meaning through the GetChildRole mapping of the class that
		/// declares it.
		/// </summary>
		public const ChildRole KEYWORD = (ChildRole)35;
		public const ChildRole CSHARP_LPAR = ChildRole.CSHARP_LPAR;
		public const ChildRole CSHARP_TYPE = ChildRole.CSHARP_TYPE;
		public const ChildRole CSHARP_RPAR = ChildRole.CSHARP_RPAR;
		// constructor;
		public TypeofExpressionStub(): base((short)268)
		{
		}
		/// <summary>
		/// Double dispatch: the visitor gets the typed element, so the visitor method chosen
		/// depends on this class, not on the static type of the caller's reference.
		/// </summary>
		public override void Accept(ElementVisitor visitor)
		{
			visitor.VisitTypeofExpression(this);
		}
		public override void Accept(TreeNodeVisitor visitor)
		{
			visitor.VisitTypeofExpressionNode(this);
		}
		/// <summary>
		/// Any child type not listed, such as whitespace or comments, gets ChildRole.NONE, so the
		/// role-based properties never return it.
		/// </summary>
		public override ChildRole GetChildRole(TreeElement child)
		{
			switch(child.type)
			{
				case 90: return ChildRole.CSHARP_RPAR;
				case 89: return ChildRole.CSHARP_LPAR;
				case 267: return ChildRole.CSHARP_TYPE;
				case 78: return KEYWORD;
				default: return ChildRole.NONE;
			}
		}
		// properties;
		public ITokenNode LPar { get { return (ITokenNode)FindChildByRole(ChildRole.CSHARP_LPAR); } }
		public ITokenNode RPar { get { return (ITokenNode)FindChildByRole(ChildRole.CSHARP_RPAR); } }
		public ITypeUsageNode TypeName { get { return (ITypeUsageNode)FindChildByRole(ChildRole.CSHARP_TYPE); } }
		/// <summary>
		/// Each property casts whatever FindChildByRole yields for the role. A child filed under
		/// that role but of another runtime type would make the cast throw InvalidCastException.
		/// </summary>
		public ITokenNode TypeofKeyword { get { return (ITokenNode)FindChildByRole(KEYWORD); } }
		// modifiers;
		public virtual ITypeUsageNode SetTypeName(ITypeUsageNode param)
		{
			// The whole edit runs inside the cookie's using scope, so the cookie is disposed even
			// when a ModifyUtil call throws.
			using(WriteLockCookie.Create(IsPhysical()))
			{
				TreeElement anchor, firstChild, result;
				anchor = null;
				result = null;
				// With a null anchor, the first call returns the first filtered child. Each later
				// call with the previous anchor steps one child to the right.
				firstChild = GetNextFilteredChild(anchor);
				// If the keyword or the left parenthesis is missing or out of order, the method
				// returns null and changes nothing. The edit only goes ahead when the prefix
				// matches.
				if (firstChild == null) return (ITypeUsageNode)result;
				if (firstChild.type == 78) anchor = firstChild;
				else return (ITypeUsageNode)result;
				firstChild = GetNextFilteredChild(anchor);
				if (firstChild == null) return (ITypeUsageNode)result;
				if (firstChild.type == 89) anchor = firstChild;
				else return (ITypeUsageNode)result;
				firstChild = GetNextFilteredChild(anchor);
				// Nothing follows the left parenthesis, so param is appended after it and becomes
				// the result.
				if (firstChild == null) result = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, param);
				else if (firstChild.type == 267)
				{
					// An existing type usage is replaced by param. A null param deletes it
					// instead, and the method then returns null.
					if (param != null) result = anchor = (TreeElement)ModifyUtil.ReplaceChild(firstChild, param);
					else
					{
						anchor = GetNextFilteredChild(firstChild);
						ModifyUtil.DeleteChild(firstChild);
					}
				}
				else
				{
					// Another child sits in the slot, so param is inserted in front of it. For
					// example, in typeof() the slot holds the right parenthesis (90), and the new
					// type usage lands between the two parentheses.
					result = (TreeElement)ModifyUtil.AddChildBefore(firstChild, param);
					anchor = firstChild;
				}
				return (ITypeUsageNode)result;
			}
		}
		/// <summary>
		/// Returns a fixed label naming the interface rather than any source text, so string output
		/// shows only the node kind.
		/// </summary>
		public override string ToString()
		{
			return "ITypeofExpression";
		}
	}
	/// <summary>
	/// Node for a type usage. Its children may be a reference name (255), a predefined type
	/// reference (250), and any number of constructor children of types 253 or 276.
	/// </summary>
	internal abstract class TypeUsageStub: CompositeElement, ITypeUsageNode, ITreeNode
	{
		public const ChildRole CSHARP_TYPE = ChildRole.CSHARP_TYPE;
		public const ChildRole PREDEFINED_TYPE = (ChildRole)36;
		public const ChildRole CONSTRUCTOR = (ChildRole)37;
		// constructor;
		public TypeUsageStub(): base((short)267)
		{
		}
		public override void Accept(TreeNodeVisitor visitor)
		{
			visitor.VisitTypeUsageNode(this);
		}
		/// <summary>
		/// Two child types, 253 and 276, both map to CONSTRUCTOR, so TypeConstructors collects both
		/// kinds together.
		/// </summary>
		public override ChildRole GetChildRole(TreeElement child)
		{
			switch(child.type)
			{
				case 255: return ChildRole.CSHARP_TYPE;
				case 253: return CONSTRUCTOR;
				case 276: return CONSTRUCTOR;
				case 250: return PREDEFINED_TYPE;
				default: return ChildRole.NONE;
			}
		}
		// properties;
		public IPredefinedTypeReferenceNode PredefinedType { get { return (IPredefinedTypeReferenceNode)FindChildByRole(PREDEFINED_TYPE); } }
		public IReferenceNameNode Qualification { get { return (IReferenceNameNode)FindChildByRole(ChildRole.CSHARP_TYPE); } }
		/// <summary>
		/// FindChildrenByRole gets a typed empty array as its fallback, which the cast then turns
		/// into an ITypeConstructorNode array.
		/// </summary>
		public ITypeConstructorNode[] TypeConstructors { get { return (ITypeConstructorNode[])FindChildrenByRole(CONSTRUCTOR, EmptyArrays.EMPTY_ITypeConstructorNode); } }
		// modifiers;
		public virtual IPredefinedTypeReferenceNode SetPredefinedType(IPredefinedTypeReferenceNode param)
		{
			using(WriteLockCookie.Create(IsPhysical()))
			{
				TreeElement anchor, firstChild, result;
				anchor = null;
				result = null;
				// The first filtered child is read with no null check, so this method expects at
				// least one child to be present.
				firstChild = GetNextFilteredChild(anchor);
				if (firstChild.type == 255)
				{
					// The anchor is still null here, so this call returns the same first child
					// again. Every branch therefore edits the first child's slot.
					firstChild = GetNextFilteredChild(anchor);
					if (firstChild == null) result = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, param);
					else if (firstChild.type == 255)
					{
						// When the first child is the reference name (255), param replaces it, or
						// a null param deletes it.
						if (param != null) result = anchor = (TreeElement)ModifyUtil.ReplaceChild(firstChild, param);
						else
						{
							anchor = GetNextFilteredChild(firstChild);
							ModifyUtil.DeleteChild(firstChild);
						}
					}
					else
					{
						result = (TreeElement)ModifyUtil.AddChildBefore(firstChild, param);
						anchor = firstChild;
					}
				}
				else if (firstChild.type == 250)
				{
					firstChild = GetNextFilteredChild(anchor);
					if (firstChild == null) result = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, param);
					else if (firstChild.type == 250)
					{
						// When the first child is a predefined type reference (250), param
						// replaces it, or a null param deletes it.
						if (param != null) result = anchor = (TreeElement)ModifyUtil.ReplaceChild(firstChild, param);
						else
						{
							anchor = GetNextFilteredChild(firstChild);
							ModifyUtil.DeleteChild(firstChild);
						}
					}
					else
					{
						// The first child is neither 255 nor 250, so param is inserted in front of
						// it.
						result = (TreeElement)ModifyUtil.AddChildBefore(firstChild, param);
						anchor = firstChild;
					}
				}
				else
				{
					firstChild = GetNextFilteredChild(anchor);
					if (firstChild == null) result = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, param);
					else if (firstChild.type == 255)
					{
						if (param != null) result = anchor = (TreeElement)ModifyUtil.ReplaceChild(firstChild, param);
						else
						{
							anchor = GetNextFilteredChild(firstChild);
							ModifyUtil.DeleteChild(firstChild);
						}
					}
					else
					{
						result = (TreeElement)ModifyUtil.AddChildBefore(firstChild, param);
						anchor = firstChild;
					}
				}
				return (IPredefinedTypeReferenceNode)result;
			}
		}
		/// <summary>
		/// Follows exactly the same steps as SetPredefinedType. The param takes the first child's
		/// place when that child's type is 255 or 250, and is otherwise inserted before the first
		/// child.
		/// </summary>
		public virtual IReferenceNameNode SetQualification(IReferenceNameNode param)
		{
			using(WriteLockCookie.Create(IsPhysical()))
			{
				TreeElement anchor, firstChild, result;
				anchor = null;
				result = null;
				firstChild = GetNextFilteredChild(anchor);
				if (firstChild.type == 255)
				{
					firstChild = GetNextFilteredChild(anchor);
					if (firstChild == null) result = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, param);
					else if (firstChild.type == 255)
					{
						if (param != null) result = anchor = (TreeElement)ModifyUtil.ReplaceChild(firstChild, param);
						else
						{
							anchor = GetNextFilteredChild(firstChild);
							ModifyUtil.DeleteChild(firstChild);
						}
					}
					else
					{
						result = (TreeElement)ModifyUtil.AddChildBefore(firstChild, param);
						anchor = firstChild;
					}
				}
				else if (firstChild.type == 250)
				{
					firstChild = GetNextFilteredChild(anchor);
					if (firstChild == null) result = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, param);
					else if (firstChild.type == 250)
					{
						if (param != null) result = anchor = (TreeElement)ModifyUtil.ReplaceChild(firstChild, param);
						else
						{
							anchor = GetNextFilteredChild(firstChild);
							ModifyUtil.DeleteChild(firstChild);
						}
					}
					else
					{
						result = (TreeElement)ModifyUtil.AddChildBefore(firstChild, param);
						anchor = firstChild;
					}
				}
				else
				{
					firstChild = GetNextFilteredChild(anchor);
					if (firstChild == null) result = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, param);
					else if (firstChild.type == 255)
					{
						if (param != null) result = anchor = (TreeElement)ModifyUtil.ReplaceChild(firstChild, param);
						else
						{
							anchor = GetNextFilteredChild(firstChild);
							ModifyUtil.DeleteChild(firstChild);
						}
					}
					else
					{
						result = (TreeElement)ModifyUtil.AddChildBefore(firstChild, param);
						anchor = firstChild;
					}
				}
				return (IReferenceNameNode)result;
			}
		}
		public virtual ITypeConstructorNode AddTypeConstructorBefore(ITypeConstructorNode param, ITypeConstructorNode anchor)
		{
			throw new System.NotImplementedException("AddTypeConstructorBefore");
		}
		public virtual ITypeConstructorNode AddTypeConstructorAfter(ITypeConstructorNode param, ITypeConstructorNode anchor)
		{
			throw new System.NotImplementedException("AddTypeConstructorAfter");
		}
		public virtual void RemoveTypeConstructor(ITypeConstructorNode param)
		{
			throw new System.NotImplementedException("RemoveTypeConstructor");
		}
		public override string ToString()
		{
			return "ITypeUsage";
		}
	}
	/// <summary>
	/// Node for a prefix unary operator expression: an operator sign token followed by an operand
	/// expression.
	/// </summary>
	internal abstract class UnaryOperatorExpressionStub: ExpressionBase
	{
		public const ChildRole OP_SIGN = (ChildRole)35;
		public const ChildRole OP = (ChildRole)41;
		// constructor;
		public UnaryOperatorExpressionStub(): base((short)269)
		{
		}
		/// <summary>
		/// Six token types (101, 102, 105, 106, 119, 120) map to OP_SIGN, and nineteen node types
		/// map to OP. Types 103, 104 and 182 are listed but get NONE, like any unlisted type.
		/// </summary>
		public override ChildRole GetChildRole(TreeElement child)
		{
			switch(child.type)
			{
				case 101: return OP_SIGN;
				case 102: return OP_SIGN;
				case 103: return ChildRole.NONE;
				case 104: return ChildRole.NONE;
				case 105: return OP_SIGN;
				case 106: return OP_SIGN;
				case 119: return OP_SIGN;
				case 120: return OP_SIGN;
				case 167: return OP;
				case 175: return OP;
				case 181: return OP;
				case 182: return ChildRole.NONE;
				case 183: return OP;
				case 200: return OP;
				case 226: return OP;
				case 231: return OP;
				case 245: return OP;
				case 248: return OP;
				case 249: return OP;
				case 254: return OP;
				case 264: return OP;
				case 268: return OP;
				case 269: return OP;
				case 270: return OP;
				case 272: return OP;
				case 277: return OP;
				case 278: return OP;
				case 279: return OP;
				default: return ChildRole.NONE;
			}
		}
		// properties;
		public IExpression Operand { get { return (IExpression)FindChildByRole(OP); } }
		/// <summary>
		/// Returns the first child filed under OP_SIGN, which is one of the six sign token types.
		/// </summary>
		public ITokenNode OperatorSign { get { return (ITokenNode)FindChildByRole(OP_SIGN); } }
		// modifiers;
		public virtual IExpression SetOperand(IExpression param)
		{
			using(WriteLockCookie.Create(IsPhysical()))
			{
				TreeElement anchor, firstChild, result;
				anchor = null;
				result = null;
				// Only a node whose first filtered child is one of the six sign tokens can be
				// edited. Any other first child makes the method return null at once.
				firstChild = GetNextFilteredChild(anchor);
				if (firstChild.type == 105)
				{
					// The anchor is still null, so this re-reads the same first child. The type
					// test then passes and the sign becomes the anchor; the same holds in each of
					// the six branches.
					firstChild = GetNextFilteredChild(anchor);
					if (firstChild == null) return (IExpression)result;
					if (firstChild.type == 105) anchor = firstChild;
					else return (IExpression)result;
				}
				else if (firstChild.type == 106)
				{
					firstChild = GetNextFilteredChild(anchor);
					if (firstChild == null) return (IExpression)result;
					if (firstChild.type == 106) anchor = firstChild;
					else return (IExpression)result;
				}
				else if (firstChild.type == 101)
				{
					firstChild = GetNextFilteredChild(anchor);
					if (firstChild == null) return (IExpression)result;
					if (firstChild.type == 101) anchor = firstChild;
					else return (IExpression)result;
				}
				else if (firstChild.type == 102)
				{
					firstChild = GetNextFilteredChild(anchor);
					if (firstChild == null) return (IExpression)result;
					if (firstChild.type == 102) anchor = firstChild;
					else return (IExpression)result;
				}
				else if (firstChild.type == 119)
				{
					firstChild = GetNextFilteredChild(anchor);
					if (firstChild == null) return (IExpression)result;
					if (firstChild.type == 119) anchor = firstChild;
					else return (IExpression)result;
				}
				else if (firstChild.type == 120)
				{
					firstChild = GetNextFilteredChild(anchor);
					if (firstChild == null) return (IExpression)result;
					if (firstChild.type == 120) anchor = firstChild;
					else return (IExpression)result;
				}
				else return null;
				// The operand slot follows the sign. The list of types accepted as an existing
				// operand matches the nineteen types that GetChildRole maps to OP.
				firstChild = GetNextFilteredChild(anchor);
				if (firstChild == null) result = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, param);
				else if (firstChild.type == 269 || firstChild.type == 175 || firstChild.type == 272 || firstChild.type == 264 || firstChild.type == 254 || firstChild.type == 277 || firstChild.type == 268 || firstChild.type == 245 || firstChild.type == 181 || firstChild.type == 248 || firstChild.type == 183 || firstChild.type == 270 || firstChild.type == 200 || firstChild.type == 167 || firstChild.type == 279 || firstChild.type == 278 || firstChild.type == 226 || firstChild.type == 231 || firstChild.type == 249)
				{
					// A non-null param replaces the old operand and is returned. A null param
					// deletes the operand, and the method returns null.
					if (param != null) result = anchor = (TreeElement)ModifyUtil.ReplaceChild(firstChild, param);
					else
					{
						anchor = GetNextFilteredChild(firstChild);
						ModifyUtil.DeleteChild(firstChild);
					}
				}
				else
				{
					// For example, if a non-operand child follows the sign, the new operand is
					// placed before that child, right after the sign.
					result = (TreeElement)ModifyUtil.AddChildBefore(firstChild, param);
					anchor = firstChild;
				}
				return (IExpression)result;
			}
		}
		public override string ToString()
		{
			return "IUnaryOperatorExpression";
		}
	}
	/// <summary>
	/// Node for an unchecked expression, laid out as keyword (type 81), left parenthesis (89),
	/// operand, and right parenthesis (90).
	/// </summary>
	internal abstract class UncheckedExpressionStub: ExpressionBase, IUncheckedExpressionNode, IPrimaryExpressionNode, IUnaryExpressionNode, IExpressionNode, _IExpressionNode, ITreeNode, IUncheckedExpression, IExpression, _IExpression, IElement
	{
		public const ChildRole KEYWORD = (ChildRole)35;
		public const ChildRole CSHARP_LPAR = ChildRole.CSHARP_LPAR;
		/// <summary>
		/// OP is role 37 here, a role number TypeUsageStub uses for CONSTRUCTOR. Both meanings are
		/// valid only within their own class.
		/// </summary>
		public const ChildRole OP = (ChildRole)37;
		public const ChildRole CSHARP_RPAR = ChildRole.CSHARP_RPAR;
		// constructor;
		public UncheckedExpressionStub(): base((short)270)
		{
		}
		public override void Accept(ElementVisitor visitor)
		{
			visitor.VisitUncheckedExpression(this);
		}
		public override void Accept(TreeNodeVisitor visitor)
		{
			visitor.VisitUncheckedExpressionNode(this);
		}
		/// <summary>
		/// Thirty-three node types map to OP, a wider set than the unary and address-of operands
		/// accept. These include the types of the typeof (268), unary (269) and address-of (272)
		/// nodes.
		/// </summary>
		public override ChildRole GetChildRole(TreeElement child)
		{
			switch(child.type)
			{
				case 90: return ChildRole.CSHARP_RPAR;
				case 81: return KEYWORD;
				case 89: return ChildRole.CSHARP_LPAR;
				case 164: return OP;
				case 165: return ChildRole.NONE;
				case 166: return ChildRole.NONE;
				case 167: return OP;
				case 168: return ChildRole.NONE;
				case 169: return OP;
				case 170: return OP;
				case 171: return ChildRole.NONE;
				case 172: return ChildRole.NONE;
				case 173: return ChildRole.NONE;
				case 174: return ChildRole.NONE;
				case 175: return OP;
				case 176: return OP;
				case 177: return OP;
				case 178: return OP;
				case 181: return OP;
				case 182: return ChildRole.NONE;
				case 183: return OP;
				case 184: return ChildRole.NONE;
				case 185: return ChildRole.NONE;
				case 186: return ChildRole.NONE;
				case 187: return OP;
				case 188: return OP;
				case 189: return OP;
				case 200: return OP;
				case 206: return OP;
				case 226: return OP;
				case 227: return OP;
				case 231: return OP;
				case 242: return OP;
				case 245: return OP;
				case 248: return OP;
				case 249: return OP;
				case 254: return OP;
				case 256: return OP;
				case 258: return OP;
				case 264: return OP;
				case 268: return OP;
				case 269: return OP;
				case 270: return OP;
				case 272: return OP;
				case 277: return OP;
				case 278: return OP;
				case 279: return OP;
				default: return ChildRole.NONE;
			}
		}
		// properties;
		public ITokenNode LPar { get { return (ITokenNode)FindChildByRole(ChildRole.CSHARP_LPAR); } }
		public IExpression Operand { get { return (IExpression)FindChildByRole(OP); } }
		public ITokenNode RPar { get { return (ITokenNode)FindChildByRole(ChildRole.CSHARP_RPAR); } }
		public ITokenNode UncheckedKeyword { get { return (ITokenNode)FindChildByRole(KEYWORD); } }
		// modifiers;
		public virtual IExpression SetOperand(IExpression param)
		{
			using(WriteLockCookie.Create(IsPhysical()))
			{
				TreeElement anchor, firstChild, result;
				anchor = null;
				result = null;
				// The prefix must be keyword 81 then left parenthesis 89. If either is missing or
				// out of order, the method returns null and makes no change.
				firstChild = GetNextFilteredChild(anchor);
				if (firstChild == null) return (IExpression)result;
				if (firstChild.type == 81) anchor = firstChild;
				else return (IExpression)result;
				firstChild = GetNextFilteredChild(anchor);
				if (firstChild == null) return (IExpression)result;
				if (firstChild.type == 89) anchor = firstChild;
				else return (IExpression)result;
				firstChild = GetNextFilteredChild(anchor);
				// Nothing follows the left parenthesis, so param is appended after it.
				if (firstChild == null) result = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, param);
				else if (firstChild.type == 169 || firstChild.type == 175 || firstChild.type == 264 || firstChild.type == 277 || firstChild.type == 242 || firstChild.type == 245 || firstChild.type == 189 || firstChild.type == 183 || firstChild.type == 170 || firstChild.type == 164 || firstChild.type == 278 || firstChild.type == 226 || firstChild.type == 231 || firstChild.type == 227 || firstChild.type == 256 || firstChild.type == 176 || firstChild.type == 249 || firstChild.type == 187 || firstChild.type == 258 || firstChild.type == 269 || firstChild.type == 206 || firstChild.type == 177 || firstChild.type == 272 || firstChild.type == 254 || firstChild.type == 268 || firstChild.type == 181 || firstChild.type == 248 || firstChild.type == 270 || firstChild.type == 200 || firstChild.type == 279 || firstChild.type == 167 || firstChild.type == 178 || firstChild.type == 188)
				{
					if (param != null) result = anchor = (TreeElement)ModifyUtil.ReplaceChild(firstChild, param);
					else
					{
						anchor = GetNextFilteredChild(firstChild);
						ModifyUtil.DeleteChild(firstChild);
					}
				}
				else
				{
					// For example, in unchecked() the right parenthesis fills the slot, so the
					// operand is inserted before it.
					result = (TreeElement)ModifyUtil.AddChildBefore(firstChild, param);
					anchor = firstChild;
				}
				return (IExpression)result;
			}
		}
		public override string ToString()
		{
			return "IUncheckedExpression";
		}
	}
	/// <summary>
	/// Node for an unchecked statement: keyword 81, the same token type as in
	/// UncheckedExpressionStub, followed by a body of type 179. Unlike the other classes here, it
	/// is concrete and has an internal constructor.
	/// </summary>
	internal class UncheckedStatementStub: StatementBase, IUncheckedStatementNode, IStatementNode, _IStatementNode, ITreeNode, IUncheckedStatement, IStatement, _IStatement, IElement
	{
		public const ChildRole KEYWORD = (ChildRole)35;
		public const ChildRole CSHARP_BODY = ChildRole.CSHARP_BODY;
		// constructor;
		internal UncheckedStatementStub(): base((short)271)
		{
		}
		public override void Accept(ElementVisitor visitor)
		{
			visitor.VisitUncheckedStatement(this);
		}
		public override void Accept(TreeNodeVisitor visitor)
		{
			visitor.VisitUncheckedStatementNode(this);
		}
		/// <summary>
		/// Only the keyword and the body get roles, so Body and UncheckedKeyword ignore every other
		/// child.
		/// </summary>
		public override ChildRole GetChildRole(TreeElement child)
		{
			switch(child.type)
			{
				case 81: return KEYWORD;
				case 179: return ChildRole.CSHARP_BODY;
				default: return ChildRole.NONE;
			}
		}
		// properties;
		public IBlock Body { get { return (IBlock)FindChildByRole(ChildRole.CSHARP_BODY); } }
		public ITokenNode UncheckedKeyword { get { return (ITokenNode)FindChildByRole(KEYWORD); } }
		// modifiers;
		public virtual IBlock SetBody(IBlock param)
		{
			using(WriteLockCookie.Create(IsPhysical()))
			{
				TreeElement anchor, firstChild, result;
				anchor = null;
				result = null;
				// An empty statement, or one whose first filtered child is not keyword 81, returns
				// null and is left unchanged.
				firstChild = GetNextFilteredChild(anchor);
				if (firstChild == null) return (IBlock)result;
				if (firstChild.type == 81) anchor = firstChild;
				else return (IBlock)result;
				firstChild = GetNextFilteredChild(anchor);
				// Without a body the param is appended after the keyword. An existing 179 child is
				// replaced, or deleted when param is null. Any other child gets the body inserted
				// before it.
				if (firstChild == null) result = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, param);
				else if (firstChild.type == 179)
				{
					if (param != null) result = anchor = (TreeElement)ModifyUtil.ReplaceChild(firstChild, param);
					else
					{
						anchor = GetNextFilteredChild(firstChild);
						ModifyUtil.DeleteChild(firstChild);
					}
				}
				else
				{
					result = (TreeElement)ModifyUtil.AddChildBefore(firstChild, param);
					anchor = firstChild;
				}
				return (IBlock)result;
			}
		}
		public override string ToString()
		{
			return "IUncheckedStatement";
		}
	}
	/// <summary>
	/// Node for an address-of expression in unsafe code: token 109 followed by an operand.
	/// </summary>
	internal abstract class UnsafeCodeAddressOfExpressionStub: ExpressionBase, IUnsafeCodeAddressOfExpressionNode, IUnaryExpressionNode, IExpressionNode, _IExpressionNode, ITreeNode, IUnsafeCodeAddressOfExpression, IExpression, _IExpression, IElement
	{
		public const ChildRole AND = (ChildRole)35;
		public const ChildRole CSHARP_OP1 = ChildRole.CSHARP_OP1;
		// constructor;
		public UnsafeCodeAddressOfExpressionStub(): base((short)272)
		{
		}
		public override void Accept(ElementVisitor visitor)
		{
			visitor.VisitUnsafeCodeAddressOfExpression(this);
		}
		public override void Accept(TreeNodeVisitor visitor)
		{
			visitor.VisitUnsafeCodeAddressOfExpressionNode(this);
		}
		/// <summary>
		/// The operand types are the same nineteen the unary operator accepts. Type 182 again gets
		/// NONE.
		/// </summary>
		public override ChildRole GetChildRole(TreeElement child)
		{
			switch(child.type)
			{
				case 109: return AND;
				case 167: return ChildRole.CSHARP_OP1;
				case 175: return ChildRole.CSHARP_OP1;
				case 181: return ChildRole.CSHARP_OP1;
				case 182: return ChildRole.NONE;
				case 183: return ChildRole.CSHARP_OP1;
				case 200: return ChildRole.CSHARP_OP1;
				case 226: return ChildRole.CSHARP_OP1;
				case 231: return ChildRole.CSHARP_OP1;
				case 245: return ChildRole.CSHARP_OP1;
				case 248: return ChildRole.CSHARP_OP1;
				case 249: return ChildRole.CSHARP_OP1;
				case 254: return ChildRole.CSHARP_OP1;
				case 264: return ChildRole.CSHARP_OP1;
				case 268: return ChildRole.CSHARP_OP1;
				case 269: return ChildRole.CSHARP_OP1;
				case 270: return ChildRole.CSHARP_OP1;
				case 272: return ChildRole.CSHARP_OP1;
				case 277: return ChildRole.CSHARP_OP1;
				case 278: return ChildRole.CSHARP_OP1;
				case 279: return ChildRole.CSHARP_OP1;
				default: return ChildRole.NONE;
			}
		}
		// properties;
		public ITokenNode Address { get { return (ITokenNode)FindChildByRole(AND); } }
		public IExpression Operand { get { return (IExpression)FindChildByRole(ChildRole.CSHARP_OP1); } }
		// modifiers;
		public virtual IExpression SetOperand(IExpression param)
		{
			using(WriteLockCookie.Create(IsPhysical()))
			{
				TreeElement anchor, firstChild, result;
				anchor = null;
				result = null;
				// The first filtered child must be token 109. If it is absent or of another type,
				// the method returns null and makes no change.
				firstChild = GetNextFilteredChild(anchor);
				if (firstChild == null) return (IExpression)result;
				if (firstChild.type == 109) anchor = firstChild;
				else return (IExpression)result;
				firstChild = GetNextFilteredChild(anchor);
				// Nothing follows the token, so param is appended after it. An existing operand of
				// a listed type is replaced, or deleted when param is null, and any other child
				// gets param inserted before it.
				if (firstChild == null) result = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, param);
				else if (firstChild.type == 269 || firstChild.type == 175 || firstChild.type == 272 || firstChild.type == 264 || firstChild.type == 254 || firstChild.type == 277 || firstChild.type == 268 || firstChild.type == 245 || firstChild.type == 181 || firstChild.type == 248 || firstChild.type == 183 || firstChild.type == 270 || firstChild.type == 200 || firstChild.type == 167 || firstChild.type == 279 || firstChild.type == 278 || firstChild.type == 226 || firstChild.type == 231 || firstChild.type == 249)
				{
					if (param != null) result = anchor = (TreeElement)ModifyUtil.ReplaceChild(firstChild, param);
					else
					{
						anchor = GetNextFilteredChild(firstChild);
						ModifyUtil.DeleteChild(firstChild);
					}
				}
				else
				{
					result = (TreeElement)ModifyUtil.AddChildBefore(firstChild, param);
					anchor = firstChild;
				}
				return (IExpression)result;
			}
		}
		public override string ToString()
		{
			return "IUnsafeCodeAddressOfExpression";
		}
	}
}
