using System;
namespace JetBrains.MelbeTra.Psi
{
	/// <summary>
	/// Common view of expressions, covering type, constant value and access.
	/// </summary>
	public interface IExpression : _IExpression, IElement
	{
		IType Type();
		bool IsAssignableTo(IType type);
		bool IsCompileTimeConstant();
		ConstantValue CompileTimeConstantValue();
		ExpressionAccessType GetAccessType();
		/// <summary>
		/// The type the expression is converted to where it stands: the parameter's for an
		/// argument, the variable's for an initializer, the target's for an assigned value, ...;
		/// its own type where nothing is expected of it.
		/// </summary>
		IType GetImplicitlyConvertedTo();
		IExpression GetContainingExpression();
		IStatement GetContainingStatement();
		/// <summary>
		/// ReplaceBy returns an IExpression.
		/// </summary>
		IExpression ReplaceBy(IExpression expr);
	}
}
