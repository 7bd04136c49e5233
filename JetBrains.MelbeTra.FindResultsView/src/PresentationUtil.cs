/*
 * Builds an element's name prefixed by the names of its enclosing types, recursing outward: a
 * member M of class B nested in A yields A, B and M joined by StringUtil.MakeFQName, with no
 * namespace.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.FindResultsView
{
  public class PresentationUtil
  {
    internal static string GetNestedName(IDeclaredElement declaredElement)
    {
      ITypeElement containingType = declaredElement.GetContainingType();
      if (containingType != null)
      {
        return StringUtil.MakeFQName(GetNestedName(containingType), declaredElement.ShortName);
      }
      return declaredElement.ShortName;
    }
  }
}
