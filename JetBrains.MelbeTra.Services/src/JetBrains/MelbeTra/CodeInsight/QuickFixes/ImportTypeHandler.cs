/*
 * Callback given the type element picked for import.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes
{
	public delegate void ImportTypeHandler(ITypeElement targetTypeElement);
}
