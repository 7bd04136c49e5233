/*
 * Declares the semantic view of a constructor. It exposes the constructor's parameter declarations
 * as an array, with insert-before, insert-after and remove operations keyed on an anchor
 * parameter.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
	public interface IConstructorDeclaration : ITypeMemberDeclaration, IVBDeclaration, _IVBDeclaration
	{
		IParameterDeclaration[] ParameterDeclarations { get; }

    	IParameterDeclaration AddParameterDeclarationBefore(IParameterDeclaration param, IParameterDeclaration anchor);
		IParameterDeclaration AddParameterDeclarationAfter(IParameterDeclaration param, IParameterDeclaration anchor);
		void RemoveParameterDeclaration(IParameterDeclaration param);
	}
}
