/*
 * Adjusts completion items for the type after "new". Whether any expected type is an array decides
 * if constructor details are attached. Each non-abstract class, struct, delegate or enum item gets
 * a replace range relative to the name end. When no array is expected, the item also gets a
 * handler that adds constructor decoration lazily, at most once per item, on the first
 * visual-range evaluation or before completion.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExpectedTypes;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;

using DeclaredElementType=JetBrains.MelbeTra.Psi.DeclaredElementType;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions
{
	public class NewStatementRule : IRule
	{
		/// <summary>
		/// The first key carries the completion context to the static handler; the second marks an
		/// item as already decorated.
		/// </summary>
		private static Key ourContextKey = new Key("CONTEXT");
		private static Key ourEvaluatedKey = new Key("ISEVALUATED");

		public bool IsApplicable(CodeCompletionContext context)
		{
			if (context != null && context.Reference != null)
			{
				IObjectCreationExpression newExpression = CreationExpressionNavigator.GetByReference(context.Reference);
				return newExpression != null;
			}
			return false;
		}

		public void Apply(CodeCompletionContext context, System.Collections.IList result)
		{
			IObjectCreationExpression newExpression = CreationExpressionNavigator.GetByReference(context.Reference);
			ExpectedType[] expectedTypes = ExpectedTypesUtil.GetExpectedTypes(newExpression);
			JoinConstraint constraint = new JoinConstraint(expectedTypes);
			bool isArray = false;
			// When the constraint yields no effective types, the default type alone decides
			// whether an array is expected.
			IType[] types = constraint.GetTypesEffectively();
			if (types != null)
			{
				foreach (IType type in constraint.GetTypesEffectively())
				{
					if (type is IArrayType)
					{
						isArray = true;
						break;
					}
				}
			}
			else
			{
				IType type = constraint.GetDefaultType();
				if (type is IArrayType)
					isArray = true;
			}

			foreach (LookupItemBase r in result)
			{
				DeclaredElementLookupItem item = r as DeclaredElementLookupItem;
				if (item != null && (item.ElementInfo.GetSymbolType() == DeclaredElementType.CLASS || 
					item.ElementInfo.GetSymbolType() == DeclaredElementType.STRUCT ||
					item.ElementInfo.GetSymbolType() == DeclaredElementType.DELEGATE ||
					item.ElementInfo.GetSymbolType() == DeclaredElementType.ENUM))
				{
					if (!item.ElementInfo.IsAbstract)
					{
						// For example, a short completion range 20..25 with the name ending at 20
						// becomes 0..5, the name-relative form Complete expects.
						item.ReplaceRange = context.ShortCompletionRange.Move(-context.NameRange.EndOffset);
						if (!isArray)
						{
							// Both events share the handler, and whichever fires first does the
							// work.
							item.BeforeEvaluateVisualReplaceRange +=new EventHandler(EvaluateConstructorParameters);
							item.BeforeComplete += new EventHandler(EvaluateConstructorParameters);
							item.PutData(ourContextKey, context);
						}
					}
				}
			}
		}

		private static void EvaluateConstructorParameters(object sender, EventArgs e)
		{
			DeclaredElementLookupItem item = ((DeclaredElementLookupItem)sender);
			// The marker key itself is stored as the value only so that it is non-null.
			if (item.GetData(ourEvaluatedKey) != null)
				return;

			item.PutData(ourEvaluatedKey, ourEvaluatedKey);
			CodeCompletionContext context = (CodeCompletionContext) item.GetData(ourContextKey);

			PsiManager psiManager = item.ElementInfo.GetManager();

			// Uncommitted PSI access is allowed only while decorating, and the finally resets it
			// to false even if decoration throws.
			psiManager.IsAccessToUncommittedPsiAllowed = true;

			try
			{
				ITypeElement typeElement = item.ElementInfo.GetDeclaredElement() as ITypeElement;
				if (typeElement != null)
				{
					CodeCompletionResultItemFactory.AddConstructorDecoration(typeElement, item, context, false);
				}
			}
			finally
			{
				psiManager.IsAccessToUncommittedPsiAllowed = false;
			}
		}
	}
}
