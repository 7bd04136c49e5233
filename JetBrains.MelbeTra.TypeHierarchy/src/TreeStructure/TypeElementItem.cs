/*
 * Wraps a type element as a tree item whose equality and hash go by that element's reference.
 * Subclasses can override HasExtraCompare to take over the comparison.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.TypeHierarchy.TreeStructure
{
    public class TypeElementItem
    {
        private ITypeElement myTypeElement;

        public TypeElementItem( ITypeElement typeElement )
        {
            Logger.Assert( typeElement != null, "typeElement != null" );
            myTypeElement = typeElement;
        }

        public ITypeElement TypeElement
        {
            get { return myTypeElement; }
        }

        public override bool Equals( object obj )
        {
            if (obj is TypeElementItem) {
                var that = (TypeElementItem) obj;
                // When the other item has its own comparison, its Equals decides, so the result is
                // the same whichever side the call starts from.
                if (that.HasExtraCompare)
                    return that.Equals(this);
                else
                    return (myTypeElement == ((TypeElementItem) obj).TypeElement);

            }
            return false;
        }

        public virtual bool HasExtraCompare
        {
            get { return false; }
        }

        public override int GetHashCode()
        {
            return TypeElement.GetHashCode();
        }
    }
}
