/*
 * Searches the expression for an introduce-parameter refactoring for two conflicts, a base
 * expression and an accessor's implicit value parameter, and reports each at most once.
 * SearchConflicts must run before NonResolveableConflicts is read, since until then the array is
 * null. FixResolveableConflicts does nothing, so every result is one that cannot be resolved.
 */
using System.Collections;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
using JetBrains.MelbeTra.Services.Refactoring.Util;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Resources;

namespace JetBrains.MelbeTra.Services.Refactoring.IntroduceParameter
{
  public class IntroduceParameterConflictSearcher : IConflictSearcher
  {
    /// <summary>
    /// Both flags are set in ProcessBeforeInterior and never reset, so one instance serves a single
    /// walk.
    /// </summary>
    private class InternalConflictsVisitor : IRecursiveElementProcessor
    {
      public bool HasAnySupers
      {
        get
        {
          return myHasAnySupers;
        }
      }

      public bool HasValues
      {
        get
        {
          return myHasValues;
        }
      }

      // Recursive element processor impl
      public bool InteriorShouldBeProcessed(IElement element)
      {
        return true;
      }

      public bool ProcessingIsFinished
      {
        get { return false; }
      }

      public void ProcessBeforeInterior(IElement element)
      {
        if (element is IBaseExpression)
        {
          myHasAnySupers = true;
        }
        else if (element is IReferenceExpression)
        {
          IReferenceExpression referenceExpression = (IReferenceExpression) element;
          IDeclaredElement declaredElement = referenceExpression.Reference.Resolve();
          if (declaredElement is IParameter)
          {
            IParameter parameter = (IParameter) declaredElement;
            // The implicit value is told apart from a declared parameter named value by having no
            // declarations.
            if (parameter.ShortName == "value" && parameter.GetDeclarations().Length == 0) // It is 'value'
            {
              myHasValues = true;
            }
          }
        }
      }

      public void ProcessAfterInterior(IElement element)
      {
      }

      // Private fields
      private bool myHasAnySupers;
      private bool myHasValues;
    }

    /// <summary>
    /// References, name and declarations are asserted non-null, but the expression may be null.
    /// </summary>
    public IntroduceParameterConflictSearcher(IReference[] references, string name, IExpression expression, IDeclarationWithParameters[] declarationWithParameters)
    {
      Logger.Assert(
        references != null,
        "references != null");

      Logger.Assert(
        name != null,
        "name != null");

      Logger.Assert(
        declarationWithParameters != null,
        "declarationWithParameters != null");

      myReferences = references;
      myName = name;
      myDeclarationsWithParameters = declarationWithParameters;
      myExpression = expression;
    }

    public IConflict[] NonResolveableConflicts
    {
      get
      {
        return myConflicts;
      }
    }

    public void FixResolveableConflicts()
    {
    }

    public void SearchConflicts()
    {
      ArrayList conflicts = new ArrayList();
      if (myExpression != null)
      {
        InternalConflictsVisitor visitor = new InternalConflictsVisitor();
        // The root is given to the visitor directly, because ProcessDescendants does not visit it.
        visitor.ProcessBeforeInterior(myExpression);
        myExpression.ProcessDescendants(visitor);
        if (visitor.HasValues)
        {
          conflicts.Add(new ValueConflict());
        }
        if (visitor.HasAnySupers)
        {
          conflicts.Add(new BaseConflict());
        }
        ReferenceCollector referenceCollector = new ReferenceCollector(false);
        myExpression.ProcessDescendants(referenceCollector);
        referenceCollector.ProcessBeforeInterior(myExpression);
      }
      // With a null expression this is an empty array, not null.
      myConflicts = (IConflict[]) conflicts.ToArray(typeof(IConflict));
    }

    // Private fields
    private IReference[] myReferences;
    private string myName;
    private IConflict[] myConflicts;
    private IDeclarationWithParameters[] myDeclarationsWithParameters;
    private IExpression myExpression;
  }

  /// <summary>
  /// Description text comes from ResourcesMessages; the class itself holds no state.
  /// </summary>
  internal class ValueConflict : IConflict
  {
    public string Description
    {
      get
      {
        return ResourcesMessages.GetValueConflictDescription();
      }
    }
  }

  internal class BaseConflict : IConflict
  {
    public string Description
    {
      get
      {
        return ResourcesMessages.GetBaseConflictDescription();
      }
    }
  }
}
