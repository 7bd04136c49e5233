using System.Collections;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Services.Refactoring.Util
{
  /// <summary>
  /// Collects the documents a refactoring is going to change.
  /// </summary>
  public sealed class DocumentCollectionUtil
  {
    private DocumentCollectionUtil()
    {
    }

    /// <summary>
    /// The documents of the files holding the given references, elements and declarations, each
    /// once, in the order they were first met.
    /// </summary>
    public class Documents
    {
      private ArrayList myDocuments = new ArrayList();

      public void AddReferences(IReference[] references)
      {
        foreach (IReference reference in references)
          AddElement(reference.GetElement());
      }

      public void AddElements(IElement[] elements)
      {
        foreach (IElement element in elements)
          AddElement(element);
      }

      public void AddDeclaredElements(IDeclaredElement[] declaredElements)
      {
        foreach (IDeclaredElement declaredElement in declaredElements)
          AddDeclaredElement(declaredElement);
      }

      /// <summary>
      /// Every declaration counts, so a type declared in several parts adds the document of each part.
      /// </summary>
      public void AddDeclaredElement(IDeclaredElement declaredElement)
      {
        foreach (IDeclaration declaration in declaredElement.GetDeclarations())
          AddElement(declaration);
      }

      public void AddElement(IElement element)
      {
        IFile file = element.GetContainingFile();
        if (file == null || file.ProjectItem == null)
          return;
        IDocument document = Shell.Shell.Instance.DocumentManager.GetDocument(file.ProjectItem);
        if (document != null && !myDocuments.Contains(document))
          myDocuments.Add(document);
      }

      public IDocument[] GetDocuments()
      {
        return (IDocument[]) myDocuments.ToArray(typeof (IDocument));
      }
    }
  }
}
