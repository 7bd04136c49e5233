/*
 * Finds expressions written the same way as a given one within a part of the PSI tree. GetScope
 * climbs from an element to the nearest accessor or type-member declaration, and FindOccurences
 * walks that subtree in preorder, collecting each expression node that AreNodesEquivalent accepts.
 * Equivalence needs the same node class, references resolving to equal declared elements in order,
 * and children that are pairwise equivalent once whitespace and comments are skipped. Childless
 * nodes compare by their document text.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight {
  public sealed class CodeInsightUtil {

    private CodeInsightUtil() {
    }

    /// <summary>
    /// The element's own node is tested first, so a declaration element is its own scope.
    /// </summary>
    public static Psi.IElement GetScope(Psi.IElement element) {
      Psi.ITreeNode node = element.ToTreeNode();

      while (node != null) {
        if (node is Psi.IAccessorDeclarationNode ||
            node is Psi.ITypeMemberDeclarationNode)
          break;
        node = node.Parent;
      }

      return node.ToElement();
    }

    /// <summary>
    /// Searches the member or accessor that contains the expression.
    /// </summary>
    public static Psi.IExpression[] FindOccurences(Psi.IExpression expression) {
      return FindOccurences(expression, GetScope(expression).ToTreeNode());
    }

    /** <returns> returns all expressions equivalent</returns> */
    public static Psi.IExpression[] FindOccurences(Psi.IExpression expression, Psi.ITreeNode scope) {

      // Walks without recursion, and the scope node itself is tested first. State 0 descends to
      // the first child, state 1 moves to the next sibling, and state 2 climbs to the parent.
      // Matching nodes are still descended into, so matches inside a match are also collected.
      Psi.IExpressionNode expNode = (Psi.IExpressionNode) expression.ToTreeNode();
      ArrayList occurenceList = new ArrayList();

      Psi.ITreeNode node = scope;
      int state = 0;
      while (node != null) {
        if (!(node is Psi.IWhitespaceNode)
            && !(node is Psi.ICommentNode)
            && AreNodesEquivalent(expNode, node)) {
          Psi.IExpression expNextOccurence = node.ToElement() as Psi.IExpression;
          if (expNextOccurence != null) {
            occurenceList.Add(expNextOccurence);
          }
        }

        switch (state) {
          case 0:
            if (node.FirstChild != null) {
              node = node.FirstChild;
              break;
            }
            goto case 1;
          case 1:
            if (node.NextSibling != null) {
              node = node.NextSibling;
              state = 0;
              break;
            }
            goto case 2;
          case 2:
            node = node.Parent;
            // Climbing stops at the scope, which ends the walk; any other parent goes on to its
            // next sibling.
            if (node != scope)
              goto case 1;
            return (Psi.IExpression[]) occurenceList.ToArray(typeof (Psi.IExpression));
        }
      }

      return null;
    }

    /// <summary>
    /// Whether the two expressions are the same code, as FindOccurences compares them.
    /// </summary>
    public static bool AreExpressionsEquivalent(Psi.IExpression expression1, Psi.IExpression expression2) {
      return expression1 != null && expression2 != null && AreNodesEquivalent(expression1.ToTreeNode(), expression2.ToTreeNode());
    }

    /// <summary>
    /// References are compared pairwise in order by Object.Equals on their resolved elements, so
    /// two references that both resolve to null count as equal.
    /// </summary>
    private static bool AreNodesEquivalent(Psi.ITreeNode node1, Psi.ITreeNode node2) {
      // process only identical types
      if (!node1.GetType().Equals(node2.GetType()))
        return false;

      //compare references
      Psi.IReference[] refs1 = node1.ToElement().GetReferences();
      Psi.IReference[] refs2 = node2.ToElement().GetReferences();
      if (refs1.Length != refs2.Length) {
        return false;
      }
      for (int i = 0; i < refs1.Length; i++) {
        Psi.IDeclaredElement indecl1 = refs1[i].Resolve();
        Psi.IDeclaredElement indecl2 = refs2[i].Resolve();
        if (!Object.Equals(indecl1, indecl2)) {
          return false;
        }
      }

      // no comments or WS present
      if (node1.FirstChild == null && node2.FirstChild == null) {
        // Leaves compare by document text, e.g. literal "1" against "1". If only one node has
        // children, the checks below return false.
        return GetText(node1).Equals(GetText(node2));
      }
      node1 = node1.FirstChild;
      node2 = node2.FirstChild;

      // ignore comments & WS
      while (node1 != null
             && (node1 is Psi.IWhitespaceNode || node1 is Psi.ICommentNode)) {
        node1 = node1.NextSibling;
      }
      while (node2 != null
             && (node2 is Psi.IWhitespaceNode || node2 is Psi.ICommentNode)) {
        node2 = node2.NextSibling;
      }
      // both IExpression trees have no nodes
      if (node1 == null && node2 == null) {
        return true;
      }

      // one is longer than the other
      if ((node1 == null && node2 != null) ||
          (node1 != null && node2 == null)) {
        return false;
      }
      // expression subtree is not identical
      if (!AreNodesEquivalent(node1, node2)) {
        return false;
      } else {
        node1 = node1.NextSibling;
        node2 = node2.NextSibling;
      }

      while (node1 != null && node2 != null) {
        // skip
        while (node1 != null &&
               (node1 is Psi.IWhitespaceNode || node1 is Psi.ICommentNode)) {
          node1 = node1.NextSibling;
        }
        while (node2 != null &&
               (node2 is Psi.IWhitespaceNode || node2 is Psi.ICommentNode)) {
          node2 = node2.NextSibling;
        }

        // both IExpression trees are ok
        if (node1 == null && node2 == null) {
          return true;
        }

        // exit if one is longer than the other
        if ((node1 == null && node2 != null) ||
            (node1 != null && node2 == null)) {
          return false;
        }

        // expression subtree is not identical
        // exit
        if (!AreNodesEquivalent(node1, node2)) {
          return false;
        } else {
          node1 = node1.NextSibling;
          node2 = node2.NextSibling;
        }
      }
      return true;
    }

    /// <summary>
    /// Reads the node's range from the document that DocumentManager holds for the containing
    /// file's project item.
    /// </summary>
    private static string GetText(Psi.ITreeNode node) {
      IProjectItem projectItem = node.ToElement().GetContainingFile().ProjectItem;
      IDocument document = Shell.Shell.Instance.DocumentManager.GetDocument(projectItem);
      return document.GetText(node.GetRange());
    }

    /// <summary>
    /// A false condition throws and catches an InternalErrorException before the condition is
    /// passed to Logger.Assert.
    /// </summary>
    internal static void Assert(bool cond) {
      if (!cond) {
        try {
          throw new Util.InternalErrorException(String.Empty);
        }
        catch (Util.InternalErrorException) {
          //ignore
        }
      }
      Logger.Assert(cond);
    }
  }


}
