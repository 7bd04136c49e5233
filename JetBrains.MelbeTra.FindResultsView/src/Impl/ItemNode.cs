using System;


namespace JetBrains.MelbeTra.FindResultsView.Impl
{
    /// <summary>
    /// Tree leaf wrapping one result item; the item must not be null.
    /// </summary>
    internal class ItemNode: IFindResultsViewNode
    {
        private IFindResultsViewItem myItem;
        public IFindResultsViewItem Item
        {
            get
            {
                return myItem;
            }
        }

        public ItemNode(IFindResultsViewItem item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            myItem = item;
        }

        /// <summary>
        /// Equal when group names match and the items compare as equal, so distinct item objects
        /// with the same position are one node. GetHashCode uses the group name only.
        /// </summary>
        public override bool Equals(object obj)
        {
            ItemNode itemNode = obj as ItemNode;
            if (itemNode != null)
            {
            	IFindResultsViewItem item = itemNode.Item;
            	IFindResultsViewItem myItem = this.Item;
            	if (item.GroupName != myItem.GroupName) return false;
                return item.CompareTo(myItem)==0;
            }
            return false;
        }

        public override int GetHashCode()
        {
            object groupName = myItem.GroupName;
            return groupName == null ? 0 : groupName.GetHashCode();
        }

        public void Navigate(bool transferFocus)
        {
            myItem.Navigate(transferFocus);
        }
    }
}
