/*
 * Builds the namespace and type levels of the browser tree. A namespace node lists the types its
 * cache places directly in it and skips assembly-internal ones unless ViewOptions shows them. It
 * wraps each type in a type node or, when types are grouped by kind, puts them under one group
 * node per kind. Type nodes then expand into their nested types under the same filter. Children
 * are recomputed on every read, so option changes show up the next time a node is expanded.
 */
using System;
using System.Collections;
using System.Drawing;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.UI;
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.TypeBrowser
{
  internal class NamespaceNodeData : DeclaredElementNodeData
  {
    private readonly IDeclarationsCache myCache;

    public INamespace Namespace
    {
      get { return ((INamespace) DeclaredElement); }
    }

    public NamespaceNodeData(TypeTreeBuilder builder, IDeclarationsCache cache, INamespace ns)
      : base(builder, ns)
    {
      myCache = cache;
    }

    public override Image Image
    {
      get { return ModelIconsManager.Instance.GetImage(Namespace); }
    }

    public override RichText Name
    {
      get
      {
        RichText text;
        // A null namespace stands for the global namespace, which BuildNamespaces creates when
        // some type has no containing namespace; it is shown as "::" with a group-styled suffix.
        if (Namespace == null)
        {
          text = new RichText("::", DefaultRichTextParameters);
          text.Append(" (Global Namespace)", GroupRichTextParameters.Style);
        }
        else
        {
          text = new RichText(Namespace.QualifiedName, DefaultRichTextParameters);
        }
        return text;
      }
    }

    public override ICollection Children
    {
      get
      {
        IDeclaredElementInfo[] nestedElements;
        // The global namespace has no INamespace to ask, so its members are looked up in the cache
        // by the empty qualified name instead.
        if (Namespace == null)
          nestedElements = myCache.GetElementsAtQualifiedName(string.Empty);
        else
          nestedElements = Namespace.GetNestedElements(myCache);

        ArrayList result = new ArrayList();
        if (ViewOptions.Instance.GroupTypesByKind)
        {
          // Maps each element kind to its list of type nodes. A kind gets an entry only when a
          // visible type of it turns up, so no empty group is ever made.
          Hashtable elementTypeGroups = new Hashtable();
          foreach (IDeclaredElementInfo element in nestedElements)
          {
            ITypeElement typeElement = element.GetDeclaredElement() as ITypeElement;
            if (typeElement == null) // not a type
              continue;
            if (!ViewOptions.Instance.ShowAssemblyInternals && Builder.IsAssemblyInternal(typeElement))
              continue;

            DeclaredElementType elementType = typeElement.GetElementType();
            if (!elementTypeGroups.ContainsKey(elementType))
              elementTypeGroups[elementType] = new ArrayList();
            ((ArrayList) elementTypeGroups[elementType]).Add(new TypeNodeData(Builder, typeElement));
          }
          // Groups are added in Hashtable key order, which is not defined, so the order of the
          // result carries no meaning here.
          foreach (DeclaredElementType elementType in elementTypeGroups.Keys)
          {
            result.Add(new TypeKindGroupNodeData(elementType, (ArrayList) elementTypeGroups[elementType], this,
                                                  Builder));
          }
        }
        else
        {
          foreach (IDeclaredElementInfo element in nestedElements)
          {
            ITypeElement typeElement = element.GetDeclaredElement() as ITypeElement;
            if (typeElement == null) // not a type
              continue;
            if (!ViewOptions.Instance.ShowAssemblyInternals && Builder.IsAssemblyInternal(typeElement))
              continue;

            result.Add(new TypeNodeData(Builder, typeElement));
          }
        }
        return result;
      }
    }

    public override bool CanHaveChildren
    {
      get { return true; }
    }

    public override bool InitiallyExpanded
    {
      get { return false; }
    }
  }

  /// <summary>
  /// Synthetic node that gathers a namespace's visible types of one kind. Its child list is fixed
  /// when NamespaceNodeData builds it, and it opens expanded.
  /// </summary>
  internal class TypeKindGroupNodeData : TypeTreeNodeData
  {
    private readonly DeclaredElementType myElementType;
    private readonly ICollection myChildren;
    private readonly NamespaceNodeData myNamespaceNodeData;

    public DeclaredElementType ElementType
    {
      get { return myElementType; }
    }


    public TypeKindGroupNodeData(DeclaredElementType elementType, ICollection children,
      NamespaceNodeData namespaceNodeData, TypeTreeBuilder builder)
      : base(builder)
    {
      myElementType = elementType;
      myChildren = children;
      myNamespaceNodeData = namespaceNodeData;
    }

    public override RichText Name
    {
      get
      {
        string s = string.Empty;

        if (myElementType == DeclaredElementType.CLASS)
          s = "Classes";
        if (myElementType == DeclaredElementType.DELEGATE)
          s = "Delegates";
        if (myElementType == DeclaredElementType.ENUM)
          s = "Enums";
        if (myElementType == DeclaredElementType.INTERFACE)
          s = "Interfaces";
        if (myElementType == DeclaredElementType.STRUCT)
          s = "Structs";

        // Only the five kinds above have a label; a group built for any other kind throws when its
        // name is read.
        if (s == string.Empty)
          throw new InvalidOperationException("myElementType == " + myElementType);

        return new RichText(s, GroupRichTextParameters);
      }
    }

    public override Image Image
    {
      get { return ModelIconsManager.Instance.GetDummyImage(); }
    }

    public override ICollection Children
    {
      get { return myChildren; }
    }

    public override bool CanHaveChildren
    {
      get { return true; }
    }

    public override bool InitiallyExpanded
    {
      get { return true; }
    }

    /// <summary>
    /// A group's identity is its namespace node plus its kind, so a group rebuilt when the
    /// namespace is expanded again equals the earlier group of the same kind.
    /// </summary>
    public override bool Equals(object obj)
    {
      TypeKindGroupNodeData data = obj as TypeKindGroupNodeData;
      if (data == null)
        return false;
      return myNamespaceNodeData.Equals(data.myNamespaceNodeData) && myElementType == data.myElementType;
    }

    public override int GetHashCode()
    {
      // Adds the kind's integer value to the namespace hash; equal groups share both parts, so
      // their hashes are equal too.
      return myNamespaceNodeData.GetHashCode() + ((int) myElementType);
    }
  }

  internal class TypeNodeData : DeclaredElementNodeData
  {
    public ITypeElement TypeElement
    {
      get { return ((ITypeElement) DeclaredElement); }
    }

    public TypeNodeData(TypeTreeBuilder builder, ITypeElement typeElement)
      : base(builder, typeElement)
    {
    }

    public override Image Image
    {
      get { return ModelIconsManager.Instance.GetImage(TypeElement, true); }
    }

    public override RichText Name
    {
      get
      {
        RichTextParameters parameters = DefaultRichTextParameters;
        if (Builder.IsAssemblyInternal(TypeElement))
          parameters = InternalRichTextParameters;

        return new RichText(TypeElement.ShortName, parameters);
      }
    }

    /// <summary>
    /// Nested types are read straight from the type element rather than a cache, and internals are
    /// filtered the same way as namespace members.
    /// </summary>
    public override ICollection Children
    {
      get
      {
        ArrayList types = new ArrayList();
        foreach (ITypeElement nestedType in TypeElement.NestedTypes)
        {
          if (!ViewOptions.Instance.ShowAssemblyInternals && Builder.IsAssemblyInternal(nestedType))
            continue;

          types.Add(new TypeNodeData(Builder, nestedType));
        }
        return types;
      }
    }

    public override bool CanHaveChildren
    {
      // Builds the whole child list just to count it, so each call repeats the nested-type scan
      // and filter. A type whose nested types are all hidden shows no expander.
      get { return Children.Count > 0; }
    }

    public override bool InitiallyExpanded
    {
      get { return false; }
    }
  }
}
