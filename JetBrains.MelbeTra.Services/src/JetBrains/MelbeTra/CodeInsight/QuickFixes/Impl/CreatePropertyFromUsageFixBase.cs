/*
 * Base for fixes that turn an unresolved capitalized name into a property. ExecuteEx writes
 * `object Name{...}` with the accessors from the subclass's AddAccessors. It inserts the property
 * after the context anchor, applies modifiers, and fills the accessor body at the returned index.
 * Then it formats the property and starts the type template.
 */
using System.Text;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Psi.ExpectedTypes;
using JetBrains.MelbeTra.Psi.Resolve;
using ExpectedTypes = JetBrains.MelbeTra.Psi.ExpectedTypes;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  internal abstract class CreatePropertyFromUsageFixBase : CreateVariableFixBase
  {
    protected abstract int AddAccessors(StringBuilder templateText, Context context);

    protected CreatePropertyFromUsageFixBase(IReference reference) : base(reference as IQualifiableReference)
    {
    }

    protected override bool IsAvailableEx()
    {
      // Only capitalized names qualify, and the context must supply a scope for guessing types.
      if (!base.IsAvailableEx() || !StartsWithUpperCase())
        return false;

      Context context = GetContext();
      return context.IsApplicable && context.Scope != null;
    }

    protected override void ExecuteEx(IEditor editor)
    {
      Context context = GetContext();
      editor = FixBase.GetEditor(context.Anchor);
      IElementFactory factory = FixBase.GetElementFactory(ReferenceExpression);
      StringBuilder sb = new StringBuilder(OBJECT);

      ExpectedTypes.IExpectedTypeConstraint constraint = VariableTypeConstraint(context.Scope);

      CodeInsightUtil.Assert(constraint != null);

      sb.Append(' ');
      sb.Append(Reference.GetName());
      sb.Append('{');
      int index = AddAccessors(sb, context);
      sb.Append('}');

      IPropertyDeclaration decl = (IPropertyDeclaration)factory.CreateTypeMemberDeclaration(sb.ToString());
      // The anchor is used only when it is a member declaration; otherwise null is passed.
      decl = (IPropertyDeclaration) context.Owner.AddTypeMemberDeclarationAfter(decl,
        context.Anchor is ITypeMemberDeclaration ? context.Anchor as ITypeMemberDeclaration : null);

      context.SetModifiersTo(decl);

      // Without bodies there is no statement to select, and the range stays invalid.
      IBlock body = context.HasBody ? decl.AccessorDeclarations[index].Body : null;

      if (body != null)
      {
        OverridesUtil.AddDefaultBodyContents(factory, body);
      }

      CodeFormatter.Format(decl.ToTreeNode(), CodeFormatter.GENERATOR_PROFILE);
      TextRange range = body != null ?
        body.Statements[0].ToTreeNode().GetRange() : TextRange.InvalidRange;
      ExecuteTemplate(editor, constraint, ((IPropertyDeclarationNode) decl.ToTreeNode()).TypeUsage, range);
    }
  }
}
