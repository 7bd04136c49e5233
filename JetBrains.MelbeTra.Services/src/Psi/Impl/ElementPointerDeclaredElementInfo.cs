/*
 * Presents an element info view of whatever element an element pointer resolves to at the moment
 * of each call. Every member first calls UpdateInfo, which asks the pointer for its element and
 * compares it with the element held by the cached DeclaredElementInfo. Only when the two differ is
 * a new DeclaredElementInfo built, and then the member delegates to it. Each access therefore
 * costs one pointer resolution, and for a source pointer whose live element is gone, that
 * resolution may commit and re-parse the marked files.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Impl.Caches;

namespace JetBrains.MelbeTra.Psi.Impl
{
  /// <summary>
  /// Info wrapper that re-derives its data whenever the pointer now resolves to a different
  /// element, so every member reflects the current symbol.
  /// </summary>
  public class ElementPointerDeclaredElementInfo : IDeclaredElementInfo
  {
    /// <summary>
    /// Set once in the constructor and never replaced, so every refresh asks the same pointer.
    /// </summary>
    private IElementPointer myElementPointer;
    public IElementPointer ElementPointer
    {
      get { return myElementPointer; }
    }

    /// <summary>
    /// Replaced only by UpdateInfo; members read it right after refreshing, never before.
    /// </summary>
    private IDeclaredElementInfo myDeclaredElementInfo;

    public ElementPointerDeclaredElementInfo(IElementPointer elementPointer)
    {
      myElementPointer = elementPointer;
      // The pointer must resolve at construction; the wrapped info is built from that element.
      myDeclaredElementInfo = new DeclaredElementInfo(myElementPointer.DeclaredElement);
    }

    /// <summary>
    /// The info is rebuilt only when the element has changed. Either element may be null.
    /// </summary>
    private void UpdateInfo()
    {
      IDeclaredElement element = myElementPointer.DeclaredElement;
      // object.Equals treats two nulls as equal, so nothing is rebuilt then. When only one side is
      // null, the info is rebuilt around the current value. Unlike SafeDeclaredElementInfo, which
      // keeps stale info once its pointer stops resolving, this replaces it.
      if (!object.Equals(myDeclaredElementInfo.GetDeclaredElement(), element))
        myDeclaredElementInfo = new DeclaredElementInfo(element);
    }

    public IDeclaredElement GetDeclaredElement()
    {
      UpdateInfo();
      // Read from the refreshed info rather than the pointer, so it is the element just compared,
      // with no second resolution.
      return myDeclaredElementInfo.GetDeclaredElement();
    }

    public string ShortName
    {
      get 
      {
        UpdateInfo();
        return myDeclaredElementInfo.ShortName; 
      }
    }

    public string QualifiedName
    {
      get
      {
        UpdateInfo();
        return myDeclaredElementInfo.QualifiedName;
      }
    }

    public DeclaredElementType GetSymbolType()
    {
      UpdateInfo();
      return myDeclaredElementInfo.GetSymbolType();
    }

    public bool IsTypeMember
    {
      get
      {
        UpdateInfo();
        return myDeclaredElementInfo.IsTypeMember;
      }
    }

    public bool IsTypeElement
    {
      get
      {
        UpdateInfo();
        return myDeclaredElementInfo.IsTypeElement;
      }
    }

    public bool IsVariable
    {
      get
      {
        UpdateInfo();
        return myDeclaredElementInfo.IsVariable;
      }
    }

    public bool IsInvocable
    {
      get
      {
        UpdateInfo();
        return myDeclaredElementInfo.IsInvocable;
      }
    }

    public IDeclaredElementInfo GetContainingTypeOrNamespaceInfo()
    {
      UpdateInfo();
      // The containing info is returned as the inner info gives it; it is not wrapped in this
      // class, so only this element gets the refresh.
      return myDeclaredElementInfo.GetContainingTypeOrNamespaceInfo();
    }

    public IModule Module
    {
      get
      {
        UpdateInfo();
        return myDeclaredElementInfo.Module;
      }
    }

    public IProjectItem ProjectItem
    {
      get
      {
        UpdateInfo();
        return myDeclaredElementInfo.ProjectItem;
      }
    }

    public PsiManager GetManager()
    {
      UpdateInfo();
      return myDeclaredElementInfo.GetManager();
    }

    public AccessRights GetAccessRights()
    {
      UpdateInfo();
      return myDeclaredElementInfo.GetAccessRights();
    }
  
    public bool IsAbstract
    {
      get
      {
        UpdateInfo();
        return myDeclaredElementInfo.IsAbstract;
      }
    }

    public bool IsSealed
    {
      get
      {
        UpdateInfo();
        return myDeclaredElementInfo.IsSealed;
      }
    }

    public bool IsVirtual
    {
      get
      {
        UpdateInfo();
        return myDeclaredElementInfo.IsVirtual;
      }
    }

    public bool IsOverride
    {
      get
      {
        UpdateInfo();
        return myDeclaredElementInfo.IsOverride;
      }
    }

    public bool IsStatic
    {
      get
      {
        UpdateInfo();
        return myDeclaredElementInfo.IsStatic;
      }
    }

    public bool IsReadonly
    {
      get
      {
        UpdateInfo();
        return myDeclaredElementInfo.IsReadonly;
      }
    }

    public bool IsExtern
    {
      get
      {
        UpdateInfo();
        return myDeclaredElementInfo.IsExtern;
      }
    }

    public bool IsUnsafe
    {
      get
      {
        UpdateInfo();
        return myDeclaredElementInfo.IsUnsafe;
      }
    }

    public bool IsVolatile
    {
      get
      {
        UpdateInfo();
        return myDeclaredElementInfo.IsVolatile;
      }
    }

    public bool IsOverridable
    {
      get
      {
        UpdateInfo();
        return myDeclaredElementInfo.IsOverridable;
      }
    }
  }
}
