/*
 * Shapes completion inside a using-namespace directive. Declared-element items that are not
 * namespaces are removed, and a namespace with no nested namespace gets a semicolon tail. A chain
 * of single nested namespaces is offered as extra dotted items. Added and removed items are
 * applied after the scan, because the result list cannot change while it is being enumerated.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Psi.ExpectedTypes;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions
{
	public class UsingNamespaceRule: IRule
	{
		public UsingNamespaceRule()
		{
		}

		public bool IsApplicable(CodeCompletionContext context)
		{
			ITreeNode node = context.TreeNode;

			// Walks up the parents; the rule applies only if some ancestor of the caret node, or
			// the node itself, is a using directive.
			for(; node != null; node = node.Parent)
			{
				if (node is IUsingNamespaceDirectiveNode)
					break;
			}

			return !(node == null);
		}

		private ArrayList NestedNamespaceInfos(IDeclarationsCache cache, IDeclaredElementInfo namespaceInfo)
		{
			ArrayList nestedTypeNames = new ArrayList();

			// Keeps only the elements the cache lists under the namespace's qualified name that
			// are themselves namespaces.
			foreach (IDeclaredElementInfo element in cache.GetElementsAtQualifiedName(namespaceInfo.QualifiedName))
			{
				if (element.GetSymbolType() == DeclaredElementType.NAMESPACE)
				{
					nestedTypeNames.Add(element);
				}
			}

			return nestedTypeNames;
		}

		public void Apply(CodeCompletionContext context, IList result)
		{
			ArrayList nestedNamespaceSuggestions = new ArrayList();
			ArrayList removeItems = new ArrayList();
			
			IProject project = context.TreeNode.ToElement().GetContainingFile().GetProject();
			// The cache covers the project of the file being edited.
			DeclarationsCacheScope scope = DeclarationsCacheScope.ProjectScope(project, true);
			IDeclarationsCache cache = PsiManager.GetInstance(project.GetSolution()).GetDeclarationsCache(scope);

			foreach (LookupItemBase tmpItem in result)
			{
				DeclaredElementLookupItem item = tmpItem as DeclaredElementLookupItem;
				if (item != null)
				{
					IDeclaredElementInfo info = item.ElementInfo;

					if (info.GetSymbolType() == DeclaredElementType.NAMESPACE)
					{
						// get all nestedNamespaces of info
						ArrayList nestedTypeNames = NestedNamespaceInfos(cache, info);

						if (nestedTypeNames.Count == 0)
						{
							tmpItem.TailType = TailType.Semicolon;
						}
						// A namespace with two or more nested namespaces is left as it is.
						if (nestedTypeNames.Count == 1)
						{
							// only one nested namespace
							String prefix = "";
							DeclaredElementLookupItem lastItem = null;
							// For example, if A contains only B and B contains only C, this adds B
							// with prefix "A." and C with prefix "A.B.". C has no nested
							// namespace, so it gets the semicolon tail.
							while (nestedTypeNames.Count == 1)
							{
								prefix = prefix + info.ShortName + ".";
								info = (IDeclaredElementInfo)nestedTypeNames[0];
								lastItem = CodeCompletionResultItemFactory.CreateDeclaredElementItem(info, context);
								lastItem.Prefix = prefix;
								nestedNamespaceSuggestions.Add(lastItem);

								nestedTypeNames = NestedNamespaceInfos(cache, info);
							}
							if (nestedTypeNames.Count == 0 && lastItem != null)
							{
								lastItem.TailType = TailType.Semicolon;
							}
						}
					}
					else
					{
						// Only declared-element items that are not namespaces are removed; other
						// lookup items stay.
						removeItems.Add(tmpItem);
					}
				}
			}

			foreach (LookupItemBase item in nestedNamespaceSuggestions)
				result.Add(item);

			foreach(LookupItemBase item in removeItems)
				result.Remove(item);

		}

	}
}
