/*
 * Groups an occurrence node by finding its project item's parsed file, taking the tree node at its
 * result range and climbing to the enclosing member declaration. The parent node is cached per
 * declaration until Dispose, which disposes every cached node. Element, library usage and all
 * other nodes get null, meaning no grouping parent.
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
	
	/// <summary>
	/// Groups source occurrences under their containing member, sharing one node per member
	/// declaration.
	/// </summary>
	public class TypeMemberGroupingProvider : IGroupingProvider, IDisposable
	{
		/// <summary>
		/// Keyed by declaration object, so all occurrences in one method share one node instance;
		/// entries stay until Dispose.
		/// </summary>
		private Hashtable myTypeMemberNodes;

		public TypeMemberGroupingProvider()
		{
			myTypeMemberNodes = new Hashtable();
		}

		#region IGroupingProvider Members

		public object[] GetParents(object node)
		{
			if (node is OccurenceNode)
			{
				OccurenceNode snode = (OccurenceNode) node;
				Psi.IFile file =  Psi.PsiManager.GetInstance(snode.ProjectItem.GetSolution()).GetPsiFile(snode.ProjectItem);
				if (file == null)
				{
					Logger.Assert(false, "File was deleted? Do not know what to do.");
					// A missing file yields no grouping after the failed assertion.
					return null;
				}
				
				Psi.ITreeNode startNode = file.ToTreeNode().FindNodeAt(snode.ResultRange);
				Psi.IElement element = startNode.ToElement();
				Psi.ITypeMemberDeclaration typeMemberDeclaration = element.GetContainingTypeMemberDeclaration();

				// Occurrences directly in a class, struct or field declaration are not grouped.
				if (typeMemberDeclaration is Psi.IClassDeclaration || typeMemberDeclaration is Psi.IStructDeclaration || typeMemberDeclaration is Psi.IFieldDeclaration)
					return null;

				if (typeMemberDeclaration != null)
				{
					SmartElementNode typeMemberNode = myTypeMemberNodes[typeMemberDeclaration] as SmartElementNode;
					
					if (typeMemberNode == null)
					{
						typeMemberNode = new SmartElementNode(typeMemberDeclaration.DeclaredElement, true);
						myTypeMemberNodes.Add(typeMemberDeclaration, typeMemberNode);
					}
					
					// A single parent, unlike TypeGroupingProvider's chain of nested types.
					return new object[]{typeMemberNode};					
				}
			}
			else if (node is ElementOccurenceNode || node is MelbeTra.FindResults.Views.Nodes.LibraryUsageNode)
			{
				return null;
			}

			// Also reached when an occurrence has no containing member declaration.
			return null;
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			foreach(SmartElementNode node in myTypeMemberNodes.Values)
			{
				node.Dispose();
			}
		}

		#endregion
	}
}
