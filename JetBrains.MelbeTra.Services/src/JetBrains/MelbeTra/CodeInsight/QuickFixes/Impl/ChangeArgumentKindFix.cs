/*
 * Switches an argument between plain, ref and out passing to match what the candidate overloads
 * expect at its position. IsAvailable derives the target kind. ExecuteEx re-runs it and applies
 * the kind without checking availability again.
 */
using System.Collections;

using JetBrains.MelbeTra.CodeInsight.Editor.Actions;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  using Messages = ResourcesMessages;

  internal class ChangeArgumentKindFix : FixBase
  {
    private IArgument myArgument;

    public ChangeArgumentKindFix(IArgument argument)
    {
      myArgument = argument;
    }

    public override string Text
    {
      get
      {
        return Messages.GetQFixChangeArgumentKind();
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
      ParameterKind kind;
      if (!IsAvailable(out kind))
      {
        return false;
      }

      switch (kind)
      {
        case ParameterKind.VALUE:
          return true;

        case ParameterKind.OUTPUT:
        case ParameterKind.REFERENCE:
          // ref and out need a variable, so the value must yield a reference when treated as an
          // assignable expression.
          return (NavigationUtil.GetReferenceByLValue(myArgument.Value) != null);

          // must not occur
        case ParameterKind.UNKNOWN:
          CodeInsightUtil.Assert(false);
          break;
      }

      return false;
    }

    protected override void ExecuteEx(IEditor editor)
    {
      ParameterKind kind;
      IsAvailable(out kind);
      myArgument.SetKind(kind);
    }

    private bool IsAvailable(out ParameterKind kind)
    {
      kind = ParameterKind.UNKNOWN;
      InvocationContext ctx = InvocationContext.CreateInvocationContext(myArgument.ToTreeNode());
      IArgument[] arguments = ctx.Arguments;
      for (int argIndex = 0; argIndex < arguments.Length; argIndex++)
      {
        // The argument is matched by identity, and its position doubles as the parameter index in
        // each candidate.
        if (myArgument == arguments[argIndex])
        {
          bool useAsMethod = true;
          foreach (IInvocable invocable in ctx.GetFilteredInvocables(argIndex))
          {
            IParameter[] parameters = invocable.Parameters;
            // Candidates with too few parameters are skipped. The first kind seen is kept, and any
            // later disagreement disables the fix, as with overloads f(int a) and f(ref int a) at
            // index 0.
            if (parameters.Length > argIndex)
            {
              ParameterKind currKind = parameters[argIndex].Kind;
              if (kind == ParameterKind.UNKNOWN)
              {
                kind = currKind;
              }
              else if (kind != currKind)
              {
                useAsMethod = false;
              }
            }
          }

          if (useAsMethod && (kind != ParameterKind.UNKNOWN))
          {
            // Available only when the agreed kind differs from the argument's current one; if no
            // candidate is long enough, the kind stays UNKNOWN and the result is false.
            return myArgument.Kind != kind;
          }

          break;
        }
      }

      return false;
    }

    protected override ICollection AffectedElements()
    {
      return new IElement[] {myArgument};
    }
  }
}
