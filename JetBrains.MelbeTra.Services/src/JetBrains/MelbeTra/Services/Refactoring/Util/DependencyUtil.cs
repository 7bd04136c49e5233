using System.Collections;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Services.Refactoring.Util
{
  /// <summary>
  /// Tells what a piece of code depends on, for the refactorings that move it out of its place:
  /// Introduce Field asks where an expression may be computed, Extract Superclass which members
  /// must go along with a member.
  /// </summary>
  internal sealed class DependencyUtil
  {
    private DependencyUtil()
    {
    }

    public class DependencyResult
    {
      private readonly bool myUsesInstanceMembers;
      private readonly bool myUsesLocalContext;
      private readonly bool myUsesThis;

      internal DependencyResult(bool usesInstanceMembers, bool usesLocalContext, bool usesThis)
      {
        myUsesInstanceMembers = usesInstanceMembers;
        myUsesLocalContext = usesLocalContext;
        myUsesThis = usesThis;
      }

      /// <summary>
      /// A non-static member of the type is named without a qualifier.
      /// </summary>
      public bool UsesInstanceMembers
      {
        get { return myUsesInstanceMembers; }
      }

      /// <summary>
      /// A local variable, local constant or parameter is named.
      /// </summary>
      public bool UsesLocalContext
      {
        get { return myUsesLocalContext; }
      }

      /// <summary>
      /// The expression holds 'this' or 'base'.
      /// </summary>
      public bool UsesThis
      {
        get { return myUsesThis; }
      }
    }

    public static DependencyResult AnalyzeDependencies(IExpression expression)
    {
      Logger.Assert(expression != null, "expression != null");

      bool usesInstanceMembers = false;
      bool usesLocalContext = false;
      foreach (IDeclaredElement element in CollectReferencedElements(expression, true))
      {
        if (element is ILocalVariable || element is ILocalConstant || element is IParameter)
        {
          usesLocalContext = true;
          continue;
        }
        ITypeMember typeMember = element as ITypeMember;
        if (typeMember != null && !(typeMember is ITypeElement) && !(typeMember is IConstant) && !typeMember.IsStatic)
          usesInstanceMembers = true;
      }

      ThisFinder thisFinder = new ThisFinder();
      thisFinder.ProcessBeforeInterior(expression);
      expression.ProcessDescendants(thisFinder);

      return new DependencyResult(usesInstanceMembers, usesLocalContext, thisFinder.Found);
    }

    /// <summary>
    /// The other members of the member's type that its declarations name.
    /// </summary>
    public static ITypeMember[] GetDependentTypeMembers(ITypeMember member)
    {
      Logger.Assert(member != null, "member != null");

      ITypeElement containingType = member.GetContainingType();
      ArrayList result = new ArrayList();
      foreach (IDeclaration declaration in member.GetDeclarations())
      {
        foreach (IDeclaredElement element in CollectReferencedElements(declaration, false))
        {
          ITypeMember typeMember = element as ITypeMember;
          if (typeMember == null || typeMember == member || result.Contains(typeMember))
            continue;
          if (containingType != null && containingType.Equals(typeMember.GetContainingType()))
            result.Add(typeMember);
        }
      }
      return (ITypeMember[]) result.ToArray(typeof (ITypeMember));
    }

    private static IDeclaredElement[] CollectReferencedElements(IElement element, bool onlyNonQualified)
    {
      ReferenceCollector collector = new ReferenceCollector(onlyNonQualified);
      // Descending visits only the children, so the root goes to the collector first.
      collector.ProcessBeforeInterior(element);
      element.ProcessDescendants(collector);
      return collector.ReferencedElements;
    }

    private class ThisFinder : IRecursiveElementProcessor
    {
      private bool myFound = false;

      public bool Found
      {
        get { return myFound; }
      }

      public bool InteriorShouldBeProcessed(IElement element)
      {
        return true;
      }

      public bool ProcessingIsFinished
      {
        get { return myFound; }
      }

      public void ProcessBeforeInterior(IElement element)
      {
        if (element is IThisExpression || element is IBaseExpression)
          myFound = true;
      }

      public void ProcessAfterInterior(IElement element)
      {
      }
    }
  }
}
