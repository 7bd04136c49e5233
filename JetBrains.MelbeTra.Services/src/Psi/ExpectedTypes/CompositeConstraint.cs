/*
 * Combines several expected-type constraints so that a type must satisfy all of them. Acceptance
 * is the conjunction of the parts. A default type exists only when every part gives the same one.
 * The effective type list is the intersection of the parts' lists, filtered by the parts that give
 * no list.
 */
using System.Collections;

using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.ExpectedTypes
{
  public class CompositeConstraint : IExpectedTypeConstraint
  {
    private IExpectedTypeConstraint[] myConstraints;

    public CompositeConstraint(ExpectedType[] expectedTypes)
    {
      myConstraints = new IExpectedTypeConstraint[expectedTypes.Length];
      for (int i = 0; i < expectedTypes.Length; i++)
      {
        ExpectedType expectedType = (ExpectedType) expectedTypes[i];
        myConstraints[i] = expectedType.Constraint;
      }
    }

    /// <summary>
    /// The array is kept as given, not copied, so later changes by the caller show through.
    /// </summary>
    public CompositeConstraint(IExpectedTypeConstraint[] constraints)
    {
      myConstraints = constraints;
    }

    public bool IsAccepted(IType type)
    {
      foreach (IExpectedTypeConstraint constraint in myConstraints)
      {
        if (!(constraint.IsAccepted(type)))
          return false;
      }
      return true;
    }

    /// <summary>
    /// Returns null if any part has no default, if two parts disagree, or if there are no parts.
    /// </summary>
    public IType GetDefaultType()
    {
      IType defaultType = null;
      foreach (IExpectedTypeConstraint constraint in myConstraints)
      {
        IType constraintType = constraint.GetDefaultType();
        if (constraintType == null)
          return null;
        if (defaultType == null)
          defaultType = constraintType;
        else if (!(defaultType.Equals(constraintType)))
          return null;
      }
      return defaultType;
    }

    /// <summary>
    /// Parts that return null cannot be listed, so they serve only as filters. For example, the
    /// lists {int, long} and {long, string} intersect to {long}, which a filtering part may still
    /// reject. If no part gives a list, the result is null.
    /// </summary>
    public IType[] GetTypesEffectively()
    {
      IList otherConstraints = new ArrayList();
      HashSet effectiveTypes = null;
      foreach (IExpectedTypeConstraint constraint in myConstraints)
      {
        IType[] constraintEffectiveTypes = constraint.GetTypesEffectively();
        if (constraintEffectiveTypes == null)
          otherConstraints.Add(constraint);
        else
        {
          if (effectiveTypes == null)
            effectiveTypes = new HashSet(constraintEffectiveTypes);
          else
            effectiveTypes.RetainAll(new HashSet(constraintEffectiveTypes));
        }
      }
      if (effectiveTypes == null)
        return null;

      HashSet typesRejectedByOthers = new HashSet();
      foreach (IExpectedTypeConstraint constraint in otherConstraints)
      {
        foreach (IType type in effectiveTypes)
        {
          if (!(constraint.IsAccepted(type)))
            typesRejectedByOthers.Add(type);
        }
      }
      effectiveTypes.RemoveAll(typesRejectedByOthers);
      return (IType[]) effectiveTypes.ToArray(typeof (IType));
    }
  }
}
