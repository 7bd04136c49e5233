/*
 * Breaks an expression into the parts that depend on where it stands: parameter references,
 * unqualified instance and static member references, and this or base. This lets the expression be
 * rewritten for a call site. GetParts walks the expression and tags each part's node with that
 * part's own persistent-data key. ReplaceParts later finds each tagged node in the expression it
 * is given and rewrites it. Parameters become the matching call argument, instance members and
 * this or base take the call's qualifier, and static members are bound again to their member. Each
 * tag is cleared when it is used, so a part can be processed only once.
 */
using System.Collections;
using JetBrains.MelbeTra.Services.Refactoring.Util;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;

namespace JetBrains.MelbeTra.Services.Refactoring.IntroduceParameter
{
  public sealed class ExpressionReplacementUtil
  {
    /// <summary>
    /// Parts are added in ProcessAfterInterior, so nested parts come before the parts that contain
    /// them.
    /// </summary>
    private class PartsFinder : IRecursiveElementProcessor
    {
      public PartToReplace[] Parts
      {
        get
        {
          return (PartToReplace[]) myParts.ToArray(typeof(PartToReplace));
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
      }

      public void ProcessAfterInterior(IElement element)
      {
        if (element is IReferenceExpression)
        {
          IReferenceExpression referenceExpression = (IReferenceExpression) element;
          IDeclaredElement declaredElement = referenceExpression.Reference.Resolve();
          // Parameter arrays are skipped, and so is the implicit value of an accessor, recognized
          // as a parameter named value with no declarations.
          if (declaredElement is IParameter && !((IParameter) declaredElement).IsParameterArray)
          {
            IParameter parameter = (IParameter) declaredElement;
            if (parameter.ShortName != "value" || parameter.GetDeclarations().Length != 0) // It is not 'value'
            {
              myParts.Add(new ParameterPart(referenceExpression, parameter));
            }
          }
          else if (declaredElement is ITypeMember && referenceExpression.QualifierExpression == null)
          {
            ITypeMember typeMember = (ITypeMember) declaredElement;
            if (!typeMember.IsStatic)
            {
              myParts.Add(new InstanceMemberPart(referenceExpression));
            }
            else
            {
              myParts.Add(new StaticMemberPart(referenceExpression, typeMember));
            }
          }
        }
        else if (element is IThisExpression || element is IBaseExpression)
        {
          myParts.Add(new ThisOrBasePart((IExpression) element));
        }
      }

      // Private fields
      private ArrayList myParts = new ArrayList();
    }

    /// <summary>
    /// Each part creates its own Key, so the tags of different parts never collide on one node.
    /// </summary>
    public abstract class PartToReplace
    {
      // Public methods
      public PartToReplace(IExpression expression)
      {
        expression.PutPersistentData(myKey, new object());
      }

      /// <summary>
      /// Exactly one tagged node must be found under expression. If that node is the expression
      /// itself, for example when the whole expression is the parameter x, the replacement becomes
      /// the new root; otherwise the root stays the same.
      /// </summary>
      public IExpression Process(IExpression expression, IArgumentsOwner argumentsOwner, ref IExpression qualifier)
      {
        Logger.Assert(expression != null, "expression != null");

        PersistentDataElementCollector collector = new PersistentDataElementCollector(myKey);
        collector.ProcessElement(expression);

        int resultCount = collector.GetResults().Count;
        Logger.Assert(resultCount == 1, "collector.GetResults().Count == 1");
        IExpression partExpression = (IExpression) collector.GetResults()[0];

        partExpression.PutPersistentData(myKey, null);
        IExpression newPartExpression = DoReplacement(partExpression, argumentsOwner, ref qualifier);
        if (partExpression == expression)
        {
          return newPartExpression;
        }
        else
        {
          return expression;
        }
      }

      // Protected methods
      protected abstract IExpression DoReplacement(IExpression expression, IArgumentsOwner argumentsOwner, ref IExpression qualifier);

      // Private fields
      private Key myKey = new Key("Live Part for Introduce Parameter");
    }

    /// <summary>
    /// Records the parameter's position: for b in (int a, int b) the loop stops at index 1, and
    /// DoReplacement takes Arguments[1] of the call.
    /// </summary>
    private class ParameterPart : PartToReplace
    {
      public ParameterPart(IExpression expression, IParameter parameter)
        : base(expression)
      {
        int parameterNumber = 0;
        foreach (IParameter currentParameter in parameter.ContainingInvocable.Parameters)
        {
          if (currentParameter == parameter)
          {
            break;
          }
          parameterNumber++;
        }
        myParameterNumber = parameterNumber;
      }
      // protected methods
      protected override IExpression DoReplacement(IExpression expression, IArgumentsOwner argumentsOwner, ref IExpression qualifier) // Can throw Exception!
      {
        Logger.Assert(argumentsOwner.Arguments.Length > myParameterNumber,  "argumentsOwner.Arguments.Length > myParameterNumber");

        IArgument argument = argumentsOwner.Arguments[myParameterNumber];
        IExpression argumentExpression = argument.Value;

        // An argument with side effects that PsiUtil deems dangerous is passed to
        // DeclareTemporaryVariable before the reference is replaced by argument.Value.
        if (PsiUtil.HasDangerousSideEffects(argumentExpression))
        {
          ILocalVariable temporaryVariable = PsiUtil.DeclareTemporaryVariable(ref argumentExpression);
          Logger.Assert(temporaryVariable != null, "temporaryVariable != null");
        }

        return expression.ReplaceBy(argument.Value);
      }

