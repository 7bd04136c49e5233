/*
 * Exposes a collection of signatures together with their namespace tree.
 */
using System.Collections;

namespace JetBrains.dotTrace.SnapShotTree
{
	public interface IAvaliableSignatures
	{
		ICollection Signatures { get; }
		NamespaceTree NamespaceTree { get; }
	}
}
