using System.Collections;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi.CSharp.Tree;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion
{
	/// <summary>
	/// One kind of smart completion; returns the items it finds for the context.
	/// </summary>
	public interface ISmartCompletionType
	{		
		IList GetResult(SmartCodeCompletionContext smartCodeCompletionContext);
	}
}
