/*
 * Defines NUnit fixtures that each exercise one or more quick fixes. Every fixture derives from
 * QuickFixTestBase, names its own test data folder through LocalTestDataPath, and overrides
 * CreateQuickFix. That override asks GetTypedElementFromEditor for a syntax element of a given
 * type from the TestEditor and builds the fix from it. Fixtures covering several fixes either try
 * element kinds in a fixed order, taking the first that is not null, or switch on the string
 * GetTipText returns for the element. The test methods only call the inherited DoNamedTest or
 * DoNamedTest2.
 */
namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Test
{
  using EnvDTE;
  using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;
  using JetBrains.MelbeTra.Editor.Test;
  using JetBrains.MelbeTra.Psi;
  using JetBrains.MelbeTra.Util;
  using NUnit.Framework;

  [TestFixture]  
  public class CallTest : QuickFixTestBase
  {
    /// <summary>
    /// Relative folder for this fixture's data; the verbatim string keeps the backslash as a
    /// literal path separator.
    /// </summary>
    protected override string LocalTestDataPath
    {
      get { return @"codeInsight\QuickFixes\Call"; }
    }

    /// <summary>
    /// Tries three ways to find the call site, in order, and the first match wins. If the editor
    /// yields both a reference expression and a reference name, the method-call fix is chosen.
    /// </summary>
    protected override IQuickFix CreateQuickFix(TestEditor editor)
    {
      IReferenceExpression referenceExpression = (IReferenceExpression) GetTypedElementFromEditor(editor, typeof (IReferenceExpression));      
      if (referenceExpression != null)
        return new CallMethodFix(referenceExpression.Reference);

      // When no reference expression is found, a reference name is used; its object creation
      // expression becomes the target of the constructor fix.
      IReferenceName referenceName = (IReferenceName) GetTypedElementFromEditor(editor, typeof (IReferenceName));      
      if (referenceName != null)
        return new CallConstructorFix((IObjectCreationExpressionNode)ObjectCreationExpressionNavigator.GetByReferenceName(referenceName).ToTreeNode());

      // Last resort: walk up from the source token through Parent links until a predefined type
      // reference node is met. Its grandparent is cast to an object creation node, so that node
      // must sit exactly two levels above; otherwise the cast throws InvalidCastException.
      for (ITreeNode node = JetBrains.MelbeTra.Actions.DataContextUtil.GetSourceTokenFromEditor(editor);
           node != null; node = node.Parent)
      {
        if (node is IPredefinedTypeReferenceNode)
          return new CallConstructorFix((IObjectCreationExpressionNode)node.Parent.Parent);
      }
      // Reached only when none of the three lookups matched. The return after Assert(false) exists
      // because the compiler requires a value on every path.
      Assert(false);
      return null;
    }

    #region Tests

    /// <summary>
    /// Each case delegates to the inherited runner; the test names select the data under
    /// LocalTestDataPath only as far as the base class uses them.
    /// </summary>
    [Test] public void testMethod01()      { DoNamedTest2(); }
    [Test] public void testConstructor01() { DoNamedTest2(); }
    [Test] public void testConstructor02() { DoNamedTest2(); }

    #endregion Tests
  }

  [TestFixture]  
  public class CastInArgumentTest : QuickFixTestBase
  {
    protected override string LocalTestDataPath
    {
      get { return @"codeInsight\QuickFixes\CastInArgument"; }
    }

    /// <summary>
    /// The argument at the editor is the only input; the assertion message flags data files that
    /// lack an argument there, before the fix is built.
    /// </summary>
    protected override IQuickFix CreateQuickFix(TestEditor editor)
    {
      IArgument argument = (IArgument) GetTypedElementFromEditor(editor, typeof (IArgument));      
      Assertion.Assert("Invalid test data", argument != null);

      return new CastInArgumentFix(argument);
    }

    #region Tests

    [Test] public void test01() { DoNamedTest(); }
    [Test] public void test02() { DoNamedTest(); }
    [Test] public void test03() { DoNamedTest(); }

    #endregion Tests
  }

  [TestFixture]  
  public class CastInAssignmentTest : QuickFixTestBase
  {
    protected override string LocalTestDataPath
    {
      get { return @"codeInsight\QuickFixes\CastInAssignment"; }
    }

    /// <summary>
    /// Builds the assignment cast fix from the assignment expression the editor yields; data
    /// without one fails the assertion first.
    /// </summary>
    protected override IQuickFix CreateQuickFix(TestEditor editor)
    {
      IAssignmentExpression assignmentExpression =
        (IAssignmentExpression) GetTypedElementFromEditor(editor, typeof (IAssignmentExpression));      
      Assertion.Assert("Invalid test data", assignmentExpression != null);

      return new CastInAssignmentFix(assignmentExpression);
    }

    #region Tests

    [Test] public void test01()             { DoNamedTest(); }
    [Test] public void test02()             { DoNamedTest(); }
    /// <summary>
    /// Cases covering integral types and nested types use DoNamedTest2, while the first two use
    /// DoNamedTest.
    /// </summary>
    [Test] public void testIntegralTypes()  { DoNamedTest2(); }
    [Test] public void testIntegralTypes2() { DoNamedTest2(); }
    [Test] public void testInnerTypes()     { DoNamedTest2(); }

    #endregion Tests
  }

  [TestFixture]
  public class CastInBinaryTest : QuickFixTestBase
  {
    protected override string LocalTestDataPath
    {
      get { return @"codeInsight\QuickFixes\CastInBinary"; }
    }

    /// <summary>
    /// A binary expression takes priority. An assignment expression is the fallback, and both are
    /// handed to the same CastInBinaryFix constructor.
    /// </summary>
    protected override IQuickFix CreateQuickFix(TestEditor editor)
    {
      IBinaryExpression binaryExpression =
        (IBinaryExpression) GetTypedElementFromEditor(editor, typeof (IBinaryExpression));      
      if (binaryExpression != null)
        return new CastInBinaryFix(binaryExpression);

      IAssignmentExpression assignmentExpression =
        (IAssignmentExpression) GetTypedElementFromEditor(editor, typeof (IAssignmentExpression));      
      if (assignmentExpression != null)
        return new CastInBinaryFix(assignmentExpression);

      // Neither element kind was found, so the data file does not fit this fixture.
      Assert(false);
      return null;
    }

    #region Tests

    [Test] public void testAssign01() { DoNamedTest2(); }
    [Test] public void testBinary01() { DoNamedTest2(); }

    #endregion Tests
  }

  [TestFixture]  
  public class CastInReturnTest : QuickFixTestBase
  {
    protected override string LocalTestDataPath
    {
      get { return @"codeInsight\QuickFixes\CastInReturn"; }
    }

    /// <summary>
    /// The return statement is passed to the fix as the lookup yields it, with no check of its own
    /// here.
    /// </summary>
    protected override IQuickFix CreateQuickFix(TestEditor editor)
    {
      IReturnStatement returnStatement = (IReturnStatement) GetTypedElementFromEditor(editor, typeof (IReturnStatement));      

      return new CastInReturnFix(returnStatement);
    }

    #region Tests

    [Test] public void test01() { DoNamedTest(); }

    #endregion Tests
  }

  [TestFixture]  
  public class CastToCommonTypeTest : QuickFixTestBase
  {
    protected override string LocalTestDataPath
    {
      get { return @"codeInsight\QuickFixes\CastToCommonType"; }
    }

    /// <summary>
    /// The conditional ternary expression must exist. Its branches are what CastToCommonTypeFix
    /// works on, judged by the fix's name.
    /// </summary>
    protected override IQuickFix CreateQuickFix(TestEditor editor)
    {
      IConditionalTernaryExpression temp = 
        (IConditionalTernaryExpression) GetTypedElementFromEditor(editor, typeof (IConditionalTernaryExpression));
      Assert(temp != null);

      return new CastToCommonTypeFix(temp);
    }

    #region Tests

    [Test] public void test01() { DoNamedTest(); }

    #endregion Tests
  }

  [TestFixture]  
  public class ChangeArgumentKindTest : QuickFixTestBase
  {
    protected override string LocalTestDataPath
    {
      get { return @"codeInsight\QuickFixes\ChangeArgument"; }
    }

    /// <summary>
    /// Builds the argument-kind fix from the argument at the editor and asserts that one was found.
    /// </summary>
    protected override IQuickFix CreateQuickFix(TestEditor editor)
    {
      IArgument argument = (IArgument) GetTypedElementFromEditor(editor, typeof (IArgument));      
      Assert(argument != null);

      return new ChangeArgumentKindFix(argument);
    }

    #region Tests

    [Test] public void test01() { DoNamedTest(); }
    [Test] public void test02() { DoNamedTest(); }

    #endregion Tests
  }

  [TestFixture]  
  public class ChangeForeachVarTypeTest : QuickFixTestBase
  {
    protected override string LocalTestDataPath
    {
      get { return @"codeInsight\QuickFixes\ChangeForeachVarType"; }
    }

    /// <summary>
    /// Three preconditions are checked in sequence: the foreach statement, its iterator declaration
    /// and its collection expression. Each later step dereferences the earlier result.
    /// </summary>
    protected override IQuickFix CreateQuickFix(TestEditor editor)
    {
      IForeachStatement foreachStatement =
        (IForeachStatement) GetTypedElementFromEditor(editor, typeof (IForeachStatement));
      Assert(foreachStatement != null);

      IForeachVariableDeclaration iteratorDeclaration = foreachStatement.IteratorDeclaration;
      Assert(iteratorDeclaration != null);

      IExpression collection = foreachStatement.Collection;
      Assert(collection != null);

      // The target type is derived rather than read from data. The collection expression's type
      // goes through CollectionTypeUtil.ElementTypeByCollectionType, and the result becomes the
      // new type for the iterator variable.
      IType collectionElementType = CollectionTypeUtil.ElementTypeByCollectionType(collection.Type());
      return new ChangeForeachVarTypeFix(iteratorDeclaration, collectionElementType);
    }

    #region Tests

    [Test] public void test01() { DoNamedTest(); }

    #endregion Tests
  }

  [TestFixture]  
  public class ChangeSignatureTest : QuickFixTestBase
  {
    protected override string LocalTestDataPath
    {
      get { return @"codeInsight\QuickFixes\ChangeSignature"; }
    }

    /// <summary>
    /// The reference expression must resolve to a method. The two navigator calls climb from that
    /// expression to the argument holding it and then to the enclosing object creation expression,
    /// whose type reference is resolved as a delegate.
    /// </summary>
    protected override IQuickFix CreateQuickFix(TestEditor editor)
    {
      IReferenceExpression invocationExpression = (IReferenceExpression) GetTypedElementFromEditor(editor, typeof (IReferenceExpression));      
      Assert(invocationExpression != null);

      IReference constructorReference = invocationExpression.Reference;
      Assert(constructorReference != null && constructorReference.Resolve() is IMethod);

      IObjectCreationExpression newExpression =
        ObjectCreationExpressionNavigator.GetByArgument(ArgumentNavigator.GetByValue(invocationExpression));
      IDelegate delegateDeclaration = newExpression.TypeReference.Resolve() as IDelegate;
      // The tip text picks which side changes. "d" alters the delegate's signature and "m" alters
      // the method's; both fixes get the same delegate and reference, and any other text fails.
      switch(QuickFixTestBase.GetTipText(invocationExpression))
      { 
        case "d":
          return new ChangeDelegateSignatureFix(delegateDeclaration, constructorReference);
        case "m":
          return new ChangeMethodSignatureFix(delegateDeclaration, constructorReference);
      }
      Assert(false);
      return null;
    }

    #region Tests

    [Test] public void testDelegate01() { DoNamedTest2(); }
    [Test] public void testMethod01()   { DoNamedTest2(); }

    #endregion Tests
  }

  [TestFixture]  
  public class ChangeTypeTest : QuickFixTestBase
  {
    protected override string LocalTestDataPath
    {
      get { return @"codeInsight\QuickFixes\ChangeType"; }
    }

    /// <summary>
    /// Four contexts are tried in this order: assignment, argument, initializer, return. An
    /// assignment found first wins even if the editor also yields one of the later kinds.
    /// </summary>
    protected override IQuickFix CreateQuickFix(TestEditor editor)
    {
      IAssignmentExpression assignmentExpression =
        (IAssignmentExpression) GetTypedElementFromEditor(editor, typeof (IAssignmentExpression));
      if (assignmentExpression != null)
        return new ChangeTypeInAssignmentFix(assignmentExpression);

      IArgument argument = (IArgument) GetTypedElementFromEditor(editor, typeof (IArgument));
      if (argument != null)
      {
        // For an argument, "param" and "var" choose between two different argument fixes. Any
        // other tip text asserts and returns null without trying the later contexts.
        switch(QuickFixTestBase.GetTipText(argument))
        {
          case "param":
            return new ChangeTypeInArgumentFix(argument);
          case "var":
            return new ChangeArgTypeInArgumentFix(argument);
        }
        Assert(false);
        return null;
      }

      IExpressionInitializer initializer =
        (IExpressionInitializer) GetTypedElementFromEditor(editor, typeof (IExpressionInitializer));
      // The fix receives the initializer's Value, the expression, rather than the initializer node
      // itself.
      if (initializer != null)
        return new ChangeTypeInInitializerFix(initializer.Value);

      IReturnStatement returnStatement =
        (IReturnStatement) GetTypedElementFromEditor(editor, typeof (IReturnStatement));
      if (returnStatement != null)
      {
        // For a return statement, "void" builds MakeVoidFix and "ret" builds
        // ChangeTypeInReturnFix; an unknown key fails.
        switch(QuickFixTestBase.GetTipText(returnStatement))
        {
          case "void":
            return new MakeVoidFix(returnStatement);
          case "ret":
            return new ChangeTypeInReturnFix(returnStatement);
        }
        Assert(false);
        return null;
      }

      Assert(false);
      return null;
    }

    #region Tests

    [Test] public void testVoid01()   { DoNamedTest2(); }
    [Test] public void testReturn01() { DoNamedTest2(); }
    [Test] public void testArg()      { DoNamedTest(); }
    [Test] public void testVarArg()   { DoNamedTest(); }

    #endregion Tests
  }

  [TestFixture]  
  public class ChooseTypeTest : QuickFixTestBase
  {
    protected override string LocalTestDataPath
    {
      get { return @"codeInsight\QuickFixes\ChooseType"; }
    }

    /// <summary>
    /// Checks a reference name before a reference expression and passes the Reference of whichever
    /// is found first to the same ChooseTypeFix.
    /// </summary>
    protected override IQuickFix CreateQuickFix(TestEditor editor)
    {
      IReferenceName referenceName = 
        (IReferenceName) GetTypedElementFromEditor(editor, typeof (IReferenceName));
      if (referenceName != null)
        return new ChooseTypeFix(referenceName.Reference);

      IReferenceExpression referenceExpression =
        (IReferenceExpression) GetTypedElementFromEditor(editor, typeof (IReferenceExpression));
      if (referenceExpression != null)
        return new ChooseTypeFix(referenceExpression.Reference);

      Assert(false);
      return null;
    }

    #region Tests

    [Test] public void test01() { DoNamedTest(); }
    #endregion Tests
  }

  [TestFixture]  
  public class CommentCodeTest : QuickFixTestBase
  {
    protected override string LocalTestDataPath
    {
      get { return @"codeInsight\QuickFixes\CommentCode"; }
    }

    /// <summary>
    /// Whatever type member declaration the editor yields, field or other member, goes to the same
    /// CommentUnusedMemberFix.
    /// </summary>
    protected override IQuickFix CreateQuickFix(TestEditor editor)
    {
      ITypeMemberDeclaration typeMemberDeclaration =
        (ITypeMemberDeclaration) GetTypedElementFromEditor(editor, typeof(ITypeMemberDeclaration));
      Assert(typeMemberDeclaration != null);
      return new CommentUnusedMemberFix(typeMemberDeclaration);
    }

    #region Tests
    
    [Test] public void testUnusedField01() { DoNamedTest2(); }
    [Test] public void testUnusedMember01() { DoNamedTest2(); }
    [Test] public void testUnusedMember02() { DoNamedTest2(); }

    #endregion Tests  
  }

  [TestFixture]  
  public class CreateFromUsageTest : QuickFixTestBase
  {
    protected override string LocalTestDataPath
    {
      get { return @"codeInsight\QuickFixes\CreateFromUsage"; }
    }

    /// <summary>
    /// Collects one IReference from the first available source: a reference expression's Reference,
    /// else an object creation's ConstructorReference, else a constructor initializer's Reference.
    /// If all three are absent the assertion fails.
    /// </summary>
    protected override IQuickFix CreateQuickFix(TestEditor editor)
    {
      IReference reference = null;
      
      IReferenceExpression referenceExpression =
        (IReferenceExpression) GetTypedElementFromEditor(editor, typeof (IReferenceExpression));
      if (referenceExpression != null)
        reference = referenceExpression.Reference;
      else
      {
        IObjectCreationExpression newExpression =
          (IObjectCreationExpression) GetTypedElementFromEditor(editor, typeof (IObjectCreationExpression));
        if (newExpression != null)
          reference = newExpression.ConstructorReference;
        else
        {
          IConstructorInitializer initializer =
            (IConstructorInitializer) GetTypedElementFromEditor(editor, typeof (IConstructorInitializer));
          if (initializer != null)
            reference = initializer.Reference;
        }
      }
      Assert(reference != null);
      // The tip text is read from the reference's element, not from the enclosing node, and it
      // selects one of nine create-from-usage fixes. For example, "inner" builds a nested class
      // from the new expression, while "class" builds a top-level one.
      string key = QuickFixTestBase.GetTipText(reference.GetElement());
      switch(key)
      {
        case "delegate":
          return new CreateMethodForDelegateFix(reference);
        case "method":
          return new CreateMethodFromUsageFix(reference);
        case "class":
          return new CreateClassFromNewFix(reference);
        case "inner":
          return new CreateNestedClassFromNewFix(reference);
        case "property":
          return new CreatePropertyFromUsageFix(reference);
        case "field":
          return new CreateFieldFromUsageFix(reference);
        case "var":
          return new CreateLocalVarFromUsageFix(reference);
        case "constructor":
          return new CreateConstructorFromUsageFix(reference);
        case "overload":
          return new CreateMethodOverloadFix(reference);
      }
      // Keys outside the nine cases fail here, so each new data file must use one of them.
      Assert(false);
      return null;
    }

    #region Tests

    /// <summary>
    /// Cases are grouped by the key their data is expected to carry: method, qualified method,
    /// delegate, class, inner class, property, local var, field, constructor and overload.
    /// </summary>
    [Test] public void testMethod01() { DoNamedTest2(); }
    [Test] public void testMethod02() { DoNamedTest2(); }
    [Test] public void testMethod03() { DoNamedTest2(); }
    [Test] public void testMethod04() { DoNamedTest2(); }
    [Test] public void testMethod05() { DoNamedTest2(); }

    [Test] public void testQualifiedMethod01() { DoNamedTest2(); }
    [Test] public void testQualifiedMethod02() { DoNamedTest2(); }
    [Test] public void testQualifiedMethod03() { DoNamedTest2(); }
    [Test] public void testQualifiedMethod04() { DoNamedTest2(); }
    [Test] public void testQualifiedMethod05() { DoNamedTest2(); }
    
    [Test] public void testDelegate01() { DoNamedTest2(); }
    [Test] public void testDelegate02() { DoNamedTest2(); }
    [Test] public void testDelegate03() { DoNamedTest2(); }
    [Test] public void testDelegate04() { DoNamedTest2(); }
    [Test] public void testDelegate05() { DoNamedTest2(); }

    [Test] public void testClass01() { DoNamedTest2(); }
    [Test] public void testClass02() { DoNamedTest2(); }
    [Test] public void testClass03() { DoNamedTest2(); }
    [Test] public void testClass04() { DoNamedTest2(); }

    [Test] public void testInnerClass01() { DoNamedTest2(); }
    [Test] public void testInnerClass02() { DoNamedTest2(); }
    [Test] public void testInnerClass03() { DoNamedTest2(); }
    [Test] public void testInnerClass04() { DoNamedTest2(); }

    [Test] public void testProperty01()   { DoNamedTest2(); }
    [Test] public void testProperty02()   { DoNamedTest2(); }
    [Test] public void testLocalVar01()   { DoNamedTest2(); }
    [Test] public void testLocalVar02()   { DoNamedTest2(); }
    [Test] public void testField01()      { DoNamedTest2(); }
    [Test] public void testField02()      { DoNamedTest2(); }

    [Test] public void testConstructor01() { DoNamedTest2(); }
    [Test] public void testConstructor02() { DoNamedTest2(); }
    [Test] public void testConstructor03() { DoNamedTest2(); }
    [Test] public void testConstructor04() { DoNamedTest2(); }
    [Test] public void testConstructor05() { DoNamedTest2(); }
    [Test] public void testConstructor06() { DoNamedTest2(); }
    [Test] public void testOverload01() { DoNamedTest2(); }

    #endregion Tests
  }

  [TestFixture]  
  public class FixOperatorParamTypeTest : QuickFixTestBase
  {
    /// <summary>
    /// Builds the parameter-type fix from the sign operator declaration; the unary and binary cases
    /// both use this same lookup.
    /// </summary>
    protected override IQuickFix CreateQuickFix(TestEditor editor)
    {
      ISignOperatorDeclaration declaration = (ISignOperatorDeclaration) GetTypedElementFromEditor(editor,typeof(ISignOperatorDeclaration));
      Assert(declaration != null);
      return new FixOperatorParamTypeFix(declaration);
    }
    
    protected override string LocalTestDataPath
    {
      get { return @"codeInsight\QuickFixes\FixParamType"; }
    }

    #region Tests

    [Test] public void testUnary01() { DoNamedTest(); }
    [Test] public void testBinary01() { DoNamedTest(); }

    #endregion Tests
  }

  [TestFixture]  
  public class FixOperatorTypeTest : QuickFixTestBase
  {
    /// <summary>
    /// Uses the same operator-declaration lookup as the previous fixture, but builds
    /// FixOperatorTypeFix against its own data folder.
    /// </summary>
    protected override IQuickFix CreateQuickFix(TestEditor editor)
    {
      ISignOperatorDeclaration declaration = (ISignOperatorDeclaration) GetTypedElementFromEditor(editor,typeof(ISignOperatorDeclaration));
      Assert(declaration != null);
      return new FixOperatorTypeFix(declaration);
    }

    protected override string LocalTestDataPath
    {
      get { return @"codeInsight\QuickFixes\FixType"; }
    }

    #region Tests

    [Test] public void test01() { DoNamedTest(); }
    #endregion Tests
  }

  [TestFixture]  
  public class FixSignatureTest : QuickFixTestBase
  {
    protected override string LocalTestDataPath
    {
      get { return @"codeInsight\QuickFixes\FixSignature"; }
    }

    /// <summary>
    /// The fix is built from the declaration's DeclaredElement, the symbol, rather than from the
    /// syntax node.
    /// </summary>
    protected override IQuickFix CreateQuickFix(TestEditor editor)
    {
      ITypeMemberDeclaration typeMemberDeclaration =
        (ITypeMemberDeclaration) GetTypedElementFromEditor(editor, typeof(ITypeMemberDeclaration));
      Assert(typeMemberDeclaration != null);
      return new FixSignatureFix(typeMemberDeclaration.DeclaredElement);  
    }

    #region Tests

    [Test] public void test01() { DoNamedTest(); }
    [Test] public void test02() { DoNamedTest(); }
    [Test] public void test03() { DoNamedTest(); }
    [Test] public void test04() { DoNamedTest(); }

    #endregion Tests  
  }

  [TestFixture]  
  public class GenerateArgumentStubsTest : QuickFixTestBase
  {
    protected override string LocalTestDataPath
    {
      get { return @"codeInsight\QuickFixes\GenerateArgumentStubs"; }
    }

    /// <summary>
    /// Needs an invocation whose invoked expression is a reference expression. The fix gets that
    /// reference plus the count of arguments already present; for a call written with two
    /// arguments, Arguments.Length is 2.
    /// </summary>
    protected override IQuickFix CreateQuickFix(TestEditor editor)
    {
      IInvocationExpression invocationExpression = 
        (IInvocationExpression) GetTypedElementFromEditor(editor, typeof (IInvocationExpression));
      IReferenceExpression refExpression = invocationExpression.InvokedExpression as IReferenceExpression;
      Assert(invocationExpression != null && refExpression != null);

      return
        new GenerateArgumentStubsFix(refExpression.Reference, invocationExpression.Arguments.Length);
    }

    #region Tests

    [Test] public void test01() { DoNamedTest(); }
    [Test] public void test02() { DoNamedTest(); }

    #endregion Tests  
  }

  [TestFixture]  
  public class GenerateSwitchLabelsTest : QuickFixTestBase
  {
    protected override string LocalTestDataPath
    {
      get { return @"codeInsight\QuickFixes\GenerateSwitchLabels"; }
    }

    /// <summary>
    /// The parameter is named textControl, but it is the same TestEditor the other fixtures
    /// receive. The fix is built from the enclosing block.
    /// </summary>
    protected override IQuickFix CreateQuickFix(TestEditor textControl)
    {
      IBlock block = (IBlock) GetTypedElementFromEditor(textControl, typeof(IBlock));
      Assert(block != null);
      return new GenerateSwitchLabelsFix(block);
    }

    #region Tests

    [Test] public void test01() { DoNamedTest(); }

    #endregion Tests  
  }

  [TestFixture]  
  public class ImplementEnumerableTest : QuickFixTestBase
  {
    protected override string LocalTestDataPath
    {
      get { return @"codeInsight\QuickFixes\ImplementEnumerable"; }
    }

    /// <summary>
    /// After checking the foreach statement and its collection, passes only the collection's
    /// computed type to ImplementEnumerableFix.
    /// </summary>
    protected override IQuickFix CreateQuickFix(TestEditor editor)
    {
      IForeachStatement foreachStatement =
        (IForeachStatement) GetTypedElementFromEditor(editor, typeof(IForeachStatement));
      Assert(foreachStatement != null);

      IExpression collection = foreachStatement.Collection;
      Assert(collection != null);

      return new ImplementEnumerableFix(collection.Type());
    }

    #region Tests

    [Test] public void test01() { DoNamedTest(); }

    #endregion Tests  
  }

  [TestFixture]  
  public class InheritExceptionTest : QuickFixTestBase
  {
    protected override string LocalTestDataPath
    {
      get { return @"codeInsight\QuickFixes\InheritException"; }
    }

    /// <summary>
    /// The catch clause must be a specific one, so that it has an ExceptionType; that type is
    /// handed to InheritFromExceptionFix.
    /// </summary>
    protected override IQuickFix CreateQuickFix(TestEditor editor)
    {
      ISpecificCatchClause catchClause = 
        (ISpecificCatchClause) GetTypedElementFromEditor(editor, typeof(ISpecificCatchClause));
      Assert(catchClause != null);

      return new InheritFromExceptionFix(catchClause.ExceptionType);
    }

    #region Tests

    [Test] public void test01() { DoNamedTest(); }
    [Test] public void test02() { DoNamedTest(); }

    #endregion Tests  
  }
}
