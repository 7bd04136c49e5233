/*
 * Base for quick fixes that create a missing member from an unresolved reference. GetContext works
 * out where the member goes from the reference: the owner type, an anchor element, staticness and
 * access rights. CreateParametersText and CreateParametersTemplate build a parameter list whose
 * types are "$n" placeholders, and fill the shared arguments list and, for the template variant, a
 * list of field holders. ExecuteTemplate then turns each holder into a field located inside the
 * inserted element and runs the live template. The reference given to the constructor is the only
 * state, and every text and context method reads it.
 */
using System;
using System.Collections;
using System.Text;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Psi.ExpectedTypes;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.Types;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl {

  internal abstract class CreateFromUsageFixBase : FixBase {
    /// <summary>
    /// Where and how a new member is created: Anchor is the element to place it near, Owner the
    /// type that receives it, and Scope the type that contains the reference.
    /// </summary>
    protected struct Context {
      public IElement       Anchor;
      public bool           IsStatic;
      public AccessRights   Rights;
      public IMemberOwnerDeclaration
                            Owner;
      public ITypeDeclaration
                            Scope;

      /// <summary>
      /// Because HasBody is false for an interface owner, an interface only qualifies for an
      /// instance member with no access modifier. An unqualified reference gets PRIVATE rights, so
      /// it never qualifies inside an interface.
      /// </summary>
      public bool IsApplicable {
        get {
          return Owner != null &&
                 !(Owner is IEnumDeclaration) &&
                 !(Owner is IInterfaceDeclaration && (IsStatic || HasBody || Rights != AccessRights.NONE));
        }
      }

      public bool HasBody {
        get { 
          return !(Owner is IInterfaceDeclaration);
        }
      }

      /// <summary>
      /// Writes the computed staticness and access rights onto a newly created declaration.
      /// </summary>
      public void SetModifiersTo(IModifiersOwnerDeclaration declaration) {
        declaration.SetStatic(IsStatic);
        declaration.SetAccessRights(Rights);
      }
    }
    /// <summary>
    /// Template macro for parameter names: names derived from the argument come first, then the
    /// items of a wrapped SuggestVariableNameMacro.
    /// </summary>
    private class SuggestParameterNameMacro: IMacro {
      private string myArgumentName;
      private SuggestVariableNameMacro myMacro = new SuggestVariableNameMacro();
      /// <summary>
      /// A base name comes only from a reference expression whose Reference is non-null. Any other
      /// argument, or null, leaves myArgumentName null, and then only the wrapped macro's items are
      /// offered.
      /// </summary>
      public SuggestParameterNameMacro(IExpression value) {
        myArgumentName = value is IReferenceExpression && ((IReferenceExpression)value).Reference != null
          ? NamingUtil.GetBaseNameFromExpression(value) : null;
      }
      public string Name {
        get { return "SuggestParameterName"; }
      }
      public string Description {
        get { return "Suggest parameter name"; }
      }
      public string LongDescription {
        get { return ""; }
      }
      public string PlaceholderValue {
        get { return myMacro.PlaceholderValue; }
      }
      public MacroParameterDescription[] ParameterDescriptions {
        get {
          return new MacroParameterDescription[0];
        }
      }
      public string EvaluateQuickResult(IMacroParameter[] parameters, IExpressionContext context) {
        return null;
      }
      public ILookupItem[] EvaluateLookupItems(IMacroParameter[] parameters, IExpressionContext context) {
        ArrayList resultList = new ArrayList();
        PsiManager manager = PsiManager.GetInstance(context.Solution);
        IProjectItem projectItem = context.Editor.Document.ProjectItem;
        // The document is committed before its PSI file is taken, so the token lookup at
        // StartOffset runs against the current text.
        manager.Commit(projectItem);
        IFile psiFile = manager.GetPsiFile(projectItem);
        ITreeNode token = psiFile.ToTreeNode().FindTokenAt(context.StartOffset);
        NamingUtil.SuggestNamesAt(token, context.StartOffset, string.Empty);
        if (myArgumentName != null) {
          Name[] suggestedNames = NamingUtil.SuggestVariableNames(myArgumentName, NamingEntityKind.Parameter, string.Empty);
          foreach (Name name in suggestedNames)
            resultList.Add(new JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion.TextLookupItem(name.ToString()));
        }
        ILookupItem[] macroItems = myMacro.EvaluateLookupItems(parameters, context);
        // The wrapped macro may return null; in that case only the argument-based names are
        // returned.
        if (macroItems != null)
          foreach (ILookupItem lookupItem in macroItems)
            resultList.Add(lookupItem);
        return (ILookupItem[])resultList.ToArray(typeof(ILookupItem));
      }
    }

    /// <summary>
    /// Type choices for one template field. The types are held as pointers and resolved again when
    /// the lookup runs.
    /// </summary>
    private class TypeTemplateExpression: QuickFixUtil.QuickFixTemplateExpression {
      private ITypePointer[] myTypes;
      private ITypePointer myDefaultType;

      public TypeTemplateExpression(string suggestedName, IType[] types, IDeclaredType defaultType): base(suggestedName) {
        myTypes = new ITypePointer[types.Length];
        for(int i = 0; i < types.Length; i++)
          myTypes[i] = TypePointerFactory.CreatePointer(types[i]);
        myDefaultType = TypePointerFactory.CreatePointer(defaultType);
      }

      protected override ILookupItem[] GetLookupItems() {
        ArrayList result = new ArrayList(myTypes.Length);
        for(int i = 0; i < myTypes.Length; i++) {
          // A candidate is skipped if its pointer is null, if it no longer resolves, or if it is
          // not a declared, array or pointer type.
          if (myTypes[i] != null) {
            IType type = myTypes[i].Type;
            if (type != null && (type is IDeclaredType || type is IArrayType || type is IPointerType))
              result.Add(new JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion.TypeLookupItem(type));
          }
        }
        // When no candidate survives, the default type alone is offered. For example, a candidate
        // list that holds only a null type yields just the default.
        if(result.Count == 0)
          result.Add(new JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion.TypeLookupItem(myDefaultType.Type));
        return (ILookupItem[]) result.ToArray(typeof(ILookupItem));
      }
    }

    private Psi.IReference myReference;
    
    protected CreateFromUsageFixBase(Psi.IReference reference) {
      myReference = reference;
    }

    protected override bool IsValid {
      get {
        return Valid(myReference);
      }
    }

    /// <summary>
    /// The owner can be null when the context is not applicable.
    /// </summary>
    protected override ICollection AffectedElements() {
      Context context = GetContext();
      return new IElement[] {context.Owner};
    }

    protected string GetText(string entityString, bool useContext) {
      return GetText(entityString, useContext, myReference.GetName());
    }

    /// <summary>
    /// The name is qualified only when useContext is set and the reference has a qualifier. For
    /// example, owner N.Foo and name Bar give "N.Foo.Bar" in the message.
    /// </summary>
    protected string GetText(string entityString, bool useContext, string name) {
      if (useContext) {
        IQualifiableReference reference = myReference as IQualifiableReference;
        if (reference != null && reference.GetQualifier() != null) {
          Context context = GetContext();
          IMemberOwnerDeclaration owner = context.Owner;
          if (owner != null)
            name = owner.DeclaredElement.QualifiedName + "." + name;
        }
      }
      return Messages.GetMessage( "IDS_QFIX_CREATE_FROM_USAGE", entityString, name);
    }

    protected Psi.IReference Reference {
      get {
        return myReference;
      }
    }

    /// <summary>
    /// checkResolve is true here, so a reference that already resolves yields an empty context.
    /// </summary>
    protected virtual Context GetContext() {
      return GetContext(myReference as IQualifiableReference, true);
    }

    /// <summary>
    /// Returns a default Context, with Owner null and so not applicable, when the reference is
    /// null. It does the same when checkResolve is set and the resolve result is anything other
    /// than NOT_RESOLVED.
    /// </summary>
    protected static Context GetContext(IQualifiableReference reference, bool checkResolve) {
      Context result = new Context();

      if (reference == null)
        return result;

      IAccessContext context = reference.GetAccessContext();

      if (checkResolve && reference.CheckResolveResult() != ResolveErrorType.NOT_RESOLVED)
        return result;

      // && binds tighter than ||, so this reads (unqualified and only static access allowed) or
      // (qualified by a type). For example, a call to Foo.Bar() through the type name Foo makes
      // the member static.
      bool isStatic = context.GetQualifierKind() == QualifierKind.NONE &&
                      (context.GetStaticness() & Staticness.OnlyStatic) != 0 ||
                      context.GetQualifierKind() == QualifierKind.TYPE;
      result.IsStatic = isStatic;


      // Qualified case: the member goes into the qualifier's type, using only its first
      // declaration.
      if (reference.GetQualifier() != null) {

        ITypeElement typeElement = context.GetQualifierTypeElement();
        if (typeElement == null)
          return result;

        IDeclaration[] declarations = typeElement.GetDeclarations();
        if(declarations.Length > 0)
          result.Owner = declarations[0] as IMemberOwnerDeclaration;

        if (result.Owner != null) {
          // Interface members get no access modifier; members of any other type are public.
          result.Rights = result.Owner is IInterfaceDeclaration ? AccessRights.NONE : AccessRights.PUBLIC;

          ITypeMemberDeclaration[] typeMembers = result.Owner.MemberDeclarations;

          // The new member is anchored after the last existing member. In an empty type the anchor
          // is the token before the right brace, then the left brace, then the node at the type's
          // name.
          if (typeMembers.Length > 0) {
            result.Anchor = typeMembers[typeMembers.Length - 1];
          }
          else {
            IMemberOwnerDeclarationNode ownerDeclarationNode = (IMemberOwnerDeclarationNode)result.Owner.ToTreeNode();
            ITreeNode anchorNode =
                ownerDeclarationNode.RBrace != null ? ownerDeclarationNode.RBrace.GetPrevToken() : ownerDeclarationNode.LBrace;
            if (anchorNode == null)
              anchorNode = ownerDeclarationNode.FindNodeAt(ownerDeclarationNode.GetNameRange());
            if (anchorNode != null)
              result.Anchor = anchorNode.ToElement();
          }
        }
      }
      else {
        // Unqualified case: the member is private, anchored at the member that contains the
        // reference, and owned by that member's containing type.
        result.Rights = AccessRights.PRIVATE;
        result.Anchor = reference.GetElement().GetContainingTypeMemberDeclaration();
        if(result.Anchor != null)
          result.Owner = result.Anchor.GetContainingTypeDeclaration() as IMemberOwnerDeclaration;
      }

      // Scope is the containing type member when that member is itself a type declaration,
      // otherwise the containing type declaration.
      result.Scope = reference.GetElement().GetContainingTypeMemberDeclaration() as ITypeDeclaration;
      if (result.Scope == null)
        result.Scope = reference.GetElement().GetContainingTypeDeclaration();

      return result;
    }
    /// <summary>
    /// Builds the finder for the zero-based parameter index it is given.
    /// </summary>
    protected delegate QuickFixUtil.IFieldFinder ParamFinderConstructor(int paramNo);

    /// <summary>
    /// Renders existing parameters with "$n" type placeholders. For example, (ref int a, string b)
    /// with an empty arguments list gives "(ref $0 a,$1 b)".
    /// </summary>
    protected void CreateParametersText(StringBuilder pattern, IParameter[] parameters, ArrayList arguments) {
      CodeInsightUtil.Assert(parameters != null);

      pattern.Append('(');
      for (int i = 0; i < parameters.Length; i++) {
        if (i > 0)
          pattern.Append(',');
        IParameter parameter = parameters[i];
        if (parameter.Kind == ParameterKind.OUTPUT)
          pattern.Append("out ");
        else if (parameter.Kind == ParameterKind.REFERENCE)
          pattern.Append("ref ");
        QuickFixUtil.AddArg(pattern, arguments, parameter.Type);
        pattern.Append(' ');
        pattern.Append(Escape(parameter.ShortName));
      }
      pattern.Append(')');
    }

    /// <summary>
    /// Builds a parameter list from call arguments and adds two holders per argument, one for its
    /// type field "typeN" and one for its name field "paramN", in that order. For example, two
    /// arguments and an empty arguments list give "($0 param1,$1 param2)".
    /// </summary>
    protected void CreateParametersTemplate(StringBuilder templateText, IArgument[] args, ArrayList arguments, ArrayList holders, ParamFinderConstructor typeFinder, ParamFinderConstructor nameFinder) {
      templateText.Append('(');

      IDeclaredType objectType = Predefined.GetInstance(Reference.GetElement().GetManager().Solution).Type.Object;

      // i is one-based so that field names start at type1 and param1, while args is indexed with i
      // - 1.
      for (int i = 1; i <= args.Length; i++) {
        ParameterKind kind = args[i - 1].Kind;
        if (kind == ParameterKind.OUTPUT)
          templateText.Append("out ");
        else if (kind == ParameterKind.REFERENCE)
          templateText.Append("ref ");
        string typeName = "type" + i;

        IExpression value = args[i - 1].Value;
        IType[] types = null;
        // Candidate types come from the supertypes of the argument's type, and fall back to the
        // type itself. A null argument value gives object.
        if (value != null) {
          SuperTypeConstraint constraint = new SuperTypeConstraint(value.Type());
          types = constraint.GetTypesEffectively();
          if (types == null || types.Length == 0)
            types = new IType[] { value.Type() };
        }
        else
          types = new IType[] { objectType };

        IType argType = types[0];
        // The placeholder type is the first candidate, or object when that candidate is not a
        // declared, array or pointer type.
        if (!(argType is IDeclaredType || argType is IArrayType || argType is IPointerType))
          argType = objectType;

        QuickFixUtil.AddArg(templateText, arguments, argType);
        holders.Add(new QuickFixUtil.FieldHolder(CreateTypeTemplateField(typeName, types, objectType),
                                      typeFinder(i - 1)));

        templateText.Append(' ');
        string paramName = "param" + i;
        templateText.Append(paramName);
        MacroCallExpression macro = new MacroCallExpression(new SuggestParameterNameMacro(value));
        holders.Add(new QuickFixUtil.FieldHolder(new TemplateField(paramName, macro, 0),
                                      nameFinder(i - 1)));

        templateText.Append(',');
      }
      // Drops the trailing comma; with no arguments the result stays "()".
      if (args.Length > 0)
        templateText.Remove(templateText.Length - 1, 1);
      templateText.Append(')');
    }

    protected void ExecuteTemplate(IEditor editor, TextRange selectionRange, TemplateFieldInfo[] fields) {
      QuickFixUtil.ExecuteTemplate( TemplateManager.Instance, editor, selectionRange, fields );
    }

    /// <summary>
    /// Each holder's finder locates its range inside element, so the element must already be in the
    /// tree. Field order follows the holder list.
    /// </summary>
    protected void ExecuteTemplate(ArrayList templateArguments, IElement element, IEditor editor, TextRange selectionRange) {
      TemplateFieldInfo[] fields  = new TemplateFieldInfo[templateArguments.Count];
      for (int i = 0; i < templateArguments.Count; i++) 
        fields[i] = ((QuickFixUtil.FieldHolder)templateArguments[i]).GetInfo( element );

      ExecuteTemplate(editor, selectionRange, fields);
    }

    /// <summary>
    /// The suggested text is the first candidate's presentable name, or the default type's when
    /// there is no usable first candidate.
    /// </summary>
    protected static TemplateField CreateTypeTemplateField(string name, IType[] types, IDeclaredType defaultType) {
      string suggestedString = types.Length > 0 && types[0] != null
        ? types[0].PresentableName : defaultType.PresentableName;

      TypeTemplateExpression shortener = new TypeTemplateExpression(suggestedString, types, defaultType);
      return new TemplateField(name, shortener, 0);
    }
  }
}
