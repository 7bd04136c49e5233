/*
 * Accepts a candidate type when the stored type converts to it, implicitly by default or
 * explicitly when the flag is set; the one-argument constructor leaves the flag false.
 */
namespace JetBrains.MelbeTra.Psi.ExpectedTypes
{
  public class ConvertibleFromConstraint : IExpectedTypeConstraint
  {
    private IType myType;
    private bool  myAcceptExplicit;
    public IType Type
    {
      get { return myType; }
    }

    public bool AcceptExplicit
    {
      get { return myAcceptExplicit; }
    }

    public ConvertibleFromConstraint(IType type, bool acceptExplicit)
    {
      myType = type;
      myAcceptExplicit = acceptExplicit;
    }

    public ConvertibleFromConstraint(IType type) : this(type, false) {}

    public bool IsAccepted(IType type)
    {
      // The stored type is the source and the candidate is the target of the conversion check.
      if (!myAcceptExplicit)
        return myType.IsImplicitlyConvertibleTo(type);
      return myType.IsExplicitlyConvertibleTo(type);
    }

    public IType GetDefaultType()
    {
      return myType;
    }

    public IType[] GetTypesEffectively()
    {
      // No list of effective types is given; callers get null, not an empty array.
      return null;
    }
  }
}
