/*
 * Exposes the callees of one FunctionInfo as a tree that is one level deep. A private object acts
 * as the root, its children are the values of Function.Sig2CalleeFunctionInfo, and every other
 * item is a leaf. Items are saved and restored as themselves, and equivalence is by reference.
 */
using System.Collections;
using JetBrains.dotTrace.SnapShotTree;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;

namespace JetBrains.dotTrace.Controls.PlainView
{
	public class CalleeFunctionInfoListStructure : IAbstractTreeStructure
	{
		private readonly ArrayList EmptyChildrenArray = new ArrayList();

		/// <summary>
		/// While this is null, the root has no children and the tree is empty.
		/// </summary>
		private FunctionInfo myFunctionInfo = null;


		/// <summary>
		/// вершина дерева
		/// </summary>
		private object myRoot = new object();

		public FunctionInfo Function
		{
			get
			{
				return myFunctionInfo;
			}
			set
			{
				myFunctionInfo = value;
			}
		}

		public ICollection GetChildren(object o)
		{
			// Only the private root object has children. Any other item gets the shared empty
			// list.
			if(o == Root && myFunctionInfo != null)
				return myFunctionInfo.Sig2CalleeFunctionInfo.Values;
			else
				return EmptyChildrenArray;
		}

		public bool AreChildrenEquivalent(object child1, object child2)
		{
			return child1 == child2;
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

		public bool CanHaveChildren(object o)
		{
			// The root is expandable only when the function has at least one callee; with zero
			// callees it shows as a leaf.
			return (o == Root && myFunctionInfo != null && myFunctionInfo.Sig2CalleeFunctionInfo.Count > 0);
		}

		public bool IsInitiallyExpanded(object o)
		{
			// CanHaveChildren already checks the same conditions, so this returns true exactly
			// when the root has callees.
			if(o == Root && myFunctionInfo != null && CanHaveChildren(o)) return true;
			return false;
		}

		/// <summary>
		/// Returns root object to create the tree
		/// </summary>
		public object Root
		{
			get 
			{
				return myRoot;
			}
		}

		/// <summary>
		/// если один потомок, то разворачиваентся автоматически 
		/// </summary>
		public bool AutoExpandSingleChild { get { return true; } }
	}
}
