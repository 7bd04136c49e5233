/*
 * Adapts IAbstractTreeStructure's object-typed calls to typed abstract members that work on
 * TypeElementItem, casting every item it receives. Items serve as their own saved form, so
 * SaveItem and RestoreItem return what they are given, and single children are never
 * auto-expanded. Subclasses supply the root, the children, whether a node can have children and
 * whether it starts expanded.
 */
using System.Collections;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;

namespace JetBrains.MelbeTra.TypeHierarchy.TreeStructure
{
    public abstract class TreeStructureBase : IAbstractTreeStructure
    {

        #region Abstract IAbstractTreeStructure impl

        public abstract TypeElementItem RootInternal { get; }
        public abstract ArrayList GetChildrenInternal( TypeElementItem item );
        public abstract bool CanHaveChildernInternal( TypeElementItem item );
        public abstract bool IsInitiallyExpandedInternal( TypeElementItem item );

        #endregion Abstract IAbstractTreeStructure impl

        public object Root
        {
            get
            {
                return RootInternal;
            }
        }

        public ICollection GetChildren( object item )
        {
            // An argument that is not a TypeElementItem throws InvalidCastException here, as in
            // every cast below.
            return GetChildrenInternal( (TypeElementItem) item );
        }

        public bool AreChildrenEquivalent( object child1, object child2 )
        {
            return AreChildrenEquivalentInternal( (TypeElementItem) child1, (TypeElementItem) child2 );
        }

        public int GetChildEquivalenceHashCode( object child )
        {
            // Must agree with AreChildrenEquivalentInternal; by default both rely on
            // TypeElementItem, whose Equals and GetHashCode go by the type element.
            return ((TypeElementItem) child).GetHashCode();
        }


        /// <summary>
        /// Overridable so subclasses can treat different items as the same child; any override must
        /// keep GetChildEquivalenceHashCode consistent with it.
        /// </summary>
        public virtual bool AreChildrenEquivalentInternal( TypeElementItem i1, TypeElementItem i2 )
        {
            return i1.Equals( i2 );
        }

        public object SaveItem( object item )
        {
            return item;
        }

        public object RestoreItem( object o )
        {
            return o;
        }

        public bool CanHaveChildren( object item )
        {
            return CanHaveChildernInternal( (TypeElementItem) item );
        }

        public bool IsInitiallyExpanded( object item )
        {
            return IsInitiallyExpandedInternal( (TypeElementItem) item );
        }

        public bool AutoExpandSingleChild
        {
            get
            {
                return false;
            }
        }
    }
}
