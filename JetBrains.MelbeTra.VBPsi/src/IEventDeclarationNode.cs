/*
 * Declares the syntax node for an Event declaration. It holds attributes, modifiers, the name, a
 * parameter list, an As keyword with a type name, type parameters, an implements clause, accessor
 * declarations, the Sub keyword, the End Event token and line terminators. Accessor declarations
 * are the only repeated child with add and remove methods, and every other child node has its own
 * Set method.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IEventDeclarationNode : ITypeMemberDeclarationNode, IVBDeclarationNode, _IVBDeclarationNode
	{
		IAccessorDeclarationNode[] AccessorDeclarationsNode { get; }
		ITokenNode AsKeyword             { get;                     }
		IAttributeListNode AttributeList       { get;                     }
		ITokenNode EndEvent              { get;                     }
		IImplementsClauseNode ImplementsClause     { get;                     }
		IModifierListNode ModifierList         { get;                     }
		IVBIdentifierNode Name                 { get;                     }
		IParameterListNode ParameterList          { get;                     }
		/// <summary>
		/// SubKeyword and EndEvent are plain tokens with getters only.
		/// </summary>
		ITokenNode SubKeyword            { get;                     }
		IReferenceNameNode TypeNode              { get;                     }
		ITypeParameterListNode TypeParameterList       { get;                     }
		/// <summary>
		/// An array of terminator tokens with no setter. Its lower-case name must be used as
		/// written.
		/// </summary>
		ITokenNode[]      lineTerminator       { get;                     }

		/// <summary>
		/// Each setter takes a node of one child's type and returns a node of that same type.
		/// </summary>
		IAttributeListNode SetAttributeList    (IAttributeListNode    param);
		IImplementsClauseNode SetImplementsClause  (IImplementsClauseNode  param);
		IModifierListNode SetModifierList      (IModifierListNode     param);
		IVBIdentifierNode SetName              (IVBIdentifierNode     param);
		IParameterListNode SetParameterList       (IParameterListNode     param);
		IReferenceNameNode SetTypeNode           (IReferenceNameNode    param);
		ITypeParameterListNode SetTypeParameterList    (ITypeParameterListNode param);

		IAccessorDeclarationNode AddAccessorDeclarationsNodeBefore(IAccessorDeclarationNode param, IAccessorDeclarationNode anchor);
		IAccessorDeclarationNode AddAccessorDeclarationsNodeAfter(IAccessorDeclarationNode param, IAccessorDeclarationNode anchor);
		void RemoveAccessorDeclarationsNode(IAccessorDeclarationNode param);
	}
}
