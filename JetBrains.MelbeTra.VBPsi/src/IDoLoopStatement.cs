/*
 * Declares the semantic view of a Do...Loop statement. It keeps separate, settable While or Until
 * conditions for the Do end and the Loop end.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{   
	public interface IDoLoopStatement : ILoopStatement
	{
		IWhileUntilCondition PostCondition { get; }
		IWhileUntilCondition PreCondition  { get; }

		IWhileUntilCondition SetPostCondition (IWhileUntilCondition param);
		IWhileUntilCondition SetPreCondition  (IWhileUntilCondition param);
	}
}
