/*
 * Fills an empty switch over an enum with one case label and break statement per enum member.
 * GetEnum decides availability and returns the enum. It requires a condition and an empty block,
 * and the condition type must be an enum with 1 to 32 members. ExecuteEx appends each label and
 * break in member order, formats the new statements and puts the caret at the end of the first
 * label.
 */
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  internal class GenerateSwitchLabelsFix : FixBase
  {
    private ISwitchStatement mySwitchStatement;

    #region Life cycle
    public GenerateSwitchLabelsFix(IBlock switchBlock)
    {
      mySwitchStatement = SwitchStatementNavigator.GetByBlock(switchBlock);
    }
    #endregion

    #region Why...
    public override string Text
    {
      get
      {
        return Resources.ResourcesMessages.GetQFixGenerateSwitchLabels();
      }
    }
    #endregion

    #region Is valid
    protected override bool IsValid
    {
      get
      {
        return Valid(mySwitchStatement);
      }
    }
    #endregion

    #region Actual logic
    protected override bool IsAvailableEx()
    {
      return GetEnum() != null;
    }

    protected override void ExecuteEx(IEditor textControl)
    {
      IEnum enumElement = GetEnum();
      IElementFactory factory = GetElementFactory(mySwitchStatement);
      IBlock switchBlock = mySwitchStatement.Block;

      foreach (IEnumMember member in enumElement.EnumMembers)
      {
        // "case x:" is a placeholder; after insertion its reference is bound to the enum member,
        // which replaces x with that member.
        ISwitchLabelStatement label = (ISwitchLabelStatement) factory.CreateStatement("case x:");
        label = (ISwitchLabelStatement) switchBlock.AddStatementBefore(label, null);
        ((IReferenceExpression) label.ValueExpression).Reference.BindTo(member);

        IStatement breakStatement = factory.CreateStatement("break;");
        switchBlock.AddStatementBefore(breakStatement, null);
      }
      {
        // An enum with 3 members leaves 6 statements, and formatting spans from the first label to
        // the last break.
        IStatement[] statements = switchBlock.Statements;
        CodeFormatter.Format(statements[0].ToTreeNode(), statements[statements.Length - 1].ToTreeNode(), CodeFormatter.GENERATOR_PROFILE);
        
        textControl.CaretModel.MoveToOffset(statements[0].ToTreeNode().GetRange().EndOffset);
      }
    }

    protected override ICollection AffectedElements()
    {
      return new IElement[] { mySwitchStatement };
    }

    private IEnum GetEnum()
    {
      IExpression conditionExpression = mySwitchStatement.Condition;
      // Only an empty switch body qualifies, so existing labels are never duplicated.
      if (conditionExpression == null || mySwitchStatement.Block == null || mySwitchStatement.Block.Statements.Length > 0)
      {
        return null;
      }

      IDeclaredType declaredType = conditionExpression.Type() as IDeclaredType;
      if (declaredType == null)
      {
        return null;
      }

      IEnum enumElement = declaredType.GetTypeElement() as IEnum;
      if (enumElement == null)
      {
        return null;
      }

      int enumSize = enumElement.EnumMembers.Length;
      // Enums with no members or more than 32 members are rejected.
      if (enumSize <= 0 || enumSize > 32)
      {
        return null;
      }

      return enumElement;
    }
    #endregion
  }
}
