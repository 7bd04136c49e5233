/*
 * Declares the syntax node for a Delegate declaration. It holds the Delegate keyword, a Sub or
 * Function keyword, type parameters, parameters, an As keyword with return attributes and a return
 * type, and a handles-or-implements clause.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
	public interface IDelegateDeclarationNode : ITypeDeclarationNode, ITypeMemberDeclarationNode, INamespaceMemberDeclarationNode, IVBDeclarationNode, _IVBDeclarationNode
	{
		ITokenNode AsKeyword       { get;                     }
		ITokenNode DelegateKeyword { get;                     }
		/// <summary>
		/// Both FunctionKeyword and SubKeyword are exposed, and nothing in this interface says
		/// which one a given delegate carries.
		/// </summary>
		ITokenNode FunctionKeyword { get;                     }
		IHandlesOrImplementsClauseNode HandlesOrImplements     { get;                     }
		IParameterListNode ParameterList      { get;                     }
		IAttributeListNode ReturnAttributeList { get;                     }
		ITypeUsageNode ReturnType           { get;                     }
		ITokenNode SubKeyword      { get;                     }
		ITypeParameterListNode TypeParameterList   { get;                     }

		/// <summary>
		/// Every child node has a setter, while the four keyword tokens are read-only.
		/// </summary>
		IHandlesOrImplementsClauseNode SetHandlesOrImplements (IHandlesOrImplementsClauseNode param);
		IParameterListNode SetParameterList      (IParameterListNode param);
		IAttributeListNode SetReturnAttributeList (IAttributeListNode param);
		ITypeUsageNode SetReturnType           (ITypeUsageNode param);
		ITypeParameterListNode SetTypeParameterList   (ITypeParameterListNode param);
	}
}
