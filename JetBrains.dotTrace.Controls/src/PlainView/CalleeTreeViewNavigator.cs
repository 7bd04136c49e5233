/*
 * Supports find-by-signature in the flat list shown by MyInfoContainerListControl.
 * FindKeysBySignatureInternal scans the root's direct children as InfoContainer items. For each
 * item whose signature matches, it creates a key nested under a new "root" key.
 * FindAndExpandNodeWhatContain casts such a key back and hands it to the base class lookup.
 */
using System.Collections;

using JetBrains.dotTrace.Controls.TreeViewWithFindModel;
using JetBrains.dotTrace.SnapShotTree;


namespace JetBrains.dotTrace.Controls.PlainView
{
	internal class CalleeTreeViewNavigator : FindProviderBase
	{
		public CalleeTreeViewNavigator(MyInfoContainerListControl parent) : base(parent)
		{
		}

		protected override bool FindAndExpandNodeWhatContain(object key)
		{
			return FindAndExpandNodeWhatContainKeyWithParent((HierarchicalKey) key);
		}

		protected override ICollection FindKeysBySignatureInternal(FunctionSignature signature)
		{
			MyInfoContainerListControl parent = (MyInfoContainerListControl)ParentTreeViewControl;

			ArrayList keys = new ArrayList();

			// Only the root's direct children are searched, because this list structure has a
			// single level.
			object rootObject = parent.DevExpressTreeStructure.Root;

			ICollection infoContainerCollection =  parent.DevExpressTreeStructure.GetChildren(rootObject);

			HierarchicalKey rootKey = HierarchicalKey.CreateRootKey("root");

			foreach(InfoContainer cont in infoContainerCollection)
			{
				if (cont.mySignature == signature)
				{
					keys.Add(HierarchicalKey.CreateNestedKey(cont.mySignature, rootKey));
				}
			}

			return keys;
		}
	}
}
