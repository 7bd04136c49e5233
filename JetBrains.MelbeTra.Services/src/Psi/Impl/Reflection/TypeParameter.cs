/*
 * Represents a generic parameter of a metadata type or method as a type element with no members.
 * It keeps only its owner, index and name, and answers the member, nested-type and type-parameter
 * queries with empty arrays. It takes its validity, manager and accessibility domain from the
 * owner. Identity rests on owner and index, so two instances built separately for the same
 * position compare and hash equal.
 */
using System.Xml;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl.Reflection
{
  /// <summary>
  /// A type parameter of a generic type or method read from metadata: its owner, position and
  /// name. It is a type with no members of its own.
  /// </summary>
  internal class TypeParameter : ITypeParameter
  {
    /// <summary>
    /// The generic type or method that declares this parameter; the owner-delegating members call
    /// into it and assume it is not null.
    /// </summary>
    private readonly IDeclaredElement myOwner;
    private readonly int myIndex;
    private readonly string myName;

    internal TypeParameter(IDeclaredElement owner, int index, string name)
    {
      myOwner = owner;
      myIndex = index;
      myName = name;
    }

    public int Index { get { return myIndex; } }
    public string ShortName { get { return myName; } }
    /// <summary>
    /// The qualified and CLR names are the plain name, since a type parameter has no namespace or
    /// containing-type prefix of its own.
    /// </summary>
    public string QualifiedName { get { return myName; } }
    public string CLRName { get { return myName; } }

    public IDeclaration[] GetDeclarations() { return EmptyArray.DECLARATION; }
    public ISearchDomain GetAccessibilityDomain() { return myOwner.GetAccessibilityDomain(); }
    public DeclaredElementType GetElementType() { return DeclaredElementType.TYPE_PARAMETER; }
    public PsiManager GetManager() { return myOwner.GetManager(); }
    public void Accept(DeclaredElementVisitor visitor) { visitor.VisitDeclaredElement(this); }
    /// <summary>
    /// A parameter owned by a type gives that type; one owned by a method gives the method's
    /// containing type.
    /// </summary>
    public ITypeElement GetContainingType() { return myOwner as ITypeElement ?? myOwner.GetContainingType(); }
    public XmlNode GetXMLDoc(bool inherit) { return null; }
    public XmlNode GetXMLDescriptionSummary(bool inherit) { return null; }
    public bool IsValid() { return myOwner.IsValid(); }
    public bool IsSynthetic() { return false; }

    public bool IsSubtypeOf(ITypeElement otherType) { return SharedImplUtil.IsSubtypeOfType(this, otherType); }
    /// <summary>
    /// The only supertype is object, so subtype checks see nothing beyond it.
    /// </summary>
    public IDeclaredType[] GetSuperTypes() { return new IDeclaredType[] {GetManager().Predefined.Type.Object}; }
    public ITypeMember[] GetMembers() { return EmptyArray.TYPE_MEMBER; }
    public ITypeMember[] GetMembers(string name) { return EmptyArray.TYPE_MEMBER; }
    public ITypeElement[] NestedTypes { get { return new ITypeElement[0]; } }
    public IConstructor[] Constructors { get { return new IConstructor[0]; } }
    public IOperator[] Operators { get { return new IOperator[0]; } }
    public IMethod[] Methods { get { return new IMethod[0]; } }
    public IProperty[] Properties { get { return new IProperty[0]; } }
    public IIndexer[] Indexers { get { return new IIndexer[0]; } }
    public IEvent[] Events { get { return new IEvent[0]; } }
    public INamespace GetContainingNamespace() { return null; }
    public ITypeParameter[] TypeParameters { get { return new ITypeParameter[0]; } }

    /// <summary>
    /// One type parameter object per owner and position, so a member's "T" is the owner's.
    /// </summary>
    public override bool Equals(object obj)
    {
      TypeParameter other = obj as TypeParameter;
      // The name is not compared: two parameters at the same index of the same owner are equal
      // even if their names differ.
      return other != null && other.myIndex == myIndex && Equals(other.myOwner, myOwner);
    }

    public override int GetHashCode()
    {
      // Consistent with Equals, the hash uses owner and index only: an owner hash of 10 and index
      // 2 give 10 * 31 + 2 = 312.
      return myOwner.GetHashCode() * 31 + myIndex;
    }

    public override string ToString()
    {
      return "TypeParameter(" + myName + ")";
    }
  }
}