      // Private fields
      private int myParameterNumber;
    }

    private class InstanceMemberPart : PartToReplace
    {
      public InstanceMemberPart(IExpression expression)
        : base(expression)
      {
      }

      /// <summary>
      /// With no qualifier the reference stays as it is. Otherwise name becomes qualifier.name, so
      /// Foo with qualifier obj gives obj.Foo.
      /// </summary>
      protected override IExpression DoReplacement(IExpression expression, IArgumentsOwner argumentsOwner, ref IExpression qualifier)
      {
        Logger.Assert(expression is IReferenceExpression, "expression is IReferenceExpression");
        if (qualifier == null)
        {
          return expression;
        }
        if (PsiUtil.HasDangerousSideEffects(qualifier))
        {
          // The qualifier is passed by reference, so a temporary made here is also what later
          // parts in the same ReplaceParts call receive.
          ILocalVariable temporaryVariable = PsiUtil.DeclareTemporaryVariable(ref qualifier);
          Logger.Assert(temporaryVariable != null, "temporaryVariable != null");
        }

        IReferenceExpression newReferenceExpression = (IReferenceExpression) expression;
        IExpression newExpression = newReferenceExpression.GetManager().ElementFactory.CreateExpression("$0.$1", new object[] {qualifier, newReferenceExpression.Reference.GetName()});
        Logger.Assert(newExpression != null, "newExpression != null");
        return newReferenceExpression.ReplaceBy(newExpression);
      }
    }

    private class ThisOrBasePart : PartToReplace
    {
      public ThisOrBasePart(IExpression expression)
        : base(expression)
      {
      }
      protected override IExpression DoReplacement(IExpression expression, IArgumentsOwner argumentsOwner, ref IExpression qualifier)
      {
        if (qualifier == null)
        {
          return expression;
        }
        if (PsiUtil.HasDangerousSideEffects(qualifier))
        {
          ILocalVariable temporaryVariable = PsiUtil.DeclareTemporaryVariable(ref qualifier);
          Logger.Assert(temporaryVariable != null, "temporaryVariable != null");
        }
        // A lone base is not a valid C# expression, so a base qualifier is rewritten as this.
        if (qualifier is IBaseExpression)
        {
          qualifier = qualifier.GetManager().ElementFactory.CreateExpression("this", new object[0]);
        }
        return expression.ReplaceBy(qualifier);
      }
    }

    private class StaticMemberPart : PartToReplace
    {
      public StaticMemberPart(IExpression expression, ITypeMember typeMember)
        : base(expression)
      {
        myTypeMember = typeMember;
      }

      protected override IExpression DoReplacement(IExpression expression, IArgumentsOwner argumentsOwner, ref IExpression qualifier)
      {
        IReferenceExpression referenceExpression = (IReferenceExpression) expression;
        // Binding the reference again to the same member lets it resolve from its new place; the
        // element of the returned reference is the result.
        IReference newReference = referenceExpression.Reference.BindTo(myTypeMember);

        IExpression replacedExpression = (IExpression) newReference.GetElement();
        return replacedExpression;
      }

      // Private fields
      private ITypeMember myTypeMember;
    }

    private ExpressionReplacementUtil()
    {
    }

    /// <summary>
    /// ProcessDescendants covers only the children, so the root is passed to ProcessAfterInterior
    /// as well and, being visited last, ends up last in the array.
    /// </summary>
    public static PartToReplace[] GetParts(IExpression expression)
    {
      Logger.Assert(
        expression != null,
        "expression != null");

      PartsFinder partsFinder = new PartsFinder();
      expression.ProcessDescendants(partsFinder);
      partsFinder.ProcessAfterInterior(expression);
      return partsFinder.Parts;
    }

    /// <summary>
    /// Parts must come from GetParts for this same expression, each applied once. The qualifier and
    /// the returned root carry from one part to the next.
    /// </summary>
    public static IExpression ReplaceParts(IExpression expression, IArgumentsOwner argumentsOwner, IExpression qualifier, PartToReplace[] parts)
    {
      foreach (PartToReplace part in parts)
      {
        expression = part.Process(expression, argumentsOwner, ref qualifier); // Can throw Exception!
      }
      return expression;
    }
  }
}
