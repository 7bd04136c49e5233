/*
 * Pairs a snapshot element info with an element pointer from ElementPointerFactory.
 * GetDeclaredElement always goes through the pointer, while names, flags, module, project item and
 * access rights come from the snapshot. The snapshot is replaced only when GetManager finds no
 * manager, through UpdateInfo, so those properties can describe an older state of the element
 * until then.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Impl.Caches;

namespace JetBrains.MelbeTra.Psi.Impl
{
  public class SafeDeclaredElementInfo : IDeclaredElementInfo
  {
    private IElementPointer myElementPointer;
    public IElementPointer ElementPointer
    {
      get { return myElementPointer; }
    }

    private IDeclaredElementInfo myDeclaredElementInfo;

    public SafeDeclaredElementInfo(IDeclaredElementInfo declaredElementInfo)
    {
      Logger.Assert(declaredElementInfo != null);

      // Wrapping another SafeDeclaredElementInfo reuses its inner info and pointer instead of
      // nesting wrappers, so both share one pointer and no second pointer is created or
      // registered.
      SafeDeclaredElementInfo info = declaredElementInfo as SafeDeclaredElementInfo;

      if (info != null)
      {
        myDeclaredElementInfo = info.myDeclaredElementInfo;
        myElementPointer = info.myElementPointer;
      }
      else
      {
        myDeclaredElementInfo = declaredElementInfo;
        // For a non-namespace info with a project item the factory creates and registers a source
        // pointer; otherwise it returns a non-source one.
        myElementPointer = ElementPointerFactory.CreatePointer(myDeclaredElementInfo);
      }

      Logger.Assert(myElementPointer != null);
    }

    /// <summary>
    /// Keeps the stale info when the pointer no longer resolves, so its short name and flags still
    /// answer.
    /// </summary>
    private void UpdateInfo()
    {
      IDeclaredElement regainedElement = myDeclaredElementInfo.GetDeclaredElement();

      // Rebuilds when the snapshot resolves to nothing or to an element other than the pointer's;
      // the pointer's getter is read again for the rebuild, and a null there leaves the snapshot
      // as it was.
      if (regainedElement == null || !regainedElement.Equals(myElementPointer.DeclaredElement))
      {
        IDeclaredElement element = myElementPointer.DeclaredElement;

        if (element != null)
          myDeclaredElementInfo = new DeclaredElementInfo(element);
      }
    }

    public IDeclaredElement GetDeclaredElement()
    {
      // Resolution is left entirely to the pointer, so the result can differ from what the
      // snapshot alone would resolve.
      return myElementPointer.DeclaredElement;
    }

    /// <summary>
    /// Read from the snapshot taken at construction or at the last UpdateInfo, not from the
    /// pointer's current element.
    /// </summary>
    public string ShortName
    {
      get
      {
        return myDeclaredElementInfo.ShortName;
      }
    }

    public string QualifiedName
    {
      get
      {
        return myDeclaredElementInfo.QualifiedName;
      }
    }

    public DeclaredElementType GetSymbolType()
    {
      return myDeclaredElementInfo.GetSymbolType();
    }

    public bool IsTypeMember
    {
      get
      {
        return myDeclaredElementInfo.IsTypeMember;
      }
    }

    public bool IsTypeElement
    {
      get
      {
        return myDeclaredElementInfo.IsTypeElement;
      }
    }

    public bool IsVariable
    {
      get
      {
        return myDeclaredElementInfo.IsVariable;
      }
    }

    public bool IsInvocable
    {
      get
      {
        return myDeclaredElementInfo.IsInvocable;
      }
    }

    public IDeclaredElementInfo GetContainingTypeOrNamespaceInfo()
    {
      return myDeclaredElementInfo.GetContainingTypeOrNamespaceInfo();
    }

    public IModule Module
    {
      get
      {
        return myDeclaredElementInfo.Module;
      }
    }

    public IProjectItem ProjectItem
    {
      get
      {
        return myDeclaredElementInfo.ProjectItem;
      }
    }

		public PsiManager GetManager()
    {
      if (myDeclaredElementInfo == null)
        return null;
      // Example: the snapshot's GetManager returns null, UpdateInfo swaps in a DeclaredElementInfo
      // for the pointer's current element, and the manager is asked again; if the pointer resolves
      // nothing, the same old snapshot answers and null comes back.
      PsiManager manager = myDeclaredElementInfo.GetManager();

      if (manager == null)
      {
        UpdateInfo();
        if (myDeclaredElementInfo != null)
          manager = myDeclaredElementInfo.GetManager();
      }

      return manager;
    }

		public AccessRights GetAccessRights()
    {
      return myDeclaredElementInfo.GetAccessRights();
    }
  
    public bool IsAbstract
    {
      get
      {
        return myDeclaredElementInfo.IsAbstract;
      }
    }

    public bool IsSealed
    {
      get
      {
        return myDeclaredElementInfo.IsSealed;
      }
    }

    public bool IsVirtual
    {
      get
      {
        return myDeclaredElementInfo.IsVirtual;
      }
    }

    public bool IsOverride
    {
      get
      {
        return myDeclaredElementInfo.IsOverride;
      }
    }

    public bool IsStatic
    {
      get
      {
        return myDeclaredElementInfo.IsStatic;
      }
    }

    public bool IsReadonly
    {
      get
      {
        return myDeclaredElementInfo.IsReadonly;
      }
    }

    public bool IsExtern
    {
      get
      {
        return myDeclaredElementInfo.IsExtern;
      }
    }

    public bool IsUnsafe
    {
      get
      {
        return myDeclaredElementInfo.IsUnsafe;
      }
    }

    public bool IsVolatile
    {
      get
      {
        return myDeclaredElementInfo.IsVolatile;
      }
    }

    public bool IsOverridable
    {
      get
      {
        return myDeclaredElementInfo.IsOverridable;
      }
    }
  }
}
