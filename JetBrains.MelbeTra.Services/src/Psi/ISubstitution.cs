using System.Collections;

namespace JetBrains.MelbeTra.Psi
{
  /// <summary>
  /// The types that stand for a generic type's type parameters where it is used, as int for T in
  /// List&lt;int&gt;.
  /// </summary>
  public interface ISubstitution
  {
    /// <summary>
    /// The type with its type parameters replaced, arrays of them included.
    /// </summary>
    IType Apply(IType type);
  }

  /// <summary>
  /// A substitution by a table of type parameters to types; an empty table changes nothing.
  /// </summary>
  public class Substitution : ISubstitution
  {
    public static readonly ISubstitution EMPTY = new Substitution(new Hashtable());

    private readonly Hashtable myTypes;

    public Substitution(ITypeParameter[] parameters, IType[] types)
    {
      myTypes = new Hashtable();
      for (int i = 0; i < parameters.Length && i < types.Length; i++)
        myTypes[parameters[i]] = types[i];
    }

    private Substitution(Hashtable types)
    {
      myTypes = types;
    }

    public IType Apply(IType type)
    {
      if (myTypes.Count == 0)
        return type;
      IArrayType arrayType = type as IArrayType;
      if (arrayType != null)
      {
        IType elementType = Apply(arrayType.ElementType);
        return elementType == arrayType.ElementType ? type : TypeFactory.CreateArrayType(elementType, arrayType.Rank);
      }
      IDeclaredType declaredType = type as IDeclaredType;
      ITypeParameter parameter = declaredType == null ? null : declaredType.GetTypeElement() as ITypeParameter;
      if (parameter != null && myTypes.ContainsKey(parameter))
        return (IType) myTypes[parameter];
      return type;
    }

    /// <summary>
    /// A member's type as seen through the value it is reached on: in list[0] with list a
    /// List&lt;int&gt;, the indexer's T is int.
    /// </summary>
    public static IType Apply(IType memberType, IExpression qualifier)
    {
      if (qualifier == null)
        return memberType;
      IDeclaredType qualifierType = qualifier.Type() as IDeclaredType;
      return qualifierType == null ? memberType : qualifierType.GetSubstitution().Apply(memberType);
    }
  }
}
