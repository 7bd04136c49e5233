/*
 * Goto case or goto default statement: the label's constant value and the switch label it targets.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IGotoCaseStatement : _IGotoCaseStatement, IStatement, _IStatement, IElement
	{
		bool IsGotoDefault { get; }
		ConstantValue LabelValue { get; }
		ISwitchLabelStatement Label { get; }
	}
}
