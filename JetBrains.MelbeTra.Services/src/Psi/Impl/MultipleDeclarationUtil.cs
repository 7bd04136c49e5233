/*
 * Splits off or removes one declarator in a declaration that lists several, such as int a, b, c;.
 * ExtractDeclaration duplicates the enclosing statement or multiple declaration through ModifyUtil
 * and moves the declarators before and after the chosen one into those duplicates, leaving it
 * alone in the original. DeleteDeclaration removes a declarator with one neighbouring comma, or
 * the whole statement when it is the only declarator. Copy finds a declarator's counterpart in a
 * copied multiple declaration by marking it with persistent data. Mutations run inside a
 * WriteLockCookie created with the tree's physical flag.
 */
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using System.Collections;
using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi.Impl
{
    public sealed class MultipleDeclarationUtil
    {
        private MultipleDeclarationUtil() {}

        /// <summary>
        /// A sole declarator is left as is. Example: with int a, b, c; and decl = b, the first pass
        /// puts int a; before the statement and leaves int b, c;, and the second puts int c; after
        /// it and leaves int b;.
        /// </summary>
        public static void ExtractDeclaration(IMultipleDeclarationMemberNode decl)
        {
            IMultipleDeclarationNode md = decl.MultipleDeclaration;
            if (md.Declarators.Length == 1)
            {
                return;
            }

            IVariableDeclarationNode[] decls = md.Declarators;

            using (WriteLockCookie.Create(decl.ToElement().IsPhysical()))
            {
                // extract declarations before

                ITreeNode commaBefore = decls[0];
                if (decls[0] != decl)
                {
                    // commaBefore ends at the last non-whitespace node before the comma that
                    // precedes decl, which is the end of the preceding declarators.
                    commaBefore = MultipleDeclarationUtil.FindCommaBackward(
                        (CompositeElement) md, (TreeElement) decl).PrevSibling;
                    while (commaBefore is IWhitespaceNode)
                    {
                        commaBefore = commaBefore.PrevSibling;
                    }
                    // The duplicate starts as a full copy of the statement. Its declarator run is
                    // then overwritten with the nodes from decls[0] through commaBefore. Those
                    // nodes are collected before they, and the separator up to decl, are deleted
                    // from the original.
                    ITreeNode targetToDuplicate = MultipleDeclarationUtil.GetDealingNode(decl);
                    IVariableDeclarationNode[] dup_decls = MultipleDeclarationUtil.FindMultipleDeclarationIn(
                        ModifyUtil.AddChildBefore(targetToDuplicate, targetToDuplicate)).Declarators;
                    ArrayList list = new ArrayList();
                    for (ITreeNode n = decls[0]; n != commaBefore.NextSibling; n = n.NextSibling)
                    {
                        list.Add(n);
                    }
                    TreeChangeUtil.DeleteChildRange(decls[0], decl.PrevSibling);
                    TreeChangeUtil.ReplaceChildRange(
                        dup_decls[0], dup_decls[dup_decls.Length - 1], (ITreeNode[]) list.ToArray(typeof(ITreeNode)));
                }

                // extract declarations after

                if (decls[decls.Length - 1] != decl)
                {
                    // Mirror for the tail: commaAfter steps past the comma after decl and any
                    // whitespace to reach the next declarator. Nodes from there to the last
                    // declarator move into a copy placed after, and everything following decl is
                    // deleted from the original.
                    ITreeNode commaAfter = MultipleDeclarationUtil.FindCommaForward(
                        (CompositeElement) md, (TreeElement) decl).NextSibling;
                    ITreeNode last = decls[decls.Length - 1];
                    while (commaAfter is IWhitespaceNode)
                    {
                        commaAfter = commaAfter.NextSibling;
                    }
                    ITreeNode targetToDuplicate = MultipleDeclarationUtil.GetDealingNode(decl);
                    IVariableDeclarationNode[] dup_decls = MultipleDeclarationUtil.FindMultipleDeclarationIn(
                        ModifyUtil.AddChildAfter(targetToDuplicate, targetToDuplicate)).Declarators;
                    ArrayList list = new ArrayList();
                    for (ITreeNode n = commaAfter; n != last.NextSibling; n = n.NextSibling)
                    {
                        list.Add(n);
                    }
                    TreeChangeUtil.DeleteChildRange(decl.NextSibling, last);
                    TreeChangeUtil.ReplaceChildRange(
                        dup_decls[0], dup_decls[dup_decls.Length - 1], (ITreeNode[]) list.ToArray(typeof(ITreeNode)));
                }
            }
        }

        /// <summary>
        /// A single declarator removes the whole dealing node. Otherwise decl goes with its
        /// following comma, or, when it is last, with the preceding comma, and
        /// ModifyUtil.DeleteChildRange handles surrounding whitespace. Example: deleting c from int
        /// a, b, c; removes the range from the comma before c through c.
        /// </summary>
        public static void DeleteDeclaration(IMultipleDeclarationMemberNode decl)
        {
            IMultipleDeclarationNode md = decl.MultipleDeclaration;

            if (md.Declarators.Length == 1)
            {
                using (WriteLockCookie.Create(decl.ToElement().IsPhysical()))
                {
                    ModifyUtil.DeleteChild(MultipleDeclarationUtil.GetDealingNode(decl));
                }
                return;
            }

            ITreeNode nextComma = MultipleDeclarationUtil.FindCommaForward(
                (CompositeElement) md, (TreeElement) decl);
            if (nextComma != null)
            {
                using (WriteLockCookie.Create(decl.ToElement().IsPhysical()))
                {
                    ModifyUtil.DeleteChildRange(new TreeRange(decl, nextComma));
                }
            }
            else
            {
                ITreeNode prevComma = MultipleDeclarationUtil.FindCommaBackward(
                    (CompositeElement) md, (TreeElement) decl);
                Logger.Assert(prevComma != null);
                using (WriteLockCookie.Create(decl.ToElement().IsPhysical()))
                {
                    ModifyUtil.DeleteChildRange(new TreeRange(prevComma, decl));
                }
            }
        }

        /// <summary>
        /// For local constants and variables, the node to duplicate or delete is the enclosing
        /// declaration statement when one is found. Otherwise, and for every other member kind, it
        /// is the multiple declaration itself.
        /// </summary>
        private static ITreeNode GetDealingNode(IMultipleDeclarationMemberNode decl)
        {
            if (decl is ILocalConstantDeclarationNode)
            {
                ILocalConstantDeclaration constDecl = (ILocalConstantDeclaration) decl.ToElement();
                IDeclarationStatement declStat = DeclarationStatementNavigator.GetByConstantDeclaration(constDecl);
                if (declStat != null)
                {
                    return declStat.ToTreeNode();
                }
            }
            else if (decl is ILocalVariableDeclarationNode)
            {
                ILocalVariableDeclaration varDecl = (ILocalVariableDeclaration) decl.ToElement();
                IDeclarationStatement declStat = DeclarationStatementNavigator.GetByVariableDeclaration(varDecl);
                if (declStat != null)
                {
                    return declStat.ToTreeNode();
                }

            }
            return decl.MultipleDeclaration;
        }

        /// <summary>
        /// Undoes GetDealingNode on a duplicate: a declaration statement yields its declaration,
        /// and any other node is cast, giving null if it is not a multiple declaration.
        /// </summary>
        private static IMultipleDeclarationNode FindMultipleDeclarationIn(ITreeNode node)
        {
            if (node is IDeclarationStatementNode)
            {
                return ((IDeclarationStatementNode)node).Declaration;
            }
            return node as IMultipleDeclarationNode;
        }

        /// <summary>
        /// Scans the siblings after child and returns the first one whose role in parent is a C#
        /// comma, or null; FindCommaBackward scans the preceding siblings the same way.
        /// </summary>
        private static ITreeNode FindCommaForward(CompositeElement parent, TreeElement child)
        {
            while ((child = (TreeElement) child.NextSibling) != null)
            {
                if (parent.GetChildRole(child) == ChildRole.CSHARP_COMMA)
                {
                    return child;
                }
            }
            return null;
        }

        private static ITreeNode FindCommaBackward(CompositeElement parent, TreeElement child)
        {
            while ((child = (TreeElement) child.PrevSibling) != null)
            {
                if (parent.GetChildRole(child) == ChildRole.CSHARP_COMMA)
                {
                    return child;
                }
            }
            return null;
        }

        /// <summary>
        /// Marker key used only by Copy.
        /// </summary>
        private static Key ourCloneKey = new Key("MultipleDeclarationUtil.Copy");

        /// <summary>
        /// Marks decl, copies its whole multiple declaration, and returns the single marked
        /// descendant of the copy; the count is asserted to be one. The finally block clears the
        /// mark on the original even if copying throws.
        /// </summary>
        public static IMultipleDeclarationMemberNode Copy(IMultipleDeclarationMemberNode decl)
        {
            decl.ToElement().PutPersistentData(MultipleDeclarationUtil.ourCloneKey, new object());
            try
            {
                IMultipleDeclarationNode copyNode = (IMultipleDeclarationNode)decl.MultipleDeclaration.ToElement().Copy().ToTreeNode();
                PersistentDataElementCollector collector = new PersistentDataElementCollector(MultipleDeclarationUtil.ourCloneKey);
                copyNode.ToElement().ProcessDescendants(collector);
                ArrayList results = collector.GetResults();

                Logger.Assert(results.Count == 1, "collector.GetResults().Count == 1");
                return (IMultipleDeclarationMemberNode)results[0];
            }
            finally
            {
                decl.ToElement().PutPersistentData(MultipleDeclarationUtil.ourCloneKey, null);
            }
        }
    }
}
