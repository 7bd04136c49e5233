/*
 * Tree node descriptor for an element shown in the tree view: its label is the element's ToString
 * text and its icons depend on whether the node has children.
 */
using System.Drawing;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Resources;

namespace MelbeTra
{
  internal class PsiNodeDescriptor: NodeDescriptor
  {
    private static Image ourCompositeElementExpandedImage = null;
    private static Image ourCompositeElementCollapsedImage = null;
    private static Image ourLeafElementImage = null;

    private static void LoadImages()
    {
      ourCompositeElementExpandedImage = ResourceLoader.GetImage("treeOpen.png");
      ourCompositeElementCollapsedImage = ResourceLoader.GetImage("treeClosed.png");
      ourLeafElementImage = ResourceLoader.GetImage("point.PNG");
    }

    private object myElement;
    public override object Element { get { return myElement; } }

    public PsiNodeDescriptor(object element, NodeDescriptor parentDescr, bool hasChildren) : base(parentDescr)
    {
      myElement = element;
      myText = element.ToString();
      // The three images are static and shared; the first construction loads all of them, keyed on
      // the collapsed image alone.
      if (ourCompositeElementCollapsedImage == null)
        LoadImages();
      // Leaf nodes use the same point image whether expanded or collapsed.
      if (hasChildren)
      {
        myExpandedImage = ourCompositeElementExpandedImage;
        myCollapsedImage = ourCompositeElementCollapsedImage;
      }
      else 
        myExpandedImage = myCollapsedImage = ourLeafElementImage;
    }
  }
}
