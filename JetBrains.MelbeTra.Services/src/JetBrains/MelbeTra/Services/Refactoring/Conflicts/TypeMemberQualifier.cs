/*
 * Records each reference in a scope that points to a member of the scope's containing type,
 * together with its current target, and later qualifies those references that now resolve
 * elsewhere. Collect walks every node of the scope with ElementProcessor, which fills myPointers.
 * FixConflicts then asks each pointer to check itself. Collect must run before the code changes
 * and FixConflicts after, because the stored targets are the resolutions from before the change.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Services.Refactoring.Conflicts
{
	public class TypeMemberQualifier
	{
		private class ReferencePointer
		{
			private IReference myReference;
			private IDeclaredElement myDeclaredElement;

			public ReferencePointer(IReference Reference, IDeclaredElement DeclaredElement)
			{
				myReference = Reference;
				myDeclaredElement = DeclaredElement;
			}

			public void EnsureResolvedCorrectly()
			{
				// References that the change invalidated are left alone.
				if (!myReference.IsValid()) return;

				IDeclaredElement newDeclaredElement = myReference.Resolve();
				// A reference that now resolves to nothing is not rewritten. Only one bound to a
				// different element is.
				if (newDeclaredElement != null	&& newDeclaredElement != myDeclaredElement)
				{
					IElement element = myReference.GetElement();

					if (element is IReferenceExpression)
					{
						IReferenceExpression oldExpression =
							element as IReferenceExpression;
						ITypeMember member = myDeclaredElement as ITypeMember;
						// Only ITypeMember targets are ever recorded, so member is non-null. For
						// example, a static Count of type Counter that is hidden by a new local
						// Count becomes Counter.Count, and an instance member becomes this.Count.
						string qualifierName = member.IsStatic
							? member.GetContainingType().ShortName
							: "this";

						IExpression newExpression =
							element.GetManager().ElementFactory.CreateExpression("$0.$1", qualifierName, myReference.GetName());
						oldExpression.ReplaceBy(newExpression);
					}
				}
			}
		}

		private IElement myScope;
		private ArrayList myPointers = new ArrayList();
		
		public TypeMemberQualifier(IElement scope)
		{
			myScope = scope;
		}

		public void Collect()
		{
			myScope.ProcessDescendants(new ElementProcessor(this));
		}

		public void FixConflicts()
		{
			foreach(ReferencePointer pointer in myPointers)
			{
				pointer.EnsureResolvedCorrectly();
			}
		}

		private class ElementProcessor : IRecursiveElementProcessor
		{
			private TypeMemberQualifier myTypeMemberQualifier;
			private ITypeElement myContainingType;

			public ElementProcessor(TypeMemberQualifier TypeMemberQualifier)
			{
				myTypeMemberQualifier = TypeMemberQualifier;
				// The scope's containing type is computed once and compared with each member's
				// type.
				myContainingType = myTypeMemberQualifier.myScope.GetContainingTypeDeclaration().DeclaredElement;
			}

			/// <summary>
			/// Every descendant is visited, and the walk never stops early.
			/// </summary>
			public bool InteriorShouldBeProcessed(IElement element)
			{
				return true;
			}

			public bool ProcessingIsFinished
			{
				get{return false;}
			}

			public void ProcessBeforeInterior(IElement element)
			{
				IReference[] references = element.GetReferences();

				foreach(IReference reference in references)
				{
					IDeclaredElement declaredElement = reference.Resolve();
					if (declaredElement is ITypeMember)
					{
						ITypeMember typeMember = (ITypeMember) declaredElement;
						ITypeElement typeElement = typeMember.GetContainingType();
						// Inherited members are not recorded, because their containing type is a
						// base type, not the scope's own type.
						if (typeElement != null && typeElement.Equals(myContainingType))
						{
							myTypeMemberQualifier.myPointers.Add(new ReferencePointer(reference, declaredElement));
						}
					}
				}
			}

			public void ProcessAfterInterior(IElement element)
			{
			}
		}
	}
}
