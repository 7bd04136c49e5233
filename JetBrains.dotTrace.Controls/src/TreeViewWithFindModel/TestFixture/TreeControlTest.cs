/*
 * An NUnit fixture that is also a form implementing ITreeViewControl. It hosts a tree control fed
 * by a synthetic numeric TreeStructure through an AbstractTreeBuilder and TreeStructurePresenter.
 * The test runs find tasks for "9765" and "921". After each one it checks that the focused node's
 * Tag equals the searched string, and at the end that marked nodes exist. In the tree, each node's
 * last digit gives its child count, and each child appends one digit from 0 upward. So "9" has
 * children "90" to "98", and "976" has "9760" to "9765".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using JetBrains.dotTrace.Controls.TreeViewWithFindModel;
using JetBrains.dotTrace.SnapShotTree;
using JetBrains.dotTrace.Utils.DevExpressHelper;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.UI.RichText;
using NUnit.Framework;
using DevExpressTreeNode = JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree.DevExpressTreeNode;

namespace JetBrains.dotTrace.Controls.TreeViewWithFindModel.TestFixture
{
	public class TreeStructure : IAbstractTreeStructure
	{
		public TreeStructure()
		{
		}

		public ICollection GetChildren(object item)
		{
			// Items must be numeric strings; anything else makes long.Parse throw.
			long l = long.Parse((string) item);
			// The last digit is the child count. For example, "92" gives 2 children, and "90"
			// gives none.
			String[] result = new string[l % 10];

			for (int i = 0; i < result.Length; i++)
				result[i] = (l * 10 + i).ToString();
                
			return result;
		}

		public bool AreChildrenEquivalent(object child1, object child2)
		{
			return child1.Equals(child2);
		}

		public int GetChildEquivalenceHashCode(object child)
		{
			return child.GetHashCode();
		}

		public object SaveItem(object item)
		{
			return item;
		}

		public object RestoreItem(object o)
		{
			return o;
		}

		/// <summary>
		/// Builds the child array just to count it; nodes ending in 0 are leaves.
		/// </summary>
		public bool CanHaveChildren(object item)
		{
			return GetChildren(item).Count != 0;
		}

		public bool IsInitiallyExpanded(object item)
		{
			// Nothing starts expanded, so a search must expand the path to its target.
			return false;
		}

		public object Root
		{
			// The root "9" has 9 children, "90" to "98", which contain the first steps of both
			// searched paths.
			get { return "9"; }
		}

		public bool AutoExpandSingleChild
		{
			get { return true; }
		}
	}	
	
	[TestFixture]
	public class TreeControlTest : Form, ITreeViewControl
	{
		#region Setup/Teardown

		public TreeControlTest()
		{
			myDevExpressTreeControl = new DevExpressTreeControl();
			myTreePresenter  = new TreeStructurePresenter();
			myTreeStructure = new TreeStructure();
			// Created after the control and presenter, because MarkedNodeContainer reads both in
			// its constructor.
			myMarkedNodeContainer = new MarkedNodeContainer(this);
			
			myDevExpressTreeControl.Dock = DockStyle.Fill;
			Controls.Add(myDevExpressTreeControl);

			new AbstractTreeBuilder(myDevExpressTreeControl, myTreeStructure, myTreePresenter);
		}

		#endregion

		#region interface implementation

		public DevExpressTreeControl DevExpressTreeControl
		{
			get { return myDevExpressTreeControl; }
		}

		public IProfilerTreePresenter DevExpressTreePresenter
		{
			get { return myTreePresenter; }
		}
		
		public IMarkedNodeContainer GetMarkedNodeContainer()
		{
			return myMarkedNodeContainer;
		}

		#endregion

		#region Test
		[Test]
		public void FindTest()
		{
			// Showing the form creates its window handle, which Control.Invoke, exposed through
			// ITreeViewControl, needs.
			Show();

			FindProvider provider = new FindProvider (this);
	
			TaskWithProgress taskWithProgress = provider.GetFindBySignatureTask(CreateFunctionSignature("9765"));
			taskWithProgress.Invoke (NullProgressIndicator.INSTANCE);

			// Each find must focus the node whose Tag is the searched item.
			Assert.AreEqual ("9765", myDevExpressTreeControl.FocusedNode.Tag);
		
			// The same provider is reused to search a second branch: "921" lies under "92".
			taskWithProgress = provider.GetFindBySignatureTask(CreateFunctionSignature("921"));
			taskWithProgress.Invoke (NullProgressIndicator.INSTANCE);

			Assert.AreEqual ("921", myDevExpressTreeControl.FocusedNode.Tag);

			// The container gets this set from the presenter's GetExistedMarkedNodes, so both
			// counts read the same data.
			int markedNodes = myMarkedNodeContainer.GetMarkedNodes().Count;
			int existedNodes = myTreePresenter.GetExistedMarkedNodes().Count;
			Assert.Greater (markedNodes, 0);
			Assert.Greater (existedNodes, 0);
		}

		private static FunctionSignature CreateFunctionSignature(string s)
		{
			// The searched string is the third argument; the other arguments are empty, zero or
			// false.
			return new FunctionSignature("", "", s, "", 0, false);
		}

		#endregion

		#region fields

		private MarkedNodeContainer myMarkedNodeContainer;

		#region UI fields

		private DevExpressTreeControl myDevExpressTreeControl;
		private IProfilerTreePresenter myTreePresenter;

		#endregion

		#region TreeStructure

		private TreeStructure myTreeStructure;

		#endregion
		#endregion

		/// <summary>
		/// Forwards to Control.Invoke, which runs the delegate on the form's UI thread.
		/// </summary>
		object ITreeViewControl.Invoke(Delegate method)
		{
			return Invoke (method);
		}
	}

	/// <summary>
	/// Test presenter that uses each item as its own node representer. It shows the item string as
	/// node text and stores the item in Tag, which the test asserts on.
	/// </summary>
	public class TreeStructurePresenter : TreeStructurePresenterWithTraceKeys
	{
		#region temporary realization

		protected override object GetNodeRepresenter(IAbstractTreeNode node, object item)
		{
			return item;
		}

		protected override void UpdateNodeCustom(IAbstractTreeNode node, object item)
		{
			((DevExpressTreeNode)node).RichText = new RichText((string) item, 
				new RichTextParameters(SystemInformation.MenuFont, mStyle));

			((DevExpressTreeNode) node).Tag = item;
		}

		/// <summary>
		/// Clears the Tag so a disposed node no longer points at its item.
		/// </summary>
		protected override void DisposeNodeCustom(IAbstractTreeNode node)
		{
			((DevExpressTreeNode) node).Tag = null;
		}
		#endregion

		#region Private Fields

		private TextStyle mStyle;

		#endregion
	}
}
