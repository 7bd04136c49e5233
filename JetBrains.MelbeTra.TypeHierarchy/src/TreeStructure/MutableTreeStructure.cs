/*
 * Wraps another tree structure and forwards every call to it, so the wrapped structure can be
 * swapped through TreeStructure without replacing the wrapper. Its one addition is the InExpandAll
 * flag. While that flag is set, every item reports itself as initially expanded; once it is
 * cleared, the wrapped structure's own rule applies again.
 */
using System.Collections;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;

namespace JetBrains.MelbeTra.TypeHierarchy.TreeStructure
{
    internal class MutableTreeStructure : IAbstractTreeStructure
    {
        private IAbstractTreeStructure myTreeStructure;
        private bool myInExpandAll = false;

        public bool InExpandAll
        {
            get { return myInExpandAll; }
            set { myInExpandAll = value; }
        }

        public MutableTreeStructure( IAbstractTreeStructure treeStructure )
        {
            myTreeStructure = treeStructure;
        }

        public IAbstractTreeStructure TreeStructure
        {
            get { return myTreeStructure; }
            // Replaces the structure used by all later calls; nothing here rebuilds the tree.
            set { myTreeStructure = value; }
        }

        #region IAbstractTreeStructure impl

        public object Root
        {
            get
            {
                return myTreeStructure.Root;
            }
        }

        public ICollection GetChildren( object item )
        {
            return myTreeStructure.GetChildren( item );
        }

        public bool AreChildrenEquivalent( object child1, object child2 )
        {
            return myTreeStructure.AreChildrenEquivalent( child1, child2 );
        }

        public int GetChildEquivalenceHashCode( object child )
        {
            return myTreeStructure.GetChildEquivalenceHashCode( child );
        }

        public object SaveItem( object item )
        {
            return myTreeStructure.SaveItem( item );
        }

        public object RestoreItem( object o )
        {
            return myTreeStructure.RestoreItem( o );
        }

        public bool CanHaveChildren( object item )
        {
            return myTreeStructure.CanHaveChildren( item );
        }

        public bool IsInitiallyExpanded( object item )
        {
            // With the flag set, an item returns true even when the wrapped structure would return
            // false, and the wrapped structure is not consulted at all.
            return myInExpandAll || myTreeStructure.IsInitiallyExpanded( item );
        }

        public bool AutoExpandSingleChild
        {
            get
            {
                return myTreeStructure.AutoExpandSingleChild;
            }
        }

        #endregion IAbstractTreeStructure impl
    }
}
