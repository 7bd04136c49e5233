/*
 * Declares the syntax node for Do...Loop. It holds the Do and Loop keywords and a while-or-until
 * condition node for each end.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
	public interface IDoLoopStatementNode : ILoopStatementNode
	{
		ITokenNode DoKeyword        { get;                     }
		ITokenNode LoopKeyword      { get;                     }
		IWhileUntilConditionNode PostConditionNode { get;                     }
		IWhileUntilConditionNode PreConditionNode  { get;                     }

		/// <summary>
		/// Only the two condition nodes can be replaced; the keyword tokens have no setters.
		/// </summary>
		IWhileUntilConditionNode SetPostConditionNode (IWhileUntilConditionNode param);
		IWhileUntilConditionNode SetPreConditionNode  (IWhileUntilConditionNode param);
	}
}
