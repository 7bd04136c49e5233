/*
 * Holds what one hierarchy tree node shows: its type element, a prepared rich-text name, a
 * duplicate flag, a parent link and images with placements and tips. PresentNode transfers all of
 * this into a tree node, clearing the node first and prefixing
 * TypeElementCachePresenter.InvalidText when the type element is no longer valid. Equality and
 * hashing go by the type element alone, so two items for the same type are equal whatever their
 * names, images or duplicate flags.
 */
using System.Collections;
using System.Drawing;
using JetBrains.MelbeTra.CommonControls;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.MelbeTra.Util;
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.TypeHierarchy.TreeStructure
{
    public class CachedTreeItem
    {
        private RichText myRichName;
        private TypeElementItem myTypeElementItem;
        private bool myIsDuplicate;
        /// <summary>
        /// Starts null and is set from outside through Parent.
        /// </summary>
        private CachedTreeItem myParent;
        /// <summary>
        /// Images are kept in insertion order and replayed in that order on each PresentNode.
        /// </summary>
        private ArrayList myImages = new ArrayList();

        public CachedTreeItem( TypeElementItem typeElement, RichText richName, bool isDuplicate )
        {
            myRichName = richName;
            myIsDuplicate = isDuplicate;
            myParent = null;
            myTypeElementItem = typeElement;
        }

        public CachedTreeItem Parent
        {
            get { return myParent; }
            set { myParent = value; }
        }

        public ITypeElement TypeElement
        {
            get { return myTypeElementItem.TypeElement; }
        }

        public bool IsDuplicate
        {
            get { return myIsDuplicate; }
        }

        public TypeElementItem TypeElementItem
        {
            get { return myTypeElementItem; }
        }

        public void AddImage( ImagePlacement place, Image image )
        {
            // Adds an image with no tip.
            AddImage( place, image, null );
        }

        public void AddImage( ImagePlacement place, Image image, string text )
        {
            myImages.Add( new ImageInfo( place, image, text ) );
        }

        public void PresentNode( IPresentableTreeNode node )
        {
            // Clearing first means repeated calls replace the node's text and images rather than
            // adding to them.
            node.ClearAll();

            RichText richText;
            // An element can become invalid after the item is cached, so validity is checked each
            // time the node is presented, not at construction.
            if( !myTypeElementItem.TypeElement.IsValid() )
            {
                richText = TypeElementCachePresenter.InvalidText;
                richText.Append( myRichName );
            }
            else
                richText = myRichName;

            node.RichText = richText;
            foreach( ImageInfo image in myImages )
            {
                node.AddImage( image.ImagePlacement, image.Image, image.Tip );
            }
        }


        public override bool Equals( object obj )
        {
            // Compares the type elements by reference; the name, images, parent and duplicate flag
            // are ignored.
            return (obj is CachedTreeItem && TypeElement == ((CachedTreeItem) obj).TypeElement);
        }

        public override int GetHashCode()
        {
            return TypeElement.GetHashCode();
        }

        #region ImageInfo

        /// <summary>
        /// One image together with its placement and optional tip, fixed at construction.
        /// </summary>
        private class ImageInfo
        {
            private ImagePlacement myImagePlacement;
            private Image myImage;
            private string myTip;

            public ImageInfo( ImagePlacement imagePlacement, Image image, string tip )
            {
                myImagePlacement = imagePlacement;
                myImage = image;
                myTip = tip;
            }

            public ImagePlacement ImagePlacement
            {
                get { return myImagePlacement; }
            }

            public Image Image
            {
                get { return myImage; }
            }

            public string Tip
            {
                get { return myTip; }
            }
        }

        #endregion ImageInfo
    }
}
