/*
 * Generates code for an unresolved `new` expression: a quick fix that creates the missing class,
 * and a quick fix that creates a missing constructor for an object creation or a `base`/`this`
 * initializer. The class fix writes a class from the reference name. It can give the class a base
 * type picked from non-sealed classes or interfaces guessed for the expression. It inserts the
 * class into the container chosen by the subclass and adds a constructor when the call has
 * arguments. Then it formats the class and starts a live template. The template fields are found
 * again in the inserted tree by finder objects that look up a base type or a parameter by
 * position.
 */
using System;
using System.Text;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Psi.ExpectedTypes;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  /// <summary>
  /// Subclasses decide where the class goes (Container) and what extra changes it gets
  /// (ProcessSpecifically); everything else happens in ExecuteEx.
  /// </summary>
  internal abstract class CreateClassFromNewFixBase : CreateFromUsageFixBase
  {
    /// <summary>
    /// Found through the reference name the fix was created for; IsValid re-checks it before the
    /// fix is offered or run.
    /// </summary>
    IObjectCreationExpression myObjectCreationExpression;
    protected abstract void ProcessSpecifically(IClassDeclaration declaration);
    /// <summary>
    /// Returns the element that receives the class and sets anchor to the declaration it is
    /// inserted after; returning null makes the fix unavailable.
    /// </summary>
    protected abstract IElement Container(out IDeclaration anchor);

    protected CreateClassFromNewFixBase(IReference reference) : base(reference)
    {
      myObjectCreationExpression = ObjectCreationExpressionNavigator.GetByReferenceName(reference.GetElement() as IReferenceName);
    }

    public IObjectCreationExpression ObjectCreationExpression
    {
      get { return myObjectCreationExpression; }
    }

    protected override bool IsValid
    {
      get 
      { 
        return base.IsValid && FixBase.Valid(myObjectCreationExpression); 
      }
    }

    /// <summary>
    /// Offered only while the name is still unresolved and the resolve check reports exactly
    /// NOT_RESOLVED (other resolve errors are excluded), and a container can be found.
    /// </summary>
    protected override bool IsAvailableEx()
    {
      IReferenceName referenceName = myObjectCreationExpression.ReferenceName;
      if (!FixBase.Valid(referenceName))
        return false;
      IReference reference = referenceName.Reference;
      if (reference == null || reference.Resolve() != null)
        return false;
      if (reference.CheckResolveResult() != ResolveErrorType.NOT_RESOLVED)
        return false;
      IDeclaration anchor;
      return Container(out anchor) != null;
    }

    /// <summary>
    /// The class is added to the container, so that is the element the fix changes.
    /// </summary>
    protected override System.Collections.ICollection AffectedElements()
    {
      IDeclaration dummy;
      return new IElement[] { Container(out dummy) };
    }

    protected override void ExecuteEx(IEditor textControl)
    {
      IElementFactory factory = FixBase.GetElementFactory(myObjectCreationExpression);
      IReferenceName referenceName = myObjectCreationExpression.ReferenceName;
      IDeclaration anchor;
      var container = Container(out anchor);
      // The editor comes from the container rather than from the argument, because all edits are
      // made in the container.
      textControl = FixBase.GetEditor(container);

      var sb = new StringBuilder();
      IArgument[] args = myObjectCreationExpression.Arguments;
      // Types are guessed from how the creation expression is used; for example, assigning it to
      // an IDisposable variable suggests IDisposable.
      var constraint = QuickFixUtil.GuessTypes(new IExpression[] { myObjectCreationExpression });
      var possibleTypes = ExpectedTypesUtil.GetPossibleConcreteTypes(constraint);

      // Capacity is only a sizing hint: one slot per argument, two extra, and one per candidate
      // type.
      var tplInfos = new System.Collections.ArrayList(args.Length + 2 + (possibleTypes != null ? possibleTypes.Length : 0));
      var fields = new System.Collections.ArrayList(tplInfos.Capacity);

      sb.Append("class ");
      string className = referenceName.Reference.GetName();
      sb.Append(className);

      // Object is left out of the candidates because every class already derives from it.
      IDeclaredType objectType = Predefined.GetInstance(myObjectCreationExpression.GetManager().Solution)
        .Type.Object;

      if (possibleTypes != null && possibleTypes.Length > 0 && possibleTypes[0] != null)
      {
        var extTypes = new System.Collections.ArrayList(possibleTypes.Length);
        foreach (IType t in possibleTypes)
        {
          IDeclaredType dt = t as IDeclaredType;
          // Only interfaces and non-sealed classes can be inherited; for example, guessed types
          // {object, IDisposable, string} leave only IDisposable, because string is sealed.
          if (dt != null && !dt.Equals(objectType))
          {
            ITypeElement typeElement = dt.GetTypeElement();
            if (typeElement != null)
              if ((typeElement is IInterface) || (typeElement is IClass && !((IClass)typeElement).IsSealed))
                extTypes.Add(dt);
          }
        }
        if (extTypes.Count > 0)
        {
          sb.Append(": ");
          // The first candidate becomes the base type text written into the class.
          QuickFixUtil.AddArg(sb, tplInfos, extTypes[0]);

          // The "ext" field offers every candidate, and ExtendsFinder finds it again as the first
          // inherited type of the inserted class.
          fields.Add(new QuickFixUtil.FieldHolder(CreateTypeTemplateField("ext", (IType[])extTypes.ToArray(typeof(IType)), objectType), new ExtendsFinder()));
        }
      }
      sb.Append(" {}");

      // The declaration returned by Add is the one in the tree, and all later edits and finders
      // work on it.
      var declaration = Add(container,
        (IClassDeclaration)factory.CreateTypeMemberDeclaration(sb.ToString(), tplInfos.ToArray()),
        anchor);

      IConstructorDeclaration ctor = null;
      TextRange range = TextRange.InvalidRange;
      // A constructor is written only when the expression has arguments, so `new Foo()` relies on
      // the implicit default constructor.
      if (args.Length > 0)
      {
        tplInfos = new System.Collections.ArrayList();
        sb = new StringBuilder("public ");
        sb.Append(className);
        // Parameters are built from the call's arguments; the FinderCreator factories locate each
        // parameter's type and name by index in the class's first constructor.
        CreateParametersTemplate(sb, args, tplInfos, fields, new ParamFinderConstructor(FinderCreator.GetTypeFinder), new ParamFinderConstructor(FinderCreator.GetNameFinder));
        sb.Append("{}");
        ctor = (IConstructorDeclaration)factory.CreateTypeMemberDeclaration(sb.ToString(), tplInfos.ToArray());
        ctor = declaration.AddConstructorDeclarationAfter(ctor, null);
        // Fills the empty body; its statements later give the template's end range.
        OverridesUtil.AddDefaultBodyContents(factory, ctor.Body);
      }

      // The subclass hook runs before formatting, so anything it adds is formatted too.
      ProcessSpecifically(declaration);
      CodeFormatter.Format(declaration.ToTreeNode(), CodeFormatter.GENERATOR_PROFILE);

      if (ctor != null)
      {
        IStatement[] statements = ctor.Body.Statements;
        if (statements.Length > 0)
          range = new TextRange(statements[0].ToTreeNode().GetStartOffset(), statements[statements.Length - 1].ToTreeNode().GetRange().EndOffset);
      }
      else
      {
        // With no constructor, the range is built from the offset just after the class name.
        range = new TextRange(((IClassDeclarationNode)declaration.ToTreeNode()).GetNameRange().EndOffset);
      }

      ExecuteTemplate(fields, declaration, textControl, range);
    }
    
    /// <summary>
    /// Inserts by container kind (file, namespace, or type that owns members) and returns the
    /// inserted copy. An anchor of the wrong kind is cast to null; any other container fails the
    /// assertion and gives null.
    /// </summary>
    IClassDeclaration Add(IElement container, IClassDeclaration declaration, IDeclaration anchor)
    {
      IFile file = container as IFile;
      if (file != null)
      {
        return (IClassDeclaration) file.AddTypeDeclarationAfter(declaration, anchor as ITypeDeclaration);
      }

      INamespaceDeclaration ns = container as INamespaceDeclaration;
      if (ns != null)
      {
        return (IClassDeclaration) ns.AddTypeDeclarationAfter(declaration, anchor as ITypeDeclaration);
      }

      IMemberOwnerDeclaration mod = container as IMemberOwnerDeclaration;
      if (mod != null)
      {
        return (IClassDeclaration) mod.AddTypeMemberDeclarationAfter(declaration, anchor as ITypeMemberDeclaration);
      }

      CodeInsightUtil.Assert(false);
      return null;
    }

    /// <summary>
    /// Index 0 is used because at most one base type is written into the class.
    /// </summary>
    class ExtendsFinder : QuickFixUtil.IFieldFinder
    {
      public TextRange Find(object obj)
      {
        IClassDeclaration decl = (IClassDeclaration)obj;
        return ((IClassDeclarationNode) decl.ToTreeNode()).InheritedTypeUsages[0].GetRange();
      }
    }

    /// <summary>
    /// Finders here receive the class declaration and index into its first constructor, which is
    /// the only one ExecuteEx adds.
    /// </summary>
    class FinderCreator
    {
      public static QuickFixUtil.IFieldFinder GetTypeFinder(int paramNo)
      {
        return new ParamTypeFinder(paramNo);
      }

      public static QuickFixUtil.IFieldFinder GetNameFinder(int paramNo)
      {
        return new ParamNameFinder(paramNo);
      }

      private class ParamTypeFinder : QuickFixUtil.IFieldFinder
      {
        int myI;

        public ParamTypeFinder(int i)
        {
          myI = i;
        }

        public TextRange Find(object obj)
        {
          IClassDeclaration decl = (IClassDeclaration)obj;
          IParameterDeclaration par = decl.ConstructorDeclarations[0].ParameterDeclarations[myI];
          IParameterDeclarationNode parameterDeclarationNode = (IParameterDeclarationNode)par.ToTreeNode();
          return parameterDeclarationNode.TypeUsage.GetRange();
        }
      }

      private class ParamNameFinder : QuickFixUtil.IFieldFinder
      {
        int myI;

        public ParamNameFinder(int i)
        {
          myI = i;
        }

        public TextRange Find(object obj)
        {
          IClassDeclaration decl = (IClassDeclaration)obj;
          IParameterDeclaration par = decl.ConstructorDeclarations[0].ParameterDeclarations[myI];
          IParameterDeclarationNode parameterDeclarationAspect = (IParameterDeclarationNode)par.ToTreeNode();
          return parameterDeclarationAspect.GetNameRange();
        }
      }
    }
  }

  /// <summary>
  /// Creates an internal class next to the outermost type that holds the expression.
  /// </summary>
  internal class CreateClassFromNewFix : CreateClassFromNewFixBase
  {
    public CreateClassFromNewFix(IReference reference) : base(reference)
    {
    }

    public override string Text
    {
      get
      {
        return GetText(PsiMessages.GetClass(), false);
      }
    }

    protected override void ProcessSpecifically(IClassDeclaration declaration)
    {
      declaration.SetAccessRights(AccessRights.INTERNAL);
    }

    /// <summary>
    /// Walks out to the outermost type declaration, which becomes the anchor, then takes its
    /// namespace, or the file if there is none. For example, for code in N.Outer.Inner the anchor
    /// is Outer and the container is N. Code outside any type leaves the anchor null and uses the
    /// expression's own namespace or file.
    /// </summary>
    protected override IElement Container(out IDeclaration anchor)
    {
      anchor = ObjectCreationExpression.GetContainingTypeDeclaration();
      IElement element;
      do
      {
        element = anchor == null ? null : anchor.GetContainingTypeDeclaration();
        if (element != null)
          anchor = (ITypeDeclaration) element;
      } while (element != null);

      element = anchor == null ? ObjectCreationExpression.GetContainingNamespaceDeclaration() : anchor.GetContainingNamespaceDeclaration();

      if (element == null)
        return ObjectCreationExpression.GetContainingFile();
      return element;
    }
  }

  /// <summary>
  /// The reference is either the type name in a `new` expression or a `base`/`this` constructor
  /// initializer; at most one of the two fields is meaningful.
  /// </summary>
  internal class CreateConstructorFromUsageFix : CreateFromUsageFixBase
  {
    IObjectCreationExpression myObjectCreationExpression;
    IConstructorInitializer myConstructorInitializer;

    public CreateConstructorFromUsageFix(IReference reference) : base(reference)
    {
      IReferenceName referenceName = reference.GetElement() as IReferenceName;
      myObjectCreationExpression = ObjectCreationExpressionNavigator.GetByReferenceName(referenceName);
      myConstructorInitializer = reference.GetElement() as IConstructorInitializer;
    }
    
    /// <summary>
    /// For `new`, resolves the created type. For `base`, returns the superclass of the containing
    /// class, or null if it is not a class. For `this`, returns the containing type. An unknown
    /// kind or an invalid element gives null.
    /// </summary>
    ITypeElement GetTypeElement()
    {
      if (FixBase.Valid(myObjectCreationExpression))
      {
        return myObjectCreationExpression.TypeReference.Resolve() as ITypeElement;
      }

      if (FixBase.Valid(myConstructorInitializer))
      {
        ITypeDeclaration type = myConstructorInitializer.GetContainingTypeDeclaration();
        if (type == null)
          return null;

        switch (myConstructorInitializer.Kind)
        {
          case ConstructorInitializerKind.BASE:
            IClass clazz = type.DeclaredElement as IClass;
            if (clazz != null)
              return clazz.GetSuperClass();
            else
              return null;
          case ConstructorInitializerKind.THIS:
            return type.DeclaredElement;
          case ConstructorInitializerKind.UNKNOWN:
            return null;
        }
      }
      return null;
    }

    /// <summary>
    /// Checks only for null, not validity; returns null when neither element is present.
    /// </summary>
    IArgument[] GetArguments()
    {
      if (myObjectCreationExpression != null)
        return myObjectCreationExpression.Arguments;
      
      if (myConstructorInitializer != null)
        return myConstructorInitializer.Arguments;

      return null;
    }

    public override string Text
    {
      get
      {
        ITypeElement typeElement = GetTypeElement();
        // ERROR is shown when the type does not resolve or has no declarations to name.
        if (typeElement == null) return ERROR;

        IDeclaration[] decls = typeElement.GetDeclarations();
        if (decls.Length == 0)
          return ERROR;
        return GetText(PsiMessages.GetConstructor(), false, decls[0].DeclaredName);
      }
    }

    protected override bool IsAvailableEx()
    {
      ITypeElement element = GetTypeElement();
      // Only classes and structs with at least one declaration qualify; a null element fails both
      // type tests.
      return (element is IClass || element is IStruct) && element.GetDeclarations().Length > 0;
    }

    protected override System.Collections.ICollection AffectedElements()
    {
      return GetTypeElement().GetDeclarations();
    }

    protected override void ExecuteEx(IEditor editor)
    {
      // Only the type's first declaration receives the constructor.
      IMemberOwnerDeclaration mod = GetTypeElement().GetDeclarations()[0] as IMemberOwnerDeclaration;
      if (mod == null)
        return;
      editor = FixBase.GetEditor(mod);

      IElementFactory factory = FixBase.GetElementFactory(Reference.GetElement());
      // The builder starts with the type name, and CreateParametersTemplate appends the parameter
      // list.
      var builder = new StringBuilder(mod.DeclaredName);


      var tplInfos = new System.Collections.ArrayList();
      var fields = new System.Collections.ArrayList();

      CreateParametersTemplate(builder, GetArguments(), tplInfos, fields, new ParamFinderConstructor(FinderProvider.GetParamTypeFinder), new ParamFinderConstructor(FinderProvider.GetParamNameFinder));
      builder.Append("{}");

      IConstructorDeclaration constr = (IConstructorDeclaration)factory.CreateTypeMemberDeclaration(builder.ToString(), tplInfos.ToArray());
      constr = (IConstructorDeclaration) mod.AddTypeMemberDeclaration(constr);
      // The constructor is private when the usage is inside the type itself (for example, a
      // `this(...)` initializer) and public otherwise.
      if (mod.ToTreeNode().Contains(Reference.GetElement().ToTreeNode()))
      {
        constr.SetAccessRights(AccessRights.PRIVATE);
      } else
      {
        constr.SetAccessRights(AccessRights.PUBLIC);
      }
      OverridesUtil.AddDefaultBodyContents(factory, constr.Body);

      CodeFormatter.Format(constr.ToTreeNode(), CodeFormatter.GENERATOR_PROFILE);

      // Assumes the default body contents give at least one statement; its range is passed to the
      // template.
      TextRange range = constr.Body.Statements[0].ToTreeNode().GetRange();
      ExecuteTemplate(fields, constr, editor, range);
    }

    /// <summary>
    /// These finders receive the constructor declaration itself, unlike FinderCreator, whose
    /// finders receive the class.
    /// </summary>
    class FinderProvider
    {
      public static QuickFixUtil.IFieldFinder GetParamNameFinder(int no)
      {
        return new ParamNameFinder(no);
      }

      public static QuickFixUtil.IFieldFinder GetParamTypeFinder(int no)
      {
        return new ParamTypeFinder(no);
      }

      class ParamNameFinder : QuickFixUtil.IFieldFinder
      {
        int myN;
        public ParamNameFinder(int n)
        {
          myN = n;
        }

        public TextRange Find(object obj)
        {
          return ((IParameterDeclarationNode) ((IConstructorDeclaration) obj).ParameterDeclarations[myN].ToTreeNode()).GetNameRange();
        }
      }

      class ParamTypeFinder : QuickFixUtil.IFieldFinder
      {
        int myN;
        public ParamTypeFinder(int n)
        {
          myN = n;
        }

        public TextRange Find(object obj)
        {
          return ((IParameterDeclarationNode) ((IConstructorDeclaration) obj).ParameterDeclarations[myN].ToTreeNode()).TypeUsage.GetRange();
        }
      }
    }
  }
}
