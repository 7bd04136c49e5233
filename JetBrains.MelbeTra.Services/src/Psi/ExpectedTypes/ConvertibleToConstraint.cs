/*
 * Accepts a candidate type when it converts to the stored type, implicitly unless the flag asks
 * for explicit conversion; the one-argument constructor leaves the flag false.
 */
namespace JetBrains.MelbeTra.Psi.ExpectedTypes
{
  public class ConvertibleToConstraint : IExpectedTypeConstraint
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

    public ConvertibleToConstraint(IType type, bool acceptExplicit)
    {
      myType = type;
      myAcceptExplicit = acceptExplicit;
    }

    public ConvertibleToConstraint(IType type) : this(type, false) {}

    public bool IsAccepted(IType type)
    {
      // The candidate is the source and the stored type the target, the reverse of the
      // convertible-from check.
      if (!myAcceptExplicit)
        return type.IsImplicitlyConvertibleTo(myType);
      return type.IsExplicitlyConvertibleTo(myType);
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
