/*
 * Orders namespace tree nodes shallowest first, and by Name using string.CompareTo within one
 * depth; the casts throw for objects of any other type.
 */
using System;
using JetBrains.MelbeTra.Util;
using System.Collections;

namespace SSTree.Signature
{
	public class NameSpaceTreeNodeComparer : IComparer
	{

		public int Compare(Object x, Object y){
			JetBrains.dotTrace.SnapShotTree.NamespaceTreeNode a_x=(JetBrains.dotTrace.SnapShotTree.NamespaceTreeNode)x;
			JetBrains.dotTrace.SnapShotTree.NamespaceTreeNode a_y=(JetBrains.dotTrace.SnapShotTree.NamespaceTreeNode)y;

			if(a_x.Depth > a_y.Depth) return 1;
			if(a_x.Depth < a_y.Depth) return -1;
			return a_x.Name.CompareTo(a_y.Name);
		}

	}
}
