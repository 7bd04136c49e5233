/*
 * A callback given members; it returns ints, sets accessRights and may set cancelled.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.Generate
{
	public delegate int[] UserChoiceHandler(IDeclaredElement[] members, out string accessRights, ref bool cancelled);
}
