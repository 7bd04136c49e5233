using System;

namespace JetBrains.MelbeTra.Psi
{
  /// <summary>
  /// The element type "foreach" gives for a collection type, by the C# 1 rules: an array gives its
  /// element type; a type with a public parameterless GetEnumerator method gives the type of the
  /// Current property of what that method returns; any other type that implements
  /// System.Collections.IEnumerable gives object. Null means the type cannot be enumerated.
  /// </summary>
  public sealed class CollectionTypeUtil
  {
    private CollectionTypeUtil()
    {
    }

    public static IType ElementTypeByCollectionType(IType collectionType)
    {
      if (collectionType == null)
        return null;

      IArrayType arrayType = collectionType as IArrayType;
      if (arrayType != null)
      {
        // A multi-dimensional array also yields its scalar elements one by one.
        return arrayType.ElementType;
      }

      IDeclaredType declaredType = collectionType as IDeclaredType;
      if (declaredType == null)
        return null;
      ITypeElement typeElement = declaredType.GetTypeElement();
      if (typeElement == null)
        return null;

      IMethod getEnumerator = FindParameterlessMethod(typeElement, "GetEnumerator");
      if (getEnumerator != null)
      {
        IDeclaredType enumeratorType = getEnumerator.ReturnType as IDeclaredType;
        if (enumeratorType != null)
        {
          ITypeElement enumeratorElement = enumeratorType.GetTypeElement();
          if (enumeratorElement != null)
          {
            IProperty current = FindProperty(enumeratorElement, "Current");
            if (current != null)
              return current.Type;
          }
        }
      }

      PsiManager manager = collectionType.GetManager();
      IDeclaredType enumerableType = Predefined.GetInstance(manager.Solution).Type.IEnumerable;
      ITypeElement enumerableElement = enumerableType.GetTypeElement();
      if (enumerableElement != null && (typeElement == enumerableElement || typeElement.IsSubtypeOf(enumerableElement)))
        return Predefined.GetInstance(manager.Solution).Type.Object;
      return null;
    }

    /// <summary>
    /// Looks in the type, then up its base classes, then (for interfaces) in the base interfaces.
    /// </summary>
    private static IMethod FindParameterlessMethod(ITypeElement typeElement, string name)
    {
      for (ITypeElement current = typeElement; current != null; current = GetBaseClass(current))
      {
        foreach (ITypeMember member in current.GetMembers())
        {
          IMethod method = member as IMethod;
          if (method != null && method.ShortName == name && method.Parameters.Length == 0 && !method.IsStatic)
            return method;
        }
      }
      if (typeElement is IInterface)
      {
        foreach (IDeclaredType superType in typeElement.GetSuperTypes())
        {
          ITypeElement superElement = superType.GetTypeElement();
          if (superElement == null)
            continue;
          IMethod method = FindParameterlessMethod(superElement, name);
          if (method != null)
            return method;
        }
      }
      return null;
    }

    private static IProperty FindProperty(ITypeElement typeElement, string name)
    {
      for (ITypeElement current = typeElement; current != null; current = GetBaseClass(current))
      {
        foreach (ITypeMember member in current.GetMembers())
        {
          IProperty property = member as IProperty;
          if (property != null && property.ShortName == name)
            return property;
        }
      }
      if (typeElement is IInterface)
      {
        foreach (IDeclaredType superType in typeElement.GetSuperTypes())
        {
          ITypeElement superElement = superType.GetTypeElement();
          if (superElement == null)
            continue;
          IProperty property = FindProperty(superElement, name);
          if (property != null)
            return property;
        }
      }
      return null;
    }

    private static ITypeElement GetBaseClass(ITypeElement typeElement)
    {
      IClass classElement = typeElement as IClass;
      if (classElement == null)
        return null;
      return classElement.GetSuperClass();
    }
  }
}
