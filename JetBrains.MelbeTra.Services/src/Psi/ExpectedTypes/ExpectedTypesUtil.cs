/*
 * Works out which types fit an expression at its place in the C# syntax tree, and what text should
 * surround it. The public GetExpectedTypes asks one navigator after another whether the expression
 * is an array size, a binary, equality, cast or unary operand, a switch label, a ternary branch, a
 * thrown value, a loop, if or using part, an assignment side, an initializer, a returned value or
 * a call argument. The first match picks a private helper that builds ExpectedType values from a
 * constraint, a suggested name, modifiers, a head and a tail. GetCommonTailType and
 * GetCommonHeadType merge such results, and GetPossibleConcreteTypes turns a constraint into a
 * list of types. The constraint classes below decide which types a slot accepts, give a default
 * type and, where they can, an explicit list of candidates.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel;

using JetBrains.MelbeTra.Psi.CodeStyle;

using JetBrains.MelbeTra.Lexing;
namespace JetBrains.MelbeTra.Psi.ExpectedTypes
{
  public sealed class ExpectedTypesUtil
  {
    /// <summary>
    /// Shared zero-length result that the helpers return when they recognise no context, so those
    /// paths allocate nothing.
    /// </summary>
    private static ExpectedType[] EMPTY_ARRAY;

    static ExpectedTypesUtil()
    {
      EMPTY_ARRAY = new ExpectedType[] {};
    }

    /// <summary>
    /// Private so that this holder of static helpers cannot be instantiated.
    /// </summary>
    private ExpectedTypesUtil()
    {
    }

    /// <summary>
    /// Handles the right side of an assignment: the value must convert to the destination's type,
    /// and the name comes from the destination expression. The tail is a semicolon only when the
    /// assignment is a whole statement, as in x = |; a nested one, as in f(x = |), gets no tail.
    /// </summary>
    private static ExpectedType[] GetAssignmentSourceExpectedTypes(IAssignmentExpression assignmentExpression)
    {
      IExpression destExpression = assignmentExpression.Dest;
      if (destExpression == null)
      {
        return EMPTY_ARRAY;
      }

      string name = NamingUtil.GetBaseNameFromExpression(destExpression);
      TailType tailType = IsStatementExpression(assignmentExpression) ? TailType.Semicolon : TailType.None;

      IExpectedTypeConstraint constraint = new ConvertibleToConstraint(destExpression.Type());
      ExpectedType expectedType = new ExpectedType(constraint, name, ExpectedTypeModifiers.None, HeadType.None, tailType);

      return new ExpectedType[] { expectedType };
    }

    /// <summary>
    /// True when the expression is the direct expression of an expression statement, judged by
    /// whether the navigator finds such a statement.
    /// </summary>
    private static bool IsStatementExpression(IExpression expression)
    {
      IExpressionStatement exprStmt = ExpressionStatementNavigator.GetByExpression(expression);
      return exprStmt != null;
    }

    /// <summary>
    /// Handles the left side of an assignment: the slot must be a writable location that the
    /// source's type converts into, so it uses ConvertibleFromConstraint with the LValue modifier,
    /// takes its name from the source and adds no tail.
    /// </summary>
    private static ExpectedType[] GetAssignmentDestExpectedTypes(IAssignmentExpression assignmentExpression)
    {
      IExpression sourceExpression = assignmentExpression.Source;
      if (sourceExpression == null)
      {
        return EMPTY_ARRAY;
      }

      string name = NamingUtil.GetBaseNameFromExpression(sourceExpression);
      IExpectedTypeConstraint constraint = new ConvertibleFromConstraint(sourceExpression.Type(), false);
      ExpectedType expectedType = new ExpectedType(constraint, name, ExpectedTypeModifiers.LValue, HeadType.None, TailType.None);

      return new ExpectedType[] { expectedType };
    }

    /// <summary>
    /// The resource in using (expr) must convert to IDisposable and is followed by ')'; no name is
    /// suggested.
    /// </summary>
    private static ExpectedType[] GetUsingExpressionExpectedTypes(PsiManager manager)
    {
      IExpectedTypeConstraint constraint = new ConvertibleToConstraint(manager.Predefined.Type.IDisposable);
      ExpectedType expectedType = new ExpectedType(constraint, "", ExpectedTypeModifiers.None, HeadType.None, TailType.RightParenthesis);
      return new ExpectedType[] { expectedType };
    }

    /// <summary>
    /// Tries four contexts in order: a local variable initializer, a field initializer, an element
    /// inside an array initializer, and an array initializer owned by an array creation expression.
    /// Only the first match is used, and anything else yields the empty array.
    /// </summary>
    private static ExpectedType[] GetInitializerValueExpectedTypes(IVariableInitializer variableInitializer)
    {
      ILocalVariableDeclaration localVariableDeclaration = LocalVariableDeclarationNavigator.GetByInitial(variableInitializer);
      if (localVariableDeclaration != null)
      {
        ILocalVariable localVariable = localVariableDeclaration.DeclaredElement as ILocalVariable;

        // A local declared inside using (T x = |) is followed by ')' instead of ';'.
        TailType tailType = TailType.Semicolon;
        IUsingStatement usingStatement = UsingStatementNavigator.GetByVariableDeclaration(localVariableDeclaration);
        if (usingStatement != null)
        {
          tailType = TailType.RightParenthesis;
        }
        IExpectedTypeConstraint constraint = new ConvertibleToConstraint(localVariable.Type);
        ExpectedType expectedType = new ExpectedType(constraint, localVariable.ShortName, ExpectedTypeModifiers.None, HeadType.None, tailType);
        return new ExpectedType[] { expectedType };
      }

      // A field initializer ends with ';' and suggests the field's own name.
      IFieldDeclaration fieldDeclaration = FieldDeclarationNavigator.GetByInitial(variableInitializer);
      if (fieldDeclaration != null)
      {
        IField field = fieldDeclaration.DeclaredElement as IField;
        IExpectedTypeConstraint constraint = new ConvertibleToConstraint(field.Type);
        ExpectedType expectedType = new ExpectedType(constraint, field.ShortName, ExpectedTypeModifiers.None, HeadType.None, TailType.Semicolon);
        return new ExpectedType[] { expectedType };
      }

      IArrayInitializer arrayInitializer = ArrayInitializerNavigator.GetByElementInitializer(variableInitializer);
      if (arrayInitializer != null)
      {
        // -1 marks an unknown length. It changes only when the creation expression's first
        // dimension is an integer compile-time constant, as in new int[3] { ... }.
        int constSize = -1;
        IArrayCreationExpression arrayCreationExpression = ArrayCreationExpressionNavigator.GetByInitializer(arrayInitializer);
        if (arrayCreationExpression != null && arrayCreationExpression.DimInits.Length > 0)
        {
          IExpression dim = arrayCreationExpression.DimInits[0];
          if (dim.IsCompileTimeConstant())
          {
            ConstantValue value = dim.CompileTimeConstantValue();
            if (value.IsIntegerNumber())
            {
              constSize = value.Int32Value();
            }
          }
        }

        // Finds this element's position among its siblings by equality. If it is not found, the
        // loop ends with index equal to the element count.
        int index = 0;
        foreach (IVariableInitializer variableInit in arrayInitializer.ElementInitializers)
        {
          if (variableInit.Equals(variableInitializer))
          {
            break;
          }
          index++;
        }

        // Recurses on the enclosing array initializer to learn the array's type. That call reaches
        // the local, field or nested cases above, or the creation case below. Each array type
        // among the resulting candidates then contributes its element type.
        ExpectedType[] expectedTypes = GetInitializerValueExpectedTypes(arrayInitializer);
        ArrayList result = new  ArrayList();
        foreach (ExpectedType expType in expectedTypes)
        {
          IType[] concreteTypes = GetPossibleConcreteTypes(expType.Constraint);
          if (concreteTypes != null)
          {
            foreach (IType type in concreteTypes)
            {
              // Candidates that are not arrays are dropped, so the result can be empty.
              if (type is IArrayType)
              {
                IArrayType arrayType = (IArrayType) type;
                IExpectedTypeConstraint newConstraint = new ConvertibleToConstraint(arrayType.ElementType);
                // '}' is chosen only for the last slot of a constant-size array. For example, new
                // int[3] { a, b, | } gives constSize 3 and index 2, so the tail is RightBrace. An
                // unknown size of -1 can never equal index + 1, so it always gives a comma.
                TailType tailType = index == constSize - 1 ? TailType.RightBrace : TailType.Comma;
                ExpectedType expectedType = new ExpectedType(newConstraint, "", ExpectedTypeModifiers.None, HeadType.None, tailType);
                result.Add(expectedType);
              }
            }
          }
        }
        return (ExpectedType[]) result.ToArray(typeof(ExpectedType));
      }

      // An initializer that is itself the braces of new T[] { ... } takes the expected types of
      // the whole creation expression, through the public entry point.
      IArrayInitializer arrayCreationExpressionInitializer = variableInitializer as IArrayInitializer;
      if (arrayCreationExpressionInitializer != null)
      {
        IArrayCreationExpression arrayCreationExpression = ArrayCreationExpressionNavigator.GetByInitializer(arrayCreationExpressionInitializer);
        if (arrayCreationExpression != null)
        {
          return GetExpectedTypes(arrayCreationExpression);
        }
      }
    
      return EMPTY_ARRAY;
    }

    /// <summary>
    /// A foreach collection must be enumerable. The suggested name is NamingUtil's plural of the
    /// iteration variable's name, or empty when the iterator has no name.
    /// </summary>
    private static ExpectedType[] GetForeachCollectionExpectedTypes(IForeachStatement foreachStatement)
    {
      string name = "";
      if (foreachStatement.IteratorName != null)
      {
        name = NamingUtil.GetPlural(foreachStatement.IteratorName);
      }
      ExpectedType expectedType = new ExpectedType(new IsEnumerableConstraint(foreachStatement.GetManager()), name, ExpectedTypeModifiers.None, HeadType.None, TailType.RightParenthesis);
      return new ExpectedType[] { expectedType };
    }

    /// <summary>
    /// Differs from the do-while case only in its tail: if (...) and while (...) end at ')', while
    /// do ... while (...) also needs ';'.
    /// </summary>
    private static ExpectedType[] GetIfOrWhileConditionExpectedTypes(PsiManager manager)
    {
      IExpectedTypeConstraint constraint = new ConvertibleToConstraint(manager.Predefined.Type.Bool);
      ExpectedType expectedType = new ExpectedType(constraint, "", ExpectedTypeModifiers.None, HeadType.None, TailType.RightParenthesis);
      return new ExpectedType[] { expectedType };
    }

    private static ExpectedType[] GetDoConditionExpectedTypes(PsiManager manager)
    {
      IExpectedTypeConstraint constraint = new ConvertibleToConstraint(manager.Predefined.Type.Bool);
      ExpectedType expectedType = new ExpectedType(constraint, "", ExpectedTypeModifiers.None, HeadType.None, TailType.RightParenthesisWithSemicolon);
      return new ExpectedType[] { expectedType };
    }

    /// <summary>
    /// For one operand of an equality, expects a type that the other operand converts to, named
    /// after that operand. When the other side is a literal whose type is not a declared type, only
    /// a reference type is required instead of a conversion.
    /// </summary>
    private static ExpectedType[] GetEqualityExpectedTypes(IExpression anotherSide)
    {
      if (anotherSide == null)
      {
        return EMPTY_ARRAY;
      }

      string name = NamingUtil.GetBaseNameFromExpression(anotherSide);
      IType anotherSideType = anotherSide.Type();
      IExpectedTypeConstraint constraint;
      if (anotherSide is ILiteralExpression && !(anotherSideType is IDeclaredType))
      {
        constraint = new ReferenceTypeConstraint();
      }
      else
      {
        constraint = new ConvertibleToConstraint(anotherSideType);
      }
      ExpectedType expectedType = new ExpectedType(constraint, name, ExpectedTypeModifiers.None, HeadType.None, TailType.None);
      return new ExpectedType[] { expectedType };
    }

    /// <summary>
    /// Expects the value type of the enclosing member. A method gives its return type and name, a
    /// property its type and name, and an indexer its return type with no name, each followed by
    /// ';'. A return outside any member, or inside a member of another kind, yields the empty
    /// array.
    /// </summary>
    private static ExpectedType[] GetReturnValueExpectedTypes(IReturnStatement returnStatement)
    {
      ITypeMemberDeclaration containingTypeMemberDeclaration = returnStatement.GetContainingTypeMemberDeclaration();
      if (containingTypeMemberDeclaration == null)
      {
        return EMPTY_ARRAY;
      }

      ITypeMember typeMember = (ITypeMember) containingTypeMemberDeclaration.DeclaredElement;

      IFunction function = typeMember as IFunction;
      if (function == null)
      {
        IProperty property = typeMember as IProperty;
        if (property != null)
        {
          // get                                
          IExpectedTypeConstraint constraint = new ConvertibleToConstraint(property.Type);
          ExpectedType expectedType = new ExpectedType(constraint, property.ShortName, ExpectedTypeModifiers.None, HeadType.None, TailType.Semicolon);
          return new ExpectedType[] { expectedType };
        }

        IIndexer indexer = typeMember as IIndexer;
        if (indexer != null)
        {
          // get
          IExpectedTypeConstraint constraint = new ConvertibleToConstraint(indexer.ReturnType);
          ExpectedType expectedType = new ExpectedType(constraint, "", ExpectedTypeModifiers.None, HeadType.None, TailType.Semicolon);
          return new ExpectedType[] { expectedType };
        }
      } 
      else
      {
        IExpectedTypeConstraint constraint = new ConvertibleToConstraint(function.ReturnType);
        ExpectedType expectedType = new ExpectedType(constraint, function.ShortName, ExpectedTypeModifiers.None, HeadType.None, TailType.Semicolon);
        return new ExpectedType[] { expectedType };
      }

      return EMPTY_ARRAY;
    }

    /// <summary>
    /// A ref parameter needs an already initialized writable location, and an out parameter only a
    /// writable one. A params parameter yields two entries, the array type and its element type,
    /// because either may be passed; a params parameter whose type is not an array yields nothing.
    /// </summary>
    private static ExpectedType[] GetExpectedTypes(IParameter parameter)
    {
      ExpectedTypeModifiers modifiers;
      switch (parameter.Kind)
      {
        case ParameterKind.REFERENCE:
          modifiers = ExpectedTypeModifiers.InitializedLValue;
          break;
        case ParameterKind.OUTPUT:
          modifiers = ExpectedTypeModifiers.LValue;
          break;
        default:
          modifiers = ExpectedTypeModifiers.None;
          break;
    }

      if (!parameter.IsParameterArray)
      {
        IExpectedTypeConstraint constraint = new ConvertibleToConstraint(parameter.Type);
        ExpectedType expectedType = new ExpectedType(constraint, parameter.ShortName, modifiers);
        return new ExpectedType[] { expectedType };
      }
      
      IArrayType arrayType = parameter.Type as IArrayType;
      if (arrayType == null)
      {
        return EMPTY_ARRAY;
      }
      ExpectedType[] expectedTypes = new ExpectedType[2];
      expectedTypes[0] = new ExpectedType(new ConvertibleToConstraint(arrayType), parameter.ShortName, modifiers);
      expectedTypes[1] = new ExpectedType(new ConvertibleToConstraint(arrayType.ElementType), parameter.ShortName, modifiers);
      return expectedTypes;
    }

    /// <summary>
    /// Walks up from the case label to its block and then to the switch statement. The case value
    /// must be a constant that converts to the switch condition's type, and it is followed by ':'.
    /// </summary>
    private static ExpectedType[] GetExpectedTypes(ISwitchLabelStatement switchLabel)
    {
      IBlock block = BlockNavigator.GetByStatement(switchLabel);
      ISwitchStatement switchStatement = SwitchStatementNavigator.GetByBlock(block);
      if (switchStatement != null)
      {
        IExpression switchVariable = switchStatement.Condition;
        if (switchVariable != null)
        {
          IExpectedTypeConstraint constraint = new ConvertibleToConstraint(switchVariable.Type());
          string name = NamingUtil.GetBaseNameFromExpression(switchVariable);
          ExpectedType expectedType = new ExpectedType(constraint, name, ExpectedTypeModifiers.Constant, HeadType.None, TailType.Colon);
          return new ExpectedType[] { expectedType };
        }
      }
      return EMPTY_ARRAY;
    }

    /// <summary>
    /// Appends one entry for each overload that the invocation context keeps for this argument's
    /// position, plus an element entry for params parameters. The argument is found by reference
    /// identity in the argument list, and nothing is added when the context or the argument is not
    /// found.
    /// </summary>
    private static void EvaluateExpectedTypesForArgument(IArgument argument, PsiManager manager, ArrayList expectedTypes)
    {
      JetBrains.MelbeTra.CodeInsight.Editor.Actions.InvocationContext invocationContext = JetBrains.MelbeTra.CodeInsight.Editor.Actions.InvocationContext.CreateInvocationContext(argument.ToTreeNode());
      if (invocationContext != null)
      {
        IArgument[] arguments = invocationContext.Arguments;

        for (int i = 0; i < arguments.Length; i++)
        {
          if (arguments[i] == argument)
          {
            foreach (IInvocable invocable in invocationContext.GetFilteredInvocables(i))
            {
              if (invocable.Parameters.Length > i)
              {
                ExpectedTypeModifiers modifiers = ExpectedTypeModifiers.None;
                IParameter parameter = invocable.Parameters[i];
                TailType tailType = TailType.None;
                HeadType headType = HeadType.None;
                // Ref and out heads and modifiers are set only when the argument's own kind is
                // VALUE, that is, when it is written without ref or out.
                if (argument.Kind == ParameterKind.VALUE)
                {
                  switch (parameter.Kind)
                  {
                    case ParameterKind.REFERENCE:
                      modifiers = ExpectedTypeModifiers.InitializedLValue;
                      headType = HeadType.Ref;
                      break;
                    case ParameterKind.OUTPUT:
                      modifiers = ExpectedTypeModifiers.LValue;
                      headType = HeadType.Out;
                      break;
                  }
                }
                // Tail for a non-params parameter: a comma if more parameters follow. Otherwise it
                // is ']' for an indexer, ')' for a constructor or a non-void call that sits inside
                // a larger expression, and ');' for a void call. For void M(int a, int b), the
                // first argument gets ',' and the second ');'. A params parameter gets no tail
                // because more elements may follow.
                if (!parameter.IsParameterArray)
                {
                  if (invocable.Parameters.Length > i + 1)
                  {
                    tailType = TailType.Comma;
                  }
                  else
                  {
                    if (invocable is IIndexer)
                    {
                      tailType = TailType.RightBracket;
                    }
                    else if (!invocable.ReturnType.Equals(manager.Predefined.Type.Void) || invocable is IConstructor)
                    {
                      tailType = TailType.RightParenthesis;
                    }
                    else
                    {
                      tailType = TailType.RightParenthesisWithSemicolon;
                    }
                  }
                }

                IExpectedTypeConstraint constraint;
                // A ref argument must match the parameter type exactly, since C# allows no
                // conversion for ref. Out and value arguments are only required to be convertible.
                if (modifiers != ExpectedTypeModifiers.InitializedLValue)
                {
                  constraint = new ConvertibleToConstraint(parameter.Type);
                }
                else
                {
                  constraint = new ExactTypeConstraint(parameter.Type);
                }
                expectedTypes.Add(new ExpectedType(constraint, parameter.ShortName, modifiers, headType, tailType));

                // At a params position, both the whole array and a single element are acceptable.
                if (parameter.IsParameterArray)
                {
                  IArrayType arrayType = parameter.Type as IArrayType;
                  if (arrayType != null)
                  {
                    expectedTypes.Add(new ExpectedType(new ConvertibleToConstraint(arrayType.ElementType), parameter.ShortName, ExpectedTypeModifiers.None,HeadType.None, TailType.None));
                  }
                }
              }
              else if (invocable.Parameters.Length > 0)
              {
                // The argument lies past the overload's parameters, which only a trailing params
                // parameter allows; an element of that array is then expected. For M(params int[]
                // xs) called as M(1, 2, |), position 2 exceeds the single parameter, so an int is
                // expected.
                IParameter lastParameter = invocable.Parameters[invocable.Parameters.Length - 1];
                if (lastParameter.IsParameterArray)
                {
                  IArrayType arrayType = lastParameter.Type as IArrayType;
                  if (arrayType != null)
                  {
                    expectedTypes.Add(new ExpectedType(new ConvertibleToConstraint(arrayType.ElementType), lastParameter.ShortName, ExpectedTypeModifiers.None, HeadType.None, TailType.None));
                  }
                }
              }
            }
            // Only the first position that holds this argument is processed.
            break;
          }
        }
      }
    }

    /// <summary>
    /// Checks contexts in a fixed order and returns at the first match, so order matters. For
    /// example, an operand of &amp;&amp; is answered with bool before the switch, cast or equality
    /// checks run. Binary operators other than &amp;&amp;, ||, &amp;, | and ^ fall through to the
    /// later checks, and if nothing matches the empty array is returned.
    /// </summary>
    public static ExpectedType[] GetExpectedTypes(IExpression expression)
    {
      PsiManager psiManager = expression.GetManager();

      // The expression is a size inside new T[expr]; a dimension must be an int and is followed by
      // ']'.
      IArrayCreationExpression dimInit = ArrayCreationExpressionNavigator.GetByDimInit(expression);
      if (dimInit != null)
      {
        IExpectedTypeConstraint constraint = new ConvertibleToConstraint(psiManager.Predefined.Type.Int);
        ExpectedType expectedType = new ExpectedType(constraint, "", ExpectedTypeModifiers.None, HeadType.None, TailType.RightBracket);
        return new ExpectedType[] { expectedType };
      }

      // Looks for a binary parent that holds the expression on its right first, then on its left;
      // anotherSide is the opposite operand.
      IBinaryExpression binaryExpression = (IBinaryExpression) BinaryExpressionNavigator.GetByRightOperand(expression);
      IExpression anotherSide = null;
      if (binaryExpression == null)
      {
        binaryExpression = (IBinaryExpression) BinaryExpressionNavigator.GetByLeftOperand(expression);
        if (binaryExpression != null)
        {
          anotherSide = binaryExpression.RightOperand;
        }
      }
      else
      {
        anotherSide = binaryExpression.LeftOperand;
      }

      if (binaryExpression != null)
      {
        bool isConditionalExpression = binaryExpression is IConditionalAndExpression ||
          binaryExpression is IConditionalOrExpression;
        if (isConditionalExpression)
        {
          IExpectedTypeConstraint constraint = new ConvertibleToConstraint(psiManager.Predefined.Type.Bool);
          ExpectedType expectedType = new ExpectedType(constraint, "", ExpectedTypeModifiers.None, HeadType.None, TailType.None);
          return new ExpectedType[] { expectedType };
        }

        bool isBitwiseExpression = binaryExpression is IBitwiseAndExpression ||
          binaryExpression is IBitwiseInclusiveOrExpression || binaryExpression is IBitwiseExclusiveOrExpression;
        if (isBitwiseExpression)
        {
          // For &, | and ^ the slot takes the other operand's type, so in flags & | the expected
          // type is the type of flags.
          IExpectedTypeConstraint constraint = new ConvertibleToConstraint(anotherSide.Type());
          ExpectedType expectedType = new ExpectedType(constraint, "", ExpectedTypeModifiers.None, HeadType.None, TailType.None);
          return new ExpectedType[] { expectedType };
        }
      }

      ISwitchLabelStatement switchLabel = SwitchLabelStatementNavigator.GetByValueExpression(expression);
      if (switchLabel != null)
      {
        return GetExpectedTypes(switchLabel);
      }

      // In the then-branch, the types come from the whole ternary's own context, but the tail
      // becomes ' : ' so the else-branch can follow.
      IConditionalTernaryExpression ternary = Psi.ConditionalTernaryExpressionNavigator.GetByThenResult(expression);
      if (ternary != null)
      {
        ExpectedType[] types = GetExpectedTypes(ternary);
        ExpectedType[] newExpectedTypes = new ExpectedType[types.Length];
        for (int i = 0; i < types.Length; i++)
        {
          ExpectedType type = types[i];
          newExpectedTypes[i] = new ExpectedType(type.Constraint, type.ExpectedName, type.Modifiers, HeadType.None, TailType.ColonWithSpaces);
        }
        return newExpectedTypes;
      }

      // The else-branch keeps the ternary's tail unchanged, because it ends where the ternary
      // ends.
      ternary = Psi.ConditionalTernaryExpressionNavigator.GetByElseResult(expression);
      if (ternary != null)
      {
        return GetExpectedTypes(ternary);
      }

      IThrowStatement throwStatement = ThrowStatementNavigator.GetByException(expression);
      if (throwStatement != null)
      {
        // The thrown value must be Exception or a subtype. Passing true lets GetTypesEffectively
        // list the real inheritors, and 'exception' is suggested as the name.
        IExpectedTypeConstraint constraint = new IsSubtypeOfConstraint(expression.GetManager().Predefined.Type.Exception, true);
        ExpectedType expectedType = new ExpectedType(constraint, "exception", ExpectedTypeModifiers.None);
        return new ExpectedType[] { expectedType };
      }

      ICastExpression castExpression = CastExpressionNavigator.GetByOp(expression);
      if (castExpression != null)
      {
        IType type = castExpression.Type();
        // A cast operand should convert to the cast's target type; the name is the presentable
        // name of GetScalarType() of that type.
        IExpectedTypeConstraint constraint = new ConvertibleToConstraint(type, true);
        ExpectedType expectedType = new ExpectedType(constraint, type.GetScalarType().PresentableName, ExpectedTypeModifiers.None);
        return new ExpectedType[] { expectedType };
      }

      // Equality operands reach this check because the binary block above returns only for logical
      // and bitwise operators.
      IEqualityExpression equalityExpression = EqualityExpressionNavigator.GetByRightOperand(expression);
      if (equalityExpression != null)
      {
        return GetEqualityExpectedTypes(equalityExpression.LeftOperand);
      }

      equalityExpression = EqualityExpressionNavigator.GetByLeftOperand(expression);
      if (equalityExpression != null)
      {
        return GetEqualityExpectedTypes(equalityExpression.RightOperand);
      }

      IDoStatement doStatement = DoStatementNavigator.GetByCondition(expression);
      if (doStatement != null)
      {
        return GetDoConditionExpectedTypes(psiManager);
      }

      IIfStatement ifStatement = IfStatementNavigator.GetByCondition(expression);
      if (ifStatement != null)
      {
        return GetIfOrWhileConditionExpectedTypes(psiManager);
      }

      IWhileStatement whileStatement = WhileStatementNavigator.GetByCondition(expression);
      if (whileStatement != null)
      {
        return GetIfOrWhileConditionExpectedTypes(psiManager);
      }

      IForeachStatement foreachStatement = ForeachStatementNavigator.GetByCollection(expression);
      if (foreachStatement != null)
      {
        return GetForeachCollectionExpectedTypes(foreachStatement);
      }

      IUsingStatement usingStatement = UsingStatementNavigator.GetByExpression(expression);
      if (usingStatement != null)
      {
        return GetUsingExpressionExpectedTypes(psiManager);
      }

      IAssignmentExpression assignmentExpression = AssignmentExpressionNavigator.GetBySource(expression);
      if (assignmentExpression != null)
      {
          return GetAssignmentSourceExpectedTypes(assignmentExpression);
      }

      assignmentExpression = AssignmentExpressionNavigator.GetByDest(expression);
      if (assignmentExpression != null)
      {
         return GetAssignmentDestExpectedTypes(assignmentExpression);
      }

      IUnaryOperatorExpression unaryOperatorExpression = UnaryOperatorExpressionNavigator.GetByOperand(expression);
      if (unaryOperatorExpression != null)
      {
        IUnaryOperatorExpressionNode unaryExpressionNode = unaryOperatorExpression.ToTreeNode() as IUnaryOperatorExpressionNode;
        // Only logical not (!) is handled here, by expecting bool; other unary operators fall
        // through to the next checks.
        if (unaryExpressionNode != null && unaryExpressionNode.OperatorSign.GetTokenType() == CSharpTokenType.EXCL)
        {
          IExpectedTypeConstraint constraint = new ConvertibleToConstraint(psiManager.Predefined.Type.Bool);
          ExpectedType expectedType = new ExpectedType(constraint, "", ExpectedTypeModifiers.None, HeadType.None, TailType.None);
          return new ExpectedType[] { expectedType };
        }
      }

      IExpressionInitializer expressionInitializer = ExpressionInitializerNavigator.GetByValue(expression);
      if (expressionInitializer != null)
      {
        return GetInitializerValueExpectedTypes(expressionInitializer);
      }

      IReturnStatement returnStatement = ReturnStatementNavigator.GetByValue(expression);
      if (returnStatement != null)
      {
        return GetReturnValueExpectedTypes(returnStatement);
      }

      IArgument argument = ArgumentNavigator.GetByValue(expression);
      if (argument != null)
      {
        // Entries come from every applicable overload, so the array may hold several types with
        // different tails, which GetCommonTailType can merge.
        ArrayList result = new ArrayList();
        EvaluateExpectedTypesForArgument(argument, psiManager, result);
        return (ExpectedType[]) result.ToArray(typeof(ExpectedType));
      }

      return EMPTY_ARRAY;
    }

    /// <summary>
    /// Reduces the tails to one that fits every entry, or None. Equal tails stay as they are, and
    /// ')' together with ');' becomes ')'; any other mix gives None, and once None is reached it
    /// stays None. For example, ')', ');', ')' gives ')', while ',' and ')' give None. An empty
    /// array gives None.
    /// </summary>
    public static TailType GetCommonTailType(ExpectedType[] expectedTypes)
    {
      if (expectedTypes.Length == 0)
      {
        return TailType.None;
      }

      TailType commonTailType = expectedTypes[0].Tail;
      for (int i = 1; i < expectedTypes.Length; i++)
      {
        ExpectedType expectedType = expectedTypes[i];
        commonTailType = IntersectTailTypes(commonTailType, expectedType.Tail);
      }

      foreach (ExpectedType expectedType in expectedTypes)
      {
        TailType newTailType = IntersectTailTypes(commonTailType, expectedType.Tail);
        if (newTailType == TailType.None)
        {
          newTailType = IntersectTailTypes(expectedType.Tail, commonTailType);
        }
        commonTailType = newTailType;
      }

      return commonTailType;
    }

    /// <summary>
    /// Tries both argument orders, so the result does not depend on which tail came first; the
    /// helper only recognises the ')' and ');' pair in one order.
    /// </summary>
    private static TailType IntersectTailTypes(TailType tailType1, TailType tailType2)
    {
      TailType intersector = _IntersectTailTypes(tailType1, tailType2);
      if (intersector == TailType.None)
      {
        intersector = _IntersectTailTypes(tailType2, tailType1);
      }
      return intersector;
    }

    private static TailType _IntersectTailTypes(TailType tailType1, TailType tailType2)
    {
      if (tailType1 == tailType2)
      {
        return tailType1;
      }

      if (tailType1 == TailType.RightParenthesis && tailType2 == TailType.RightParenthesisWithSemicolon)
      {
        return TailType.RightParenthesis;
      }

      return TailType.None;
    }

    /// <summary>
    /// Keeps the first entry's head only if every entry has that same head; any mismatch gives
    /// None. For example, Ref, Ref, None gives None, and an empty array also gives None.
    /// </summary>
    public static HeadType GetCommonHeadType(ExpectedType[] expectedTypes)
    {
      if (expectedTypes.Length == 0)
      {
        return HeadType.None;
      }

      HeadType commonHeadType = expectedTypes[0].Head;
      for (int i = 1; i < expectedTypes.Length; i++)
      {
        HeadType headType = expectedTypes[i].Head;
        if (headType != commonHeadType)
        {
          commonHeadType = HeadType.None;
        }
      }
      return commonHeadType;
    }

    /// <summary>
    /// Uses the constraint's explicit list when it has one. Otherwise it returns a one-element
    /// array holding the default type, and that element can be null for constraints that have no
    /// default.
    /// </summary>
    public static IType[] GetPossibleConcreteTypes(IExpectedTypeConstraint constraint)
    {
      IType[] types = constraint.GetTypesEffectively();
      if (types != null)
      {
        return types;
      }

      return new IType[] { constraint.GetDefaultType() };
    }
  }

  /// <summary>
  /// Accepts any type from which CollectionTypeUtil derives an element type, meaning something a
  /// foreach can iterate. It offers no explicit list, and its default is IEnumerable, taken from
  /// the manager's solution.
  /// </summary>
  public class IsEnumerableConstraint : IExpectedTypeConstraint
  {
    private PsiManager myManager;

    public IsEnumerableConstraint(PsiManager manager)
    {
      myManager = manager;
    }

    public bool IsAccepted(IType type)
    {
      return CollectionTypeUtil.ElementTypeByCollectionType(type) != null;
    }

    public IType GetDefaultType()
    {
      return Predefined.GetInstance(myManager.Solution).Type.IEnumerable;
    }

    public IType[] GetTypesEffectively()
    {
      return null;
    }
  }

  /// <summary>
  /// Accepts declared types whose type element IsSubtypeOf the given one. When built with evaluate
  /// set to true, GetTypesEffectively searches for inheritors once and caches them; from then on
  /// IsAccepted only accepts types in that cached list.
  /// </summary>
  public class IsSubtypeOfConstraint : IExpectedTypeConstraint
  {
    private ITypeElement myTypeElement;
    private bool myEvaluate;
    /// <summary>
    /// Null until the first evaluating call to GetTypesEffectively fills it.
    /// </summary>
    private ArrayList mySubTypes;

    public IsSubtypeOfConstraint(IType type, bool evaluate)
    {
      myEvaluate = evaluate;
      // A type that is not a declared type leaves the element null, so IsAccepted rejects
      // everything and GetDefaultType returns null.
      if (type is IDeclaredType)
      {
        myTypeElement = ((IDeclaredType) type).GetTypeElement();
      }
      else
      {
        myTypeElement = null;
      }
    }

    public bool IsAccepted(IType type)
    {
      if (mySubTypes != null)
      {
        // ArrayList.Contains compares with Equals, so a separately created but equal type still
        // matches.
        return mySubTypes.Contains(type);
      }

      if (type is IDeclaredType)
      {
        ITypeElement typeElement = ((IDeclaredType) type).GetTypeElement();
        return myTypeElement != null && typeElement.IsSubtypeOf(myTypeElement);
      }
      return false;
    }

    public IType GetDefaultType()
    {
      if (myTypeElement != null)
      {
        return TypeFactory.CreateType(myTypeElement);
      }
      return null;
    }

    public IType[] GetTypesEffectively()
    {
      if (!myEvaluate)
      {
        return null;
      }

      if (myTypeElement == null || !myTypeElement.IsValid())
      {
        return null;
      }

      if (mySubTypes == null)
      {
        // The list starts with the type itself and is followed by every inheritor that the finder
        // reports within the element's accessibility domain plus the solution's libraries. It is
        // built once and reused on later calls.
        mySubTypes = new ArrayList();
        mySubTypes.Add(TypeFactory.CreateType(myTypeElement));
        
        if (myTypeElement != null)
        {
          Psi.Search.FindResultConsumer findResultConsumer = new Psi.Search.FindResultConsumer();
          Psi.Search.IFinder finder = PsiManager.GetInstance(myTypeElement.GetManager().Solution).Finder;
          finder.FindInheritors(myTypeElement, myTypeElement.GetAccessibilityDomain().Union(
            SearchDomainFactory.CreateLibrariesDomain(myTypeElement.GetManager().Solution)),
            findResultConsumer, JetBrains.MelbeTra.Progress.NullProgressIndicator.INSTANCE);
          object[] results = findResultConsumer.GetResults();
          foreach (ITypeElement typeElement in results)
          {
            mySubTypes.Add(TypeFactory.CreateType(typeElement));
          }
        }
      }

      return (IType[]) mySubTypes.ToArray(typeof(IType));
    }
  }

  /// <summary>
  /// Combines several constraints as a union: a type is accepted if any part accepts it.
  /// </summary>
  public class JoinConstraint : IExpectedTypeConstraint
  {
    private IExpectedTypeConstraint[] myExpectedTypeConstraints;

    public JoinConstraint(IExpectedTypeConstraint[] expectedTypeConstraints)
    {
      myExpectedTypeConstraints = expectedTypeConstraints;
    }

    /// <summary>
    /// Takes the constraint of each entry, for example to merge the results that several overloads
    /// give for one argument.
    /// </summary>
    public JoinConstraint(ExpectedType[] expectedTypes)
    {
      myExpectedTypeConstraints = new IExpectedTypeConstraint[expectedTypes.Length];
      for (int i = 0; i < expectedTypes.Length; i++)
      {
        ExpectedType expectedType = expectedTypes[i];
        myExpectedTypeConstraints[i] = expectedType.Constraint;
      }
    }

    public bool IsAccepted(IType type)
    {
      foreach (IExpectedTypeConstraint constraint in myExpectedTypeConstraints)
      {
        if (constraint.IsAccepted(type))
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Returns the last non-null default among the parts, or null when none has one; defaults int,
    /// null, string give string.
    /// </summary>
    public IType GetDefaultType()
    {
      IType type = null;
      foreach (IExpectedTypeConstraint constraint in myExpectedTypeConstraints)
      {
        IType newType = constraint.GetDefaultType();
        if (newType != null)
          type = newType;
      }

      return type;
    }

    /// <summary>
    /// Collects each part's explicit list, or its default type when it has no list, into one
    /// HashSet. The result is an array that may be empty but is not null.
    /// </summary>
    public IType[] GetTypesEffectively()
    {
      HashSet types = new HashSet();
      foreach (IExpectedTypeConstraint constraint in myExpectedTypeConstraints)
      {
        IType[] effectiveTypes = constraint.GetTypesEffectively();
        if (effectiveTypes != null)
        {
          types.AddAll(effectiveTypes);
        }
        else
        {
          IType type = constraint.GetDefaultType();
          if (type != null)
          {
            types.Add(type);
          }
        }
      }
      return (IType[]) types.ToArray(typeof(IType));
    }
  }

  /// <summary>
  /// Accepts any type that is not a declared value type, so types that are not declared types are
  /// also accepted. It has neither a default type nor a list.
  /// </summary>
  public class ReferenceTypeConstraint : IExpectedTypeConstraint
  {
    public ReferenceTypeConstraint()
    {
    }

    public bool IsAccepted(IType type)
    {
      IDeclaredType declaredType = type as IDeclaredType;
      if (declaredType == null)
      {
        return true;
      }

      return !declaredType.IsValueType();
    }

    public IType GetDefaultType()
    {
      return null;
    }

    public IType[] GetTypesEffectively()
    {
      return null;
    }
  }

  /// <summary>
  /// Accepts the given type or one of the base elements found by the finder, comparing with Equals.
  /// The list is built once in the constructor. For a type that is not a declared type it stays
  /// null: nothing is accepted and GetTypesEffectively returns null, while GetDefaultType still
  /// returns the given type.
  /// </summary>
  public class SuperTypeConstraint : IExpectedTypeConstraint
  {
    private IType myType;
    private IType[] myBaseTypes;

    public IType[] BaseTypes
    {
      get { return myBaseTypes; }
    }

    public SuperTypeConstraint(IType type)
    {
      myType = type;
      if (type is IDeclaredType)
      {
        IDeclaredElement[] baseTypes = type.GetManager().Finder.FindBaseElements(((IDeclaredType) type).GetTypeElement());
        // Index 0 holds the type itself, and the base types follow in the order the finder returns
        // them.
        myBaseTypes = new IType[baseTypes.Length + 1];
        myBaseTypes[0] = myType;
        for (int i = 0; i < baseTypes.Length; i++)
        {
          myBaseTypes[i + 1] = TypeFactory.CreateType((ITypeElement) baseTypes[i]);
        }
      }
    }

    public bool IsAccepted(IType type)
    {
      if (myBaseTypes != null)
      {
        for (int i = 0; i < myBaseTypes.Length; i++)
        {
          IType baseType = myBaseTypes[i];
          // Compares by equality, so an equal but separately created type instance also
          // matches.
          if (baseType.Equals(type))
          {
            return true;
          }
        }
      }
      return false;
    }

    public IType GetDefaultType()
    {
      return myType;
    }

    public IType[] GetTypesEffectively()
    {
      return myBaseTypes;
    }
  }
}
