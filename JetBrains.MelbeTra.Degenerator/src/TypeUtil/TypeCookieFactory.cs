/*
 * Builds cookies that peel array layers off a type down to its declared element type and can
 * reapply those layers to another type. A declared type gets a cookie that returns types
 * unchanged. An array gets a cookie that wraps the cookie of its element type, and any other type
 * gives null.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Degenerator.TypeUtil
{
  public class TypeCookieFactory
  {
    public static ITypeCookie CreateTypeCookie(IType type)
    {
      if (type is IDeclaredType)
      {
        return new DeclaredTypeCookie((IDeclaredType)type);
      }
      else if (type is IArrayType)
      {
        return new ArrayTypeCookie((IArrayType)type);
      }
      return null;
    }
  }

  internal class DeclaredTypeCookie : ITypeCookie
  {
    IDeclaredType myDeclaredType;

    public DeclaredTypeCookie(IDeclaredType declaredType)
    {
      myDeclaredType = declaredType;
    }

    public IDeclaredType DeclaredType
    {
      get 
      {
        return this.myDeclaredType; 
      }
    }

    public IType CreateType(IType type)
    {
      return type;
    }
  }

  internal class ArrayTypeCookie : ITypeCookie
  {
    IArrayType myType;
    ITypeCookie nextCookie;

    public ArrayTypeCookie(IArrayType type)
    {
      myType = type;
      // This is null when the element type is neither a declared type nor an array.
      nextCookie = TypeCookieFactory.CreateTypeCookie(type.ElementType);
    }

    public IDeclaredType DeclaredType
    {
      get 
      {
        return this.nextCookie.DeclaredType; 
      }
    }

    public IType CreateType(IType type)
    {
      // For a cookie of Foo[,], DeclaredType is Foo and CreateType(Bar) returns Bar[,]; nested
      // arrays rebuild each rank from the innermost layer outward.
      return TypeFactory.CreateArrayType(
        nextCookie.CreateType(type), myType.Rank);
    }
  }
}
