using System.Collections;
using System.Reflection;

namespace JetBrains.MelbeTra.Psi.Impl
{
  /// <summary>
  /// A type named by a qualified name: two declared types are equal when they name the same type.
  /// The type element it names is found by the subclasses.
  /// </summary>
  internal abstract class DeclaredTypeBase : IDeclaredType
  {
    protected PsiManager myManager;
    protected string myFullQualifiedName;

    /// <summary>
    /// The short names of the predefined types (Int32, String, Object, ...).
    /// </summary>
    private static readonly Hashtable ourPredefinedShortNames = new Hashtable();

    static DeclaredTypeBase()
    {
      foreach (FieldInfo field in typeof (TypeFactory).GetFields(BindingFlags.Public | BindingFlags.Static))
      {
        if (field.FieldType != typeof (string))
          continue;
        string name = (string) field.GetValue(null);
        ourPredefinedShortNames[name.Substring(name.LastIndexOf('.') + 1)] = name;
      }
    }

    /// <summary>
    /// True when the short name may name a predefined type, so that a reference by it has to be
    /// looked up among the predefined types.
    /// </summary>
    public static bool IsSuspicious(string shortName)
    {
      return shortName != null && ourPredefinedShortNames.ContainsKey(shortName);
    }

    public abstract ITypeElement GetTypeElement();

    public virtual ISubstitution GetSubstitution()
    {
      return Substitution.EMPTY;
    }

    public Psi.Resolve.IResolveResult Resolve()
    {
      ITypeElement element = GetTypeElement();
      return new Resolve.ResolveResult(element, element == null ? ResolveErrorType.NOT_RESOLVED : ResolveErrorType.OK);
    }

    public virtual string GetFullQualifiedName()
    {
      return myFullQualifiedName;
    }

    /// <summary>
    /// The keyword of a predefined type, else the short name.
    /// </summary>
    public virtual string PresentableName
    {
      get
      {
        string name = GetFullQualifiedName();
        string keyword = myManager == null ? null : myManager.Predefined.Type.GetTypeKeyword(name);
        if (keyword != null)
          return keyword;
        return name.Substring(name.LastIndexOf('.') + 1);
      }
    }

    public virtual string GetLongPresentableName()
    {
      string name = GetFullQualifiedName();
      string keyword = myManager == null ? null : myManager.Predefined.Type.GetTypeKeyword(name);
      return keyword != null ? keyword : name;
    }

    public PsiManager GetManager()
    {
      return myManager;
    }

    public IType GetScalarType()
    {
      return this;
    }

    /// <summary>
    /// Structs and enums are value types.
    /// </summary>
    public virtual bool IsValueType()
    {
      ITypeElement element = GetTypeElement();
      return element is IStruct || element is IEnum;
    }

    /// <summary>
    /// Of the declared types, an enum may be the type of a constant.
    /// </summary>
    public virtual bool IsLegalConstantType()
    {
      return GetTypeElement() is IEnum;
    }

    public bool IsImplicitlyConvertibleTo(IType type)
    {
      return TypeUtil.IsImplicitlyConvertible(this, type);
    }

    public bool IsPredefinedImplicitlyConvertibleTo(IType type)
    {
      return TypeUtil.IsImplicitlyConvertiblePredefined(this, type);
    }

    public bool IsExplicitlyConvertibleTo(IType type)
    {
      return TypeUtil.IsExplicitlyConvertible(this, type);
    }

    public override bool Equals(object obj)
    {
      DeclaredTypeBase other = obj as DeclaredTypeBase;
      if (other == null)
        return false;
      return GetFullQualifiedName() == other.GetFullQualifiedName();
    }

    public override int GetHashCode()
    {
      string name = GetFullQualifiedName();
      return name == null ? 0 : name.GetHashCode();
    }

    public override string ToString()
    {
      return "DeclaredType(" + GetFullQualifiedName() + ")";
    }
  }
}
