/*
 * Builds quick fixes that insert an explicit cast, (T)x, or the as form, x as T, where an
 * expression's type does not match what its context expects. PossibleTypes is the core: it
 * collects the distinct default types of the expression's expected types and pairs each one with
 * the first candidate expression that converts explicitly to it, optionally looking through casts
 * the expression already has. Each subclass picks its expression (argument value, assignment
 * source, right operand, initializer value, return value or ternary branch), gates availability on
 * the pairs, and replaces the expression with CreateCast's result. Text, Actions and ExecuteEx
 * recompute the pairs on every call.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExpectedTypes;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  internal abstract class CastFixBase : FixBase
  {
    /// <summary>
    /// Couples a target type with the expression that gets cast to it; when inner casts are
    /// stripped, that expression may be an operand nested inside the original one.
    /// </summary>
    protected struct Pair
    {
      public IType Type;
      public IExpression Expression;

      public Pair(IType type, IExpression expression)
      {
        Type = type;
        Expression = expression;
      }
    }

    /// <summary>
    /// When set, PossibleTypes also tries the operands beneath existing cast and as expressions.
    /// The new cast then replaces the outer casts instead of stacking on top of them.
    /// </summary>
    private bool myRemoveInnerCasts;

    public CastFixBase(bool removeInnerCasts)
    {
      myRemoveInnerCasts = removeInnerCasts;
    }

    protected string DescriptionId
    {
      get
      {
        // Resource key for the fix text, naming either the as form or the plain cast according to
        // AsCast.
        return (AsCast) ? "IDS_QFIX_SAFE_CAST_IN_ASSIGNMENT" : "IDS_QFIX_CAST_IN_ASSIGNMENT";
      }
    }

    protected bool IsAvailableEx(IExpression expression)
    {
      if (expression == null)
      {
        return false;
      }

      return PossibleTypes(expression).Length > 0;
    }

    protected string GetText(bool multipleError, IExpression expr)
    {
      if (expr == null)
      {
        return ERROR;
      }

      Pair[] pairs = PossibleTypes(expr);
      if (pairs.Length == 0)
      {
        return ERROR;
      }

      string s = Messages.GetMessage(DescriptionId, pairs[0].Type.PresentableName);
      // With multipleError set, more than one candidate type makes the text ERROR; otherwise the
      // first type is named and a note about alternatives is appended.
      if (pairs.Length > 1)
      {
        if (multipleError)
        {
          return ERROR;
        }
        s += Messages.GetMessage("IDS_QFIX_IMPORT_TYPE_ALTERNATIVES");
      }

      return s;
    }

    protected abstract bool AsCast { get; }

    protected IExpression CreateCast(IExpression expression)
    {
      // Uses the first pair, so availability must have been checked first; with no pairs, the
      // index is out of range.
      return CreateCast(PossibleTypes(expression)[0]);
    }

    protected IExpression CreateCast(Pair p)
    {
      IElementFactory factory = GetElementFactory(p.Expression);
      // $0 is the type and $1 is the expression: for type string and expression x, the plain form
      // yields (string)x and the as form yields x as string.
      string mask = AsCast? "$1 as $0" : "($0)$1";
      return factory.CreateExpression(mask, p.Type, p.Expression);
    }

    protected virtual ExpectedType[] GetExpectedTypes(IExpression expression)
    {
      return ExpectedTypesUtil.GetExpectedTypes(expression);
    }

    protected Pair[] PossibleTypes(IExpression expression)
    {
      if (expression == null)
      {
        return new Pair[0];
      }

      // Candidate expressions, ordered innermost first once inner casts are unwrapped; the
      // original expression is always the last entry.
      ArrayList a = new ArrayList(1);
      a.Add(expression);

      if (myRemoveInnerCasts)
      {
        var checkedExpression = expression;
        // Trace for (int)(long)x: the list grows from [(int)(long)x] to [(long)x, (int)(long)x] to
        // [x, (long)x, (int)(long)x]. The loop stops at x because x is neither a cast nor an as
        // expression.
        while (checkedExpression != null)
        {
          if (checkedExpression is ICastExpression)
          {
            checkedExpression = ((ICastExpression) checkedExpression).Op;
          }
          else if (checkedExpression is IAsExpression)
          {
            checkedExpression = ((IAsExpression) checkedExpression).Operand;
          }
          else
          {
            break;
          }

          if (checkedExpression != null)
          {
            a.Insert(0, checkedExpression);
          }
        }
      }

      ArrayList list = new ArrayList();
      IType valueType = expression.GetManager().Predefined.Type.ValueType;

      // The set drops duplicate default types, so two expected types with the same default type
      // give one candidate; expected types with no default type are ignored.
      HashSet types = new HashSet();
      foreach (var t in GetExpectedTypes(expression))
      {
        IType type = t.Constraint.GetDefaultType();
        if (type != null)
        {
          types.Add(type);
        }
      }

      foreach (IType type in types)
      {
        // The as form is not offered for types implicitly convertible to the predefined ValueType,
        // which covers the value types that as cannot target.
        if ((AsCast) && (type.IsImplicitlyConvertibleTo(valueType)))
        {
          continue;
        }

        // The first candidate that converts explicitly wins, so each target type yields at most
        // one pair. For (int)(long)x with target int, the pair uses x itself whenever x's type
        // converts explicitly to int.
        foreach (IExpression child in a)
        {
          if (child.Type().IsExplicitlyConvertibleTo(type))
          {
            list.Add(new Pair(type, child));
            break;
          }
        }
      }

      return (Pair[]) list.ToArray(typeof(Pair));
    }
  }

  internal abstract class CastInArgumentBase : CastFixBase
  {
    /// <summary>
    /// NOT_ACTION marks the parent fix, which lists one sub-action per candidate type; each
    /// sub-action built by MakeAction stores the index of its pair in myActionId instead.
    /// </summary>
    private const int NOT_ACTION = -1;
    protected IArgument myArgument;
    private int myActionId = NOT_ACTION;

    protected CastInArgumentBase(IArgument argument, bool removeInnerCasts)
      : base(removeInnerCasts)
    {
      myArgument = argument;
      myActionId = NOT_ACTION;
    }

    protected CastInArgumentBase(IArgument myArgument, bool removeInnerCasts, int myActionId)
      : base(removeInnerCasts)
    {
      this.myArgument = myArgument;
      this.myActionId = myActionId;
    }

    public override IQuickFixAction[] Actions
    {
      get
      {
        // Only the parent may list actions; each index i passed to MakeAction addresses pairs[i]
        // when that sub-action later executes.
        CodeInsightUtil.Assert(myActionId == NOT_ACTION);
        IQuickFixAction[] result = new IQuickFixAction[PossibleTypes(myArgument.Value).Length];
        for (int i = 0; i < result.Length; i++)
        {
          result[i] = MakeAction(i);
        }

        return result;
      }
    }

    public override string Text
    {
      get
      {
        IExpression expr = myArgument.Value;
        if (expr == null)
        {
          return ERROR;
        }

        Pair[] pairs = PossibleTypes(expr);
        if (pairs.Length == 0)
        {
          return ERROR;
        }

        // The parent names the first candidate type; a sub-action names its own.
        string s = Messages.GetMessage(DescriptionId, pairs[(myActionId == NOT_ACTION) ? 0 : myActionId].Type.PresentableName);
        return s;
      }
    }

    protected override bool IsValid
    {
      get
      {
        return Valid(myArgument);
      }
    }

    protected override bool IsAvailableEx()
    {
      return IsAvailableEx(myArgument.Value);
    }

    protected override void ExecuteEx(IEditor editor)
    {
      // Only a sub-action executes. It recomputes the pairs and relies on them coming back in the
      // same order as when Actions handed out the indices.
      CodeInsightUtil.Assert(!(myActionId == NOT_ACTION));
      Pair[] pairs = PossibleTypes(myArgument.Value);
      myArgument.SetValue(CreateCast(pairs[myActionId]));
    }

    protected override ICollection AffectedElements()
    {
      return new IElement[] {myArgument};
    }

    protected override ExpectedType[] GetExpectedTypes(IExpression expression)
    {
      // Arguments of any kind other than VALUE, and arguments with no value, get no expected
      // types. That leaves no pairs and makes the fix unavailable.
      if (myArgument.Kind != ParameterKind.VALUE || myArgument.Value == null)
      {
        return new ExpectedType[0];
      }

      return base.GetExpectedTypes(expression);
    }

    protected abstract IQuickFixAction MakeAction(int id);
  }

  internal class CastInArgumentFix : CastInArgumentBase
  {
    public CastInArgumentFix(IArgument argument)
      : base(argument, true)
    {
    }

    private CastInArgumentFix(IArgument argument, int id)
      : base(argument, true, id)
    {
    }

    protected override IQuickFixAction MakeAction(int id)
    {
      return new CastInArgumentFix(myArgument, id);
    }

    protected override bool AsCast { get { return false; } }
  }

  internal abstract class CastInAssignmentBase : CastFixBase
  {
    protected IAssignmentExpression myAssignmentExpression;

    public CastInAssignmentBase(IAssignmentExpression assignmentExpression, bool removeInnerCasts)
      : base(removeInnerCasts)
    {
      myAssignmentExpression = assignmentExpression;
    }

    public override string Text
    {
      get
      {
        return GetText(true, myAssignmentExpression.Source);
      }
    }

    protected override bool IsValid
    {
      get
      {
        return Valid(myAssignmentExpression);
      }
    }

    protected override bool IsAvailableEx()
    {
      // Compound assignments such as x += y are excluded; only a plain assignment gets its source
      // cast.
      if (myAssignmentExpression.IsCompoundAssignment)
      {
        return false;
      }

      return IsAvailableEx(myAssignmentExpression.Source);
    }

    protected override void ExecuteEx(IEditor editor)
    {
      myAssignmentExpression.SetSource(CreateCast(myAssignmentExpression.Source));
    }

    protected override ICollection AffectedElements()
    {
      return new IElement[] {myAssignmentExpression};
    }
  }

  internal class CastInAssignmentFix : CastInAssignmentBase
  {
    public CastInAssignmentFix(IAssignmentExpression assignmentExpression)
      : base(assignmentExpression, true)
    {
    }

    protected override bool AsCast { get { return false; } }
  }

  internal class CastInBinaryFix : CastFixBase
  {
    protected IExpression myExpression;

    public CastInBinaryFix(IExpression expression)
      : base(true)
    {
      myExpression = expression;
    }

    private string GetText(IExpression expression)
    {
      if (expression == null)
      {
        return null;
      }

      Pair[] pairs = PossibleTypes(expression);
      if (pairs.Length == 0)
      {
        return ERROR;
      }

      return ResourcesMessages.GetQFixCastInBinary(pairs[0].Type.PresentableName);
    }

    protected override bool AsCast
    {
      get { return false; }
    }

    public override string Text
    {
      get
      {
        // For an assignment the source is cast, and for a binary expression the right operand; any
        // other expression yields ERROR here and is unavailable below.
        if (myExpression is IAssignmentExpression)
        {
          return GetText(((IAssignmentExpression) myExpression).Source);
        }
        else if (myExpression is IBinaryExpression)
        {
          return GetText(((IBinaryExpression) myExpression).RightOperand);
        }

        return ERROR;
      }
    }

    protected override bool IsValid
    {
      get
      {
        return Valid(myExpression);
      }
    }

    protected override bool IsAvailableEx()
    {
      if (myExpression is IAssignmentExpression)
      {
        return IsAvailableEx(((IAssignmentExpression) myExpression).Source);
      }
      else if (myExpression is IBinaryExpression)
      {
        IBinaryExpression binaryExpression = (myExpression as IBinaryExpression);
        return IsAvailableEx(binaryExpression.RightOperand);
      }

      return false;
    }

    protected override void ExecuteEx(IEditor Editor)
    {
      if (myExpression is IAssignmentExpression)
      {
        IAssignmentExpression assignmentExpression = (IAssignmentExpression) myExpression;
        assignmentExpression.SetSource(CreateCast(assignmentExpression.Source));
      }
      else if (myExpression is IBinaryExpression)
      {
        IBinaryExpression binaryExpression = (IBinaryExpression) myExpression;
        binaryExpression.SetRightOperand(CreateCast(binaryExpression.RightOperand));
      }
    }

    protected override ICollection AffectedElements()
    {
      return new IElement[] {myExpression};
    }
  }

  internal abstract class CastInInitializerBase : CastFixBase
  {
    protected IExpression myValue;

    public CastInInitializerBase(IExpression value, bool removeInnerCasts)
      : base(removeInnerCasts)
    {
      myValue = value;
    }

    public override string Text
    {
      get
      {
        return GetText(true, myValue);
      }
    }

    protected override bool IsValid
    {
      get
      {
        return Valid(myValue);
      }
    }

    protected override bool IsAvailableEx()
    {
      // The value must sit directly in an expression initializer or an unsafe fixed-pointer
      // initializer; the whole value node is then replaced by the cast.
      if (ExpressionInitializerNavigator.GetByValue(myValue) == null && UnsafeCodeFixedPointerInitializerNavigator.GetByValue(myValue) == null)
      {
        return false;
      }

      return IsAvailableEx(myValue);
    }

    protected override void ExecuteEx(IEditor editor)
    {
      myValue.ReplaceBy(CreateCast(myValue));
    }

    protected override ICollection AffectedElements()
    {
      return new IElement[] {myValue};
    }
  }

  internal class CastInInitializerFix : CastInInitializerBase
  {
    public CastInInitializerFix(IExpression expression)
      : base(expression, true)
    {
    }

    protected override bool AsCast { get { return false; } }
  }

  internal abstract class CastInReturnBase : CastFixBase
  {
    private IReturnStatement myReturnStatement;

    public CastInReturnBase(IReturnStatement returnStatement, bool removeInnerCasts)
      : base(removeInnerCasts)
    {
      myReturnStatement = returnStatement;
    }

    public override string Text
    {
      get
      {
        return GetText(true, myReturnStatement.Value);
      }
    }

    protected override bool IsValid
    {
      get
      {
        return myReturnStatement != null && QuickFixUtil.IsValid(myReturnStatement);
      }
    }

    protected override bool IsAvailableEx()
    {
      return IsAvailableEx(myReturnStatement.Value);
    }

    protected override void ExecuteEx(IEditor editor)
    {
      myReturnStatement.SetValue(CreateCast(myReturnStatement.Value));
    }

    protected override ICollection AffectedElements()
    {
      return new IElement[] {myReturnStatement};
    }
  }

  internal class CastInReturnFix : CastInReturnBase
  {
    public CastInReturnFix(IReturnStatement returnStatement)
      : base(returnStatement, true)
    {
    }

    protected override bool AsCast { get { return false; } }
  }

  internal class CastToCommonTypeFix : CastFixBase
  {
    private IConditionalTernaryExpression myExpression;

    public CastToCommonTypeFix(IConditionalTernaryExpression expression)
      : base(false)
    {
      myExpression = expression;
    }

    protected override bool IsValid
    {
      get
      {
        return Valid(myExpression) && myExpression.ThenResult != null && myExpression.ElseResult != null;
      }
    }

    protected override bool AsCast { get { return false; } }

    public override string Text
    {
      get
      {
        return GetText(true, myExpression);
      }
    }

    protected override bool IsAvailableEx()
    {
      // Exactly one candidate type is required. The fix then applies when one branch needs an
      // explicit conversion to that type and the other converts implicitly.
      Pair[] pairs = PossibleTypes(myExpression);
      if (pairs.Length != 1)
      {
        return false;
      }

      IType type = pairs[0].Type;
      IType thenResultType = myExpression.ThenResult.Type();
      IType elseResultType = myExpression.ElseResult.Type();

      return (((thenResultType.IsExplicitlyConvertibleTo(type)) && (elseResultType.IsImplicitlyConvertibleTo(type))) || (thenResultType.IsImplicitlyConvertibleTo(type) && elseResultType.IsExplicitlyConvertibleTo(type)));
    }

    protected override void ExecuteEx(IEditor editor)
    {
      IType type = PossibleTypes(myExpression)[0].Type;
      IType thenResultType = myExpression.ThenResult.Type();
      IType elseResultType = myExpression.ElseResult.Type();

      // The branch that needs the explicit conversion gets the cast. With expected type string, a
      // then branch of type object and an else branch of type string, the result is c ? (string)a
      // : b.
      if (((thenResultType.IsExplicitlyConvertibleTo(type)) && (elseResultType.IsImplicitlyConvertibleTo(type))))
      {
        myExpression.SetThenResult(CreateCast(new Pair(type, myExpression.ThenResult)));
      }
      else
      {
        myExpression.SetElseResult(CreateCast(new Pair(type, myExpression.ElseResult)));
      }
    }

    protected override ICollection AffectedElements()
    {
      return new IElement[] {myExpression};
    }
  }
}
