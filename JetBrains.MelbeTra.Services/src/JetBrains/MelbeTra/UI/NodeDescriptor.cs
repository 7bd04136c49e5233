/*
 * Abstract base for the display data of one tree element: text, color, and images for the expanded
 * and collapsed states. Each is a protected field that subclasses fill and the public properties
 * only read. Subclasses supply Element, and the parent descriptor is fixed at construction.
 */
using System.Drawing;

namespace JetBrains.MelbeTra.UI
{
	public abstract class NodeDescriptor
	{
		protected NodeDescriptor( NodeDescriptor parentDescriptor )
		{
			myParentDescriptor = parentDescriptor;
		}

		protected string myText;
		protected Color myColor;
		protected Image myExpandedImage;
		protected Image myCollapsedImage;
		protected readonly NodeDescriptor myParentDescriptor;

		public abstract object Element
        {
            get;
        }
		
		public string Text
		{
			get
			{
				return myText;
			}
		}

		public Color Color
		{
			get
			{
				return myColor;
			}
		}

		public Image ExpandedImage
		{
			get
			{
				return myExpandedImage;
			}
		}

		public Image CollapsedImage
		{
			get
			{
				return myCollapsedImage;
			}
		}

		public NodeDescriptor ParentDescriptor
		{
			get
			{
				return myParentDescriptor;
			}
		}
	}
}
