/*
 * Declares the syntax node for one enum member: attributes, the member name, and an equals sign
 * followed by an initializer expression.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
	public interface IEnumMemberDeclarationNode : 
		ITypeMemberDeclarationNode, IVBDeclarationNode, _IVBDeclarationNode
	{
        IAttributeListNode AttributeList  { get; }
		ITokenNode EqSign          { get; }
		IExpressionNode InitializerNode { get; }
		IVBIdentifierNode Name            { get; }

		/// <summary>
		/// The attributes, initializer and name can be replaced, but the equals sign is read-only.
		/// </summary>
		IAttributeListNode SetAttributeList (IAttributeListNode param);
		IExpressionNode SetInitializerNode (IExpressionNode param);
		IVBIdentifierNode SetName          (IVBIdentifierNode param);
	}
}
