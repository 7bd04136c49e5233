/*
 * Narrows ordinary code completion to the items that fit the types expected at one expression,
 * then adds suggestions built from those types. The constructor first records the declared
 * elements that would refer back to this position: an assignment or equality target, a variable
 * being initialized, or the member holding a return. GetResult asks CodeCompletionHandler for
 * candidates and keeps declared elements whose type, modifiers and exclusion checks pass. For
 * unqualified positions it then asks GetSpecificTypeItems for literals, enum members, static
 * members, delegate and local-variable creators and this. Tail types are merged only over the
 * expected types that matched.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExpectedTypes;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion
{
	internal class ExpressionSmartCompletionType : ISmartCompletionType
	{
		/// <summary>
		/// The expression under completion; EvaluateElementsToExclude navigates from it, so it must
		/// be assigned before that call.
		/// </summary>
		private readonly IExpression myExpression;

		/// <summary>
		/// Set once by the constructor and never null afterwards, though it may be empty; GetResult
		/// only reads it.
		/// </summary>
		IDeclaredElement[] myElementsToExclude;

		public ExpressionSmartCompletionType(IExpression expression)
		{
			myExpression = expression;

			EvaluateElementsToExclude();
		}

		public IList GetResult(SmartCodeCompletionContext smartCodeCompletionContext)
		{
			// Expected types are recomputed on each call, so they follow edits made after
			// construction.
			ExpectedType[] expectedTypes = ExpectedTypesUtil.GetExpectedTypes(myExpression);

			IList codeCompletionResultItems =
				new CodeCompletionHandler(smartCodeCompletionContext.ShowSignatures)
				.GetResult(smartCodeCompletionContext);

			// A null from the handler is passed on as null, not as an empty list.
			if(codeCompletionResultItems == null)
				return null;

			IList resultList = new ArrayList();

			// Every candidate must be a LookupItemBase or the foreach cast throws; candidates that
			// are not declared-element items are left out of the result.
			foreach (LookupItemBase iLookupItem in codeCompletionResultItems)
			{
				IDeclaredElementLookupItem item = iLookupItem as IDeclaredElementLookupItem;

				if(item != null)
				{

					ExpectedTypeModifiers expectedTypeModifiers = ExpectedTypeModifiers.None;

					ArrayList commonExpectedTypes = new ArrayList();

					// A suggested name is attached for every matching expected type, but the
					// modifiers kept are those of the last match; with matches None then LValue,
					// the modifier check uses LValue.
					foreach (ExpectedType expectedType in expectedTypes)
					{
						if (MatchesByType(iLookupItem, expectedType))
						{
							CodeCompletionResultItemFactory.AddSuggestedName(iLookupItem, expectedType.ExpectedName);
							expectedTypeModifiers = expectedType.Modifiers;

							commonExpectedTypes.Add(expectedType);
						}
					}

					if(commonExpectedTypes.Count > 0)
					{
						// Head and tail types are merged only over the matching expected types,
						// not all of them.
						HeadType commonHeadType = ExpectedTypesUtil.GetCommonHeadType((ExpectedType[]) commonExpectedTypes.ToArray(typeof (ExpectedType)));
						TailType commonTailType = ExpectedTypesUtil.GetCommonTailType((ExpectedType[]) commonExpectedTypes.ToArray(typeof (ExpectedType)));

						bool exclude = false;

						if(!MatchesByModifier(iLookupItem, expectedTypeModifiers))
						{
							exclude = true;
						}

						if(!exclude)
						{
							foreach (IDeclaredElement elementToExclude in myElementsToExclude)
							{
								if(MatchesByExclusion(iLookupItem, elementToExclude))
								{
									exclude = true;
									break;
								}
							}
						}

						// The out or ref prefix is set on every matching
						// DeclaredElementLookupItem, before the exclusion result is applied.
						if (item is DeclaredElementLookupItem)
						{
							switch (commonHeadType)
							{
								case HeadType.Out:
									((DeclaredElementLookupItem)item).Prefix = "out ";
									break;
								case HeadType.Ref:
									((DeclaredElementLookupItem)item).Prefix = "ref ";
									break;
								default:
									//do nothing
									break;
							}
						}

						// Only items that pass both the modifier and exclusion checks get the
						// merged tail type and enter the result.
						if(!exclude)
						{
							iLookupItem.TailType = commonTailType;
							resultList.Add(iLookupItem);
						}
					}
				}
			}

			// Type-based suggestions are stand-alone expressions, so they are added only when
			// nothing qualifies the position.
			if(!smartCodeCompletionContext.IsQualified)
			{
				JoinConstraint joinConstraint = new JoinConstraint(expectedTypes);
				IType[] typesEffectively = joinConstraint.GetTypesEffectively();

				// When the join yields no types, its default type is tried; if that is also null,
				// no type-based items are added.
				if(typesEffectively == null)
				{
					IType defaultType = joinConstraint.GetDefaultType();

					if(defaultType != null)
						typesEffectively = new IType[] {defaultType};
				}

				if(typesEffectively != null)
				{
					// Gathered across all effective types so the single-creator case below can be
					// detected.
					ArrayList localVariables = new ArrayList();

					foreach (IType type in typesEffectively)
					{
						IList specificTypeItems = GetSpecificTypeItems(smartCodeCompletionContext, type, expectedTypes);
						if(specificTypeItems != null)
						{
							// The tail type is merged per type, only over expected types whose
							// constraint accepts that type.
							ArrayList expectedTypesList = new ArrayList();

							foreach (ExpectedType expectedType in expectedTypes)
							{
								if(expectedType.Constraint.IsAccepted(type))
									expectedTypesList.Add(expectedType);
							}

							TailType commonTailType = ExpectedTypesUtil.GetCommonTailType((ExpectedType[]) expectedTypesList.ToArray(typeof (ExpectedType)));

							foreach (ILookupItem specificTypeItem in specificTypeItems)
							{
								LookupItemBase lookupItem = specificTypeItem as LookupItemBase;

								// Only a tail of None is overwritten, so items with their own
								// tail, such as typeof with its parentheses, keep it.
								if(lookupItem != null && lookupItem.TailType == TailType.None)
									lookupItem.TailType = commonTailType;

								CreateDelegateLookupItem createIteratorLookupItem = specificTypeItem as CreateDelegateLookupItem;

								if(createIteratorLookupItem != null && createIteratorLookupItem.TailType == TailType.None)
									createIteratorLookupItem.TailType = commonTailType;

								CreateLocalVariableLookupItem variableLookupItem = specificTypeItem as CreateLocalVariableLookupItem;

								if(variableLookupItem != null)
								{
									if(variableLookupItem.TailType == TailType.None)
										variableLookupItem.TailType = commonTailType;

									localVariables.Add(variableLookupItem);
								}

								resultList.Add(specificTypeItem);
							}
						}
					}

					// With exactly one local-variable creator its type is hidden; with two or
					// more, shown types tell them apart.
					if(localVariables.Count == 1)
					{
						((CreateLocalVariableLookupItem)localVariables[0]).DoNotShowType();
					}
				}
			}

			return resultList;
		}

		/// <summary>
		/// Returns null when no expected type accepts the type, which makes the caller skip it;
		/// otherwise a list, possibly empty.
		/// </summary>
		private IList GetSpecificTypeItems(SmartCodeCompletionContext context, IType type, ExpectedType[] expectedTypes)
		{
			ArrayList result = new ArrayList();

			IDeclaredType declaredType = type as IDeclaredType;

			bool gotExpectedTypeModifiersNone = false;
			bool gotExpectedTypeModifiersConstant = false;
			bool gotExpectedTypeModifiersLValue = false;

			string suggestedName = "";

			// The modifier flags accumulate over all accepting expected types, while suggestedName
			// ends as the name from the last one.
			foreach (ExpectedType expectedType in expectedTypes)
			{
				if (expectedType.Constraint.IsAccepted(type))
				{
					if(expectedType.Modifiers == ExpectedTypeModifiers.None)
						gotExpectedTypeModifiersNone = true;

					if(expectedType.Modifiers == ExpectedTypeModifiers.Constant)
						gotExpectedTypeModifiersConstant = true;

					if(expectedType.Modifiers == ExpectedTypeModifiers.LValue)
						gotExpectedTypeModifiersLValue = true;

					suggestedName = expectedType.ExpectedName;
				}
			}

			if(!gotExpectedTypeModifiersLValue && !gotExpectedTypeModifiersNone && !gotExpectedTypeModifiersConstant)
				return null;


			// A local-variable creator is offered only when some accepting expected type is an
			// LValue and the position lies inside a statement.
			if(gotExpectedTypeModifiersLValue &&
				context.TreeNode.ToElement().GetContainingElement(typeof(IStatement), false) != null)
			{
				result.Add(
					new CreateLocalVariableLookupItem(
					type,
					suggestedName
					)
					);
			}

			if (declaredType != null)
			{
				// For bool, the literals true and false are offered.
				if(type.Equals(Predefined.GetInstance(type.GetManager().Solution).Type.Bool))
				{
					result.Add(CodeCompletionResultItemFactory.CreateEmphasizedTextualitem
						("true", "bool", context));

					result.Add(CodeCompletionResultItemFactory.CreateEmphasizedTextualitem
						("false", "bool", context));
				}

				// For the Type type, typeof is offered with its caret left inside added
				// parentheses.
				if(type.Equals(Predefined.GetInstance(type.GetManager().Solution).Type.Type))
				{
					LookupItemBase lookupItem = CodeCompletionResultItemFactory.CreateEmphasizedTextualitem
						("typeof", "Type", context);

					lookupItem.TailType = TailType.ParenthesesAndLeaveCaretWithin;

					result.Add(lookupItem);
				}

				ITypeElement typeElement = declaredType.GetTypeElement();

				if (typeElement != null)
				{
					// A delegate type gets one item that creates a delegate, using the suggested
					// name.
					IDelegate delg = typeElement as IDelegate;

					if (delg != null)
					{
						result.Add(
							new CreateDelegateLookupItem(delg, suggestedName)
							);
					}

					IEnum enumeration = typeElement as IEnum;

					// Each enum member is offered qualified by the enum name, as in Color.
					// followed by the member, even when a constant is expected.
					if (enumeration != null)
					{
						foreach (IEnumMember enumMember in enumeration.EnumMembers)
						{
							DeclaredElementLookupItem lookupItem =
								CodeCompletionResultItemFactory.CreateDeclaredElementItem
								(new DeclaredElementInfo(enumMember), context);

							lookupItem.Prefix = enumeration.ShortName + ".";

							result.Add(lookupItem);
						}
					}

					// When any accepting expected type asks for a constant, static fields, static
					// properties and this are not offered.
					if(!gotExpectedTypeModifiersConstant)
					{
						IList members = null;
						IProperty[] props = typeElement.Properties;

						// Fields are taken only from classes and structs, so the static member
						// search below runs only for those.
						IClass clazz = typeElement as IClass;

						if(clazz != null)
						{
							members = clazz.Fields;
						}
						else
						{
							IStruct strukt = typeElement as IStruct;

							if(strukt != null)
							{
								members = strukt.Fields;
							}
						}

						if(members != null && props != null)
						{
							foreach (IField field in members)
							{
								// Only public static fields whose type equals the target type
								// exactly are offered, qualified by the type name.
								if(field.IsStatic && field.Type.Equals(type)
									&& field.GetAccessRights() == AccessRights.PUBLIC)
								{
									DeclaredElementLookupItem lookupItem =
										CodeCompletionResultItemFactory.CreateDeclaredElementItem
										(new DeclaredElementInfo(field), context);

									lookupItem.Prefix = typeElement.ShortName + ".";

									result.Add(lookupItem);
								}
							}

							foreach (IProperty prop in props)
							{
								// Properties must also be readable, as the value is read at this
								// position.
								if(prop.IsStatic && prop.Type.Equals(type)
									&& prop.GetAccessRights() == AccessRights.PUBLIC
									&& prop.IsReadable)
								{
									DeclaredElementLookupItem lookupItem =
										CodeCompletionResultItemFactory.CreateDeclaredElementItem
										(new DeclaredElementInfo(prop), context);

									lookupItem.Prefix = typeElement.ShortName + ".";

									result.Add(lookupItem);
								}
							}
						}

						// this is considered only where the access context allows instance
						// members.
						Staticness staticness = context.Reference.GetAccessContext().GetStaticness();
						if(staticness == Staticness.OnlyInstance || staticness == Staticness.Any)
						{
							ITypeDeclaration typeDecl = context.TreeNode.ToElement().GetContainingTypeDeclaration();

							if(typeDecl != null)
							{
								IDeclaredType currentDeclaredType =
									TypeFactory.CreateType(typeDecl.DeclaredElement);

								// this is offered when the containing type converts implicitly to
								// the target type and the position is not inside a field
								// declaration.
								if(
									currentDeclaredType.IsImplicitlyConvertibleTo(type)
									&& context.TreeNode.ToElement().GetContainingTypeMemberDeclaration() is IFieldDeclaration == false
									)
								{
									result.Add(CodeCompletionResultItemFactory.CreateEmphasizedTextualitem("this", "", context));
								}
							}
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Kinds in the first case list are not values and never match; a method-type expectation
		/// accepts only methods, variables match by their type and functions by return type, and
		/// anything else fails. The caller ensures the item is a declared-element item before this
		/// cast.
		/// </summary>
		private bool MatchesByType(LookupItemBase item, ExpectedType expectedType)
		{
			IDeclaredElementLookupItem resultItem = (IDeclaredElementLookupItem) item;
			IDeclaredElementInfo info = resultItem.ElementInfo;
			switch (info.GetSymbolType())
			{
				case DeclaredElementType.NONE:
				case DeclaredElementType.ACCESSOR:
				case DeclaredElementType.NAMESPACE:
				case DeclaredElementType.CLASS:
				case DeclaredElementType.INTERFACE:
				case DeclaredElementType.STRUCT:
				case DeclaredElementType.ENUM:
				case DeclaredElementType.CONSTRUCTOR:
				case DeclaredElementType.DESTRUCTOR:
				case DeclaredElementType.SIGN_OPERATOR:
				case DeclaredElementType.CONVERSION_OPERATOR:
				case DeclaredElementType.LABEL:
					return false;

				default:
					IDeclaredElement element = info.GetDeclaredElement();

					if (expectedType is IMethodType)
					{
						return element is IMethod && expectedType.Constraint.IsAccepted(MethodType.CreateInstance((IMethod) element));
					}
					else if (element is IVariable)
					{
						return expectedType.Constraint.IsAccepted(((IVariable) element).Type);
					}
					else if (element is IFunction)
					{
						return expectedType.Constraint.IsAccepted(((IFunction) element).ReturnType);
					}

					break;
			}
			return false;
		}

		/// <summary>
		/// None accepts every kind. Fields, locals and parameters pass unless a constant is
		/// expected; enum members and constants pass only when one is. Properties fail for Constant
		/// and LValue and, for any other modifier, pass only when writable; any remaining kind
		/// fails.
		/// </summary>
		private bool MatchesByModifier(LookupItemBase item, ExpectedTypeModifiers expectedTypeModifiers)
		{

			IDeclaredElementInfo info = ((IDeclaredElementLookupItem) item).ElementInfo;
			if (expectedTypeModifiers == ExpectedTypeModifiers.None)
			{
				return true;
			}

			switch (info.GetSymbolType())
			{
				case DeclaredElementType.FIELD:
				case DeclaredElementType.LOCAL_VARIABLE:
				case DeclaredElementType.PARAMETER:
					return expectedTypeModifiers != ExpectedTypeModifiers.Constant;
				case DeclaredElementType.PROPERTY:
					if (expectedTypeModifiers == ExpectedTypeModifiers.Constant ||
						expectedTypeModifiers == ExpectedTypeModifiers.LValue)
					{
						return false;
					}
					else
					{
						IProperty property = info.GetDeclaredElement() as IProperty;
						return property != null && property.IsWritable;
					}
				case DeclaredElementType.ENUM_MEMBER:
				case DeclaredElementType.CONSTANT:
				case DeclaredElementType.LOCAL_CONSTANT:
					return expectedTypeModifiers == ExpectedTypeModifiers.Constant;
				default:
					return false;
			}
		}

		private void EvaluateElementsToExclude()
		{
			ArrayList local = new ArrayList();

			// For completion after x =, an unqualified target x is excluded so it is not suggested
			// as its own value.
			IAssignmentExpression assignmentExpression = AssignmentExpressionNavigator.GetBySource(myExpression);

			if(assignmentExpression != null)
			{
				IReferenceExpression referenceExpression = assignmentExpression.Dest as IReferenceExpression;

				if(referenceExpression != null && referenceExpression.QualifierExpression == null)
				{
					local.Add(referenceExpression.Reference.Resolve());
				}
			}

			// Likewise for the left operand of an equality whose right operand is this expression.
			IEqualityExpression equalityExpression = EqualityExpressionNavigator.GetByRightOperand(myExpression);

			if(equalityExpression != null)
			{
				IReferenceExpression referenceExpression = equalityExpression.LeftOperand as IReferenceExpression;

				if(referenceExpression != null && referenceExpression.QualifierExpression == null)
				{
					local.Add(referenceExpression.Reference.Resolve());
				}
			}

			IExpressionInitializer exprInitializer = ExpressionInitializerNavigator.GetByValue(myExpression);

			if(exprInitializer != null)
			{
				// For a local variable's initializer, the variable being declared is excluded.
				ILocalVariableDeclaration localVariableDeclaration = LocalVariableDeclarationNavigator.GetByInitial(exprInitializer);

				if(localVariableDeclaration != null)
				{
					ILocalVariable localVar = (ILocalVariable) localVariableDeclaration.DeclaredElement;

					local.Add(localVar);
				}
			}

			IReturnStatement returnStatement = ReturnStatementNavigator.GetByValue(myExpression);

			if(returnStatement != null)
			{
				// For a returned value, the containing function or property is excluded; a member
				// that is neither adds nothing.
				ITypeMemberDeclaration typeMemberDecl = myExpression.GetContainingTypeMemberDeclaration();

				if(typeMemberDecl != null)
				{
					ITypeMember typeMember = (ITypeMember) typeMemberDecl.DeclaredElement;

					IFunction function = typeMember as IFunction;
					if (function == null)
					{
						IProperty property = typeMember as IProperty;
						if (property != null)
						{
							local.Add(property);
						}
					}
					else
					{
						local.Add(function);
					}
				}
			}

			myElementsToExclude = (IDeclaredElement[]) local.ToArray(typeof(IDeclaredElement));
		}

		/// <summary>
		/// Non-value kinds are never excluded; others are excluded only when their element is the
		/// same instance as the given one.
		/// </summary>
		private bool MatchesByExclusion(LookupItemBase item, IDeclaredElement element)
		{
			IDeclaredElementInfo info = ((IDeclaredElementLookupItem) item).ElementInfo;
			switch (info.GetSymbolType())
			{
				case DeclaredElementType.NONE:
				case DeclaredElementType.ACCESSOR:
				case DeclaredElementType.NAMESPACE:
				case DeclaredElementType.CLASS:
				case DeclaredElementType.INTERFACE:
				case DeclaredElementType.STRUCT:
				case DeclaredElementType.ENUM:
				case DeclaredElementType.CONSTRUCTOR:
				case DeclaredElementType.DESTRUCTOR:
				case DeclaredElementType.SIGN_OPERATOR:
				case DeclaredElementType.CONVERSION_OPERATOR:
				case DeclaredElementType.LABEL:
					return false;

				default:
					IDeclaredElement itemElement = info.GetDeclaredElement();
					return element == itemElement;
			}
		}
	}
}
