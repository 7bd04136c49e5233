/*
 * Declares the syntax node for a constructor written as Sub New. It holds attributes, modifiers,
 * the Sub and New keywords, a parameter list, a body block, the End Sub token and line
 * terminators.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
	public interface IConstructorDeclarationNode : ITypeMemberDeclarationNode, IVBDeclarationNode, _IVBDeclarationNode
	{
		IAttributeListNode AttributeList  { get;}
		IBlockNode        Block          { get;                     }
		ITokenNode        EndSub         { get;                     }
		IModifierListNode ModifierList   { get;                     }
		ITokenNode        NewKeyword     { get;                     }
		IParameterListNode ParameterList  { get;                     }
		ITokenNode        SubKeyword     { get;                     }
		/// <summary>
		/// An array of terminator tokens with no setter. Its name starts in lower case, unlike the
		/// other members, and must be used exactly as written.
		/// </summary>
		ITokenNode[]      lineTerminator { get;}

		/// <summary>
		/// The attribute list, block, modifier list and parameter list can be replaced, but every
		/// keyword token is read-only.
		/// </summary>
		IAttributeListNode SetAttributeList (IAttributeListNode param);
		IBlockNode        SetBlock          (IBlockNode param);
		IModifierListNode SetModifierList   (IModifierListNode param);
		IParameterListNode SetParameterList  (IParameterListNode param);
	}
}
