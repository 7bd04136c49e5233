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
		IExpression GetContainingExpression();
		IStatement GetContainingStatement();
		/// <summary>
		/// ReplaceBy returns an IExpression.
		/// </summary>
		IExpression ReplaceBy(IExpression expr);
	}
}
