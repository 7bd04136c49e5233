/*
 * Models one entry of the tree shown in the objects list. Each node owns a LinkLabel, and leaf
 * entries also own a description Label; the link's colours and clickable area follow the node's
 * state. Group nodes are built from a caption and a non-empty child array and carry no Object.
 * Leaf nodes wrap an object, an optional image and a description, and can carry legend entries.
 * Setting Selected restyles the link through UpdateLink. GetObjectsCollection and
 * GetNodesCollection walk the subtree root first, using two fields that exist only for the length
 * of one call.
 */
#region using

using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;

using NUnit.Framework;

using JetBrains.dotTrace.Utils;

#endregion

namespace JetBrains.dotTrace.Controls.ObjectsListView
{
	public class ObjectsTreeNode
	{
		#region Fonts, Colors and other UI constants

		private static readonly Font myFont = new Font(SystemInformation.MenuFont, FontStyle.Bold);
		private static readonly Font myDescriptionFont = new Font("Tahoma", 7.0f, FontStyle.Regular, GraphicsUnit.Point);
		private static readonly Color mySeparatorColor = Color.FromArgb(213, 210, 200);
		
		private static readonly Color myNonSelectedBackColor = SystemColors.Control;
		private static readonly Color myNonSelectedForeColor = Color.FromArgb(45, 89, 170);
		private static readonly Color mySelectedBackColor = Color.FromArgb(216, 213, 197);
		private static readonly Color mySelectedForeColor = Color.Black;

		/// <summary>
		/// Seven spaces go before the text of a node that has an image, leaving room for the image
		/// drawn at the left; UpdateLink starts the link area after them so the padding is not part
		/// of the link.
		/// </summary>
		private static readonly string myImagePrefix = "       ";
		#endregion

		#region Update enum
		
		/// <summary>
		/// These are the styles UpdateLink can apply: a clickable unselected entry, the highlighted
		/// selected entry, and a group caption.
		/// </summary>
		private enum Update
		{
			NonSelected = 0,
			Selected = 1,
			HasChild = 2
		}

		#endregion

		#region Update link

		private void UpdateLink(Update u)
		{
			switch(u)
			{
				case Update.NonSelected:
					myLinkCtrl.BackColor = myNonSelectedBackColor;
					myLinkCtrl.ForeColor = myNonSelectedForeColor;
					myLinkCtrl.LinkColor = myNonSelectedForeColor;
					myLinkCtrl.VisitedLinkColor = myNonSelectedForeColor;
					// Only this state has a non-empty link area; with an image the area begins at
					// the prefix length, 7, so the padding spaces are not linked.
					myLinkCtrl.LinkArea = new LinkArea(myLinkCtrl.Image != null ? myImagePrefix.Length : 0, myLinkCtrl.Text.Length);
					break;
				case Update.Selected:
					myLinkCtrl.BackColor = mySelectedBackColor;
					myLinkCtrl.ForeColor = mySelectedForeColor;
					myLinkCtrl.LinkColor = mySelectedForeColor;
					myLinkCtrl.VisitedLinkColor = mySelectedForeColor;
					// A zero-length area leaves nothing clickable, so the selected entry no longer
					// acts as a link.
					myLinkCtrl.LinkArea = new LinkArea(0, 0);
					break;

				case Update.HasChild:
					myLinkCtrl.BackColor = myNonSelectedBackColor;
					myLinkCtrl.ForeColor = mySelectedForeColor;
					myLinkCtrl.LinkColor = mySelectedForeColor;
					myLinkCtrl.VisitedLinkColor = mySelectedForeColor;
					// Group captions use the same empty area, so they show as plain dark text
					// rather than as links.
					myLinkCtrl.LinkArea = new LinkArea(0, 0);
					break;
			}
		}

		#endregion

		#region Selected prop

		public bool Selected
		{
			get { return mySelected; }
			set 
			{ 
				// The field is stored before restyling, and the setter restyles even when the
				// value is unchanged.
				mySelected = value;
				UpdateLink(mySelected ? Update.Selected : Update.NonSelected);
			}
		}

		#endregion

		#region LinkCtrl prop

		public LinkLabel LinkCtrl
		{
			get { return myLinkCtrl; }
		}

		#endregion

		#region Autoproperties

		/// <summary>
		/// This is null for group nodes, which are built from a caption only; leaf nodes hold the
		/// wrapped object here and also in the link's Tag.
		/// </summary>
		public readonly object Object;
		/// <summary>
		/// These are the children of a group node; leaf nodes leave this null, and that null is
		/// where the collection walk stops.
		/// </summary>
		public readonly ObjectsTreeNode[] Nodes;
		public readonly LegendNode[] Legends;

		#endregion

		#region Private fields

		private bool mySelected;

		private LinkLabel myLinkCtrl;
		private Label myDescriptionCtrl;

		#endregion

		#region Properties

		public Label DescriptionCtrl
		{
			get { return myDescriptionCtrl; }
		}
		#endregion

