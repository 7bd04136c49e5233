/*
 * Lists the documents holding the declarations of the element a pointer currently resolves to, in
 * the order GetDeclarations returns them.
 */
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.Psi
{
  public sealed class ElementPointerUtil
  {
    private ElementPointerUtil() {}

    public static IDocument[] GetDocumentWhichCanChangeElementPointer(IElementPointer pointer)
    {
      IDeclaredElement e = pointer.DeclaredElement;

      ArrayList list = new ArrayList();

      foreach (IDeclaration declaration in e.GetDeclarations())
      {
        IDocument doc = Shell.Shell.Instance.DocumentManager.
          GetDocument(declaration.GetContainingFile().ProjectItem);

        // Entries are not deduplicated: two declarations in one file add that document twice.
        list.Add(doc);
      }

      return (IDocument[]) list.ToArray(typeof(IDocument));
    }
  }
}
