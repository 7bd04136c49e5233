/*
 * Bundles what is expected at a position: a type constraint, an expected name, modifiers, and head
 * and tail kinds. Each is set once in a constructor and exposed through a read-only property.
 */
namespace JetBrains.MelbeTra.Psi.ExpectedTypes
{
  public class ExpectedType
  {
    private IExpectedTypeConstraint myConstraint;
    private string myExpectedName;
    private ExpectedTypeModifiers myModifiers;
    private HeadType myHeadType;
    private TailType myTailType;

    public ExpectedType(IExpectedTypeConstraint constraint, string expectedName, ExpectedTypeModifiers modifiers, HeadType headType, TailType tailType)
    {
      myConstraint = constraint;
      myExpectedName = expectedName;
      myModifiers = modifiers;
      myHeadType = headType;
      myTailType = tailType;
    }

    /// <summary>
    /// Shorter form that sets both head and tail to None.
    /// </summary>
    public ExpectedType(IExpectedTypeConstraint constraint, string expectedName, ExpectedTypeModifiers modifiers) : this(constraint, expectedName, modifiers, HeadType.None, TailType.None)
    {
    }

    public IExpectedTypeConstraint Constraint
    {
      get { return myConstraint; }
    }

    public string ExpectedName
    {
      get { return myExpectedName; }
    }

    public ExpectedTypeModifiers Modifiers
    {
      get { return myModifiers; }
    }

    public HeadType Head
    {
      get { return myHeadType; }
    }

    public TailType Tail
    {
      get { return myTailType; }
    }
  }
}
