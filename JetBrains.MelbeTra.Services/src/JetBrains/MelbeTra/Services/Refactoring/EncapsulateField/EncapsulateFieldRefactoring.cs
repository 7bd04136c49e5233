/*
 * Turns a field into a property. It builds a property whose getter returns the field and whose
 * setter assigns it, then rewrites references to the field so they go through the new property.
 * GetDocumentsToModify and SearchReferences fill myReferences, a sorted cache of the field's
 * references. ReplaceReferences reuses that cache, or runs a search itself if none has run yet.
 * Execute must add the property before rewriting references, because each rewritten expression
 * names the new property. In ExternalReferences mode, references inside the field's own type keep
 * using the field directly.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Services.Refactoring.Util;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Services.Refactoring.EncapsulateField
{
	public class EncapsulateFieldRefactoring
	{
		private readonly bool myMakeFieldPrivate;
		private readonly bool myEncapsulateWrites;
		private readonly bool myEncapsulateReads;
		private readonly EncapsulationMode myEncapsulationMode;
		private readonly AccessRights myAccessRights;
		private readonly string myPropertyName;
		private readonly IField myField;
		/// <summary>
		/// Null until SearchReferences runs; after that, it holds the references sorted by
		/// ReferenceSorter and is reused instead of searching again.
		/// </summary>
		private ArrayList myReferences = null;

		/// <summary>
		/// The assertions require a valid source field (not a compiled element) with exactly one
		/// declaration, and a property name that is a valid identifier.
		/// </summary>
		public EncapsulateFieldRefactoring(IField field, string propertyName, AccessRights accessRights, EncapsulationMode encapsulationMode, bool encapsulateReads, bool encapsulateWrites, bool makeFieldPrivate)
		{
			Logger.Assert(field != null, "field != null");
			Logger.Assert(field.IsValid(), "field.IsValid()");
			Logger.Assert(!(field is ICompiledElement), "!(field is ICompiledElement)");
			Logger.Assert(field.GetDeclarations().Length == 1, "field.GetDeclarations().Length == 1");
			Logger.Assert(propertyName != null, "propertyName != null");
			Logger.Assert(ValidityChecker.IsValidIdentifier(propertyName), "ValidityChecker.IsValidIdentifier(propertyName)");

			myField              = field;
			myPropertyName       = propertyName;
			myAccessRights       = accessRights;
			myEncapsulationMode  = encapsulationMode;
			myEncapsulateReads   = encapsulateReads;
			myEncapsulateWrites  = encapsulateWrites;
			myMakeFieldPrivate   = makeFieldPrivate;
		}

		/// <summary>
		/// Collects the distinct documents to edit: the document holding the field declaration,
		/// plus the document of each reference. The HashSet makes several references in one file
		/// yield a single document.
		/// </summary>
		public IDocument[] GetDocumentsToModify(IProgressIndicator progressIndicator)
		{
			// With references already cached, the indicator is started and stopped with one unit,
			// so the caller still sees the progress finish.
			if (myReferences != null)
			{
				progressIndicator.Start(1);
				progressIndicator.Stop();
			}
			else
			{
				SearchReferences(progressIndicator);
				Logger.Assert(myReferences != null, "myReferences != null");
			}

			HashSet documents = new HashSet();
			// Taking index 0 relies on the constructor's check that the field has exactly one
			// declaration.
			IProjectItem projectItem = myField.GetDeclarations()[0].GetContainingFile().ProjectItem;
			Logger.Assert(projectItem != null, "projectItem != null");
			IDocument document = Shell.Shell.Instance.DocumentManager.GetDocument(projectItem);
			Logger.Assert(document != null, "document != null");
			documents.Add(document);
			foreach (IReference reference in myReferences)
			{
				projectItem = reference.GetElement().GetContainingFile().ProjectItem;
				Logger.Assert(projectItem != null, "projectItem != null");
				document = Shell.Shell.Instance.DocumentManager.GetDocument(projectItem);
				Logger.Assert(document != null, "document != null");
				documents.Add(document);
			}
			return (IDocument[])documents.ToArray(typeof(IDocument));
		}

		public void Execute()
		{
			IProperty property = CreatePropertyDeclaration();
			ReplaceReferences(property);
		}

		/// <summary>
		/// Builds the property from the element factory, fills in its accessors, and inserts it
		/// into the field's containing type. It returns the declared property element, which
		/// ReplaceReferences compares against.
		/// </summary>
		private IProperty CreatePropertyDeclaration()
		{
			IFieldDeclaration myFieldDeclaration = (IFieldDeclaration) myField.GetDeclarations()[0];

			// This runs whether or not reads or writes are encapsulated, so the field can become
			// private even when no accessor is generated.
			if (myMakeFieldPrivate)
			{
				myFieldDeclaration.SetAccessRights(AccessRights.PRIVATE);
			}

			IMemberOwnerDeclaration myTypeDeclaration    = (IMemberOwnerDeclaration)   myFieldDeclaration.GetContainingTypeDeclaration();

			// The placeholders take the field's type and the property name. For example, an int
			// field and the name "Count" give "int Count {}", a property with no accessors yet.
			IPropertyDeclaration propertyDeclaration = (IPropertyDeclaration) myField.GetManager().ElementFactory.CreateTypeMemberDeclaration("$0 $1 {}", myField.Type, myPropertyName);
			Logger.Assert(propertyDeclaration != null, "propertyDeclaration != null");
			propertyDeclaration.SetAccessRights(myAccessRights);
			propertyDeclaration.SetStatic(myField.IsStatic);

			// Walks up the parents to the multiple-field node, which groups declarations such as
			// "int a, b;". The XML doc comment is read from that node and copied onto the
			// property.
			ITreeNode fieldDeclarationNode = myFieldDeclaration.ToTreeNode();
			while (fieldDeclarationNode != null && !(fieldDeclarationNode is IMultipleFieldDeclarationNode))
				fieldDeclarationNode = fieldDeclarationNode.Parent;

			if (fieldDeclarationNode != null)
			{
				IDocCommentBlockNode xmlDocOfField = XMLDocUtil.GetDocCommentBlockNode(fieldDeclarationNode);
				if (xmlDocOfField != null)
				{
					XMLDocUtil.SetDocCommentBlockNode(propertyDeclaration.ToTreeNode(), xmlDocOfField);
				}
			}

			// If neither reads nor writes are encapsulated, the property is inserted with no
			// accessors at all.
			if (myEncapsulateReads)
			{
				IAccessorDeclaration getterDeclaration = myField.GetManager().ElementFactory.CreateAccessorDeclaration(AccessorKind.GETTER, true);
				IBlock body = myField.GetManager().ElementFactory.CreateBlock("{ return $0; }", myField);
				getterDeclaration.SetBody(body);
				propertyDeclaration.AddAccessorDeclarationBefore(getterDeclaration, null);
			}

			if (myEncapsulateWrites)
			{
				IAccessorDeclaration setterDeclaration = myField.GetManager().ElementFactory.CreateAccessorDeclaration(AccessorKind.SETTER, true);
				IBlock body = myField.GetManager().ElementFactory.CreateBlock("{ $0 = value; }", myField);
				setterDeclaration.SetBody(body);
				propertyDeclaration.AddAccessorDeclarationBefore(setterDeclaration, null);
			}

			// The reassignment matters: the call returns the node actually inserted into the type.
			// Formatting and DeclaredElement must use that node, not the detached one built by the
			// factory.
			propertyDeclaration = (IPropertyDeclaration) myTypeDeclaration.AddTypeMemberDeclaration(propertyDeclaration);

			using (WriteLockCookie.Create())
			{
				CodeFormatter.Format(propertyDeclaration.ToTreeNode());
			}
			return (IProperty) propertyDeclaration.DeclaredElement;
		}

		/// <summary>
		/// Progress is split into two units. The finder reports into the first unit through the
		/// sub-indicator, and Advance covers the second. The search scope is the field's
		/// accessibility domain.
		/// </summary>
		public void SearchReferences(IProgressIndicator progressIndicator)
		{
			progressIndicator.Start(2);
			IReference[] references = new IReference[0];
			using (SubProgressIndicator subProgressIndicator = new SubProgressIndicator(progressIndicator, 1))
			{
				references = myField.GetManager().Finder.FindReferences(
					myField, myField.GetAccessibilityDomain(),
					subProgressIndicator);
			}
			myReferences = new ArrayList(references);
			new ReferenceSorter(myReferences).Sort();
			progressIndicator.Advance(1);
		}

		/// <summary>
		/// Rewrites each cached reference expression to use the property, according to its access
		/// kind and the encapsulation flags. It returns early when neither flag is set or when no
		/// references exist.
		/// </summary>
		private void ReplaceReferences(IProperty property)
		{
			Logger.Assert(property != null, "property != null");
			if (!myEncapsulateReads && !myEncapsulateWrites)
			{
				return;
			}
			if (myReferences == null)
			{
				SearchReferences(NullProgressIndicator.INSTANCE);
			}
			Logger.Assert(myReferences != null, "myReferences != null");
			if (myReferences.Count == 0)
			{
				return;
			}

			ITypeElement containingType = myField.GetContainingType();

			foreach (IReference reference in myReferences)
			{
				// Only references whose element is a reference expression are rewritten; any other
				// kind of reference is left unchanged.
				if (reference.GetElement() is IReferenceExpression)
				{
					IReferenceExpression referenceExpression = (IReferenceExpression) reference.GetElement();
					IExpression qualifier = referenceExpression.QualifierExpression;

					ITypeMemberDeclaration typeMemberDeclaration = referenceExpression.GetContainingTypeMemberDeclaration();
					// Skips references inside the property's own declaration, so its accessors
					// keep using the field. Such references can appear when the search runs here,
					// after the property already exists.
					if (typeMemberDeclaration == null || typeMemberDeclaration.DeclaredElement != property)
					{
						// The qualifier is kept: "obj.field" becomes "obj.Count", and a bare
						// "field" becomes "Count".
						IExpression propertyReferenceExpression = null;
						if (qualifier == null)
						{
							propertyReferenceExpression = myField.GetManager().ElementFactory.CreateExpression("$0", property);
							Logger.Assert(propertyReferenceExpression != null, "propertyReferenceExpression != null");
						}
						else
						{
							propertyReferenceExpression = myField.GetManager().ElementFactory.CreateExpression("$0.$1", qualifier, property);
							Logger.Assert(propertyReferenceExpression != null, "propertyReferenceExpression != null");
						}

						// In ExternalReferences mode, references anywhere in the field's type,
						// including types nested in it, are left untouched.
						if (!(myEncapsulationMode == EncapsulationMode.ExternalReferences && IsUnderTypeDeclaration(referenceExpression, containingType)))
						{
							ExpressionAccessType accessType = referenceExpression.GetAccessType();
							Logger.Assert(accessType == ExpressionAccessType.Read || accessType == ExpressionAccessType.Write || accessType == ExpressionAccessType.ReadWrite, "accessType == ExpressionAccessType.Read || accessType == ExpressionAccessType.Write || accessType == ExpressionAccessType.ReadWrite");

							// Plain reads, plain writes, and read-writes with both flags set are
							// replaced one-for-one by the property expression.
							if (myEncapsulateReads && accessType == ExpressionAccessType.Read)
							{
								referenceExpression.ReplaceBy(propertyReferenceExpression);
								continue;
							}

							if (myEncapsulateWrites && accessType == ExpressionAccessType.Write)
							{
								referenceExpression.ReplaceBy(propertyReferenceExpression);
								continue;
							}

							if ((myEncapsulateReads && myEncapsulateWrites) && accessType == ExpressionAccessType.ReadWrite)
							{
								referenceExpression.ReplaceBy(propertyReferenceExpression);
								continue;
							}

							// Exactly one flag is set and the access both reads and writes. The
							// expression is expanded into an assignment so that only the
							// encapsulated side uses the property. With reads only, the field is
							// the target and the right side is built from the property. With
							// writes only, the property is the target and the right side reads the
							// field. Postfix, then unary, then compound assignment are tried; if
							// none matches, the reference stays unchanged.
							if ((myEncapsulateReads ^ myEncapsulateWrites) && accessType == ExpressionAccessType.ReadWrite)
							{
								IPostfixOperatorExpression postfixExpression = PostfixOperatorExpressionNavigator.GetByOperand(referenceExpression);
								if (postfixExpression != null)
								{
									IExpression assignmentExpression = null;
									if (myEncapsulateReads)
									{
										assignmentExpression = myField.GetManager().ElementFactory.CreateExpression("$0 = $1;",
											referenceExpression,
											PsiUtil.TransformPostfixExpression(postfixExpression, propertyReferenceExpression));
									}
									else
									{
										assignmentExpression = myField.GetManager().ElementFactory.CreateExpression("$0 = $1;",
											propertyReferenceExpression,
											PsiUtil.TransformPostfixExpression(postfixExpression, referenceExpression));
									}
									postfixExpression.ReplaceBy(assignmentExpression);
								}
								else
								{
									IUnaryOperatorExpression unaryExpression = UnaryOperatorExpressionNavigator.GetByOperand(referenceExpression);
									if (unaryExpression != null)
									{
										IExpression assignmentExpression = null;
										if (myEncapsulateReads)
										{
											assignmentExpression = myField.GetManager().ElementFactory.CreateExpression("$0 = $1;",
												referenceExpression,
												PsiUtil.TransformUnaryExpression(unaryExpression, propertyReferenceExpression));
										}
										else
										{
											assignmentExpression = myField.GetManager().ElementFactory.CreateExpression("$0 = $1;",
												propertyReferenceExpression,
												PsiUtil.TransformUnaryExpression(unaryExpression, referenceExpression));
										}
										unaryExpression.ReplaceBy(assignmentExpression);
									}
									else
									{
										IAssignmentExpression compoundExpression = AssignmentExpressionNavigator.GetByDest(referenceExpression);
										if (compoundExpression != null)
										{
											IExpression assignmentExpression = null;
											if (myEncapsulateReads)
											{
												assignmentExpression = myField.GetManager().ElementFactory.CreateExpression("$0 = $1;",
													referenceExpression,
													PsiUtil.TransformComplexAssignment(compoundExpression, propertyReferenceExpression));
											}
											else
											{
												assignmentExpression = myField.GetManager().ElementFactory.CreateExpression("$0 = $1;",
													propertyReferenceExpression,
													PsiUtil.TransformComplexAssignment(compoundExpression, referenceExpression));
											}
											compoundExpression.ReplaceBy(assignmentExpression);
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Climbs outward through the enclosing type declarations. It returns true as soon as one
		/// of them declares containingType, so nested types count as inside. It returns false once
		/// no enclosing type declaration remains.
		/// </summary>
		private bool IsUnderTypeDeclaration(IElement element, ITypeElement containingType)
		{
			while (element != null)
			{
				ITypeDeclaration typeDeclaration = element.GetContainingTypeDeclaration();
				if (typeDeclaration != null)
				{
					if (typeDeclaration.DeclaredElement == containingType)
					{
						return true;
					}
					else
					{
						element = typeDeclaration;
					}
				}
				else
				{
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// AllReferences rewrites every found reference, while ExternalReferences skips those
		/// located inside the field's containing type.
		/// </summary>
		public enum EncapsulationMode
		{
			AllReferences,
			ExternalReferences,
			// The names the add-in's dialog uses for the same modes
			ALL = AllReferences,
			EXTERNAL = ExternalReferences,
		}
	}
}
