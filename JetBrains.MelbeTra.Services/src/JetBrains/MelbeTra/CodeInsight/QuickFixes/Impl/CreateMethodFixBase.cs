/*
 * Generates a new method declaration for an unresolved reference and opens it as a live template.
 * Derived fixes call ExecuteEx with one of two sources: call-site arguments, which turn parameter
 * types and names into editable fields, or existing parameters, which are copied as text.
 * ExecuteEx builds the declaration as text, parses it with the element factory and inserts it into
 * the context's owner type. It then sets modifiers, fills the body and formats the result. Only
 * after that does it resolve each template field's range against the inserted declaration and
 * start the template.
 */
using System;
using System.Collections;
using System.Text;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Psi.ExpectedTypes;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
	/// <summary>
	/// Base for create-method fixes; subclasses supply the argument or parameter source and call
	/// the protected ExecuteEx.
	/// </summary>
	internal abstract class CreateMethodFixBase : CreateFromUsageFixBase
	{
		public CreateMethodFixBase(IQualifiableReference reference) : base(reference)
		{
		}

		#region Create method text

		public override string Text
		{
		  get
		  {
            return GetText(PsiMessages.GetMethod(), true);
		  }
		}
		
		#endregion

		#region Actual execution

		/// <summary>
		/// Exactly one of args and parameters is expected to be used (args wins when non-null), and
		/// retTypeConstraint must be non-null whenever retType is null.
		/// </summary>
		protected void ExecuteEx(IEditor editor, IArgument[] args, IParameter[] parameters, IExpectedTypeConstraint retTypeConstraint, IType retType)
		{
			IElementFactory elementFactory = GetElementFactory(Reference.GetElement());
			CreateFromUsageFixBase.Context context = this.GetContext();
			editor = GetEditor(context.Anchor);

			// The text always starts with "void"; when the return type is unknown this word is
			// where the "type" template field sits, found later by TypeFinder.
			StringBuilder decl = new StringBuilder("void");
			// param collects objects that the element factory substitutes into the text, while
			// envf collects FieldHolders that become template fields once the declaration exists.
			ArrayList param = new ArrayList();
			ArrayList envf = new ArrayList();

			if (retType != null)
			{
				// A known return type that is not a declared, array or pointer type is widened to
				// object before being written into the text.
				if (!(retType is IDeclaredType) && 
					!(retType is IArrayType) && !(retType is IPointerType))
				{
					retType = Predefined.GetInstance(context.Owner.GetManager().Solution).Type.Object;
				}
				QuickFixUtil.AddArg(decl, param, retType);
			} 
			else 
			{
				// Without a known type the user picks one in the template: the field offers the
				// concrete types allowed by the constraint and defaults to void.
				CodeInsightUtil.Assert(retTypeConstraint != null);
				IType[] types = ExpectedTypesUtil.GetPossibleConcreteTypes(retTypeConstraint);
				envf.Add(new QuickFixUtil.FieldHolder(
					CreateTypeTemplateField("type", types, Predefined.GetInstance(context.Owner.GetManager().Solution).Type.Void),
					new TypeFinder()));
			}

			decl.Append(' ');
			decl.Append(Reference.GetName());
			
			// Arguments yield per-parameter type and name fields located by index through
			// FinderProvider; plain parameters are written out as fixed text.
			if (args != null)
			{
				CreateParametersTemplate(decl, args, param, envf, FinderProvider.GetParamTypeFinder, FinderProvider.GetParamNameFinder);
			} 
			else 
			{
				CreateParametersText(decl, parameters, param);
			}

			// An owner with a body gets "{}", filled with default contents after insertion;
			// otherwise the declaration ends in ";".
			if (context.HasBody)
			{
				decl.Append("{}");
			}
			else 
			{
				decl.Append(";");
			}

			IMethodDeclaration declaration = (IMethodDeclaration) elementFactory.CreateTypeMemberDeclaration(decl.ToString(), param.ToArray());

			ITypeDeclaration containing = Reference.GetElement().GetContainingTypeDeclaration();
			// A usage inside a delegate declaration is judged by the type that encloses the
			// delegate, so that the comparison with context.Owner below uses a real class-like
			// container.
			if (containing is IDelegateDeclaration)
			{
				containing = containing.GetContainingTypeDeclaration();
			}

			// When the usage is in the owner type itself, the method goes right after the anchor
			// member; in any other type it is added with a null anchor.
			if (context.Owner == containing) 
			{
				declaration = (IMethodDeclaration) context.Owner.AddTypeMemberDeclarationAfter(declaration, (context.Anchor as ITypeMemberDeclaration));
			} 
			else 
			{
				declaration = (IMethodDeclaration) context.Owner.AddTypeMemberDeclarationBefore(declaration, null);
			}

      context.SetModifiersTo(declaration);

      if (context.HasBody)
      {
        OverridesUtil.AddDefaultBodyContents(elementFactory, declaration.Body);
      }

      // Formatting must precede the range lookups below, because finders and the body range read
      // offsets from the final formatted tree.
      CodeFormatter.Format(declaration.ToTreeNode(), CodeFormatter.GENERATOR_PROFILE);
			// With a body, the template's end position is the range of its first statement;
			// without one an invalid range is passed.
			TextRange body = context.HasBody ? declaration.Body.Statements[0].ToTreeNode().GetRange() : TextRange.InvalidRange;

			TemplateFieldInfo[] fields = new TemplateFieldInfo[envf.Count];
			for (int i = 0; i < envf.Count; i ++)
			{
				// Each FieldHolder turns its finder's range in the inserted declaration into a
				// TemplateFieldInfo, in the order the fields were added.
				fields[i] = ((QuickFixUtil.FieldHolder) envf[i]).GetInfo(declaration);
			}

			ExecuteTemplate(editor, body, fields);
		}
		#endregion

		/// <summary>
		/// Supplies the per-index finder factories passed to CreateParametersTemplate; for index 2,
		/// the finders return the name or type range of the third parameter declaration.
		/// </summary>
		private class FinderProvider 
		{
			public static QuickFixUtil.IFieldFinder GetParamNameFinder(int no) 
			{
				return new ParamNameFinder(no);
			}

			public static QuickFixUtil.IFieldFinder GetParamTypeFinder(int no) 
			{
				return new ParamTypeFinder(no);
			}

			private class ParamNameFinder : QuickFixUtil.IFieldFinder 
			{
				private int myN;

				public ParamNameFinder(int n)
				{
					myN = n;
				}

				public TextRange Find(object obj)
				{
					return ((IParameterDeclarationNode) ((IMethodDeclaration) obj).ParameterDeclarations[myN].ToTreeNode()).GetNameRange();
				}
			}

			private class ParamTypeFinder : QuickFixUtil.IFieldFinder 
			{
				private int myN;

				public ParamTypeFinder(int n)
				{
					myN = n;
				}

				public TextRange Find(object obj)
				{
					return ((IParameterDeclarationNode) ((IMethodDeclaration) obj).ParameterDeclarations[myN].ToTreeNode()).TypeUsage.GetRange();
				}
			}
		}

		/// <summary>
		/// Locates the return type usage of the created method so the "type" field covers the
		/// placeholder "void".
		/// </summary>
		private class TypeFinder : QuickFixUtil.IFieldFinder 
		{
			public TextRange Find(object obj)
			{
				return ((IMethodDeclarationNode) ((IMethodDeclaration) obj).ToTreeNode()).TypeUsage.GetRange();
			}
		}
	}
}