		#region Ctors

		public ObjectsTreeNode(string text, ObjectsTreeNode[] nodes)
		{
			myLinkCtrl = new LinkLabel();
			myLinkCtrl.TextAlign = ContentAlignment.MiddleLeft;
			myLinkCtrl.Text = text;
			// The Tag holds the caption string here, whereas leaf nodes tag the link with their
			// object.
			myLinkCtrl.Tag = text;
			myLinkCtrl.Font = myFont;
			myLinkCtrl.BackColor = myNonSelectedBackColor;
			myLinkCtrl.ForeColor = mySelectedForeColor;
			myLinkCtrl.LinkColor = mySelectedForeColor;
			myLinkCtrl.VisitedLinkColor = mySelectedForeColor;
			// A group needs at least one child, so an empty or null array fails the assertion.
			Assertion.Assert(nodes != null && nodes.Length > 0);
			Nodes = nodes;
			mySelected = false;
			UpdateLink(Update.HasChild);
		}

		private void CreateControl(Image image, object obj, string description)
		{
			myLinkCtrl = new LinkLabel();
			myDescriptionCtrl = new Label();
			myLinkCtrl.ImageAlign = ContentAlignment.MiddleLeft;
			myLinkCtrl.Image = image;
			myLinkCtrl.TextAlign = ContentAlignment.MiddleLeft;
			// With an image the text is the prefix plus obj.ToString(); for example, an object
			// that prints as Threads becomes seven spaces followed by Threads.
			myLinkCtrl.Text = ((image != null ? myImagePrefix : "") + obj.ToString());
			myLinkCtrl.Tag = obj;
			myLinkCtrl.Font = myFont;
			myDescriptionCtrl.TextAlign = ContentAlignment.TopLeft;
			myDescriptionCtrl.Text = description;
			myDescriptionCtrl.Font = myDescriptionFont;
			mySelected = false;
			UpdateLink(Update.NonSelected);
		}

		public ObjectsTreeNode(Image image, object obj, string description)
		{
			CreateControl(image, obj, description);
			Object = obj;
		}

		public ObjectsTreeNode(Image image, object obj, string description, LegendNode[] legends)
		{
			CreateControl(image, obj, description);
			Object = obj;
			// This constructor requires a non-empty legend array; leaf nodes without legends use
			// the other constructor.
			Assertion.Assert(legends != null && legends.Length > 0);
			Legends = legends;
		}
		#endregion

		#region Object Collection

		/// <summary>
		/// This is temporary state for one walk: the list being filled and the delegate handed on
		/// for child arrays. Both are set at the start of a Get...Collection call and cleared
		/// before it returns.
		/// </summary>
		private ArrayList myCollectNodesArray;
		private Delegate myCollectNodesDelegate;

		/// <summary>
		/// The method adds the node's Object, then hands the children to CollectionHelper.Iterate
		/// with the stored delegate, which GetObjectsCollection sets to this same method, so a
		/// parent is always added before its subtree.
		/// </summary>
		private void CollectObjects(object tree)
		{
			ObjectsTreeNode t = (ObjectsTreeNode) tree;
			myCollectNodesArray.Add(t.Object);
			if(t.Nodes != null)
				CollectionHelper.Iterate(t.Nodes, myCollectNodesDelegate);
		}

		/// <summary>
		/// This is the same walk as CollectObjects, but it records the nodes themselves instead of
		/// their objects.
		/// </summary>
		private void CollectNodes(object tree)
		{
			ObjectsTreeNode t = (ObjectsTreeNode) tree;
			myCollectNodesArray.Add(tree);
			if(t.Nodes != null)
				CollectionHelper.Iterate(t.Nodes, myCollectNodesDelegate);
		}

		public object[] GetObjectsCollection()
		{
			myCollectNodesArray = new ArrayList();
			myCollectNodesDelegate = new CollectionHelper.SampleUnitDelegate(CollectObjects);
			// For example, a group with leaves A and B yields null first, because the group's
			// Object is unset, followed by the objects that the walk adds for A and B.
			CollectObjects(this);
			
			myCollectNodesDelegate = null;
			object[] tmp = myCollectNodesArray.ToArray();
			myCollectNodesArray = null;

			return tmp;
		}
	
		public ObjectsTreeNode[] GetNodesCollection()
		{
			myCollectNodesArray = new ArrayList();
			myCollectNodesDelegate = new CollectionHelper.SampleUnitDelegate(CollectNodes);
			CollectNodes(this);
			
			myCollectNodesDelegate = null;
			// The typed ToArray yields an ObjectsTreeNode[] directly, since CollectNodes adds only
			// nodes to the list.
			ObjectsTreeNode[] tmp = (ObjectsTreeNode[]) myCollectNodesArray.ToArray(typeof(ObjectsTreeNode));
			myCollectNodesArray = null;

			return tmp;			
		}
		#endregion
	}
}
