/*
 * Declares the semantic view of a dictionary-access expression, exposing only its base expression
 * and a setter for it.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
	public interface IDictionaryAccessExpression : IPrimaryExpression
	{
		IPrimaryExpression BaseExpression { get; }

		IPrimaryExpression SetBaseExpression (IPrimaryExpression param);
	}
}
