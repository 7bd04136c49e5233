/*
 * Models an array type as an element type plus a rank. Conversions go to TypeUtil, while the
 * manager and the scalar type come from the element type. Names add brackets with commas to the
 * element's name. Equals compares rank and element type against any IArrayType, so from this side
 * an ArrayType equals another IArrayType implementation with the same parts.
 */
namespace JetBrains.MelbeTra.Psi.Impl
{
  /// <summary>
  /// An array type: its element type and its number of dimensions (2 for int[,]).
  /// </summary>
  internal class ArrayType : IArrayType
  {
    private IType myElementType;
    private int myRank;

    public ArrayType(IType elementType, int rank)
    {
      myElementType = elementType;
      myRank = rank;
    }

    public IType ElementType
    {
      get { return myElementType; }
    }

    public int Rank
    {
      get { return myRank; }
    }

    public PsiManager GetManager()
    {
      return myElementType.GetManager();
    }

    public bool IsExplicitlyConvertibleTo(IType anotherType)
    {
      return TypeUtil.IsExplicitlyConvertible(this, anotherType);
    }

    public bool IsImplicitlyConvertibleTo(IType anotherType)
    {
      return TypeUtil.IsImplicitlyConvertible(this, anotherType);
    }

    public bool IsPredefinedImplicitlyConvertibleTo(IType type)
    {
      return TypeUtil.IsImplicitlyConvertiblePredefined(this, type);
    }

    public string PresentableName
    {
      get { return myElementType.PresentableName + RankText; }
    }

    public string GetLongPresentableName()
    {
      return myElementType.GetLongPresentableName() + RankText;
    }

    /// <summary>
    /// "[]", "[,]", ...: one comma less than the rank.
    /// </summary>
    private string RankText
    {
      // Rank must be at least 1: for int[,] the rank of 2 gives one comma, but a rank of 0 gives a
      // count of -1 and the string constructor throws.
      get { return "[" + new string(',', myRank - 1) + "]"; }
    }

    /// <summary>
    /// The scalar type of int[][] is int.
    /// </summary>
    public IType GetScalarType()
    {
      return myElementType.GetScalarType();
    }

    public bool IsLegalConstantType()
    {
      return false;
    }

    public override bool Equals(object obj)
    {
      IArrayType arrayType = obj as IArrayType;
      if (arrayType == null)
        return false;
      return myRank == arrayType.Rank && myElementType.Equals(arrayType.ElementType);
    }

    public override int GetHashCode()
    {
      // Both rank and element hash are mixed in, matching Equals, which needs both equal; int[]
      // and int[,] hash 1 apart.
      return myElementType.GetHashCode() * 7 + myRank;
    }

    public override string ToString()
    {
      return PresentableName;
    }
  }
}
