/*
 * Writes an indented trace of tree nodes to a static writer and uses a static set to mark nodes
 * already seen. Writer must be set before any Test call, because VisitElement writes through it
 * without a null check.
 */
using System;
using System.IO;
using JetBrains.MelbeTra.Psi.Impl.Tree;
using JetBrains.MelbeTra.Util;

public class PsiGetterTestUtil
{
    public static TextWriter Writer { set { writer = value; } }
    protected static TextWriter writer = null;
    protected static HashSet visitedElements = new HashSet();
    protected static bool CanVisitFurther(JetBrains.MelbeTra.Psi.ITreeNode param)
    {
        return param != null && !visitedElements.Contains(param);
    }
    protected static void VisitElement(int level, JetBrains.MelbeTra.Psi.ITreeNode sourceElement, string caller)
    {
        // The visited check runs before the node is added, so only repeat visits get the
        // "visited:" prefix. Null nodes print as <NULL> and are not recorded.
        string repetition = sourceElement != null && visitedElements.Contains(sourceElement) ? "visited:" : "";

        if (sourceElement != null)
            visitedElements.Add(sourceElement);
        // Each level indents two spaces. For example, level 2 with caller Body and a new node
        // prints four spaces, then "Body:", then the node's ToString.
        writer.WriteLine(new string(' ', level * 2) + repetition + caller + ":" + (sourceElement == null ? "<NULL>" : sourceElement.ToString()));
    }
    public static void TestTokenNode(int level, JetBrains.MelbeTra.Psi.ITokenNode param, string caller)
    {
        VisitElement(level, param, caller);
    }
    public static void TestTreeNode(int level, JetBrains.MelbeTra.Psi.ITreeNode param, string caller)
    {
        VisitElement(level, param, caller);
    }
}
