/*
 * Maps generic types, fields and other declared elements to replacements, and decides which
 * namespace usings to drop or add. Subclasses supply the abstract mappings. The concrete helpers
 * here build on the abstract MapType(ITypeElement) and reach it through the registered shell
 * component. PartialDeclarationCreator calls RemoveNamespaceUsing to skip usings when merging
 * partial declarations.
 */
using System;
using System.Collections.Generic;

using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Degenerator.TypeUtil;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.Degenerator {
[ShellComponentInterface(ProgramConfigurations.ALL)]
public abstract class TypeMappingManager {
  /// <summary>
  /// The component is fetched from the shell container on each access, not cached.
  /// </summary>
  public static TypeMappingManager Instance {
    get {
      return (TypeMappingManager) ((ComponentContainer)Shell.Shell.Instance)
              .GetComponent(typeof(TypeMappingManager));
    }
  }

  public String MapField(ITypeElement type, String fieldName) {
    // The two-argument form passes null for args.
    return MapField(type, fieldName, null);
  }

  public abstract String MapField(ITypeElement type,
               String fieldName, String[] args);
  public abstract String MapItem(IDeclaredElement element);
  public abstract ITypeElement MapType(ITypeElement type);
  public abstract bool SpecialParameterNeeded(ITypeElement type,
               IDeclaredElement element);

  /// <summary>
  /// Returns null unless a type cookie exists and its element has type parameters. Only generic
  /// types are mapped.
  /// </summary>
  public IType MapType(IType type) {
    ITypeCookie cookie = TypeCookieFactory.CreateTypeCookie(type);

    if (cookie != null) {
      ITypeElement tmptype = cookie.DeclaredType.GetTypeElement();
      if (tmptype.TypeParameters.Length > 0) {
        // Goes through Instance rather than this, so the registered component's mapping is used.
        tmptype = Instance.MapType(tmptype);
        if (tmptype == null) {
          return null;
        }
        // The mapped element is made into a type and then passed back through the same cookie to
        // build the result.
        IType mappedType = cookie.CreateType(TypeFactory.CreateType(tmptype));
        return mappedType;
      }
        
    }
    return null;
  }

  /// <summary>
  /// Returns null when the abstract mapping gives no element.
  /// </summary>
  public string MapTypeToString(ITypeElement type) {
    ITypeElement mappedType = MapType(type);
    // The result is the long presentable name of a type created from the mapped element.
    return mappedType == null
           ? null : TypeFactory.CreateType(mappedType).GetLongPresentableName();
  }

  /// <summary>
  /// A true result makes PartialDeclarationCreator skip that using directive.
  /// </summary>
  public abstract bool RemoveNamespaceUsing(String namespaceName);

  public abstract System.Collections.Generic.List<string> NamespacesToAdd();
}

}
