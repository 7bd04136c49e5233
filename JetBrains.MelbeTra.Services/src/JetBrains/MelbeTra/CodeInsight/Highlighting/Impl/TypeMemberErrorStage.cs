/*
 * Reports semantic errors inside a single C# type member declaration. ProcessTypeMember loads the
 * solution's predefined types into myTypeCollection and then walks the declaration, and each Visit
 * override checks one kind of node and records problems through AddError. Method, accessor,
 * constructor, destructor and operator visitors all forward to VisitFunctionDeclaration for
 * control-flow and local-name checks, while member declaration visitors add modifier, accessor and
 * signature rules. The redundant-cast test tags the cast with a TreeNodeMarker, copies the
 * surrounding call, operator or member access, removes the cast in the copy and resolves again.
 * The markers and the lazily built LocalNameConflictHighlighter are instance state kept across
 * calls, and the visitors read myTypeCollection, so ProcessTypeMember must run first.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Resolve;
using System.Collections.Generic;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl
{
	/// <summary>
	/// Error stage for one type member at a time; each Visit override inspects one kind of element
	/// and reports through AddError inherited from AbstractErrorStage.
	/// </summary>
	public class TypeMemberErrorStage : AbstractErrorStage, ITypeMemberHighlightingStage
	{
		/// <summary>
		/// One shared key object; every instance of the stage returns this same object from Key.
		/// </summary>
		public static readonly Key KEY = new Key("type member error highlighting stage");
		public override Key Key { get { return KEY; } }

		/// <summary>
		/// Predefined types of the solution owning the member being processed. It is replaced at
		/// the start of each ProcessTypeMember call and read by the checks that compare against
		/// int, uint, long, ulong, void, object, Exception and the unknown type.
		/// </summary>
		private PredefinedType myTypeCollection;
		/// <summary>
		/// Tags the cast under test so its counterpart can be found again inside a copied tree;
		/// TypeCastIsRedundant marks it on entry and unmarks it in its finally block.
		/// </summary>
		private readonly TreeNodeMarker myRedundantCastMarker = new TreeNodeMarker("redundant cast");
		/// <summary>
		/// Tags the member reference or element access in TypeCastIsRedundantInner so the matching
		/// node can be located in the edited copy.
		/// </summary>
		private readonly TreeNodeMarker myReferenceMarker = new TreeNodeMarker("reference");
		/// <summary>
		/// Built on the first function body that is checked and then reused for every later
		/// function this stage instance visits.
		/// </summary>
		private LocalNameConflictHighlighter myLocalNameConflictHighlighter = null;

		public TypeMemberErrorStage(IHighlighter highlighter)
			: base(highlighter)
		{
		}

		/// <summary>
		/// Entry point for one type member: refreshes the predefined types from the declaration's
		/// solution, then walks the declaration with this stage as the processor.
		/// </summary>
		public void ProcessTypeMember(ITypeMemberDeclaration declaration)
		{
			// Has to happen before ProcessElement, because the visitors below dereference
			// myTypeCollection.
			myTypeCollection = Predefined.GetInstance(declaration.GetManager().Solution).Type;

			ProcessElement(declaration);
		}

		#region IElementProcessor methods
		/// <summary>
		/// Runs for every element. After the base processing, a type usage that has a qualification
		/// is checked: if the qualification resolves to a declared element that is not a type
		/// element, TypeExpectedError is reported on it. An unresolved qualification (null) is not
		/// reported here.
		/// </summary>
		public override void VisitElement(IElement element)
		{
			base.VisitElement(element);

			ITreeNode node = element.ToTreeNode();
			if (node is ITypeUsageNode)
			{
				IReferenceNameNode qualification = ((ITypeUsageNode)node).Qualification;
				if (qualification != null)
				{
					IReference reference = ((IReferenceName)qualification.ToElement()).Reference;
					IDeclaredElement decElement = reference.Resolve();
					if (decElement != null && !(decElement is ITypeElement))
						AddError(new TypeExpectedError(decElement, qualification, reference));
				}
			}
		}

		/// <summary>
		/// Each dimension size must implicitly convert to int, uint, long or ulong. For example a
		/// double size fails all four conversions and is reported, while a byte size converts to
		/// int and passes. Null entries in DimInits are skipped.
		/// </summary>
		public override void VisitArrayCreationExpression(IArrayCreationExpression arrayCreationExpressionParam)
		{
			foreach (IExpression dimInit in arrayCreationExpressionParam.DimInits)
			{
				if (dimInit != null)
				{
					IType exprType = dimInit.Type();
					if (!exprType.IsImplicitlyConvertibleTo(myTypeCollection.Int) &&
						!exprType.IsImplicitlyConvertibleTo(myTypeCollection.Uint) &&
						!exprType.IsImplicitlyConvertibleTo(myTypeCollection.Long) &&
						!exprType.IsImplicitlyConvertibleTo(myTypeCollection.Ulong))
					{
						AddError(new NonIntegerArrayCreationParameterError(dimInit));
					}
				}
			}
		}

		/// <summary>
		/// Shared body checks for methods, accessors, constructors, destructors and operators,
		/// whose visitors forward here. Declarations without a body, such as abstract or extern
		/// members, are skipped. Control-flow analysis gets a fresh highlighter for each function,
		/// while the name-conflict highlighter is created once and reused.
		/// </summary>
		public override void VisitFunctionDeclaration(IFunctionDeclaration functionDeclaration)
		{
			IBlock body = functionDeclaration.Body;
			if (body == null)
				return;

			ControlFlowProblemHighlighter controlFlowHighlighter = new ControlFlowProblemHighlighter(this);
			controlFlowHighlighter.InspectFunction(functionDeclaration);

			if (myLocalNameConflictHighlighter == null)
				myLocalNameConflictHighlighter = new LocalNameConflictHighlighter(this);
			myLocalNameConflictHighlighter.CheckFunctionDeclaration(functionDeclaration);
		}

		/// <summary>
		/// Checks for a params parameter. An out or ref modifier is reported first, and only a
		/// plain params parameter whose type is not an array gets ParamsButNotArrayError, so at
		/// most one error is added per parameter.
		/// </summary>
		public override void VisitParameterDeclaration(IParameterDeclaration parameterDeclarationParam)
		{
			IParameter parameter = (IParameter)parameterDeclarationParam.DeclaredElement;
			if (parameter.IsParameterArray)
			{
				ParameterKind kind = parameter.Kind;
				if (kind == ParameterKind.OUTPUT)
					AddError(new OutParamsError(parameterDeclarationParam));
				else if (kind == ParameterKind.REFERENCE)
					AddError(new RefParamsError(parameterDeclarationParam));
				else if (!(parameter.Type is IArrayType))
					AddError(new ParamsButNotArrayError(parameterDeclarationParam));
			}
		}
		#endregion
		#region Redundant casts check

		/// <summary>
		/// Decides from the cast's context whether removing it would keep the meaning. The cast
		/// node is marked, the enclosing call or operator is copied, the cast inside the copy is
		/// found through the marker and replaced by its operand, and the copy is resolved again;
		/// the cast is redundant when the same element is found. A context not matched below falls
		/// through to true.
		/// </summary>
		private bool TypeCastIsRedundant(ICastExpression castExpression)
		{
			ITreeNode castNode = castExpression.ToTreeNode();
			try
			{
				// The mark is set before any Copy call so the copies carry it; the finally block
				// removes it from the original on every return path.
				myRedundantCastMarker.Mark(castNode);
				// Climbs through any enclosing parentheses, so ((T)x) is looked up in its
				// argument, operand or branch position the same way as (T)x.
				IExpression containingExpression = castExpression;
				while (true)
				{
					IExpression expr = ParenthesizedExpressionNavigator.GetByExpression(containingExpression);
					if (expr == null) break;
					containingExpression = expr;
				}

				// In argument position the cast may choose an overload, so each kind of call below
				// is resolved again without it.
				IArgument argument = ArgumentNavigator.GetByValue(containingExpression);
				if (argument != null)
				{
					// For example new Foo((object)s): if both Foo(string) and Foo(object) exist,
					// the copy without the cast resolves to Foo(string), the elements differ and
					// the cast is kept.
					IObjectCreationExpression creationExpression = ObjectCreationExpressionNavigator.GetByArgument(argument);
					if (creationExpression != null)
					{
						IDeclaredElement decElement = creationExpression.ConstructorReference.Resolve();
						// An unresolved constructor gives nothing to compare, so the cast is not
						// reported.
						if (decElement == null) return false;
						IObjectCreationExpression copy = (IObjectCreationExpression)creationExpression.Copy();
						// The marked node sits in the copy where the cast sits in the original;
						// ReplaceBy edits only the copy.
						ICastExpression casted = (ICastExpression)myRedundantCastMarker.FindMarkedNode(copy.ToTreeNode()).ToElement();
						casted.ReplaceBy(casted.Op);
						return copy.ConstructorReference.Resolve() == decElement;
					}

					// Indexer arguments: the indexer chosen with and without the cast must be the
					// same.
					IElementAccessExpression accessExpression = ElementAccessExpressionNavigator.GetByArgument(argument);
					if (accessExpression != null)
					{
						IDeclaredElement decElement = accessExpression.Reference.Resolve();
						if (decElement == null) return false;
						IElementAccessExpression copy = (IElementAccessExpression)accessExpression.Copy();
						ICastExpression casted = (ICastExpression)myRedundantCastMarker.FindMarkedNode(copy.ToTreeNode()).ToElement();
						casted.ReplaceBy(casted.Op);
						return copy.Reference.Resolve() == decElement;
					}

					// Method calls: only calls through a named reference are compared; any other
					// invoked expression returns false and the cast is kept.
					IInvocationExpression invocationExpression = InvocationExpressionNavigator.GetByArgument(argument);
					if (invocationExpression != null)
					{
						IReferenceExpression refExpr = invocationExpression.InvokedExpression as IReferenceExpression;
						if (refExpr == null) return false;
						IDeclaredElement decElement = refExpr.Reference.Resolve();
						if (decElement == null) return false;
						IInvocationExpression copy = (IInvocationExpression)invocationExpression.Copy();
						ICastExpression casted = (ICastExpression)myRedundantCastMarker.FindMarkedNode(copy.ToTreeNode()).ToElement();
						casted.ReplaceBy(casted.Op);
						// The invoked expression is read again from the copy, because the earlier
						// refExpr belongs to the original tree.
						refExpr = (IReferenceExpression)copy.InvokedExpression;
						return refExpr.Reference.Resolve() == decElement;
					}

					// Constructor initializer arguments, as in : base(...) or : this(...),
					// compared the same way.
					IConstructorInitializer constructorInitializer = ConstructorInitializerNavigator.GetByArgument(argument);
					if (constructorInitializer != null)
					{
						IDeclaredElement decElement = constructorInitializer.Reference.Resolve();
						if (decElement == null) return false;
						IConstructorInitializer copy = (IConstructorInitializer)constructorInitializer.Copy();
						ICastExpression casted = (ICastExpression)myRedundantCastMarker.FindMarkedNode(copy.ToTreeNode()).ToElement();
						casted.ReplaceBy(casted.Op);
						return copy.Reference.Resolve() == decElement;
					}
				}

				// A parenthesized cast used as the qualifier or the indexed operand, as in
				// ((Base)x).M() or ((T)x)[i], can change which member is found;
				// TypeCastIsRedundantInner compares the two lookups.
				if (containingExpression is IParenthesizedExpression)
				{
					IReferenceExpression refExpr = ReferenceExpressionNavigator.GetByQualifierExpression((IParenthesizedExpression) containingExpression);
					if (refExpr != null)
						return TypeCastIsRedundantInner(refExpr.Reference, refExpr);

					IElementAccessExpression elementAccess = ElementAccessExpressionNavigator.GetByOperand((IParenthesizedExpression) containingExpression);
					if (elementAccess != null)
						return TypeCastIsRedundantInner(elementAccess.Reference, elementAccess);
				}

				// The cast is a branch of ?:. It is redundant when, with the cast removed, one
				// branch type still converts implicitly to the other.
				IConditionalTernaryExpression conditional = ConditionalTernaryExpressionNavigator.GetByThenResult(containingExpression);
				if (conditional == null)
					conditional = ConditionalTernaryExpressionNavigator.GetByElseResult(containingExpression);
				if (conditional != null)
				{
					IExpression thenResult = conditional.ThenResult;
					while (thenResult is IParenthesizedExpression) thenResult = ((IParenthesizedExpression) thenResult).Expression;
					if (thenResult == null) return false;

					IExpression elseResult = conditional.ElseResult;
					while (elseResult is IParenthesizedExpression) elseResult = ((IParenthesizedExpression) elseResult).Expression;
					if (elseResult == null) return false;

					IType type1, type2;
					
					// Both branches are casts to the same type, as in c ? (long)a : (long)b, so
					// the two uncast operand types are compared with each other.
					if (thenResult is ICastExpression && elseResult is ICastExpression && thenResult.Type().Equals(elseResult.Type()))
					{
						IExpression t1 = ((ICastExpression)thenResult).Op;
						if (t1 == null)
							return false;
						type1 = t1.Type();
						IExpression t2 = ((ICastExpression)elseResult).Op;
						if (t2 == null)
							return false;
						type2 = t2.Type();
					}
					else if (thenResult == castExpression)
					{
						// Only the then branch is the cast: its operand type is compared with the
						// else branch's type.
						type1 = castExpression.Op.Type();
						type2 = elseResult.Type();
					}
					else
					{
						// Otherwise the cast is the else branch, compared with the then branch's
						// type.
						type1 = thenResult.Type();
						type2 = castExpression.Op.Type();
					}

					// For example int and long: int converts implicitly to long, so the cast
					// counts as redundant. String and int convert neither way, so the cast stays.
					return type1.IsImplicitlyConvertibleTo(type2) || type2.IsImplicitlyConvertibleTo(type1);
				}

				// The cast is an operand of a binary operator. The casts are stripped in a copy,
				// and the copy must still resolve to the same operator.
				IBinaryExpression binaryExpression = (IBinaryExpression)BinaryExpressionNavigator.GetByLeftOperand(containingExpression);
				if (binaryExpression == null)
					binaryExpression = (IBinaryExpression)BinaryExpressionNavigator.GetByRightOperand(containingExpression);
				if (binaryExpression != null)
				{
					IExpression leftOperand = binaryExpression.LeftOperand;
					while (leftOperand is IParenthesizedExpression) leftOperand = ((IParenthesizedExpression) leftOperand).Expression;
					if (leftOperand == null) return false;
					
					IExpression rightOperand = binaryExpression.RightOperand;
					while (rightOperand is IParenthesizedExpression) rightOperand = ((IParenthesizedExpression) rightOperand).Expression;
					if (rightOperand == null) return false;

					// The first reference of the binary expression is taken as its operator. If it
					// does not resolve to a sign operator, the cast is kept.
					ISignOperator decElement = binaryExpression.GetReferences()[0].Resolve() as ISignOperator;
					if (decElement == null) return false;

					IBinaryExpression copy = (IBinaryExpression)binaryExpression.Copy();
					// Both operands are casts to the same type, e.g. (long)a + (long)b. Both casts
					// are removed together, so the pair is redundant only when the uncast operands
					// still pick the same operator.
					if (leftOperand is ICastExpression && rightOperand is ICastExpression && leftOperand.Type().Equals(rightOperand.Type()))
					{
						// The copy's operand is unwrapped from parentheses in the same way as the
						// original, so the cast itself is what gets replaced.
						IExpression l = copy.LeftOperand;
						while (l is IParenthesizedExpression) l = ((IParenthesizedExpression) l).Expression;
						if (l == null) return false;
						IExpression lOp = ((ICastExpression) l).Op;
						if (lOp == null)
							return false;
						l.ReplaceBy(lOp);
						
						IExpression r = copy.RightOperand;
						while (r is IParenthesizedExpression) r = ((IParenthesizedExpression) r).Expression;
						if (r == null) return false;
						IExpression rOp = ((ICastExpression) r).Op;
						if (rOp == null)
							return false;
						r.ReplaceBy(rOp);
					}
					else if (leftOperand == castExpression)
					{
						// Only the left operand is the cast under test.
						IExpression l = copy.LeftOperand;
						while (l is IParenthesizedExpression) l = ((IParenthesizedExpression) l).Expression;
						if (l == null) return false;
						IExpression lOp = ((ICastExpression) l).Op;
						if (lOp == null)
							return false;
						l.ReplaceBy(lOp);
					}
					else
					{
						// Otherwise the cast under test is the right operand.
						IExpression r = copy.RightOperand;
						while (r is IParenthesizedExpression) r = ((IParenthesizedExpression) r).Expression;
						if (r == null) return false;
						IExpression rOp = ((ICastExpression) r).Op;
						if (rOp == null)
							return false;
						r.ReplaceBy(rOp);
					}

					// For example (double)i / j with int i and j: without the cast, int division
					// is chosen, the operator differs, and the cast is kept.
					return copy.GetReferences()[0].Resolve() == decElement;
				}
			}
			finally
			{
				// Removes the tag from the original node on every exit path, including early
				// returns, so no mark stays on the tree after this check.
				myRedundantCastMarker.Unmark(castNode);
			}
			// Reached when none of the contexts above applies, such as a cast used as an
			// initializer or an assignment source; the cast is then treated as redundant.
			return true;
		}

		/// <summary>
		/// Compares member lookup with and without the parenthesized cast. The reference must
		/// resolve without error both before and after. It counts as redundant when the same
		/// element is found, or when the two overridable members are related, one being a super
		/// member of the other.
		/// </summary>
		private bool TypeCastIsRedundantInner(IReference reference, IExpression containingExpression)
		{
			IDeclaredElement decElement = reference.Resolve();
			if (decElement == null) return false;
			if (reference.CheckResolveResult() != ResolveErrorType.OK) return false;

			// Tags the original reference node so its counterpart can be found after the copy has
			// been edited.
			myReferenceMarker.Mark(containingExpression.ToTreeNode());

			// Copies the whole invocation or element access around the reference, so overload
			// resolution in the copy still sees the arguments; a bare member reference is copied
			// alone.
			IExpression r = InvocationExpressionNavigator.GetByInvokedExpression(containingExpression);
			if (r == null)
				r = ElementAccessExpressionNavigator.GetByOperand(containingExpression);
			if (r == null)
				r = containingExpression;
			IExpression r1 = (IExpression) r.Copy();
			ICastExpression casted = (ICastExpression)myRedundantCastMarker.FindMarkedNode(r1.ToTreeNode()).ToElement();
			// The cast was reached through parentheses, so the parenthesized wrapper is what gets
			// replaced by the operand, turning ((T)x).M into x.M.
			IParenthesizedExpression parentheses = ParenthesizedExpressionNavigator.GetByExpression(casted);
			parentheses.ReplaceBy(casted.Op);

			// Locates the copied reference node through the marker; it is either an element access
			// or a reference expression.
			IElement copiedNode = myReferenceMarker.FindMarkedNode(r1.ToTreeNode()).ToElement();
			IReference copiedReference;
			if (copiedNode is IElementAccessExpression)
			{
				IElementAccessExpression elementAccess = (IElementAccessExpression)copiedNode;
				copiedReference = elementAccess.Reference;
			}
			else
			{
				IReferenceExpression refExpr = (IReferenceExpression)copiedNode;
				copiedReference = refExpr.Reference;
			}
			// The reference tag is removed before resolving, so the original tree is left
			// unmarked.
			myReferenceMarker.Unmark(containingExpression.ToTreeNode());

			IDeclaredElement copyDecElement = copiedReference.Resolve();
			if (copyDecElement == null) return false;
			if (copiedReference.CheckResolveResult() != ResolveErrorType.OK) return false;

			// Same element with and without the cast: the lookup is unchanged.
			if (copyDecElement.Equals(decElement))
				return true;
			
			return copyDecElement is IOverridableMember && decElement is IOverridableMember &&
				(((IOverridableMember)decElement).IsSuperMemberFor((IOverridableMember) copyDecElement, false) ||
				((IOverridableMember) copyDecElement).IsSuperMemberFor((IOverridableMember) decElement, false));
		}

		#endregion

		#region Cast expressions check

		/// <summary>
		/// Checks run in a fixed order, and the first error found ends the check: the type name
		/// must resolve to a type; identical source and target types are redundant; a missing
		/// explicit conversion is invalid; otherwise predefined implicit conversions are tested for
		/// redundancy in context.
		/// </summary>
		public override void VisitCastExpression(ICastExpression castExpressionParam)
		{
			IExpression source = castExpressionParam.Op;
			// With no operand, or an operand of unknown type, there is nothing reliable to
			// compare.
			if (source == null) return;
			IType sourceType = source.Type();
			if (sourceType is Psi.Impl.UnknownType) return;

			IReferenceName refName = castExpressionParam.TypeName;
			if (refName != null)
			{
				IReference reference = refName.Reference;
				IDeclaredElement decElement = reference.Resolve();
				if (decElement != null && !(decElement is ITypeElement))
				{
					AddError(new TypeExpectedError(decElement, refName.ToTreeNode(), reference));
					return;
				}
			}
			
			ICastExpressionNode castNode = (ICastExpressionNode)castExpressionParam.ToTreeNode();

			// Only casts with both parentheses present are judged.
			if (castNode.LPar != null && castNode.RPar != null)
			{
				IType destType = castExpressionParam.Type();

				// For example (int)i where i is already int.
				if (sourceType.Equals(destType))
				{
					AddError(new RedundantCastError(castNode));
					return;
				}
				
				// For example (string)5: no explicit conversion from int to string exists.
				if (!sourceType.IsExplicitlyConvertibleTo(destType))
				{
					AddError(new InvalidCastError(castNode, sourceType, destType));
					return;
				}
				
				// test if the cast is redundant
				if (sourceType.IsPredefinedImplicitlyConvertibleTo(destType))
				{
					// A target whose declared type is a value type is never reported as redundant;
					// other targets, e.g. (object)s, go through the context test.
					IDeclaredType declaredDest = destType as IDeclaredType;
					if (declaredDest == null || !declaredDest.IsValueType())
					{
						if (TypeCastIsRedundant(castExpressionParam))
						{
							AddError(new RedundantCastError(castNode));
						}
					}
				}
			}
		}

		#endregion

		#region ?: expression

		/// <summary>
		/// Branch types that differ need exactly one direction of assignability. Neither direction,
		/// e.g. string and int, means no type can be chosen; both directions make the choice
		/// ambiguous. Equal types and missing branches are not reported.
		/// </summary>
		public override void VisitConditionalTernaryExpression(IConditionalTernaryExpression conditionalTernaryExpressionParam)
		{
			IExpression thenResult = conditionalTernaryExpressionParam.ThenResult;
			if (thenResult == null) return;
			IExpression elseResult = conditionalTernaryExpressionParam.ElseResult;
			if (elseResult == null) return;

			IType thenType = thenResult.Type();
			IType elseType = elseResult.Type();

			if (!thenType.Equals(elseType))
			{
				bool thenResultCanCastToElseResult = thenResult.IsAssignableTo(elseType);
				bool elseResultCanCastToThenResult = elseResult.IsAssignableTo(thenType);

				if (!thenResultCanCastToElseResult && !elseResultCanCastToThenResult)
					AddError(new CannotDetermineTernaryExpressionTypeError(conditionalTernaryExpressionParam, thenType, elseType));
				else if (thenResultCanCastToElseResult && elseResultCanCastToThenResult)
					AddError(new CannotDetermineTernaryExpressionType2Error(conditionalTernaryExpressionParam, thenType, elseType));
			}
		}

		#endregion

		#region Overridable members hiding

		/// <summary>
		/// Members match when they have the same element kind and short name; for overridable
		/// members, OverridableMemberImpl's comparison also decides, while other kinds match on
		/// name alone.
		/// </summary>
		private bool CompareTypeMembers(ITypeMember member1, ITypeMember member2)
		{
			if (member1.GetElementType() != member2.GetElementType()) return false;
			if (member1.ShortName != member2.ShortName) return false;
			if (member1 is IOverridableMember)
				return OverridableMemberImpl.CompareOverridableMembers((IOverridableMember) member1,
				                                                                   (IOverridableMember) member2);
			return true;
		}

		/// <summary>
		/// Used for methods and properties. An explicit interface implementation must not carry
		/// access modifiers, and inside a class, an override modifier needs an overridable member
		/// of the same kind and matching signature in some base class.
		/// </summary>
		private void VisitOverridableMemberDeclaration(ITypeMemberDeclaration declaration)
		{
			IOverridableMember member = (IOverridableMember) declaration.DeclaredElement;
			IDeclaredType interfaceType = member.QualifyingInterfaceType;
			if (interfaceType != null)
			{
				TextRange accessRightsRange = ErrorUtil.AccessRightsRange(declaration);
				// An access-rights range longer than one character is taken as a written modifier.
				if (accessRightsRange.Length > 1)
					AddError(new ExplicitDeclarationWithAccessRightsModifierError(declaration));
			}

			ITypeDeclaration containingDeclaration = declaration.GetContainingTypeDeclaration();
			if (containingDeclaration is IClassDeclaration)
			{
				ITypeMember decMember = (ITypeMember) declaration.DeclaredElement;
				ITypeMember overridenMember = null;
				IClass thisClass = (IClass) containingDeclaration.DeclaredElement;
				IClass @base = thisClass.GetSuperClass();
			  // Remembers visited base classes, so a cyclic inheritance chain ends the walk
			  // instead of repeating forever.
			  HashSet hash = new HashSet();
				while (@base != null && overridenMember == null)
				{
					// Stops without reporting when the stage has been told to finish.
					if (ProcessingIsFinished)
						return;

					if (hash.Contains(@base))
						break;
					
					hash.Add(@base);
					IList baseMembers = @base.GetMembers();
					foreach (ITypeMember currentMember in baseMembers)
					{
						// Only overridable base members of the same element kind are compared by
						// CompareTypeMembers.
						if (currentMember.IsOverridable &&
							currentMember.GetElementType() == decMember.GetElementType() &&
							CompareTypeMembers(decMember, currentMember))
						{
							overridenMember = currentMember;
							break;
						}
					}
					@base = @base.GetSuperClass();
				}
				if (overridenMember == null)
				{
					// No candidate was found: each override keyword in the modifier list is
					// reported, e.g. override void M() in a class whose bases have no overridable
					// M.
					IModifiersOwnerDeclarationNode modifiersOwnerNode = (IModifiersOwnerDeclarationNode) declaration.ToTreeNode();
					if (modifiersOwnerNode != null && modifiersOwnerNode.ModifiersList != null)
					{
						foreach (ITokenNode token in modifiersOwnerNode.ModifiersList.Modifiers)
						{
							if (token.GetTokenType() == CSharpTokenType.OVERRIDE_KEYWORD)
							{
								AddError(new NoSuitableMemberForOverrideError(declaration, decMember));
							}
						}
					}
				}
			}
		}

		#endregion
		#region Access members check

		/// <summary>
		/// A name resolving to a type or namespace is allowed only as the qualifier of a longer
		/// reference; elsewhere it is reported. Then reading a property without a getter is
		/// reported, and general resolve problems are checked.
		/// </summary>
		public override void VisitReferenceExpression(IReferenceExpression referenceExpressionParam)
		{
			IDeclaredElement decElement = referenceExpressionParam.Reference.Resolve();
			// Looks up the enclosing reference expression that has this one as its qualifier; null
			// means this reference qualifies nothing.
			IExpression qualifier = ReferenceExpressionNavigator.GetByQualifierExpression(referenceExpressionParam);
			if (qualifier == null)
			{
				if (decElement is ITypeElement || decElement is INamespace)
				{
					// check if this is the resolved expression part
					ITreeNode next = referenceExpressionParam.ToTreeNode().NextSibling;
					// A following error node means the parse already failed here, so no extra
					// error is added.
					if (!(next is IErrorElementNode))
						AddError(new UnexpectedElementTypeError(referenceExpressionParam.Reference, decElement));
				}
			}

			// check to see if this is a property without getter
			IProperty property = decElement as IProperty;
			if (property != null)
			{
				ExpressionAccessType accessType = referenceExpressionParam.GetAccessType();
				// Read is tested as a flag, so any access type that includes the Read bit counts
				// as a read.
				if ((accessType & ExpressionAccessType.Read) == ExpressionAccessType.Read && !RWUtil.IsReadable(property))
				{
					AddError(new ReadAccessToPropertyWithoutGetterError(referenceExpressionParam.Reference, property));
				}
			}

			// Resolve problems are checked for every reference expression, after the checks above.
			myResolveProblemHighlighter.CheckForResolveProblems(referenceExpressionParam);
		}

		/// <summary>
		/// Indexer counterpart of the property check: a read through an indexer without a getter is
		/// reported, then resolve problems are checked.
		/// </summary>
		public override void VisitElementAccessExpression(IElementAccessExpression elementAccessExpressionParam)
		{
			// check to see if this is the indexer without getter
			IIndexer indexer = elementAccessExpressionParam.Reference.Resolve() as IIndexer;
			if (indexer != null)
			{
				ExpressionAccessType accessType = elementAccessExpressionParam.GetAccessType();
				if ((accessType & ExpressionAccessType.Read) == ExpressionAccessType.Read && !RWUtil.IsReadable(indexer))
				{
					AddError(new ReadAccessToIndexerWithoutGetterError(elementAccessExpressionParam.Reference, indexer));
				}
			}
			myResolveProblemHighlighter.CheckForResolveProblems(elementAccessExpressionParam);
		}

		/// <summary>
		/// Finds the expected type: a function's return type, or for a property, indexer or event,
		/// the return type of the enclosing accessor. Then void with a value, a missing value, or a
		/// value not assignable to the type is reported.
		/// </summary>
		public override void VisitReturnStatement(IReturnStatement returnStatementParam)
		{
			ITypeMemberDeclaration declaration = returnStatementParam.GetContainingTypeMemberDeclaration();
			if (declaration == null) return;
			ITypeMember typeMember = (ITypeMember)declaration.DeclaredElement;
			IType returnType = null;
			if (typeMember is IFunction)
			{
				returnType = ((IFunction)typeMember).ReturnType;
			}
			else if (typeMember is IProperty || typeMember is IIndexer || typeMember is IEvent)
			{
				// A return outside any accessor of such a member has no expected type and is
				// skipped.
				IAccessorDeclaration accessor = (IAccessorDeclaration)returnStatementParam.GetContainingElement(typeof(IAccessorDeclaration), true);
				if (accessor == null) return;
				returnType = ((IAccessor)accessor.DeclaredElement).ReturnType;
			}
			if (returnType == null) return;

			IExpression returnValue = returnStatementParam.Value;

			if (returnType.Equals(myTypeCollection.Void))
			{
				if (returnValue != null)
				{
					AddError(new ReturnTypeIsVoidError(returnStatementParam));
				}
			}
			else
			{
				if (returnValue == null)
				{
					// A bare return counts as missing its value only when its semicolon is
					// present.
					if (((IReturnStatementNode)returnStatementParam.ToTreeNode()).Semicolon != null)
						AddError(new ReturnValueMissedError(returnStatementParam));
				}
				else
				{
					// An unknown return type skips the assignability check.
					if (!myTypeCollection.Unknown.Equals(returnType) && !returnValue.IsAssignableTo(returnType))
					{
						AddError(new IncorrectReturnTypeError(returnStatementParam, returnValue.Type(), returnType));
					}
				}
			}
		}

		/// <summary>
		/// Accessors get the same body checks as methods.
		/// </summary>
		public override void VisitAccessorDeclaration(IAccessorDeclaration accessorDeclaration)
		{
			VisitFunctionDeclaration(accessorDeclaration);
		}

		#endregion
		#region Constructor & destructor declarations
		
		public override void VisitConstructorDeclaration(IConstructorDeclaration constructorDeclaration)
		{
			VisitFunctionDeclaration(constructorDeclaration);
		}

		public override void VisitDestructorDeclaration(IDestructorDeclaration destructorDeclaration)
		{
			VisitFunctionDeclaration(destructorDeclaration);
		}

		public override void VisitOperatorDeclaration(IOperatorDeclaration operatorDeclaration)
		{
			VisitFunctionDeclaration(operatorDeclaration);
		}
		#endregion
		#region Conversion operators verification

		/// <summary>
		/// Returns the first rule broken, or null. The order is: exactly one parameter; the
		/// containing type on one side; not the same type on both sides; no interface or object on
		/// either side; no conversion between the containing type and a base or derived class of
		/// it.
		/// </summary>
		private IError ConversionOperatorDeclarationError(IConversionOperatorDeclaration conversionOperatorDeclaration)
		{
			IConversionOperator declaredElement = (IConversionOperator) conversionOperatorDeclaration.DeclaredElement;
			IConversionOperatorDeclarationNode operatorNode = (IConversionOperatorDeclarationNode) conversionOperatorDeclaration.ToTreeNode();
			IParameterDeclaration[] parameterDeclarations = conversionOperatorDeclaration.ParameterDeclarations;
			if (parameterDeclarations.Length != 1)
			{
				ITokenNode startNode = operatorNode.LPar;
				ITokenNode endNode = operatorNode.RPar;
				if (startNode != null && endNode != null)
				{
					// The range runs from the opening parenthesis through the closing one; +1
					// includes the closing parenthesis itself.
					return new ConversionMustHave1ParameterError(new TextRange(startNode.GetStartOffset(), endNode.GetStartOffset() + 1));
				}
				else
				{
					// Without both parentheses there is no range to highlight, so nothing is
					// reported.
					return null;
				}
			}
			IType returnType = declaredElement.ReturnType;
			IType paramType = ((IParameter)parameterDeclarations[0].DeclaredElement).Type;
			IParameterDeclarationNode paramNode = (IParameterDeclarationNode) parameterDeclarations[0].ToTreeNode();
			// Types that are not declared types give a null element, which fails the reference
			// comparisons with the containing type below.
			ITypeElement returnTypeElement = returnType is IDeclaredType ? ((IDeclaredType) returnType).GetTypeElement() : null;
			ITypeElement paramTypeElement = paramType is IDeclaredType ? ((IDeclaredType) paramType).GetTypeElement() : null;
			ITypeElement containingType = declaredElement.GetContainingType();

			if (!ReferenceEquals(containingType, returnTypeElement) && !ReferenceEquals(containingType, paramTypeElement))
				return new NoEnclosingTypeInConversionOperatorError(operatorNode, declaredElement.GetContainingType());
			if (ReferenceEquals(returnTypeElement, paramTypeElement))
				return new ConversionToSameTypeError(operatorNode);
			if (returnTypeElement != null)
			{
				if (returnTypeElement is IInterface)
					return new ConversionToInterfaceError(operatorNode.TypeUsage);
				if (returnType.Equals(myTypeCollection.Object))
					return new ConversionToObjectError(operatorNode.TypeUsage);
			}
			if (paramTypeElement != null)
			{
				if (paramTypeElement is IInterface)
					return new ConversionFromInterfaceError(paramNode.TypeUsage);
				if (paramType.Equals(myTypeCollection.Object))
					return new ConversionFromObjectError(paramNode.TypeUsage);
			}
			if (returnTypeElement != null && paramTypeElement != null)
			{
				// Converting from the containing type: the target may be neither its subtype nor
				// its supertype. For example, in class D : B, operator B(D) gives
				// ConversionToBaseClassError.
				if (ReferenceEquals(paramTypeElement, containingType))
				{
					if (returnTypeElement.IsSubtypeOf(paramTypeElement))
						return new ConversionToDerivedClassError(operatorNode.TypeUsage);
					if (paramTypeElement.IsSubtypeOf(returnTypeElement))
						return new ConversionToBaseClassError(operatorNode.TypeUsage);
				}
				else
				{
					// Converting to the containing type from a related class is reported on the
					// parameter's type usage.
					if (returnTypeElement.IsSubtypeOf(paramTypeElement))
						return new ConversionFromBaseClassError(paramNode.TypeUsage);
					if (paramTypeElement.IsSubtypeOf(returnTypeElement))
						return new ConversionFromDerivedClassError(paramNode.TypeUsage);
				}
			}
			return null;
		}
		#endregion
		#region Sign operators verification

		/// <summary>
		/// Only a name found in neither list produces an error, UnknownOperatorNameError; after
		/// that test, each path returns null. The names + and - are in both lists, so they accept
		/// one or two parameters.
		/// </summary>
		private IError SignOperatorDeclarationError(ISignOperatorDeclaration signOperatorDeclaration)
		{
			ISignOperator declaredElement = (ISignOperator) signOperatorDeclaration.DeclaredElement;
			IParameterDeclaration[] parameterDeclarations = signOperatorDeclaration.ParameterDeclarations;
			int parametersCount = parameterDeclarations.Length;
			String name = declaredElement.ShortName;
			ArrayList unaryOperators = new ArrayList(new string[] {"true", "false",
                                                                      "+", "-", "++", "--", "!", "~"});
			ArrayList binaryOperators = new ArrayList(new string[] {"+", "-", "*", "/", "%", "==", "!=", ">", "<", ">=", "<=", "<<", ">>", "|", "&", "^"});

			if (!unaryOperators.Contains(name) && !binaryOperators.Contains(name))
				return new UnknownOperatorNameError(signOperatorDeclaration);
			if (unaryOperators.Contains(name) && binaryOperators.Contains(name))
			{
				if (parametersCount == 0 || parametersCount > 2)
					return null;
			}
			else if (unaryOperators.Contains(name))
			{
				if (parametersCount != 1)
					return null;
			}
			else
			{
				if (parametersCount != 2)
					return null;
			}

			return null;
		}
		#endregion

		#region Conversion operator declaration verification
		/// <summary>
		/// The declaration rule check runs before the body checks shared with other operators; at
		/// most one declaration error is added.
		/// </summary>
		public override void VisitConversionOperatorDeclaration(IConversionOperatorDeclaration conversionOperatorDeclaration)
		{
			IError error = ConversionOperatorDeclarationError(conversionOperatorDeclaration);
			if (error != null)
				AddError(error);
			VisitOperatorDeclaration(conversionOperatorDeclaration);
		}
		#endregion

		#region Sign operator declaration verification
		public override void VisitSignOperatorDeclaration(ISignOperatorDeclaration signOperatorDeclarationParam)
		{
			IError error = SignOperatorDeclarationError(signOperatorDeclarationParam);
			if (error != null)
				AddError(error);
			VisitOperatorDeclaration(signOperatorDeclarationParam);
		}
		#endregion

		#region Invocation verification
		
		/// <summary>
		/// Calls through a named reference are left to reference resolution. Any other invoked
		/// expression must have a delegate type, otherwise ShouldBeInvocableError is reported.
		/// </summary>
		public override void VisitInvocationExpression(IInvocationExpression invocationExpressionParam)
		{
			IExpression invokedExpression = invocationExpressionParam.InvokedExpression;
			if (invokedExpression == null) return;

			if (invokedExpression is IReferenceExpression)
				return;

			IDeclaredType invokedType = invokedExpression.Type() as IDeclaredType;
			if (invokedType != null && invokedType.GetTypeElement() is IDelegate)
				return;

			AddError(new ShouldBeInvocableError(invokedExpression.ToTreeNode()));
		}

		#endregion
		#region Object creation verification
		
		/// <summary>
		/// Without parentheses, new Foo is reported when it resolves to a constructor. With
		/// parentheses, creating a delegate from a single argument of the null type, as in new
		/// SomeDelegate(null), is reported. Resolve problems are checked in both cases.
		/// </summary>
		public override void VisitObjectCreationExpression(IObjectCreationExpression objectCreationExpressionParam)
		{
			IObjectCreationExpressionNode objectCreationExpressionNode = (IObjectCreationExpressionNode)objectCreationExpressionParam.ToTreeNode();
			if (objectCreationExpressionNode.LPar == null)
			{
				IReference constructorReference = objectCreationExpressionParam.ConstructorReference;
				if (constructorReference != null)
				{
					IDeclaredElement decElement = constructorReference.Resolve();
					if (decElement is IConstructor)
					{
						IConstructor constructor = (IConstructor) decElement;
						AddError(new CannotUseConstructorWithoutBracketsError(objectCreationExpressionNode, constructor));
					}
				}
			}
			else
			{
				IDeclaredElement decElement = objectCreationExpressionParam.TypeReference.Resolve();
				if (decElement is IDelegate)
				{
					IArgument[] arguments = objectCreationExpressionParam.Arguments;
					if (arguments.Length == 1)
					{
						IExpression expr = arguments[0].Value;
						if (expr != null && expr.Type() is Psi.Impl.NullType)
						{
							AddError(new NullAsDelegateCreationParameterError(expr));
						}
					}
				}
			}
			
			myResolveProblemHighlighter.CheckForResolveProblems(objectCreationExpressionParam);
		}
		#endregion

		#region Index declaration verification

		/// <summary>
		/// An indexer may not be void, and an accessor body with neither get nor set, e.g. this[int
		/// i] { }, is reported over the range from the opening brace through the closing one.
		/// </summary>
		public override void VisitIndexerDeclaration(IIndexerDeclaration indexerDeclaration)
		{
			IIndexer declaredElement = (IIndexer) indexerDeclaration.DeclaredElement;
			IIndexerDeclarationNode indexerNode = (IIndexerDeclarationNode)indexerDeclaration.ToTreeNode();
			IType returnType = declaredElement.ReturnType;
			if (returnType.Equals(myTypeCollection.Void))
			{
				AddError(new VoidReturnTypeError(indexerNode.TypeUsage, declaredElement));
			}
			
			if (declaredElement.Getter == null && declaredElement.Setter == null)
			{
				ITokenNode lbrace = indexerNode.LBrace;
				ITokenNode rbrace = indexerNode.RBrace;
				if (lbrace != null && rbrace != null)
				{
					AddError(new AccessorMissingError(new TextRange(lbrace.GetStartOffset(), rbrace.GetStartOffset() + 1)));
				}
			}
		}

		#endregion
		#region Property declaration verification

		/// <summary>
		/// Runs the shared override checks, then the same void and empty-accessor rules as
		/// indexers, then modifier rules: virtual or abstract with private, and abstract in a type
		/// declaration that is not abstract.
		/// </summary>
		public override void VisitPropertyDeclaration(IPropertyDeclaration propertyDeclaration)
		{
			VisitOverridableMemberDeclaration(propertyDeclaration);

			IPropertyDeclarationNode propertyNode = (IPropertyDeclarationNode) propertyDeclaration.ToTreeNode();
			IProperty declaredElement = (IProperty) propertyDeclaration.DeclaredElement;
			IType propertyType = declaredElement.Type;
			if (propertyType.Equals(myTypeCollection.Void))
			{
				AddError(new VoidReturnTypeError(propertyNode.TypeUsage, declaredElement));
			}
			if (declaredElement.Getter == null && declaredElement.Setter == null)
			{
				ITokenNode lbrace = propertyNode.LBrace;
				ITokenNode rbrace = propertyNode.RBrace;
				if (lbrace != null && rbrace != null)
				{
					AddError(new AccessorMissingError(new TextRange(lbrace.GetStartOffset(), rbrace.GetStartOffset() + 1)));
				}
			}

			// test if virtual/abstract property is declared pivate
			bool isAbstract = propertyDeclaration.IsAbstract;
			bool containsAbstract = propertyDeclaration.GetContainingTypeDeclaration().IsAbstract;
			bool isVirtual = propertyDeclaration.IsVirtual;
			bool isPrivate = propertyDeclaration.GetAccessRights() == AccessRights.PRIVATE;
			
			if (isVirtual && isPrivate)
				AddError(new VirtualMemberCannotBePrivateError(propertyDeclaration, declaredElement));
			if (isAbstract && isPrivate)
				AddError(new AbstractMemberCannotBePrivateError(propertyDeclaration, declaredElement));

			// test it the property is declared within nonabstract class
			if (isAbstract && !containsAbstract)
				AddError(new AbstractMemberInNonabstractClassError(propertyDeclaration, declaredElement,
					declaredElement.GetContainingType()));
		}

		#endregion
		#region Method declaration verification

		/// <summary>
		/// Runs the shared override and body checks first. Enum and interface containers then end
		/// the check with their own rules, and only the remaining containers get the modifier and
		/// body consistency checks.
		/// </summary>
		public override void VisitMethodDeclaration(IMethodDeclaration methodDeclaration)
		{
			VisitOverridableMemberDeclaration(methodDeclaration);
			VisitFunctionDeclaration(methodDeclaration);

			ITypeDeclaration containingDeclaration = methodDeclaration.GetContainingTypeDeclaration();

			if (containingDeclaration is IEnumDeclaration)
			{
				AddError(new MethodDeclarationInEnumError(methodDeclaration));
				return;
			}

			if (containingDeclaration is IInterfaceDeclaration)
			{
			// interface methods cannot have bodies
				if (methodDeclaration.Body != null)
				{
					AddError(new InterfaceMethodWithBodyError(methodDeclaration));
				}
				return;
			}
			
			// test if the method is declared within nonabstract class
			bool isAbstract = methodDeclaration.IsAbstract;
			bool containsAbstract = methodDeclaration.GetContainingTypeDeclaration().IsAbstract;
			bool isExtern = methodDeclaration.IsExtern;
			bool isVirtual = methodDeclaration.IsVirtual;
			bool isPrivate = methodDeclaration.GetAccessRights() == AccessRights.PRIVATE;
			bool hasBody = methodDeclaration.Body != null;

			// test if virtual/abstract method are declared as private
			if (isVirtual && isPrivate)
				AddError(new VirtualMemberCannotBePrivateError(methodDeclaration, (ITypeMember)methodDeclaration.DeclaredElement));

			if (isAbstract && isPrivate)
				AddError(new AbstractMemberCannotBePrivateError(methodDeclaration, (ITypeMember)methodDeclaration.DeclaredElement));

			if (isAbstract && !containsAbstract)
				AddError(new AbstractMemberInNonabstractClassError(methodDeclaration,
				                                                   (ITypeMember) methodDeclaration.DeclaredElement,
				                                                   methodDeclaration.DeclaredElement.GetContainingType()));

			// test if abstract method also contains body
			if (isAbstract && hasBody)
			{
				AddError(new AbstractMethodWithBodyError(methodDeclaration));
			}

			// test if non-abstract method doesnt have body
			if (!isAbstract && !isExtern && !hasBody)
			{
				AddError(new NonabstractMethodWithoutBodyError(methodDeclaration));
			}
		}

		#endregion
		#region Local/field/const declaration verification
		
		/// <summary>
		/// Unwraps expression initializers and fixed-pointer initializers to their value
		/// expression; initializers of any other kind are not checked.
		/// </summary>
		private void VisitVariableDeclaration(IVariableDeclaration element, IVariable variable, IVariableInitializer initializer)
		{
			if (initializer == null) return;
			
			if (initializer is IExpressionInitializer)
			{
				VisitVariableDeclaration(element, variable, ((IExpressionInitializer)initializer).Value);
			}

			if (initializer is IUnsafeCodeFixedPointerInitializer)
			{
				VisitVariableDeclaration(element, variable, ((IUnsafeCodeFixedPointerInitializer)initializer).Value);
			}
		}
		
		/// <summary>
		/// Reports an initializer that is not assignable to the variable type, e.g. int x = "a";.
		/// When the declarator is the only one in its multiple declaration, the whole declaration
		/// is highlighted; otherwise only this declarator is.
		/// </summary>
		private void VisitVariableDeclaration(IVariableDeclaration element, IVariable variable, IExpression expression)
		{
			IType varType = variable.Type;

			if (expression != null && !expression.IsAssignableTo(varType))
			{
				IMultipleDeclarationNode multipleDeclarationNode = element.ToTreeNode().Parent as IMultipleDeclarationNode;
				TextRange range = element.ToTreeNode().GetRange();
				if (multipleDeclarationNode != null && multipleDeclarationNode.Declarators.Length == 1)
					range = multipleDeclarationNode.GetRange();
				
				AddError(new IncorrectInitializerTypeError(expression, range,
					expression.Type(), varType));
			}
		}
		
		/// <summary>
		/// A constant's value must be a compile-time constant; a missing value is not reported
		/// here.
		/// </summary>
		private void CheckConstantInitializer(IExpression initializer)
		{
			if (initializer != null && !initializer.IsCompileTimeConstant())
				AddError(new ConstantInitializerIsNotConstantError(initializer));
		}

		/// <summary>
		/// Checks the initializer type, then continues with the base visitor.
		/// </summary>
		public override void VisitLocalVariableDeclaration(ILocalVariableDeclaration localVariableDeclarationParam)
		{
			VisitVariableDeclaration(localVariableDeclarationParam, (IVariable) localVariableDeclarationParam.DeclaredElement,
				localVariableDeclarationParam.Initial);
			
			base.VisitLocalVariableDeclaration(localVariableDeclarationParam);
		}
		
		/// <summary>
		/// Checks the value type and constness, then continues with the base visitor.
		/// </summary>
		public override void VisitLocalConstantDeclaration(ILocalConstantDeclaration localConstantDeclarationParam)
		{
			VisitVariableDeclaration(localConstantDeclarationParam, (IVariable) localConstantDeclarationParam.DeclaredElement,
				localConstantDeclarationParam.ValueExpression);

			CheckConstantInitializer(localConstantDeclarationParam.ValueExpression);

			base.VisitLocalConstantDeclaration(localConstantDeclarationParam);
		}
		
		/// <summary>
		/// Field initializers are checked for type only; constness applies to constants.
		/// </summary>
		public override void VisitFieldDeclaration(IFieldDeclaration fieldDeclarationParam)
		{
			IField field = (IField) fieldDeclarationParam.DeclaredElement;
			VisitVariableDeclaration(fieldDeclarationParam, field,
				fieldDeclarationParam.Initial);
			
			base.VisitFieldDeclaration(fieldDeclarationParam);
		}
		
		/// <summary>
		/// Constants get both the type and the compile-time constant check.
		/// </summary>
		public override void VisitConstantDeclaration(IConstantDeclaration constantDeclarationParam)
		{
			VisitVariableDeclaration(constantDeclarationParam, (IVariable) constantDeclarationParam.DeclaredElement,
				constantDeclarationParam.ValueExpression);

			CheckConstantInitializer(constantDeclarationParam.ValueExpression);

			base.VisitConstantDeclaration(constantDeclarationParam);
		}

		#endregion
		#region Assignment verification
		
		/// <summary>
		/// Resolve problems are checked first. The target must then be a valid assignment target,
		/// writable, and of a compatible type; compound assignments are checked through the result
		/// type of their operator.
		/// </summary>
		public override void VisitAssignmentExpression(IAssignmentExpression expression)
		{
			myResolveProblemHighlighter.CheckForResolveProblems(expression);

			IExpression target = expression.Dest;
			// Allowed targets are named references, element accesses, and pointer access or
			// indirection; this is allowed only when its type is a struct.
			if (!(target is IReferenceExpression) && !(target is IElementAccessExpression) &&
			    !(target is IUnsafeCodePointerAccessExpression) && !(target is IUnsafeCodePointerIndirectionExpression))
			{
				if (!(target is IThisExpression))
				{
					AddError(new IncorrectAssignmentTargetError(target));
					return;
				}

				// now we know this is a <this-expression>
				// check that it is a struct only
				IDeclaredType type = target.Type() as IDeclaredType;
				if (type == null || !(type.GetTypeElement() is IStruct))
				{
					AddError(new IncorrectAssignmentTargetError(target));
				}

				return;
			}

			// analyze the target
			IReference reference = null;
			// A reference expression supplies its own reference, but the first entry of
			// GetReferences replaces it whenever any references exist.
			if (target is IReferenceExpression)
				reference = ((IReferenceExpression)target).Reference;
			IReference[] references = target.GetReferences();
			if (references.Length != 0)
				reference = references[0];
			
			IDeclaredElement decElem = reference == null ? null : reference.Resolve();
			// An unresolved target adds nothing more here.
			if (decElem == null) 
				return;
			
			if (decElem is IVariable || decElem is IIndexer)
			{
				// this is variable or indexer - check availability to be assigned

				if (decElem is IEvent && !expression.IsCompoundAssignment)
				{
					// we are assigning to event, but this is allowed
					// only within the class, which has declared this event
					ITypeElement elemType = decElem.GetContainingType();
					// A plain = to an event is allowed only inside the declaring type or a type
					// nested in it; the loop walks outward through the containing type
					// declarations. Compound forms such as += skip this test.
					bool ok = false;
					for (ITypeDeclaration declaration = expression.GetContainingTypeDeclaration();
					     declaration != null;
					     declaration = declaration.GetContainingTypeDeclaration())
					{
						if (ReferenceEquals(declaration.DeclaredElement, elemType))
						{
							ok = true;
							break;
						}
					}
					if (!ok)
						AddError(new AssignmentToEventError(expression, decElem));
				}

				// Variables and indexers are asked about writability separately.
				bool writable = decElem is IVariable ?
					RWUtil.IsWritable((IVariable)decElem) : RWUtil.IsWritable((IIndexer)decElem);

				// special handling for readonly fields
				if (!writable && decElem is IField && expression.GetContainingTypeMemberDeclaration() is IConstructorDeclaration)
					writable = true;

				// A non-writable field counts as writable inside any constructor declaration, e.g.
				// a readonly field assigned in a constructor is accepted.
				if (!writable)
				{
					AddError(new ReadonlyAssignmentTargetError(target, decElem));
				}

				// check assignment type
				if (!expression.IsCompoundAssignment && expression.Source != null && !expression.Source.IsAssignableTo(target.Type()))
				{
					// Only plain = compares the source type with the target type.
					AddError(new IncorrectAssignmentTypeError(expression, expression.Source.Type(), target.Type()));
				}

				// check compound assignment types
				if (expression.IsCompoundAssignment)
				{
					// The compound operator's result must convert implicitly, or explicitly for
					// predefined operators. For example, byte b; b += 1 yields int, which converts
					// explicitly to byte, so it is accepted.
					ISignOperator signOp = expression.GetReferences()[0].Resolve() as ISignOperator;
					IType targetType = target.Type();
					if (signOp != null && !signOp.ReturnType.IsImplicitlyConvertibleTo(targetType) && !(signOp.IsPredefined && signOp.ReturnType.IsExplicitlyConvertibleTo(targetType)))
					{
						AddError(new IncorrectCompoundAssignmentTypeError(expression, signOp.ReturnType, targetType));
						return;
					}
				}
			} else
				// this is not a variable nor indexer - tell target is incorrect
			if (!(target is IReferenceExpression))
			{
				// A resolved target that is neither a variable nor an indexer is reported unless
				// it is a reference expression.
				AddError(new IncorrectAssignmentTargetError(target)); 
			}
		}

		#endregion
		#region Foreach statement

		/// <summary>
		/// The element type comes from the collection type; null means the type is not enumerable.
		/// The iteration variable's type must be reachable by an explicit or implicit conversion
		/// from the element type.
		/// </summary>
		public override void VisitForeachStatement(IForeachStatement foreachStatementParam)
		{
			IExpression collection = foreachStatementParam.Collection;
			if (collection == null) return;
			IType collectionType = collection.Type();
			IType elementType = Psi.CollectionTypeUtil.ElementTypeByCollectionType(collectionType);
			if (elementType == null)
			{
				AddError(new TypeIsNotEnumerableError(collectionType, collection.ToTreeNode()));
				return;
			}
			IForeachVariableDeclaration iterator = foreachStatementParam.IteratorDeclaration;
			if (iterator != null)
			{
				ILocalVariable localVariable = (ILocalVariable) iterator.DeclaredElement;
				IType iteratorType = localVariable.Type;
				if (iteratorType != null && !elementType.IsExplicitlyConvertibleTo(iteratorType) && !elementType.IsImplicitlyConvertibleTo(iteratorType))
					AddError(new IncorrectForeachVariableTypeError(iterator, iteratorType, elementType));
			}
		}
		#endregion

		#region Exception 

		/// <summary>
		/// A catch type must implicitly convert to the predefined Exception type, otherwise its
		/// type usage is reported.
		/// </summary>
		public override void VisitSpecificCatchClause(ISpecificCatchClause specificCatchClauseParam)
		{
			IType exceptionType = specificCatchClauseParam.ExceptionType;
			IType exception = myTypeCollection.Exception;
			if (exceptionType != null && !exceptionType.IsImplicitlyConvertibleTo(exception))
			{
				ISpecificCatchClauseNode catchClauseNode = (ISpecificCatchClauseNode) specificCatchClauseParam.ToTreeNode();
				AddError(new TypeDoesNotExtendExceptionError(exceptionType, catchClauseNode.ExceptionTypeUsage));
			}
		}
		#endregion
		
		#region Switch & case verification

		/// <summary>
		/// The structure checks need an opening brace: an empty block, or a first statement that is
		/// not a case label. Then each label is checked for a repeated default, a constant value
		/// not assignable to the condition type, or a repeated value; both the repeat and the first
		/// occurrence are reported.
		/// </summary>
		public override void VisitSwitchStatement(ISwitchStatement switchStatementParam)
		{
			IBlock block = switchStatementParam.Block;
			if (block != null && ((IBlockNode) block.ToTreeNode()).LBrace != null)
			{
				IStatement[] statements = block.Statements;
				if (statements.Length == 0)
				{
					AddError(new EmptySwitchBlockError(block));
				}
				else
				{
					if (!(statements[0] is ISwitchLabelStatement))
					{
						AddError(new CaseLabelIsMissingError(block));
					}
				}
			}
			IExpression condition = switchStatementParam.Condition;
			if (condition == null) return;
			
			IType condType = condition.Type();
			if (block != null)
			{
				// Keyed by ConstantValue, so duplicate labels are detected through its equality.
				// Labels with no value are stored under BAD_VALUE.
				Hashtable hash = new Hashtable();
				ISwitchLabelStatement defaultLabel = null;
				foreach (IStatement statement in block.Statements)
				{
					if (!(statement is ISwitchLabelStatement))
						continue;
					ISwitchLabelStatement GavelLabelStatement = (ISwitchLabelStatement)statement;

					if (GavelLabelStatement.IsDefault)
					{
						if (defaultLabel == null)
						{
							defaultLabel = GavelLabelStatement;
						}
						else
						{
							AddError(new DuplicateDefaultCaseLabelError(GavelLabelStatement));
							AddError(new DuplicateDefaultCaseLabelWarningError(defaultLabel));
						}
						continue;
					}
					IExpression caseValue = GavelLabelStatement.ValueExpression;
					ConstantValue value = caseValue != null ?
						caseValue.CompileTimeConstantValue() : ConstantValue.BAD_VALUE;

					// Only labels with a usable constant value are type checked; any other label
					// goes on to the duplicate lookup.
					if (caseValue != null && !value.IsBadValue() &&
						!GavelLabelStatement.ValueExpression.IsAssignableTo(condType))
					{
						if (caseValue != null)
						{
							AddError(new InvalidCaseLabelTypeError(GavelLabelStatement, condType));
						}
					}
					else
					{
						ISwitchLabelStatement prev = (ISwitchLabelStatement) hash[value];
						if (prev == null)
						{
							hash[value] = GavelLabelStatement;
						}
						else
						{
							AddError(new DuplicateCaseLabelError(GavelLabelStatement, value));
							AddError(new DuplicateCaseLabelWarningError(prev, value));
						}
					}
				}
			}
		}

		/// <summary>
		/// A case label must sit directly in a block that belongs to a switch statement; either
		/// lookup failing reports the same error.
		/// </summary>
		public override void VisitSwitchLabelStatement(ISwitchLabelStatement switchLabelStatementParam)
		{
			IBlock parentBlock = BlockNavigator.GetByStatement(switchLabelStatementParam);
			if (parentBlock == null)
			{
				AddError(new CaseLabelOutsideSwitchError(switchLabelStatementParam));
				return;
			}
			
			ISwitchStatement switchStatement = SwitchStatementNavigator.GetByBlock(parentBlock);
			if (switchStatement == null)
			{
				AddError(new CaseLabelOutsideSwitchError(switchLabelStatementParam));
			}
		}
		#endregion

		#region this/base expressions verification
		
		/// <summary>
		/// base inside a static member is reported with the same error as this.
		/// </summary>
		public override void VisitBaseExpression(IBaseExpression baseExpressionParam)
		{
			ITypeMemberDeclaration declaration = baseExpressionParam.GetContainingTypeMemberDeclaration();
			if (declaration != null && declaration.IsStatic)
				AddError(new CannotUseThisInStaticContextError(baseExpressionParam));
		}

		/// <summary>
		/// this inside a static member declaration is reported.
		/// </summary>
		public override void VisitThisExpression(IThisExpression thisExpressionParam)
		{
			ITypeMemberDeclaration declaration = thisExpressionParam.GetContainingTypeMemberDeclaration();
			if (declaration != null && declaration.IsStatic)
				AddError(new CannotUseThisInStaticContextError(thisExpressionParam));
		}
		#endregion
	}
}
