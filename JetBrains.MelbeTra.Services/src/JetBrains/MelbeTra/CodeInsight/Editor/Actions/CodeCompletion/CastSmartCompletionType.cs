/*
 * Supplies type items for a cast. It uses the types implied by the expected types, or the
 * constraint's default type when none are implied, and leaves out unknown, method and void types.
 * Each item's tail depends on whether the cast is soft.
 */
using System.Collections;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExpectedTypes;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Tips;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion
{
	public class CastSmartCompletionType:ISmartCompletionType
	{
		private CastType myCastType;
		private ExpectedType[] myExpectedTypes;

		public CastSmartCompletionType(CastType castType, ExpectedType[] expectedTypes)
		{
			myCastType = castType;
			myExpectedTypes = expectedTypes;

		}

		public IList GetResult(SmartCodeCompletionContext smartCodeCompletionContext)
		{
			TipsManager tipsManager = TipsManager.Instance;
			// Usage is reported only when a tips manager exists.
			if (tipsManager != null)
			{
				tipsManager.FeatureIsUsed("SmartCompletionForCast");
			}

			IList result = new ArrayList();

			CompositeConstraint constraint = new CompositeConstraint(myExpectedTypes);
			IType[] typesEffectively = constraint.GetTypesEffectively();
			if (typesEffectively == null)
			{
				IType type = constraint.GetDefaultType();
				if (type != null)
					typesEffectively = new IType[] {type};
			}

			// With neither effective types nor a default type, the list stays empty.
			if (typesEffectively == null)
				return result;

			foreach (IType type in typesEffectively)
			{
				if (type is UnknownType || type is MethodType ||
					type == Predefined.GetInstance(smartCodeCompletionContext.TreeNode.ToElement().GetManager().Solution).Type.Void)
					continue;

				LookupItemBase item = CodeCompletionResultItemFactory.CreateTypeItem(type, smartCodeCompletionContext);
				// A soft cast takes the tail common to all expected types; any other cast kind
				// gets a parenthesis tail.
				item.TailType = myCastType == CastType.Soft ?
					ExpectedTypesUtil.GetCommonTailType(myExpectedTypes) : TailType.Parenthesis;

				result.Add(item);
			}

			return result;
		}
	}
}
