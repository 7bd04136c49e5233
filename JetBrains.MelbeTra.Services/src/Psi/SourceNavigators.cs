/*
 * Static helpers that find declarations and type members from a position in a syntax tree. Each
 * finds a token or node at the position and climbs its parents. A declaration matches only when
 * the offset falls in, or the range equals, the name of the nearest enclosing declaration node.
 */
using System;

using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi {
  public sealed class SourceDeclarationNavigator {
    private SourceDeclarationNavigator() {}


    private static IDeclarationNode FindDeclarationNode (ITreeNode currNode, int offset){
      while (currNode != null) {
        IDeclarationNode node = currNode as IDeclarationNode;
        if (node != null) {
          // Only the nearest declaration ancestor is checked. If the offset lies outside its name,
          // the result is null, even when an outer declaration's name would contain the offset.
          if ( !node.GetNameRange().Contains(offset) ) {
            return null;
          }
          return node;
        }
        currNode = currNode.Parent;
      }
      return null;
    }

    public static IDeclarationNode GetDeclarationByOffsetInName(ITreeNode sourceElement, int offset) {
      ITreeNode element = sourceElement.FindTokenAt(offset);
      IDeclarationNode node = FindDeclarationNode(element, offset);
      if (node == null) {
        // Retries with the token before the offset when no token starts at or covers the offset,
        // or when the offset sits exactly at a token start. This covers a caret placed right after
        // a name.
        if (element == null || (element.GetStartOffset() == offset)) {
          element = sourceElement.FindTokenBefore(offset);
          node = FindDeclarationNode(element, offset);
        }                
      }
      return node;
    }


    public static IDeclarationNode GetDeclarationByNameRange(ITreeNode sourceElement, TextRange range) {
      ITreeNode element = sourceElement.FindNodeAt(range);
      while (element != null) {
        IDeclarationNode node = element as IDeclarationNode;
        if (node != null) {
          // The range must equal the name range exactly; a range that only overlaps the name gives
          // null.
          if ( !node.GetNameRange().Equals(range) ) {
            return null;
          }
          return node;
        }
        element = element.Parent;
      }
      return null;
    }
  }

  public sealed class SourceTypeMemberNavigator {
    private SourceTypeMemberNavigator() {}


    public static ITypeMemberDeclarationNode GetTypeMemberByOffset(ITreeNode sourceElement, int offset) {
      // Starts from the token before the offset. When no ancestor is a type member declaration,
      // the loop ends with null, and casting null returns null.
      ITreeNode element = sourceElement.FindTokenBefore(offset);

      while (element != null) {        
        if (element is ITypeMemberDeclarationNode)
          break;
        element = element.Parent;
      }
      return (ITypeMemberDeclarationNode) element;
    }
  }  
  
}
