/*
 * Renders cached hierarchy items onto tree nodes and, while watching, reports the first updated
 * node whose item holds the watched type element to a callback, once per watch. Setting
 * WatchElement starts the watch again; after a match, later updates only render the node.
 */
namespace JetBrains.MelbeTra.TypeHierarchy
{
	using JetBrains.MelbeTra.Psi;
	using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
	using JetBrains.MelbeTra.TypeHierarchy.TreeStructure;

	internal class CachedElementPresenter : ITreeStructurePresenter
	{
		private ElementFoundDelegate myElementFoundDelegate;
		private bool needWatch;
		private ITypeElement myWatchElement = null;

		public CachedElementPresenter(ElementFoundDelegate elementFoundDelegate)
		{
			myElementFoundDelegate = elementFoundDelegate;
			needWatch = true;
		}

		public ITypeElement WatchElement
		{
			get{return myWatchElement;}
			set 
			{
				myWatchElement = value;
				needWatch = true;
			}
		}

		public void UpdateNode(IAbstractTreeNode nodeO, object itemO)
		{
			CachedTreeItem item = (CachedTreeItem) itemO;
			IPresentableTreeNode node = (IPresentableTreeNode) nodeO;

			item.PresentNode(node);

			if (needWatch)
			{
				// The type elements are compared by reference. If the callback is null, watching
				// stays on, so every later update keeps checking.
				if (item.TypeElement == myWatchElement && myElementFoundDelegate != null)
				{
					myElementFoundDelegate(nodeO, item);
					needWatch = false;
				}
			}
		}
		public void DisposeNode(IAbstractTreeNode node)
		{
		}
	}
}
