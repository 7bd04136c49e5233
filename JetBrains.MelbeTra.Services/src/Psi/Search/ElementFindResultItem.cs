/*
 * Wraps a declared element as a navigation result. Two items are equal when their elements are
 * equal, and Show navigates to the element.
 */
using System;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Impl.Reflection;

namespace JetBrains.MelbeTra.Psi.Search {
  public class ElementFindResultItem : global::IDE.INavigationResult {
    private IDeclaredElement myDeclaredElement;    

    public IDeclaredElement DeclaredElement {
      get {
        return myDeclaredElement;
      }
    }

    public ElementFindResultItem(IDeclaredElement element){
      myDeclaredElement = element;
    }

    #region INavigationResult Members

    public bool Equals(global::IDE.INavigationResult otherResult) {
      ElementFindResultItem result = otherResult as ElementFindResultItem;
      if (result == null) {
        return false;
      }
      // Results of any other type compare false. myDeclaredElement must be non-null here, or the
      // Equals call throws.
      return myDeclaredElement.Equals(result.DeclaredElement);
    }

    public void Show() {
      global::IDE.NavigationUtil.NavigateToElement(myDeclaredElement);
    }

    #endregion
  }
  
}
