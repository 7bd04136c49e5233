/*
 * Debugging helpers for syntax trees. One renders a tree as indented text, one dumps the compiled
 * file behind library types, and one walks a tree checking parent and sibling links, logging the
 * first broken link and reporting false.
 */
using System.IO;
using System.Text;

using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;

using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Impl.Reflection;
using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi.Impl
{
	public class DebugUtil
    {
		private static void PsiToStringInternal(ITreeNode root, StringBuilder builder, int level) 
		{
			// Two spaces per level: the root at level 0 gets none, its children two and their
			// children four. The recursion goes as deep as the tree.
			string blanks = new string(' ', level*2);
			builder.Append(blanks);
			builder.Append(root.ToString() + "\n");

			for (ITreeNode node = root.FirstChild; node != null; node = node.NextSibling)
				PsiToStringInternal(node, builder, level+1);
		}


		public static string PsiToString(ITypeElement[] types)
		{
			// Only the first type decides the result, and an empty array gives the fixed
			// "LibraryFile" text.
			if (types.Length == 0)
				return "LibraryFile";
			// A compiled first type is cast to the reflection Element to reach its containing
			// file's Dump.
			if (types[0] is ICompiledElement) 
			    return ((Psi.Impl.Reflection.Element) types[0]).GetContainingFile().Dump();
			else 
                return "Non-library file";
		}


		public static string PsiToString(ITreeNode root) 
		{
		    StringBuilder builder = new StringBuilder();
			PsiToStringInternal(root, builder, 0);
			return builder.ToString();
		}

        public static ITypeElement[] GetTypesForAssembly(ISolution solution, string assemblyName)
        {
            // MDBuilder builds the file for the named assembly in the solution, and its types are
            // returned as they are.
            Psi.Impl.Reflection.File file =  MDBuilder.GetPsiForAssembly(solution, assemblyName);
            return file.Types;
        }

        public static bool PsiCheckTreeStructure(ITreeNode root)
        {
            // Only BadTreeStructureException turns into false; any other exception propagates to
            // the caller.
            try
            {
                PsiCheckTreeStructure2(root, 0);
            }
            catch (BadTreeStructureException ex)
            { // for debugging purposes only
                Logger.LogException(ex);
                return false;
            }
            return true;
        }

        private static void PsiCheckTreeStructure2(ITreeNode root, int currentOffset)
		{
			ITreeNode prevChild = null;
			// The check is depth-first: a child's whole subtree is checked before its next sibling
			// is reached.
			for (ITreeNode child = root.FirstChild; child != null; child = child.NextSibling)
			{
				if (child.Parent != root)
				    throw new BadTreeStructureException("Parent link of the node does not point to the parent",
                        new TreeContext(root, child, prevChild, child.NextSibling));
				// prevChild is null for the first child, so the first child's PrevSibling must be
				// null as well.
				if (prevChild != child.PrevSibling)
				    throw new BadTreeStructureException("NextSibling and PrevSibling links of adjacent children do not match", 
                        new TreeContext(root, child, prevChild, child.NextSibling));
				
				PsiCheckTreeStructure2(child, currentOffset);
				prevChild = child;
			}

			// After the loop prevChild is the last child reached, or null when there are no
			// children, and LastChild must match it.
			if (root.LastChild != prevChild) 
			    throw new BadTreeStructureException("Last Child of the parent node does not point to the actual last child",
                    new TreeContext(root, prevChild == null ? null : prevChild, prevChild == null ? null : prevChild.PrevSibling, null));
		}
	}
}
