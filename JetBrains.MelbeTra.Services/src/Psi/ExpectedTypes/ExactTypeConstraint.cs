/*
 * Constrains to exactly one type: only an equal type is accepted, and that type is both the
 * default and the single effective type.
 */
namespace JetBrains.MelbeTra.Psi.ExpectedTypes
{
  public class ExactTypeConstraint : IExpectedTypeConstraint
  {
    private IType myType;

    public ExactTypeConstraint(IType type)
    {
      myType = type;
    }

    public bool IsAccepted(IType type)
    {
      return myType.Equals(type);
    }

    public IType GetDefaultType()
    {
      return myType;
    }

    public IType[] GetTypesEffectively()
    {
      IType[] result = new IType[1];
      result[0] = myType;
      return result;
    }
  }
}
