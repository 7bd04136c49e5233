/*
 * Shared base for stages that colour identifiers by the kind of element they name. After an
 * element's interior is processed, a declaration's name range and each resolved reference's range
 * are mapped to a HighlightInfoType. Those that map to a kind other than NONE are added to the
 * highlighter under the subclass's Key. Doc comment blocks, constructor references of object
 * creation expressions and predefined-type references are skipped. Each highlight carries one
 * shared tip provider, which later finds the element again from the marker's range and formats its
 * signature and XML summary.
 */
using System;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Impl.Tree;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl
{
	public abstract class IdentifierHighlighter : AbstractStage
	{
		private static AdvancedTipProvider ourTipProvider = new AdvancedTipProvider();
		/// <summary>
		/// One presenter, configured once by the static constructor, formats every tooltip.
		/// </summary>
		private static DeclaredElementPresenter ourPresenter;

		/// <summary>
		/// Each subclass supplies its own key, which groups the highlights this stage adds.
		/// </summary>
		public abstract Key Key
		{
			get;
		}

		/// <summary>
		/// Tooltip format: the type before a qualified name, the entity kind in brackets, parameter
		/// types and names, unqualified type names and constant values.
		/// </summary>
		static IdentifierHighlighter()
		{
			ourPresenter = new DeclaredElementPresenter();
			ourPresenter.ShowType = TypeStyle.BEFORE;
			ourPresenter.ShowBrackets = true;
			ourPresenter.ShowEntityKind = EntityKindForm.NORMAL_IN_BRACKETS;
			ourPresenter.ShowParameterTypes = true;
			ourPresenter.ShowParameterNames = true;
			ourPresenter.ShowName = NameStyle.QUALIFIED;
			ourPresenter.ShowBrackets = true;
			ourPresenter.ShowTypesQualified = false;
			ourPresenter.ShowConstantValue = true;
		}

		public IdentifierHighlighter(IHighlighter highlighter) : base(highlighter)
		{
		}

		private static TextRange GetNameRange(IDeclaration declaration)
		{
			return ((IDeclarationNode)declaration.ToTreeNode()).GetNameRange();
		}

		public override void ProcessAfterInterior(IElement element)
		{
			if(element.ToTreeNode() is DocCommentBlock) return;

			IDeclaration decl = element as IDeclaration;
			if(decl != null)
			{
				TextRange rng = GetNameRange(decl);
				Highlight(rng, decl.DeclaredElement);
			}

			foreach(IReference reference in element.GetReferences())
			{
				IReferenceName refName = element as IReferenceName;
				// A reference that is the constructor reference of an object creation expression
				// gets no highlight of its own.
				IObjectCreationExpression expr = ObjectCreationExpressionNavigator.GetByReferenceName(refName);
				if(expr != null)
				{
					if(expr.ConstructorReference == reference)
					{
						continue;
					}
				}

				if(reference.ReferenceType == ReferenceType.PREDEFINED_TYPE)
				{
					//don't highlight refs to MSCorLibrary classes
					continue;
				}


				// Unresolved references are not highlighted.
				IDeclaredElement refDeclaredElem = reference.Resolve();
				TextRange range = reference.GetRange();

				if(refDeclaredElem != null)
				{
					Highlight(range, refDeclaredElem);
				}
			}

		}

		/// <summary>
		/// Constructors share the type colour and properties share the field colour. Predefined
		/// methods, destructors and operators, and parameters that are IValueVariable, get NONE, as
		/// does any kind not listed.
		/// </summary>
		private HighlightInfoType GetHighlightInfoType(IDeclaredElement declaredElement)
		{
			switch(declaredElement.GetElementType())
			{
				case DeclaredElementType.METHOD:
				case DeclaredElementType.DESTRUCTOR:
					IFunction func = (IFunction)declaredElement;
					
					if(func.IsPredefined)
					{
						return HighlightInfoType.NONE;
					}
					
					return HighlightInfoType.METHOD;
				
				case DeclaredElementType.SIGN_OPERATOR:
					IFunction funcOperator = (IFunction)declaredElement;
					
					if(funcOperator.IsPredefined)
					{
						return HighlightInfoType.NONE;
					}
					
					return HighlightInfoType.OPERATOR;

				case DeclaredElementType.CLASS:
				case DeclaredElementType.STRUCT:
				case DeclaredElementType.INTERFACE:
				case DeclaredElementType.ENUM:
				case DeclaredElementType.DELEGATE:
				case DeclaredElementType.CONSTRUCTOR:
					return HighlightInfoType.TYPE;
				
				case DeclaredElementType.ENUM_MEMBER:
				case DeclaredElementType.CONSTANT:
				case DeclaredElementType.LOCAL_CONSTANT:
					return HighlightInfoType.CONSTANT;
					
				case DeclaredElementType.EVENT:
					return HighlightInfoType.EVENT;

				case DeclaredElementType.PROPERTY:
				case DeclaredElementType.FIELD:
					return HighlightInfoType.FIELD;

				case DeclaredElementType.NAMESPACE:
					return HighlightInfoType.NAMESPACE;

				case DeclaredElementType.LOCAL_VARIABLE:
					return HighlightInfoType.LOCAL_VARIABLE;

				case DeclaredElementType.PARAMETER:
					if(declaredElement is IValueVariable)
					{
						return HighlightInfoType.NONE;
					}
					
					return HighlightInfoType.PARAMETER;

			}
		
			return HighlightInfoType.NONE;
		}

		private void Highlight(TextRange range, IDeclaredElement declaredElement)
		{
			HighlightInfoType highlightInfoType = GetHighlightInfoType(declaredElement);
			if(highlightInfoType != HighlightInfoType.NONE)
			{
				myHighlighter.AddHighlightInfo(Key, new HighlightInfo(range, highlightInfoType, ourTipProvider));
			}
		}

		private class AdvancedTipProvider : IRangeMarkerTipProvider
		{
			/// <summary>
			/// Commits all documents so the PSI matches the text, then takes the reference found at
			/// the marker's range. If there is none, it falls back to the declaration whose name
			/// range matches; it returns null when neither is found.
			/// </summary>
			private static IDeclaredElement GetElement(IRangeMarker marker)
			{
				IDocument doc = marker.Document;
				PsiManager manager = PsiManager.GetInstance(doc.ProjectItem.GetSolution());
				manager.CommitAllDocuments();

				IFileNode fileNode = manager.GetPsiFile(doc.ProjectItem).ToTreeNode() as IFileNode;
				TextRange range = marker.Range;

				IReference reference = fileNode.FindReferenceAt(range);

				IDeclaredElement elem = null;
				if(reference != null)
				{
					elem = reference.Resolve();
				}
				else
				{
					IDeclarationNode decl = SourceDeclarationNavigator.GetDeclarationByNameRange(fileNode, range);

					if(decl != null)
					{
						IDeclaration declaration = (IDeclaration)decl.ToElement();
						elem = declaration.DeclaredElement;
					}
				}

				return elem;
			}

			/// <summary>
			/// Returns the formatted declaration, followed on a new line by the summary when the
			/// summary text is non-empty, or an empty string when no element is found.
			/// </summary>
			public string GetTipText(IRangeMarker marker)
			{
				IDeclaredElement elem = GetElement(marker);

				if(elem != null)
				{
					string declarationString = ourPresenter.Format(elem);
					string xmlDocumentation = XMLDocUtil.StringPresenter(elem.GetXMLDescriptionSummary(true));

					if(xmlDocumentation != string.Empty)
					{
						return declarationString + "\n" + xmlDocumentation;
					}

					return declarationString;
				}

				return "";
			}
		}
	}
}
