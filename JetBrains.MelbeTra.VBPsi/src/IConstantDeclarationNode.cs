/*
 * Declares the syntax node for a constant member: its name, an As keyword with a type, and an
 * equals sign with an initializer expression.
 */
using System;

using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
	public interface IConstantDeclarationNode : ITypeMemberDeclarationNode, IVBDeclarationNode, _IVBDeclarationNode
	{
		ITokenNode AsKeyword   { get; }
		ITokenNode EqSign      { get; }
		IExpressionNode Initializer { get; }
		IVBIdentifierNode Name        { get; }
		ITypeUsageNode Type        { get; }

		/// <summary>
		/// The name, type and initializer each have a setter, while the As keyword and the equals
		/// sign are read-only tokens.
		/// </summary>
		IExpressionNode SetInitializer (IExpressionNode param);
		IVBIdentifierNode SetName       (IVBIdentifierNode param);
		ITypeUsageNode SetType       (ITypeUsageNode param);
	}
}
