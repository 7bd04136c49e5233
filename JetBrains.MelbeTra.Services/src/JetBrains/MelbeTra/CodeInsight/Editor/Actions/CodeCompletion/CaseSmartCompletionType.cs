/*
 * Offers, for a case label inside a switch on an enum, the enum members that no label in the same
 * block uses yet. Each member is typed as "EnumName.Member" and followed by a colon. When the
 * switch, its condition, the declared type or the enum cannot be found, the method returns null
 * rather than an empty list.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion
{
	public class CaseSmartCompletionType:ISmartCompletionType
	{
		private ISwitchLabelStatement mySwitchLabelStatement;

		public CaseSmartCompletionType(ISwitchLabelStatement switchLabelStatement)
		{
			mySwitchLabelStatement = switchLabelStatement;

		}

		public IList GetResult(SmartCodeCompletionContext smartCodeCompletionContext)
		{
			// The label's enclosing block is found first, then the switch that owns that block.
			IBlock block = BlockNavigator.GetByStatement(mySwitchLabelStatement);
			ISwitchStatement switchStatement = SwitchStatementNavigator.GetByBlock(block);

			if (switchStatement != null)
			{
				IExpression expression = switchStatement.Condition;

				if (expression != null)
				{
					IDeclaredType type = expression.Type() as IDeclaredType;
					if (type != null)
					{
						IEnum enumm = type.GetTypeElement() as IEnum;
						if (enumm != null)
						{
							// Works on a copy of the members, so removing used ones leaves the
							// enum's own collection untouched.
							ArrayList enumMembers = new ArrayList(enumm.EnumMembers);

							foreach (IStatement statement in block.Statements)
							{
								if (statement is ISwitchLabelStatement)
								{
									ISwitchLabelStatement labelStatement = (ISwitchLabelStatement) statement;
									ConstantValue constantValue = labelStatement.LabelValue;

									// Each label removes at most one matching member. The break
									// right after Remove also ends the enumeration, which an
									// ArrayList enumerator would reject if it continued.
									foreach (IEnumMember item in enumMembers)
									{
										ConstantValue value = item.Value;
										if (value.Equals(constantValue))
										{
											enumMembers.Remove(item);
											break;
										}
									}
								}
							}

							{
								ArrayList collection = new ArrayList();
								foreach (IEnumMember enumMember in enumMembers)
								{
									DeclaredElementLookupItem enumMemberItem =
										CodeCompletionResultItemFactory.CreateDeclaredElementItem(new DeclaredElementInfo(enumMember), smartCodeCompletionContext);

									// For example, member Red of enum Color gets the prefix
									// "Color." and a colon tail, and completes to "Color.Red:".
									enumMemberItem.Prefix = enumm.ShortName + ".";
									enumMemberItem.TailType = JetBrains.MelbeTra.Psi.ExpectedTypes.TailType.Colon;
									collection.Add(enumMemberItem);
								}
								return collection;
							}
						}
					}
				}
			}

			return null;
		}
	}
}
