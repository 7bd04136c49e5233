/*
 * Builds the accessor text for a created property: a single set accessor when the usage is
 * assigned to, otherwise a single get accessor.
 */
using System.Text;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  internal class CreatePropertyFromUsageFix : CreatePropertyFromUsageFixBase
  {
    #region Life cycle
    public CreatePropertyFromUsageFix(IReference reference)
      : base(reference as IQualifiableReference)
    {
    }
    #endregion

    #region Why
    public override string Text
    {
      get
      {
        return GetText(PsiMessages.GetProperty(), false);
      }
    }
    #endregion

    #region Actual body text
    protected override int AddAccessors(StringBuilder templateText, CreateFromUsageFixBase.Context context)
    {
      // Only the usage at hand is examined: in "Foo = 5;" Foo is the destination, giving "set{}"
      // or "set;", while "x = Foo;" gives a get accessor.
      bool set = AssignmentExpressionNavigator.GetByDest(this.ReferenceExpression) != null;

      if (set)
      {
        templateText.Append("set");
      }
      else
      {
        templateText.Append("get");
      }

      if (context.HasBody)
      {
        templateText.Append("{}");
      }
      else
      {
        templateText.Append(";");
      }

      return 0;
    }
    #endregion
  }
}
