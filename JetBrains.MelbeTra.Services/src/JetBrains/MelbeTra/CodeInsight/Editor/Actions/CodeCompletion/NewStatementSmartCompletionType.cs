/*
 * Supplies smart completion items after new. The expected types of the object creation expression
 * are computed once in the constructor, and GetResult turns each of their constraint types into a
 * construction item. Unknown types and method types are dropped, as are types that are themselves
 * interfaces or abstract classes. Items whose inserted text ends in a closing parenthesis or
 * bracket get the common tail type of all expected types.
 */
using System.Collections;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExpectedTypes;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Tips;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion {
	public class NewStatementSmartCompletionType : ISmartCompletionType {
		private ExpectedType[] myExpectedTypes;

		public NewStatementSmartCompletionType(IObjectCreationExpression objectCreationExpression) {
			myExpectedTypes = ExpectedTypesUtil.GetExpectedTypes(objectCreationExpression);
		}

		#region ISmartCompletionType Members

		public IList GetResult(SmartCodeCompletionContext smartCodeCompletionContext) {
			
			TipsManager tipsManager = TipsManager.Instance;
			if (tipsManager != null) {
				// Feature use is recorded only when a TipsManager instance exists.
				tipsManager.FeatureIsUsed("SmartCompletionAfterNew");
			}

			IList result = new ArrayList();
			HashSet types = new HashSet();
			foreach (ExpectedType expectedType in myExpectedTypes) {
				IType[] constraintTypes = expectedType.Constraint.GetTypesEffectively();
				// When a constraint yields no effective types, its default type, if there is one,
				// is used as a one-element list. A constraint with neither adds nothing.
				if (constraintTypes == null) {
					IType defaultType = expectedType.Constraint.GetDefaultType();
					if (defaultType != null) {
						constraintTypes = new IType[1] {defaultType};
					}
				}

				if (constraintTypes != null) {
					// Each type is added as its own entry, as the loop below expects IType
					// items.
					foreach (IType constraintType in constraintTypes)
						types.Add(constraintType);
				}
			}

			foreach (IType type in types) {
				if (type is UnknownType || type is MethodType)
					continue;

				#region Skip interfaces and abstract classes

				// The scalar type is compared with the type itself, so only a bare interface or
				// abstract class is skipped. When the scalar type differs from the type, the item
				// is kept.
				IDeclaredType declaredType = type.GetScalarType() as IDeclaredType;
				if (declaredType != null) {
					ITypeElement typeElement = declaredType.GetTypeElement();
					if (declaredType == type && typeElement is IInterface)
						continue;

					if (declaredType == type && typeElement is IClass) {
						IModifiersOwner classDeclaration = (IModifiersOwner) typeElement;
						if (classDeclaration.IsAbstract)
							continue;
					}
				}

				#endregion

				LookupItemBase item = CodeCompletionResultItemFactory.CreateConstructionItem(type, smartCodeCompletionContext);
				// Only insert text ending in ) or ] gets the common tail type. Other items keep
				// whatever tail type CreateConstructionItem gave them.
				if (item.InsertText.EndsWith(")") || item.InsertText.EndsWith("]")) {
					item.TailType = ExpectedTypesUtil.GetCommonTailType(myExpectedTypes);
				}
				result.Add(item);
			}

			return result;
		}


		#endregion
	}
}
