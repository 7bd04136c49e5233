/*
 * Callback that receives the type chosen as a cast target.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes
{
	public delegate void CastHandler(IType targetType);
}
