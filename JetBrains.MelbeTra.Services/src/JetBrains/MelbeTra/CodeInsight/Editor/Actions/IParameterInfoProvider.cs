/*
 * Exposes the array of invocables that parameter info is shown for.
 */
using JetBrains.MelbeTra;

using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions
{
	public interface IParameterInfoProvider
	{
		IInvocable[] Invocables { get; }
	}
}
