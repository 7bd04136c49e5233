/*
 * Groups occurrence nodes by the types that contain them. For an occurrence, it finds the
 * enclosing type declaration in its file, or else the next type declaration after it. It then
 * builds the chain from that type out through its containing types. It returns one grouping node
 * per type, innermost first, and caches the nodes so a type always maps to the same node object
 * until Dispose disposes them.
 */
using System;
using System.Collections;
using MelbeTra.FindResults.Views.Nodes;
using DevExpress.XtraTreeList.Nodes;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
using Psi = JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.IDE.Search.FindResults;

namespace MelbeTra.FindResults.Views.Transformations
{
	public class TypeGroupingProvider : IGroupingProvider, IDisposable
	{
		/// <summary>
		/// Cache from type element to its grouping SmartElementNode.
		/// </summary>
		private Hashtable myTypesNodes;

		public TypeGroupingProvider()
		{
			myTypesNodes = new Hashtable();
		}

		private Psi.TreeNodeActionType AcceptNode(Psi.ITreeNode node)
		{
			var element = node.ToElement();
			
			// Filter for FindNextNode: accept type declarations with a valid range, skip function
			// declarations and blocks with their whole subtrees, and walk into anything else.
			if ((element is Psi.ITypeDeclaration) && node.GetRange().IsValid) 
			{
				return Psi.TreeNodeActionType.ACCEPT;
			}
			
			if (element is Psi.IFunctionDeclaration)
			{
				return Psi.TreeNodeActionType.IGNORE_THIS_AND_SUBTREE;
			}

			if (element is Psi.IBlock)
			{
				return Psi.TreeNodeActionType.IGNORE_THIS_AND_SUBTREE;
			}
			
			return Psi.TreeNodeActionType.IGNORE_THIS;
		}

		private Psi.ITypeDeclaration GetNearestTypeDeclaration(Psi.ITreeNode sourceElement)
		{
			// An enclosing type declaration wins only if its range is valid; otherwise the search
			// falls back to the next type declaration in the file.
			var nearestDeclaration = sourceElement.ToElement().GetContainingTypeDeclaration();
			if (nearestDeclaration != null)
			{
				if (nearestDeclaration.ToTreeNode().GetRange().IsValid)
				return nearestDeclaration;
			}

			var nextNode = sourceElement.FindNextNode(AcceptNode);
			if (nextNode != null)
			{
				nearestDeclaration = nextNode.ToElement() as Psi.ITypeDeclaration;
				if (nearestDeclaration != null)
					return nearestDeclaration;
			}

			return null;
		}

		private Psi.ITypeElement[] GetBaseTypeElements(Psi.ITypeElement typeElement)
		{
			// Example: for Outer.Inner the array is [Inner, Outer], ending when GetContainingType
			// returns null.
			ArrayList list = new ArrayList();

			do
			{
				list.Add(typeElement);

				typeElement = typeElement.GetContainingType();
			}
			while(typeElement != null);
			return (Psi.ITypeElement[]) list.ToArray(typeof(Psi.ITypeElement));
		}

		private object[] GenerateResult(Psi.ITypeElement typeElement)
		{
			Psi.ITypeElement[] typeElements = GetBaseTypeElements(typeElement);
			
			object[] nodes = GetNodes(typeElements);
			return nodes;
		}

		private object[] GetNodes(Psi.ITypeElement[] typeElements)
		{
			object[] result = new object[typeElements.Length];
			for(int i = 0; i < typeElements.Length; i++)
			{
				Psi.ITypeElement element = typeElements[i];
				// A cached node is reused; otherwise a new one is created with the flag set to
				// true and stored for later calls.
				result[i] = myTypesNodes[element];
				if (result[i] == null)
				{
					result[i] = new SmartElementNode(Psi.ElementPointerFactory.CreatePointer(element), true);
					myTypesNodes[element] = result[i];
				}
			}

			return result;
		}

		#region IGroupingProvider Members

		public object[] GetParents(object node)
		{
			if (node is OccurenceNode)
			{
				OccurenceNode snode = (OccurenceNode) node;
				// The occurrence's range is looked up in the PSI file of its project item to find
				// the tree node it starts at.
				Psi.IFile file = Psi.PsiManager.GetInstance(snode.ProjectItem.GetSolution()).GetPsiFile(snode.ProjectItem);
				if (file == null)
				{
					// A missing PSI file asserts and yields no parents.
					Logger.Assert(false, "File was deleted? Do not know what to do.");
					return null;
				}
				Psi.ITreeNode startNode = file.ToTreeNode().FindNodeAt(snode.ResultRange);

				Psi.ITypeDeclaration declaration = GetNearestTypeDeclaration(startNode);
				if (declaration != null)
				{
					Psi.ITypeElement typeElement = declaration.DeclaredElement;
					if (typeElement != null)
						return GenerateResult(typeElement);
				}
			}
			else if (node is ElementOccurenceNode || node is MelbeTra.FindResults.Views.Nodes.LibraryUsageNode)
			{
				Psi.IDeclaredElement element;

				if (node is ElementOccurenceNode)
					element = ((ElementOccurenceNode) node).DeclaredElement;
				else 
					element = ((MelbeTra.FindResults.Views.Nodes.LibraryUsageNode) node).PresentedElement;

				// An element outside any type has no parents to group under.
				Psi.ITypeElement typeElement = element.GetContainingType();
				if (typeElement == null)
					return null;

				return GenerateResult(typeElement);
			}

			return null;
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			// Disposes every cached grouping node.
			foreach(SmartElementNode node in myTypesNodes.Values)
			{
				node.Dispose();
			}
		}

		#endregion

	}
}
