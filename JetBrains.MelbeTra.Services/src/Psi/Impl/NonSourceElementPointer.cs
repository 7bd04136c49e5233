/*
 * Re-resolves a non-source element through its element info on every read, returning null once
 * resolution fails.
 */
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl
{
  internal class NonSourceElementPointer : IElementPointer
  {
    private bool myIsValid;
    private IDeclaredElementInfo myDeclaredElementInfo;

    public NonSourceElementPointer(IDeclaredElement element) :
      this(new DeclaredElementInfo(element))
    {}

    public NonSourceElementPointer(IDeclaredElementInfo elementInfo)
    {
      Logger.Assert(elementInfo != null);
      myIsValid = true;
      myDeclaredElementInfo = elementInfo;
    }

    public IDeclaredElement DeclaredElement
    {
      get
      {
        // Invalidity latches: after one null or invalid resolution the pointer returns null
        // without asking the info again.
        if (!myIsValid)
          return null;

        IDeclaredElement element = myDeclaredElementInfo.GetDeclaredElement();
        if (element == null || !element.IsValid())
        {
          myIsValid = false;
          return null;
        }
        
        return element;
      }
    }
  }
}
