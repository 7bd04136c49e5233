/*
 * Inserts a break; statement into a switch block. When built from a case label, the statement goes
 * right before that label; when built from the switch statement alone, the anchor label passed to
 * the block's insertion method is null.
 */
using System.Collections;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  using Messages = ResourcesMessages;

  internal class AddBreakFix : FixBase
  {
    private ISwitchLabelStatement myLabel;
    private ISwitchStatement myStatement;

    public AddBreakFix(ISwitchLabelStatement label)
    {
      myLabel = label;
      // Walks up from the label to its enclosing block and then to the switch statement that owns
      // that block; IsValid and ExecuteEx both work on that switch.
      myStatement = SwitchStatementNavigator.GetByBlock(BlockNavigator.GetByStatement(myLabel));
    }

    public AddBreakFix(ISwitchStatement statement)
    {
      myStatement = statement;
      myLabel = null;
    }

    public override string Text
    {
      get
      {
        return Messages.GetQFixAddBreak();
      }
    }

    protected override bool IsValid
    {
      get
      {
        return Valid(myStatement);
      }
    }

    protected override bool IsAvailableEx()
    {
      return true;
    }

    protected override void ExecuteEx(IEditor editor)
    {
      IElementFactory factory = GetElementFactory(myStatement);

      IBlock body = myStatement.Block;
      IStatement newStatement = factory.CreateStatement("break;");
      ((_IBlock) body).AddStatementBefore(newStatement, myLabel);
    }

    protected override ICollection AffectedElements()
    {
      return new IElement[] {myStatement};
    }
  }
}
