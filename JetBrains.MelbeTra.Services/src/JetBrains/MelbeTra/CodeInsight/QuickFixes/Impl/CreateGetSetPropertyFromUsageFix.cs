/*
 * A property fix offered only when the unresolved name is the target of an assignment. It writes
 * both a get and a set accessor, each with an empty body or a semicolon, depending on the context.
 */
using System.Text;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  internal class CreateGetSetPropertyFromUsageFix : CreatePropertyFromUsageFixBase
  {
    public CreateGetSetPropertyFromUsageFix(IReference reference) : base(reference)
    {
    }

    protected override bool IsAvailableEx()
    {
      return base.IsAvailableEx() && AssignmentExpressionNavigator.GetByDest(ReferenceExpression) != null;
    }

    public override string Text
    {
      get
      {
        return GetText(ResourcesMessages.GetQFixCreateGetSetPropertyFromUsage(), false);
      }
    }

    protected override int AddAccessors(StringBuilder templateText, Context context)
    {
      templateText.Append("get");
      if (context.HasBody)
        templateText.Append("{}");
      else
        templateText.Append(";");

      templateText.Append("set");
      if (context.HasBody)
        templateText.Append("{}");
      else
        templateText.Append(";");

      // Index 1 selects the setter; its body gets the default contents and supplies the template
      // range.
      return 1;
    }
  }
}
