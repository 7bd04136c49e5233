/*
 * Template result that holds a declared element through an element pointer rather than directly,
 * and resolves the pointer again on each access. Text is the element's short name, or null once
 * the pointer no longer resolves.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  public class DeclaredElementResult : IResult
  {
    private IElementPointer myElementPointer;

    public IDeclaredElement DeclaredElement
    {
      get { return myElementPointer.DeclaredElement; }
    }

    public DeclaredElementResult(IDeclaredElement declaredElement)
    {
      myElementPointer = ElementPointerFactory.CreatePointer(declaredElement);
    }

    public string Text
    {
      get
      {
        IDeclaredElement result = myElementPointer.DeclaredElement;
        if (result == null)
          return null;
        return result.ShortName;
      }
    }
  }
}
