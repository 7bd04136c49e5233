/*
 * Supplies concrete node classes that add element-level behaviour on top of their stubs.
 * Expression classes compute Type(), and some also compile-time constants, from their operands,
 * falling back to the predefined Unknown type or ConstantValue.BAD_VALUE when a part is missing.
 * Declaration classes read and rewrite names and types through SharedImplUtil and
 * CSharpParserUtil. The for, using and struct classes edit child lists by delegating to the nodes
 * that own them, and GotoCaseStatement finds its target label by searching the enclosing switch.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Impl.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  // The node classes of the kinds whose generated stub the parser builds through Factory; each is
  // its stub plus the element interface the stub's visitors and callers take it as.

  internal class ForStatement : ForStatementStub, IForStatement, IForStatementNode
  {
    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitForStatement(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitForStatementNode(this);
    }

    // The initializer holds either one multiple local variable declaration or a list of
    // expressions; the iterator part holds only expressions.

    private IMultipleLocalVariableDeclarationNode InitializerDeclaration
    {
      // Null when there is no initializer; otherwise the initializer's Declaration, which may
      // itself be null.
      get
      {
        IForInitializerNode initializer = Initializer;
        if (initializer == null)
          return null;
        return initializer.Declaration;
      }
    }

    public ILocalVariableDeclaration AddInitializerDeclarationBefore(ILocalVariableDeclaration param, ILocalVariableDeclaration anchor)
    {
      // Adding a declarator needs an existing declaration: for "for (;;)" the method asserts and
      // returns null rather than creating one, unlike the expression adds below. param and anchor
      // are cast straight to IMultipleDeclarationMemberNode, so they must be such tree nodes.
      IMultipleLocalVariableDeclarationNode declaration = InitializerDeclaration;
      if (declaration == null)
      {
        Logger.Assert(false, "for statement has no declaration in its initializer");
        return null;
      }
      return (ILocalVariableDeclaration) declaration.AddDeclaratorBefore((IMultipleDeclarationMemberNode) param, (IMultipleDeclarationMemberNode) anchor);
    }

    public ILocalVariableDeclaration AddInitializerDeclarationAfter(ILocalVariableDeclaration param, ILocalVariableDeclaration anchor)
    {
      IMultipleLocalVariableDeclarationNode declaration = InitializerDeclaration;
      if (declaration == null)
      {
        Logger.Assert(false, "for statement has no declaration in its initializer");
        return null;
      }
      return (ILocalVariableDeclaration) declaration.AddDeclaratorAfter((IMultipleDeclarationMemberNode) param, (IMultipleDeclarationMemberNode) anchor);
    }

    public void RemoveInitializerDeclaration(ILocalVariableDeclaration param)
    {
      IMultipleLocalVariableDeclarationNode declaration = InitializerDeclaration;
      if (declaration != null)
        declaration.RemoveDeclarator((IMultipleDeclarationMemberNode) param);
    }

    private ForInitializerStub GetOrCreateInitializer()
    {
      // When the initializer is missing, an empty ForInitializerStub is created and installed, and
      // the node SetInitializer returns is used, so the expression adds always have a target. An
      // existing initializer must be a ForInitializerStub for the cast to hold;
      // GetOrCreateIterators works the same way.
      ForInitializerStub initializer = (ForInitializerStub) Initializer;
      if (initializer == null)
        initializer = (ForInitializerStub) SetInitializer(new ForInitializerStub());
      return initializer;
    }

    private ForIteratorStub GetOrCreateIterators()
    {
      ForIteratorStub iterators = (ForIteratorStub) Iterators;
      if (iterators == null)
        iterators = (ForIteratorStub) SetIterators(new ForIteratorStub());
      return iterators;
    }

    public IExpression AddInitializerExpressionBefore(IExpression param, IExpression anchor)
    {
      return (IExpression) GetOrCreateInitializer().AddExpressionBefore((IExpressionNode) param, (IExpressionNode) anchor);
    }

    public IExpression AddInitializerExpressionAfter(IExpression param, IExpression anchor)
    {
      return (IExpression) GetOrCreateInitializer().AddExpressionAfter((IExpressionNode) param, (IExpressionNode) anchor);
    }

    public void RemoveInitializerExpression(IExpression param)
    {
      // Removal never creates a part: with no initializer, or no iterator part below, nothing
      // happens.
      ForInitializerStub initializer = (ForInitializerStub) Initializer;
      if (initializer != null)
        initializer.RemoveExpression((IExpressionNode) param);
    }

    public IExpression AddIteratorExpressionBefore(IExpression param, IExpression anchor)
    {
      return (IExpression) GetOrCreateIterators().AddExpressionBefore((IExpressionNode) param, (IExpressionNode) anchor);
    }

    public IExpression AddIteratorExpressionAfter(IExpression param, IExpression anchor)
    {
      return (IExpression) GetOrCreateIterators().AddExpressionAfter((IExpressionNode) param, (IExpressionNode) anchor);
    }

    public void RemoveIteratorExpression(IExpression param)
    {
      ForIteratorStub iterators = (ForIteratorStub) Iterators;
      if (iterators != null)
        iterators.RemoveExpression((IExpressionNode) param);
    }
  }

  internal class ForeachStatement : ForeachStatementStub, IForeachStatement, IForeachStatementNode
  {
    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitForeachStatement(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitForeachStatementNode(this);
    }

    public string IteratorName
    {
      get
      {
        return SharedImplUtil.DeclaredName(IteratorNameInternal);
      }
    }
  }

  /// <summary>
  /// The iteration variable, a local variable whose scope is its foreach statement.
  /// </summary>
  internal class ForeachVariableDeclaration : ForeachVariableDeclarationStub, IForeachVariableDeclaration, ILocalVariable
  {
    public IType Type
    {
      get { return TypeFactory.CreateType(TypeUsage); }
    }

    public bool IsReadable
    {
      get { return true; }
    }

    /// <summary>
    /// C# does not let the loop assign its iteration variable.
    /// </summary>
    public bool IsWritable
    {
      get { return false; }
    }

    public void Accept(DeclaredElementVisitor visitor)
    {
      visitor.VisitLocalVariable(this);
    }

    public ISearchDomain GetAccessibilityDomain()
    {
      // The search domain is limited to the tree of the statement that contains this declaration.
      return new LocalAccessibilityDomain(GetContainingStatement().ToTreeNode());
    }

    public DeclaredElementType GetElementType()
    {
      return DeclaredElementType.LOCAL_VARIABLE;
    }

    public override string DeclaredName
    {
      get { return SharedImplUtil.DeclaredName(Name); }
    }

    public override void SetName(string name)
    {
      SharedImplUtil.ReplaceIdentifier(Name, name);
    }

    public override TextRange GetNameRange()
    {
      if (Name != null)
        return Name.GetRange();
      return TextRange.InvalidRange;
    }

    public override void SetType(IType type)
    {
      // CSharpParserUtil.TypeUsage builds a usage for the new type from the current one. If it
      // gives null, an assertion fires and the declaration keeps its old type.
      ITypeUsageNode typeUsage = CSharpParserUtil.TypeUsage(type, TypeUsage);
      if (typeUsage == null)
      {
        Logger.Assert(false);
        return;
      }
      SetTypeUsage(typeUsage);
    }
  }

  internal class GeneralCatchClause : GeneralCatchClauseStub, IGeneralCatchClause, IGeneralCatchClauseNode
  {
    /// <summary>
    /// "catch { }" catches everything, which the model treats as System.Exception.
    /// </summary>
    public IType ExceptionType
    {
      get
      {
        return Predefined.GetInstance(GetManager().Solution).Type.Exception;
      }
    }
  }

  internal class GotoCaseStatement : GotoCaseStatementStub, IGotoCaseStatement, IGotoCaseStatementNode
  {
    public bool IsGotoDefault
    {
      get
      {
        return DefaultKeyword != null;
      }
    }

    public ConstantValue LabelValue
    {
      get
      {
        // Both "goto default" and a missing or non-constant case expression give BAD_VALUE, so
        // Label tells them apart through IsGotoDefault.
        if (IsGotoDefault)
          return ConstantValue.BAD_VALUE;
        IExpression value = ValueExpression;
        if (value == null)
          return ConstantValue.BAD_VALUE;
        return value.CompileTimeConstantValue();
      }
    }

    /// <summary>
    /// The label of the nearest enclosing switch that this goto jumps to: "default:" for
    /// "goto default", otherwise the "case" label with an equal constant value. Labels of
    /// nested switches are not searched. Null when there is no such label.
    /// </summary>
    public ISwitchLabelStatement Label
    {
      get
      {
        // Climbs to the nearest enclosing switch statement, so a goto inside an inner switch
        // targets the inner one. Null comes back when there is no enclosing switch, or for a "goto
        // case" whose value is not constant.
        TreeElement switchStatement = (TreeElement) parent;
        while (switchStatement != null && switchStatement.type != ElementType.SWITCH_STATEMENT)
          switchStatement = switchStatement.parent;
        if (switchStatement == null)
          return null;

        bool isDefault = IsGotoDefault;
        ConstantValue value = LabelValue;
        if (!isDefault && value.IsBadValue())
          return null;
        return FindLabel((CompositeElement) switchStatement, isDefault, value);
      }
    }

    private static ISwitchLabelStatement FindLabel(CompositeElement owner, bool isDefault, ConstantValue value)
    {
      // Searches depth-first in document order and returns the first match, so with duplicate case
      // values the earliest label wins. Case labels match when value.Equals their LabelValue, and
      // default labels match only "goto default". A label's own children are not searched, and
      // nested switch statements are skipped: in "switch (x) { case 1: switch (y) { case 2: break;
      // } goto case 2; }" the goto finds no label, so Label is null.
      for (TreeElement child = owner.firstChild; child != null; child = child.nextSibling)
      {
        SwitchLabelStatement label = child as SwitchLabelStatement;
        if (label != null)
        {
          if (isDefault)
          {
            if (label.IsDefault)
              return label;
          }
          else if (!label.IsDefault && value.Equals(label.LabelValue))
            return label;
          continue;
        }
        if (child.type == ElementType.SWITCH_STATEMENT)
          continue;
        CompositeElement composite = child as CompositeElement;
        if (composite != null)
        {
          ISwitchLabelStatement result = FindLabel(composite, isDefault, value);
          if (result != null)
            return result;
        }
      }
      return null;
    }
  }

  internal class ParenthesizedExpression : ParenthesizedExpressionStub, IParenthesizedExpression
  {
    public override IType Type()
    {
      // Empty parentheses give Unknown and BAD_VALUE; otherwise the type and constant are those of
      // the inner expression.
      IExpression expression = Expression;
      if (expression != null)
        return expression.Type();
      return GetManager().Predefined.Type.Unknown;
    }

    public override bool IsCompileTimeConstant()
    {
      IExpression expression = Expression;
      return expression != null && expression.IsCompileTimeConstant();
    }

    protected override ConstantValue CompileTimeConstantValueInternal()
    {
      IExpression expression = Expression;
      if (expression == null)
        return ConstantValue.BAD_VALUE;
      return expression.CompileTimeConstantValue();
    }
  }

  internal class PostfixOperatorExpression : PostfixOperatorExpressionStub, IPostfixOperatorExpression, IPostfixOperatorExpressionNode
  {
    public PostfixOperatorType PostfixOperatorType
    {
      get
      {
        ITokenNode sign = OperatorSign;
        if (sign == null)
          return PostfixOperatorType.INVALID;
        // Only '++' and '--' map to an operator; a missing sign or any other token gives INVALID.
        switch (sign.GetTokenType())
        {
          case CSharpTokenType.PLUSPLUS:
            return PostfixOperatorType.PLUSPLUS;
          case CSharpTokenType.MINUSMINUS:
            return PostfixOperatorType.MINUSMINUS;
          default:
            return PostfixOperatorType.INVALID;
        }
      }
    }

    /// <summary>
    /// "x++" and "x--" have the type of x.
    /// </summary>
    public override IType Type()
    {
      IExpression operand = Operand;
      if (operand != null)
        return operand.Type();
      return GetManager().Predefined.Type.Unknown;
    }
  }

  internal class PredefinedTypeReference : PredefinedTypeReferenceStub
  {
  }

  internal class StructDeclaration : StructDeclarationStub, IStruct, IStructDeclaration, IStructDeclarationNode, IModifiersListOwnerNode
  {
    // ---------- IStruct: the struct as a declared element

    public void Accept(DeclaredElementVisitor visitor)
    {
      visitor.VisitStruct(this);
    }

    public DeclaredElementType GetElementType()
    {
      return DeclaredElementType.STRUCT;
    }

    public string QualifiedName
    {
      get { return SharedImplUtil.GetQualifiedNameWithCache(this); }
    }

    /// <summary>
    /// System.ValueType first, then the implemented interfaces as written.
    /// </summary>
    public IDeclaredType[] GetSuperTypes()
    {
      // Example: "struct S : I1, I2" gives [ValueType, I1, I2]; with no interfaces the result is
      // just [ValueType], one longer than the shared empty array.
      IDeclaredType[] interfaces = GetSuperTypesInternal();
      IDeclaredType[] result = new IDeclaredType[interfaces.Length + 1];
      result[0] = Predefined.GetInstance(GetManager().Solution).Type.ValueType;
      interfaces.CopyTo(result, 1);
      return result;
    }

    /// <summary>
    /// Created on the first use of Constructors and reused afterwards, so every call returns the
    /// same default constructor object.
    /// </summary>
    private IConstructor myDefaultConstructor = null;

    /// <summary>
    /// A struct always has the implicit parameterless constructor, so it follows the declared ones.
    /// </summary>
    public IConstructor[] Constructors
    {
      get
      {
        // The lock guards only the creation of the default constructor, so two threads cannot make
        // two; the array is built outside it. Example: two declared constructors give three
        // entries, with the default one at index 2.
        lock (this)
        {
          if (myDefaultConstructor == null)
            myDefaultConstructor = new JetBrains.MelbeTra.Psi.Impl.Special.DefaultConstructor(this);
        }
        IConstructorDeclaration[] declarations = ConstructorDeclarations;
        IConstructor[] result = new IConstructor[declarations.Length + 1];
        for (int i = 0; i < declarations.Length; i++)
          result[i] = (IConstructor) declarations[i].DeclaredElement;
        result[declarations.Length] = myDefaultConstructor;
        return result;
      }
    }

    public IConstantField[] Constants
    {
      get
      {
        // Array.CopyTo into the member-type array needs each declaration object to implement that
        // member interface as well, or it throws. Fields, Events, Indexers, Methods, Operators and
        // Properties below copy the same way.
        IConstantDeclaration[] declarations = ConstantDeclarations;
        IConstantField[] result = new IConstantField[declarations.Length];
        declarations.CopyTo(result, 0);
        return result;
      }
    }

    public IField[] Fields
    {
      get
      {
        IFieldDeclaration[] declarations = FieldDeclarations;
        IField[] result = new IField[declarations.Length];
        declarations.CopyTo(result, 0);
        return result;
      }
    }

    public IEvent[] Events
    {
      get
      {
        IEventDeclaration[] declarations = EventDeclarations;
        IEvent[] result = new IEvent[declarations.Length];
        declarations.CopyTo(result, 0);
        return result;
      }
    }

    public IIndexer[] Indexers
    {
      get
      {
        IIndexerDeclaration[] declarations = IndexerDeclarations;
        IIndexer[] result = new IIndexer[declarations.Length];
        declarations.CopyTo(result, 0);
        return result;
      }
    }

    public IMethod[] Methods
    {
      get
      {
        IMethodDeclaration[] declarations = MethodDeclarations;
        IMethod[] result = new IMethod[declarations.Length];
        declarations.CopyTo(result, 0);
        return result;
      }
    }

    public IOperator[] Operators
    {
      get
      {
        IOperatorDeclaration[] declarations = OperatorDeclarations;
        IOperator[] result = new IOperator[declarations.Length];
        declarations.CopyTo(result, 0);
        return result;
      }
    }

    public IProperty[] Properties
    {
      get
      {
        IPropertyDeclaration[] declarations = PropertyDeclarations;
        IProperty[] result = new IProperty[declarations.Length];
        declarations.CopyTo(result, 0);
        return result;
      }
    }

    /// <summary>
    /// The interfaces written after the colon, in source order; the implicit System.ValueType base
    /// is not included. An absent list gives the shared empty array.
    /// </summary>
    internal IDeclaredType[] GetSuperTypesInternal()
    {
      IDeclaredTypeUsageNode[] typeUsages = ImplementedInterfaceUsages;
      // Callers must not write into the result, because the empty case hands out
      // EmptyArray.DECLARED_TYPE itself.
      if (typeUsages == null || typeUsages.Length == 0)
        return EmptyArray.DECLARED_TYPE;
      IDeclaredType[] result = new IDeclaredType[typeUsages.Length];
      for (int i = 0; i < typeUsages.Length; i++)
        result[i] = TypeFactory.CreateType(typeUsages[i]);
      return result;
    }

    public override string DeclaredName
    {
      get
      {
        return SharedImplUtil.DeclaredName(NameInternal);
      }
    }

    public override void SetName(string name)
    {
      SharedImplUtil.ReplaceIdentifier(NameInternal, name);
    }

    public override TextRange GetNameRange()
    {
      // The name range covers only the identifier; without an identifier it is invalid.
      IIdentifierNode name = NameInternal;
      if (name != null)
        return name.GetRange();
      return TextRange.InvalidRange;
    }

    // Super-interface edits follow InterfaceDeclaration: a parsed "class A:B{}" supplies a ready
    // extends-list entry, which is then bound to the wanted interface.

    private IDeclaredTypeUsageNode FindSuperInterfaceUsage(IExtendsListNode extendsList, IInterface @interface)
    {
      // Resolves each entry's reference and compares the result with == against the wanted
      // interface. Entries with no qualification are skipped; the first match is returned, or null
      // if there is none.
      foreach (IDeclaredTypeUsageNode typeUsage in extendsList.ExtendedInterfaces)
      {
        IReferenceNameNode usageName = typeUsage.Qualification;
        if (usageName != null)
        {
          IReference usageReference = ((IReferenceName) usageName.ToElement()).Reference;
          if (usageReference.Resolve() == @interface)
            return typeUsage;
        }
      }
      return null;
    }

    private void AddSuperInterface(IInterface @interface, IInterface anchor, bool before)
    {
      IExtendsListNode extendsList = ImplementedInterfacesList;
      // With no implemented list yet, the temporary list itself is installed and its only entry
      // taken; otherwise only its entry is added next to the anchor.
      IClassDeclarationNode temp = (IClassDeclarationNode) GetManager().ElementFactory.CreateTypeMemberDeclaration("class A:B{}").ToTreeNode();
      IDeclaredTypeUsageNode newUsage = temp.ExtendsList.ExtendedInterfaces[0];
      IDeclaredTypeUsageNode insertedTypeUsage = null;
      if (extendsList == null)
      {
        SetImplementedInterfacesList(temp.ExtendsList);
        insertedTypeUsage = ImplementedInterfacesList.ExtendedInterfaces[0];
      }
      else
      {
        IDeclaredTypeUsageNode anchorUsage = null;
        // If no entry resolves to the anchor, an assertion fires and the method returns with the
        // struct unchanged; a null anchor is passed on as null to the list's add method.
        if (anchor != null)
        {
          anchorUsage = FindSuperInterfaceUsage(extendsList, anchor);
          if (anchorUsage == null)
          {
            Logger.Assert(false, "anchor interface is not in the implemented list");
            return;
          }
        }
        insertedTypeUsage = before
          ? extendsList.AddExtendedInterfaceBefore(newUsage, anchorUsage)
          : extendsList.AddExtendedInterfaceAfter(newUsage, anchorUsage);
      }

      // The rebinding works on the node the insertion returned, the one now in the struct's list,
      // so its written name becomes a reference to the wanted interface.
      Logger.Assert(insertedTypeUsage != null && insertedTypeUsage.Qualification != null);
      ((IReferenceName) insertedTypeUsage.Qualification.ToElement()).Reference.BindTo(@interface);
    }

    public void AddSuperInterfaceBefore(IInterface @interface, IInterface anchor)
    {
      AddSuperInterface(@interface, anchor, true);
    }

    public void AddSuperInterfaceAfter(IInterface @interface, IInterface anchor)
    {
      AddSuperInterface(@interface, anchor, false);
    }

    public void RemoveSuperInterface(IInterface @interface)
    {
      // Nothing happens when there is no list or when no entry resolves to the interface.
      IExtendsListNode extendsList = ImplementedInterfacesList;
      if (extendsList == null)
        return;
      IDeclaredTypeUsageNode typeUsage = FindSuperInterfaceUsage(extendsList, @interface);
      if (typeUsage != null)
        extendsList.RemoveExtendedInterface(typeUsage);
    }
  }

  internal class SwitchLabelStatement : SwitchLabelStatementStub, ISwitchLabelStatement, ISwitchLabelStatementNode
  {
    public bool IsDefault
    {
      get
      {
        ITokenNode keyword = Keyword;
        // Any label whose keyword is not 'default', including one with no keyword token, counts as
        // a case label.
        return keyword != null && keyword.GetTokenType() == CSharpTokenType.DEFAULT_KEYWORD;
      }
    }

    /// <summary>
    /// The constant after "case"; BAD_VALUE for "default:" or a value that is not constant.
    /// </summary>
    public ConstantValue LabelValue
    {
      get
      {
        if (IsDefault)
          return ConstantValue.BAD_VALUE;
        IExpression value = ValueExpression;
        if (value == null)
          return ConstantValue.BAD_VALUE;
        return value.CompileTimeConstantValue();
      }
    }
  }

  internal class ThisExpression : ThisExpressionStub, IThisExpression
  {
    /// <summary>
    /// "this" has the type of the class or struct it stands in.
    /// </summary>
    public override IType Type()
    {
      // When no enclosing type element is found, the type is Unknown.
      ITypeElement element = GetAccessContainingTypeElement();
      if (element == null)
        return GetManager().Predefined.Type.Unknown;
      return TypeFactory.CreateType(element);
    }
  }

  internal class TypeUsage : TypeUsageStub
  {
  }

  internal class TypeofExpression : TypeofExpressionStub, ITypeofExpression
  {
    public override IType Type()
    {
      // typeof(T) always has the predefined Type type, whatever T is.
      return GetManager().Predefined.Type.Type;
    }
  }

  internal class UnaryOperatorExpression : UnaryOperatorExpressionStub, IUnaryOperatorExpression, IUnaryOperatorExpressionNode
  {
    /// <summary>
    /// '+', '-', '!', '~', '++' and '--' each map to their own value. A missing sign or any other
    /// token gives INVALID, which Type() and the constant code treat as no usable operator.
    /// </summary>
    public UnaryOperatorType UnaryOperatorType
    {
      get
      {
        ITokenNode sign = OperatorSign;
        if (sign == null)
          return UnaryOperatorType.INVALID;
        switch (sign.GetTokenType())
        {
          case CSharpTokenType.PLUS:
            return UnaryOperatorType.PLUS;
          case CSharpTokenType.MINUS:
            return UnaryOperatorType.MINUS;
          case CSharpTokenType.EXCL:
            return UnaryOperatorType.EXCL;
          case CSharpTokenType.TILDE:
            return UnaryOperatorType.TILDE;
          case CSharpTokenType.PLUSPLUS:
            return UnaryOperatorType.PLUSPLUS;
          case CSharpTokenType.MINUSMINUS:
            return UnaryOperatorType.MINUSMINUS;
          default:
            return UnaryOperatorType.INVALID;
        }
      }
    }

    /// <summary>
    /// The return type of the predefined or user-defined operator chosen for the operand type;
    /// when none applies, "!" still gives bool and the others the operand type.
    /// </summary>
    public override IType Type()
    {
      IExpression operand = Operand;
      ITokenNode sign = OperatorSign;
      if (operand == null || sign == null)
        return GetManager().Predefined.Type.Unknown;
      IType operandType = operand.Type();
      UnaryOperatorType operatorType = UnaryOperatorType;
      // '++' and '--' return the operand type without an operator lookup. The other operators are
      // looked up in the predefined operator table by the sign's text and the operand type; with
      // no match, "!x" still gives bool and "-x" gives the type of x.
      if (operatorType == UnaryOperatorType.PLUSPLUS || operatorType == UnaryOperatorType.MINUSMINUS)
        return operandType;

      ISignOperator signOperator = Predefined.GetInstance(GetManager().Solution).Operator.GetUnaryOperator(sign.GetText(), operandType);
      if (signOperator != null)
        return signOperator.ReturnType;
      if (operatorType == UnaryOperatorType.EXCL)
        return GetManager().Predefined.Type.Bool;
      return operandType;
    }

    public override bool IsCompileTimeConstant()
    {
      IExpression operand = Operand;
      if (operand == null || !operand.IsCompileTimeConstant())
        return false;
      UnaryOperatorType operatorType = UnaryOperatorType;
      // Only '+', '-', '!' and '~' over a constant operand are constant, which matches the four
      // cases CompileTimeConstantValueInternal folds; '++' and '--' never are.
      return operatorType != UnaryOperatorType.PLUSPLUS && operatorType != UnaryOperatorType.MINUSMINUS && operatorType != UnaryOperatorType.INVALID;
    }

    protected override ConstantValue CompileTimeConstantValueInternal()
    {
      IExpression operand = Operand;
      if (operand == null)
        return ConstantValue.BAD_VALUE;
      ConstantValue value = operand.CompileTimeConstantValue();
      // The operand's value goes to the matching ConstantValue operator; a BAD_VALUE operand is
      // handed over as it is, and the result is whatever that operator returns.
      switch (UnaryOperatorType)
      {
        case UnaryOperatorType.PLUS:
          return ConstantValue.operatorPlus(value);
        case UnaryOperatorType.MINUS:
          return ConstantValue.operatorMinus(value);
        case UnaryOperatorType.EXCL:
          return ConstantValue.operatorExclamation(value);
        case UnaryOperatorType.TILDE:
          return ConstantValue.operatorTilde(value);
        default:
          return ConstantValue.BAD_VALUE;
      }
    }
  }

  internal class UncheckedExpression : UncheckedExpressionStub, IUncheckedExpression
  {
    /// <summary>
    /// An unchecked context changes only overflow checking, so the type and constant are those of
    /// the operand, with Unknown and BAD_VALUE when the operand is missing.
    /// </summary>
    public override IType Type()
    {
      IExpression operand = Operand;
      if (operand != null)
        return operand.Type();
      return GetManager().Predefined.Type.Unknown;
    }

    public override bool IsCompileTimeConstant()
    {
      IExpression operand = Operand;
      return operand != null && operand.IsCompileTimeConstant();
    }

    protected override ConstantValue CompileTimeConstantValueInternal()
    {
      IExpression operand = Operand;
      if (operand == null)
        return ConstantValue.BAD_VALUE;
      return operand.CompileTimeConstantValue();
    }
  }

  internal class UnsafeCodeAddressOfExpression : UnsafeCodeAddressOfExpressionStub, IUnsafeCodeAddressOfExpression
  {
    /// <summary>
    /// "&amp;x" is a pointer to the type of x.
    /// </summary>
    public override IType Type()
    {
      IExpression operand = Operand;
      if (operand == null)
        return GetManager().Predefined.Type.Unknown;
      // A new PointerType wraps the operand type on each call; with no operand the type is
      // Unknown.
      return new PointerType(operand.Type());
    }
  }

  internal class UnsafeCodeFixedPointerDeclaration : UnsafeCodeFixedPointerDeclarationStub, IUnsafeCodeFixedPointerDeclaration
  {
    public override string DeclaredName
    {
      get { return SharedImplUtil.DeclaredName(Name); }
    }

    public override void SetName(string name)
    {
      SharedImplUtil.ReplaceIdentifier(Name, name);
    }

    public override TextRange GetNameRange()
    {
      if (Name != null)
        return Name.GetRange();
      return TextRange.InvalidRange;
    }

    /// <summary>
    /// The pointer type is written once in the fixed statement and shared by all its declarators,
    /// so this retypes every pointer the statement declares.
    /// </summary>
    public override void SetType(IType type)
    {
      // A missing type usage, or a type CSharpParserUtil cannot express from it, fires an
      // assertion and leaves the statement as it was; otherwise the single usage node is replaced
      // in place.
      ITypeUsageNode oldTypeUsage = TypeUsage;
      if (oldTypeUsage == null)
      {
        Logger.Assert(false);
        return;
      }
      ITypeUsageNode typeUsage = CSharpParserUtil.TypeUsage(type, oldTypeUsage);
      if (typeUsage == null)
      {
        Logger.Assert(false);
        return;
      }
      ModifyUtil.ReplaceChild(oldTypeUsage, typeUsage);
    }
  }

  internal class UnsafeCodePointerAccessExpression : UnsafeCodePointerAccessExpressionStub, IUnsafeCodePointerAccessExpression
  {
    /// <summary>
    /// "p-&gt;m" is "(*p).m": the type of the member named after the arrow in the pointed-to type.
    /// </summary>
    public override IType Type()
    {
      IExpression pointer = PointerExpression;
      IIdentifierNode name = NameIdentifier;
      if (pointer == null || name == null)
        return GetManager().Predefined.Type.Unknown;
      // Every step must succeed, or the type is Unknown: the pointer expression must have a
      // pointer type whose element is a declared type with a type element. Example: for "p->X"
      // with p of type "S*", the members of S named "X" are checked in GetMembers order, and the
      // first field or property gives the type; a method or event with that name is passed over.
      IPointerType pointerType = pointer.Type() as IPointerType;
      if (pointerType == null)
        return GetManager().Predefined.Type.Unknown;
      IDeclaredType elementType = pointerType.ElementType as IDeclaredType;
      if (elementType == null)
        return GetManager().Predefined.Type.Unknown;
      ITypeElement typeElement = elementType.GetTypeElement();
      if (typeElement == null)
        return GetManager().Predefined.Type.Unknown;
      string memberName = name.Name;
      foreach (ITypeMember member in typeElement.GetMembers())
      {
        if (member.ShortName != memberName)
          continue;
        if (member is IField)
          return ((IField) member).Type;
        if (member is IProperty)
          return ((IProperty) member).Type;
      }
      return GetManager().Predefined.Type.Unknown;
    }
  }

  internal class UnsafeCodePointerIndirectionExpression : UnsafeCodePointerIndirectionExpressionStub, IUnsafeCodePointerIndirectionExpression
  {
    /// <summary>
    /// "*p" has the element type of the pointer p.
    /// </summary>
    public override IType Type()
    {
      IExpression operand = Operand;
      if (operand != null)
      {
        // Any operand that is missing or not pointer-typed gives Unknown.
        IPointerType pointerType = operand.Type() as IPointerType;
        if (pointerType != null)
          return pointerType.ElementType;
      }
      return GetManager().Predefined.Type.Unknown;
    }
  }

  internal class UnsafeCodeSizeOfExpression : UnsafeCodeSizeOfExpressionStub, IUnsafeCodeSizeOfExpression
  {
    /// <summary>
    /// Every sizeof expression has type int, whatever its operand.
    /// </summary>
    public override IType Type()
    {
      return GetManager().Predefined.Type.Int;
    }
  }

  internal class UsingAliasDirective : UsingAliasDirectiveStub, IUsingAliasDirective, IUsingAliasDirectiveNode
  {
    public string AliasName
    {
      get
      {
        return SharedImplUtil.DeclaredName(Alias);
      }
    }
  }

  internal class UsingStatement : UsingStatementStub, IUsingStatement
  {
    public ILocalVariableDeclaration AddVariableDeclarationBefore(ILocalVariableDeclaration param, ILocalVariableDeclaration anchor)
    {
      // Like the for statement's declarator adds, these need an existing declaration: without one
      // they fire an assertion and return null, and removal does nothing.
      IMultipleLocalVariableDeclarationNode declaration = Declaration;
      if (declaration == null)
      {
        Logger.Assert(false, "using statement declares no variables");
        return null;
      }
      return (ILocalVariableDeclaration) declaration.AddDeclaratorBefore((IMultipleDeclarationMemberNode) param, (IMultipleDeclarationMemberNode) anchor);
    }

    public ILocalVariableDeclaration AddVariableDeclarationAfter(ILocalVariableDeclaration param, ILocalVariableDeclaration anchor)
    {
      IMultipleLocalVariableDeclarationNode declaration = Declaration;
      if (declaration == null)
      {
        Logger.Assert(false, "using statement declares no variables");
        return null;
      }
      return (ILocalVariableDeclaration) declaration.AddDeclaratorAfter((IMultipleDeclarationMemberNode) param, (IMultipleDeclarationMemberNode) anchor);
    }

    public void RemoveVariableDeclaration(ILocalVariableDeclaration param)
    {
      IMultipleLocalVariableDeclarationNode declaration = Declaration;
      if (declaration != null)
        declaration.RemoveDeclarator((IMultipleDeclarationMemberNode) param);
    }
  }

}
