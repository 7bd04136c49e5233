using System.Collections;

using JetBrains.MelbeTra.Psi;

namespace IDE.Actions
{
	/// <summary>
	/// The places next/previous method navigation stops at, in document order: each type member
	/// declaration (methods, properties, fields, nested types, ...) and the closing brace of each
	/// type, so the end of a type is a stop as well.
	/// </summary>
	internal sealed class MethodHeaderCollector
	{
		private MethodHeaderCollector()
		{}

		public static ITreeNode[] Collect(ITreeNode anyNode)
		{
			ITreeNode root = anyNode;
			while (root.Parent != null)
				root = root.Parent;
			ArrayList result = new ArrayList();
			Collect(root, result);
			return (ITreeNode[])result.ToArray(typeof(ITreeNode));
		}

		private static void Collect(ITreeNode node, ArrayList result)
		{
			if (node is ITypeMemberDeclarationNode)
				result.Add(node);
			for (ITreeNode child = node.FirstChild; child != null; child = child.NextSibling)
				Collect(child, result);
			IMemberOwnerDeclarationNode owner = node as IMemberOwnerDeclarationNode;
			if (owner != null && owner.RBrace != null)
				result.Add(owner.RBrace);
		}
	}

	/// <summary>
	/// Finds the first method header that starts after the given node.
	/// </summary>
	public class GotoNextMethodActionHandler
	{
		private ITreeNode myCurrentNode;

		public GotoNextMethodActionHandler(ITreeNode currentNode)
		{
			myCurrentNode = currentNode;
		}

		/// <summary>
		/// Null when there is no current node or no header after it.
		/// </summary>
		public ITreeNode GetNextElement()
		{
			if (myCurrentNode == null)
				return null;
			int offset = myCurrentNode.GetNavigationOffset();
			ITreeNode result = null;
			foreach (ITreeNode header in MethodHeaderCollector.Collect(myCurrentNode))
			{
				int headerOffset = header.GetNavigationOffset();
				if (headerOffset > offset && (result == null || headerOffset < result.GetNavigationOffset()))
					result = header;
			}
			return result;
		}
	}

	/// <summary>
	/// Finds the last method header that starts before the given node.
	/// </summary>
	public class GotoPreviousMethodActionHandler
	{
		private ITreeNode myCurrentNode;

		public GotoPreviousMethodActionHandler(ITreeNode currentNode)
		{
			myCurrentNode = currentNode;
		}

		/// <summary>
		/// Null when there is no current node or no header before it.
		/// </summary>
		public ITreeNode GetPreviousElement()
		{
			if (myCurrentNode == null)
				return null;
			int offset = myCurrentNode.GetNavigationOffset();
			ITreeNode result = null;
			foreach (ITreeNode header in MethodHeaderCollector.Collect(myCurrentNode))
			{
				int headerOffset = header.GetNavigationOffset();
				if (headerOffset < offset && (result == null || headerOffset > result.GetNavigationOffset()))
					result = header;
			}
			return result;
		}
	}
}
