
/*
 * Resolves every reference in a file and counts them. AllNonQualifiedReferencesResolver runs over
 * the file first, then a depth-first walk visits each non-token node's children before the node
 * itself and resolves that node's references. The two counters are static, so they add up across
 * instances and calls and are never reset here.
 */
using JetBrains.DataStructures;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Resolve {
  public class AllReferencesResolver {
    static private int myReferenceCounter = 0;
    static private int myUnresolvedReferenceCounter = 0;

    public void ProcessFile(IFile file) {
      Logger.Assert(file != null, 
        "AllReferencesResolver.ProcessFile(IFile) does not expect null");

      new AllNonQualifiedReferencesResolver().ProcessFile(file);
      VisitElement(file);
    }

    private void VisitElement(IElement element){
      ITreeNode node = element.ToTreeNode();
      for(ITreeNode curNode = node.FirstChild; curNode != null; curNode = curNode.NextSibling){
        // Token nodes are leaves for this walk and are not descended into; only composite nodes
        // are turned into elements.
        if ( !(curNode is ITokenNode) ) {
          VisitElement(curNode.ToElement());
        }
      }
      foreach(IReference reference in element.GetReferences()) {
        myReferenceCounter++;
        if (reference.Resolve() == null) {
          myUnresolvedReferenceCounter++;
        }
      }
    }
  }
}
