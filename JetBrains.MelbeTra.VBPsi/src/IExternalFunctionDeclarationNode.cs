/*
 * Declares the syntax node for a Declare Function statement. It extends the method declaration
 * node with the Declare and Function keywords, a charset modifier, a library clause, an alias
 * clause, and an As keyword with return attributes and a return type.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
	public interface IExternalFunctionDeclarationNode : IMethodDeclarationNode
	{
		IAliasClauseNode     AliasClause       { get;                     }
		ITokenNode           AsKeyword         { get;                     }
		ICharsetModifierNode CharsetModifier   { get;                     }
		ITokenNode           DeclareKeyword    { get;                     }
		ITokenNode           FunctionKeyword   { get;                     }
		ILibraryClauseNode   LibraryClause     { get;                     }
		IAttributeListNode   ReturnAttributeList { get;                     }
		ITypeUsageNode       ReturnType        { get;                     }

		/// <summary>
		/// The five clause and type nodes can be replaced, while the three keyword tokens cannot.
		/// </summary>
		IAliasClauseNode     SetAliasClause     (IAliasClauseNode     param);
		ICharsetModifierNode SetCharsetModifier (ICharsetModifierNode param);
		ILibraryClauseNode   SetLibraryClause   (ILibraryClauseNode   param);
		IAttributeListNode   SetReturnAttributeList (IAttributeListNode   param);
		ITypeUsageNode       SetReturnType           (ITypeUsageNode       param);
	}
}
