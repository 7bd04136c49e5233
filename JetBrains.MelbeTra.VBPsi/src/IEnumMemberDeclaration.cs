/*
 * Declares the semantic view of one enum member, exposing its initializer expression with a
 * setter.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{   
    public interface IEnumMemberDeclaration : ITypeMemberDeclaration, IVBDeclaration, _IVBDeclaration
	{
		IExpression Initializer { get; }

		IExpression SetInitializer (IExpression param);
	}
}
