/*
 * A smart completion strategy: given a smart completion context, it returns a list of results.
 */
using System.Collections;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion
{
	public interface ISmartCompletionType
	{		
		IList GetResult(SmartCodeCompletionContext smartCodeCompletionContext);
	}
}
