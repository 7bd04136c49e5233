/*
 * A lookup item that exposes information about its declared element.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion
{
	public interface IDeclaredElementLookupItem
  {
    IDeclaredElementInfo ElementInfo { get; }
  }
}
