/*
 * Builds a control-flow graph for a C# function body as a flat list of instructions. A visitor
 * walks the syntax tree and appends instructions in source order; each new instruction becomes the
 * Next of the previous one when that one is a SimpleInstruction, and jumps to label instructions
 * model branches. Loop and switch constructions come from myHolder, which break, continue and goto
 * case consult for their targets. Try and using statements are pushed on myTryHolder, so throws
 * reach catch labels and jumps record the finally graphs of the try constructions they pass.
 * BuildByFunctionDeclaration or BuildByCodeBlock must run before the exit labels and Instructions
 * hold anything useful.
 */
using System.Collections;

namespace JetBrains.MelbeTra.Psi.ControlFlow.Impl
{
  internal class ControlFlowBuilder : DeprecatedElementVisitor, IControlFlowBuilder
  {
    /// <summary>
    /// Instructions in the order they are appended; only the last one is ever relinked, when
    /// AddInstruction sets its Next.
    /// </summary>
    private readonly ArrayList myInstructions = new ArrayList();
    /// <summary>
    /// Both holders are built over myLabelCollection, so the labels they hand out come from the
    /// same collection as the builder's own labels.
    /// </summary>
    private readonly ConstructionHolder myHolder;
    private readonly TryConstructionHolder myTryHolder;
    private readonly LabelInstructionCollection myLabelCollection;
    /// <summary>
    /// The three exit labels stay null until BuildByCodeBlock runs. Returns jump to
    /// myPreReturnInstruction, which leads through any pre-return instructions to a jump to
    /// myReturnLabel. Throws with no matching catch go to myThrowLabel.
    /// </summary>
    private ILabelInstruction myPreReturnInstruction;
    private ILabelInstruction myReturnLabel;
    private ILabelInstruction myThrowLabel;
    /// <summary>
    /// When false, AddEmptyInstruction adds nothing, so literals, references, declarations and
    /// empty blocks leave no instruction of their own.
    /// </summary>
    private readonly bool myGenerateEmptyInstructions;

    /// <summary>
    /// The label collection is created first because both holders are constructed over it.
    /// </summary>
    public ControlFlowBuilder(bool generateEmptyInstructions)
    {
      myGenerateEmptyInstructions = generateEmptyInstructions;
      myLabelCollection = new LabelInstructionCollection();
      myTryHolder = new TryConstructionHolder(this, myLabelCollection);
      myHolder = new ConstructionHolder(myLabelCollection);
    }
    #region IControlFlowBuilder Members
    /// <summary>
    /// Parameters come from the method, constructor or operator itself, or from the indexer that
    /// owns an accessor; any other accessor leaves them null. Parameters are visited first, then a
    /// constructor's initializer, then the body, so their instructions come before the body's. A
    /// declaration with a null Body yields only parameter and initializer instructions and leaves
    /// the exit labels unset.
    /// </summary>
    public void BuildByFunctionDeclaration(IFunctionDeclaration declaration)
    {
      IParameterDeclaration[] parameterDeclarations = null;
      if (declaration is IMethodDeclaration)
        parameterDeclarations = ((IMethodDeclaration)declaration).ParameterDeclarations;
      else if (declaration is IConstructorDeclaration)
        parameterDeclarations = ((IConstructorDeclaration)declaration).ParameterDeclarations;
      else if (declaration is IOperatorDeclaration)
        parameterDeclarations = ((IOperatorDeclaration)declaration).ParameterDeclarations;
      else if (declaration is IAccessorDeclaration)
      {
        IIndexerDeclaration indexerDeclaration = ((IAccessorDeclaration)declaration).GetContainingTypeMemberDeclaration() as IIndexerDeclaration;
        if (indexerDeclaration != null)
          parameterDeclarations = indexerDeclaration.ParameterDeclarations;
      }
      if (parameterDeclarations != null)
        AcceptByElements(parameterDeclarations);
      if (declaration is IConstructorDeclaration)
        AcceptByElement(((IConstructorDeclaration)declaration).Initializer);
      IBlock codeBlock = declaration.Body;
      if (codeBlock != null)
        BuildByCodeBlock(codeBlock, PreReturnInstructions(parameterDeclarations));
    }

    /// <summary>
    /// Hook for subclasses to supply instructions that run after every return and before the final
    /// jump to the return exit; parameterDeclarations may be null. The base adds none. Each
    /// returned instruction must be a SimpleInstruction, since BuildByCodeBlock casts them to chain
    /// them.
    /// </summary>
    protected virtual IInstruction[] PreReturnInstructions(IParameterDeclaration[] parameterDeclarations)
    {
      return new IInstruction[0];
    }

    /// <summary>
    /// The pre-return label is wired before the body is visited: it leads to preReturnInstructions
    /// in order, then to a jump to the return exit. For two instructions p0 and p1 the chain is PRE
    /// -&gt; p0 -&gt; p1 -&gt; jump RETURN; for none it is PRE -&gt; jump RETURN. These labels and
    /// the jump are not appended to myInstructions here.
    /// </summary>
    public void BuildByCodeBlock(IBlock codeBlock, IInstruction[] preReturnInstructions)
    {
      myPreReturnInstruction = myLabelCollection.ByName("*PRE*RETURN*", codeBlock);
      myReturnLabel = myLabelCollection.ByName("*RETURN*EXIT*", codeBlock);
      IJumpInstruction returnJumpInstruction = new JumpInstruction(myReturnLabel, codeBlock, false);
      if (preReturnInstructions.Length == 0)
        ((SimpleInstruction)myPreReturnInstruction).Next = returnJumpInstruction;
      else
      {
        ((SimpleInstruction)myPreReturnInstruction).Next = preReturnInstructions[0];
        for (int i = 0; i < preReturnInstructions.Length - 1; i++)
          ((SimpleInstruction)preReturnInstructions[i]).Next = preReturnInstructions[i + 1];
        ((SimpleInstruction)preReturnInstructions[preReturnInstructions.Length - 1]).Next = returnJumpInstruction;
      }
      // The throw exit is fetched before the body is visited, because throw statements and
      // conditional throws inside the body fall back to it when no catch label matches.
      myThrowLabel = myLabelCollection.ByName("*THROW*EXIT*", codeBlock);
      AcceptByElement(codeBlock);
      // If the body produced nothing, or its last instruction is a simple one with no successor,
      // control falls off the end, so a jump to the pre-return label is appended. A last
      // instruction that is not an ISimpleInstruction, or already has a Next, gets no such jump.
      if (LastInstruction == null || LastInstruction is ISimpleInstruction && ((ISimpleInstruction)LastInstruction).Next == null)
        AddGotoInstruction(myPreReturnInstruction, codeBlock, false);
    }

    /// <summary>
    /// A fresh builder with the same empty-instruction setting turns the finally block into its own
    /// Graph, so its instructions and labels stay apart from this builder's list and label
    /// collection.
    /// </summary>
    public virtual IGraph GraphByFinallyBlock(IBlock finallyBlock)
    {
      ControlFlowBuilder builder = new ControlFlowBuilder(myGenerateEmptyInstructions);
      return new Graph(finallyBlock, builder);
    }

    /// <summary>
    /// Builds a Graph from a fresh builder with the same empty-instruction setting and a null
    /// block.
    /// </summary>
    public virtual IGraph GraphByUsingStatement(IUsingStatement usingStatement)
    {
      ControlFlowBuilder builder = new ControlFlowBuilder(myGenerateEmptyInstructions);
      return new Graph((IBlock) null, builder);
    }

    /// <summary>
    /// Copies the list into a new typed array on each read, so changes to the returned array don't
    /// reach the builder; every element must implement IInstruction or ToArray throws.
    /// </summary>
    public IInstruction[] Instructions
    {
      get { return (IInstruction[])myInstructions.ToArray(typeof (IInstruction)); }
    }

    public ILabelInstruction PreReturnInstruction
    {
      get { return myPreReturnInstruction; }
    }

    public ILabelInstruction ReturnExit
    {
      get { return myReturnLabel; }
    }

    public ILabelInstruction ThrowExit
    {
      get { return myThrowLabel; }
    }

    #endregion

    /// <summary>
    /// Null elements are skipped, since many syntax children such as initializers, else branches
    /// and return values are optional.
    /// </summary>
    protected void AcceptByElement(IElement element)
    {
      if (element != null)
        element.Accept(this);
    }

    /// <summary>
    /// Unlike AcceptByElement there is no null check: the sequence must not be null, and a null
    /// element in it would throw.
    /// </summary>
    protected void AcceptByElements(IEnumerable elements)
    {
      foreach (IElement element in elements)
        element.Accept(this);
    }

    /// <summary>
    /// Null while nothing has been appended; BuildByCodeBlock and AddInstruction rely on this to
    /// handle an empty list.
    /// </summary>
    private IInstruction LastInstruction
    {
      get
      {
        int count = myInstructions.Count;
        if (count == 0)
          return null;
        return (IInstruction)myInstructions[count - 1];
      }
    }

    /// <summary>
    /// Sequential fall-through is implicit: the previous instruction is pointed at the new one only
    /// when it is a SimpleInstruction, and any other kind of last instruction is left unlinked.
    /// </summary>
    protected void AddInstruction(IInstruction instruction)
    {
      if (LastInstruction is SimpleInstruction)
        ((SimpleInstruction)LastInstruction).Next = instruction;
      myInstructions.Add(instruction);
    }

    /// <summary>
    /// Consecutive flow-neutral code elements share one EmptyInstruction: if the last appended
    /// instruction is already empty, the element joins it. For this.x, visiting the qualifier this
    /// creates an EmptyInstruction holding it, and the reference expression then joins that same
    /// instruction.
    /// </summary>
    private void AddEmptyInstruction(IElement codeElement)
    {
      if (myGenerateEmptyInstructions)
      {
        IInstruction lastInstruction = LastInstruction;
        if (!(lastInstruction is EmptyInstruction))
        {
          EmptyInstruction emptyInstruction = new EmptyInstruction();
          emptyInstruction.AddCodeElement(codeElement);
          AddInstruction(emptyInstruction);
        }
        else
          ((EmptyInstruction)lastInstruction).AddCodeElement(codeElement);
      }
    }

    /// <summary>
    /// Models a possible exception of exceptionType at this point: a conditional jump to the catch
    /// label myTryHolder gives for that type, or to the throw exit when it gives none.
    /// </summary>
    private void AddConditionalThrowInstruction(IType exceptionType)
    {
      ILabelInstruction catchLabel = myTryHolder.CatchLabel(exceptionType);
      if (catchLabel == null)
        catchLabel = myThrowLabel;
      AddConditionalGotoInstruction(catchLabel);
    }

    /// <summary>
    /// A conditional jump may go to any of labels or fall through to the next instruction; an empty
    /// labels array adds nothing. Finally graphs are gathered from myTryHolder.Constructions in the
    /// order it yields them, stopping at the first construction that reports containing labels[0].
    /// Only the first label is checked, so with several targets the attached calls reflect the
    /// first one.
    /// </summary>
    private void AddConditionalGotoInstruction(params ILabelInstruction[] labels)
    {
      if (labels.Length > 0)
      {
        ConditionalJumpInstruction instruction = new ConditionalJumpInstruction(labels);
        if (labels.Length > 0)
        {
          ArrayList graphCalls = new ArrayList();
          foreach (TryConstructionHolder.TryConstruction construction in myTryHolder.Constructions)
          {
            if (construction.ContainsLabel(labels[0]))
              break;
            IGraph finallyGraph = construction.FinallyGraph;
            if (finallyGraph != null)
              graphCalls.Add(finallyGraph);
          }
          if (graphCalls.Count > 0)
            instruction.SetCalls((IGraph[])graphCalls.ToArray(typeof(IGraph)));
        }
        AddInstruction(instruction);
      }
    }

    /// <summary>
    /// Each try construction passed before the one that reports containing the target adds its
    /// finally graph to the jump's calls. If no open construction reports containing the label,
    /// every open finally graph is attached. correspondsToCodeElement is true when the jump stands
    /// for the statement itself (break, continue, goto, return, throw) and false for jumps added
    /// only to shape loops and branches.
    /// </summary>
    private IJumpInstruction AddGotoInstruction(ILabelInstruction label, IElement codeElement, bool correspondsToCodeElement)
    {
      JumpInstruction instruction = new JumpInstruction(label, codeElement, correspondsToCodeElement);
      ArrayList graphCalls = new ArrayList();
      foreach (TryConstructionHolder.TryConstruction construction in myTryHolder.Constructions)
      {
        if (construction.ContainsLabel(label))
          break;
        IGraph finallyGraph = construction.FinallyGraph;
        if (finallyGraph != null)
          graphCalls.Add(finallyGraph);
      }
      if (graphCalls.Count > 0)
        instruction.SetCalls((IGraph[])graphCalls.ToArray(typeof(IGraph)));
      AddInstruction(instruction);
      return instruction;
    }

    /// <summary>
    /// Elements without a specific override add no instructions, and their children are not
    /// visited.
    /// </summary>
    public override void VisitElement(IElement param)
    {
    }

    /// <summary>
    /// The left operand is visited before the right, so its instructions come first; the additive,
    /// bitwise, equality, relational, multiplicative and shift visitors all route here.
    /// </summary>
    public override void VisitBinaryExpression(IBinaryExpression expression)
    {
      AcceptByElement(expression.LeftOperand);
      AcceptByElement(expression.RightOperand);
    }

    public override void VisitAdditiveExpression(IAdditiveExpression additiveExpressionParam)
    {
      VisitBinaryExpression(additiveExpressionParam);
    }

    public override void VisitArgument(IArgument argumentParam)
    {
      AcceptByElement(argumentParam.Value);
    }

    public override void VisitArrayCreationExpression(IArrayCreationExpression arrayCreationExpressionParam)
    {
      AcceptByElements(arrayCreationExpressionParam.DimInits);
      AcceptByElement(arrayCreationExpressionParam.Initializer);
    }

    public override void VisitArrayInitializer(IArrayInitializer arrayInitializerParam)
    {
      AcceptByElements(arrayInitializerParam.ElementInitializers);
    }

    public override void VisitAsExpression(IAsExpression asExpressionParam)
    {
      AcceptByElement(asExpressionParam.Operand);
    }

    /// <summary>
    /// Source is visited before destination, so in a = b the right-hand side's instructions precede
    /// the target's.
    /// </summary>
    public override void VisitAssignmentExpression(IAssignmentExpression assignmentExpressionParam)
    {
      AcceptByElement(assignmentExpressionParam.Source);
      AcceptByElement(assignmentExpressionParam.Dest);
    }

    public override void VisitBaseExpression(IBaseExpression baseExpressionParam)
    {
    }

    public override void VisitBitwiseAndExpression(IBitwiseAndExpression bitwiseAndExpressionParam)
    {
      VisitBinaryExpression(bitwiseAndExpressionParam);
    }

    public override void VisitBitwiseExclusiveOrExpression(IBitwiseExclusiveOrExpression bitwiseExclusiveOrExpressionParam)
    {
      VisitBinaryExpression(bitwiseExclusiveOrExpressionParam);
    }

    public override void VisitBitwiseInclusiveOrExpression(IBitwiseInclusiveOrExpression bitwiseInclusiveOrExpressionParam)
    {
      VisitBinaryExpression(bitwiseInclusiveOrExpressionParam);
    }

    /// <summary>
    /// An empty block still gets an EmptyInstruction when those are enabled, so it has an
    /// instruction of its own.
    /// </summary>
    public override void VisitBlock(IBlock blockParam)
    {
      IStatement[] statements = blockParam.Statements;
      if (statements.Length == 0)
      {
        AddEmptyInstruction(blockParam);
        return;
      }
      AcceptByElements(statements);
    }

    /// <summary>
    /// Jumps to the finish label of myHolder.LastConstruction; with no construction open the break
    /// adds nothing.
    /// </summary>
    public override void VisitBreakStatement(IBreakStatement breakStatementParam)
    {
      IControlFlowConstruction construction = myHolder.LastConstruction;
      if (construction != null)
        AddGotoInstruction(construction.FinishLabel, breakStatementParam, true);
    }

    public override void VisitCastExpression(ICastExpression castExpressionParam)
    {
      AcceptByElement(castExpressionParam.Op);
    }

    public override void VisitCatchVariableDeclaration(ICatchVariableDeclaration catchVariableDeclarationParam)
    {
    }

    public override void VisitCheckedExpression(ICheckedExpression checkedExpressionParam)
    {
      AcceptByElement(checkedExpressionParam.Operand);
    }

    public override void VisitCheckedStatement(ICheckedStatement checkedStatementParam)
    {
      AcceptByElement(checkedStatementParam.Body);
    }

    #region Condition Visiting

    /// <summary>
    /// Compiles a boolean condition into jumps: control reaches trueLabel when it holds and
    /// falseLabel otherwise, with &amp;&amp; and || short-circuiting through fresh labels. A
    /// missing condition, as in for(;;), counts as true. A constant true or false still visits the
    /// expression, then jumps straight to one label, so the other branch gets no edge from here.
    /// </summary>
    private void VisitCondition(IExpression condition, ILabelInstruction trueLabel, ILabelInstruction falseLabel, IElement containigElement)
    {
      if (condition == null)
      {
        AddGotoInstruction(trueLabel, containigElement, false);
        return;
      }
      if (condition.IsCompileTimeConstant() && condition.CompileTimeConstantValue().IsBoolean())
      {
        AcceptByElement(condition);
        AddGotoInstruction(condition.CompileTimeConstantValue().BooleanValue() ? trueLabel : falseLabel, containigElement, false);
        return;
      }
      if (condition is IParenthesizedExpression)
      {
        VisitCondition((IExpression)((IParenthesizedExpression)condition).Expression, trueLabel, falseLabel, containigElement);
        return;
      }
      // For a && b, a is compiled with a fresh label R as its true target and falseLabel as its
      // false target, R is appended, then b is compiled with the original labels, so a false a
      // skips b entirely.
      if (condition is IConditionalAndExpression)
      {
        IConditionalAndExpression andExpressionExpression = (IConditionalAndExpression)condition;
        ILabelInstruction rightTrueLabel = myLabelCollection.New(andExpressionExpression);
        VisitCondition(andExpressionExpression.LeftOperand, rightTrueLabel, falseLabel, andExpressionExpression.LeftOperand);
        AddInstruction(rightTrueLabel);
        VisitCondition(andExpressionExpression.RightOperand, trueLabel, falseLabel, andExpressionExpression.RightOperand);
        return;
      }
      // For a || b the roles flip: a true a jumps straight to trueLabel, and only a false a
      // reaches the fresh label before b.
      if (condition is IConditionalOrExpression)
      {
        IConditionalOrExpression orExpression = (IConditionalOrExpression)condition;
        ILabelInstruction rightFalseLabel = myLabelCollection.New(orExpression);
        VisitCondition(orExpression.LeftOperand, trueLabel, rightFalseLabel, orExpression.LeftOperand);
        AddInstruction(rightFalseLabel);
        VisitCondition(orExpression.RightOperand, trueLabel, falseLabel, orExpression.RightOperand);
        return;
      }
      // Any other expression is visited for its value; a conditional jump to trueLabel is then
      // followed by an unconditional jump to falseLabel, taken when the conditional one is not.
      AcceptByElement(condition);
      AddConditionalGotoInstruction(trueLabel);
      AddGotoInstruction(falseLabel, containigElement, false);
    }

    /// <summary>
    /// Used when &amp;&amp; or || appears as a value rather than as a condition: after the left
    /// operand, a conditional jump may skip the right operand to rightLabel, which is appended
    /// after it. With no right operand only the left operand's instructions are emitted.
    /// </summary>
    private void VisitConditionalExpression(IBinaryExpression binaryExpression)
    {
      AcceptByElement(binaryExpression.LeftOperand);
      ILabelInstruction rightLabel = myLabelCollection.New(binaryExpression);
      IExpression rightExpr = binaryExpression.RightOperand;
      if (rightExpr != null)
      {
        AddConditionalGotoInstruction(rightLabel);
        rightExpr.Accept(this);
        AddInstruction(rightLabel);
      }
    }

    #endregion

    public override void VisitConditionalAndExpression(IConditionalAndExpression conditionalAndExpressionParam)
    {
      VisitConditionalExpression(conditionalAndExpressionParam);
    }

    public override void VisitConditionalOrExpression(IConditionalOrExpression conditionalOrExpressionParam)
    {
      VisitConditionalExpression(conditionalOrExpressionParam);
    }

    /// <summary>
    /// The conditional jump leads to the else branch; otherwise control falls into the then branch,
    /// which ends with a jump over the else branch. Layout: condition, cjump else-label, then, jump
    /// finish, else-label, else, finish-label.
    /// </summary>
    public override void VisitConditionalTernaryExpression(IConditionalTernaryExpression conditionalTernaryExpressionParam)
    {
      AcceptByElement(conditionalTernaryExpressionParam.ConditionOperand);
      ILabelInstruction rightLabel = myLabelCollection.New(conditionalTernaryExpressionParam);
      ILabelInstruction finishLabel = myLabelCollection.New(conditionalTernaryExpressionParam);
      AddConditionalGotoInstruction(rightLabel);
      AcceptByElement(conditionalTernaryExpressionParam.ThenResult);
      AddGotoInstruction(finishLabel, conditionalTernaryExpressionParam, false);
      AddInstruction(rightLabel);
      AcceptByElement(conditionalTernaryExpressionParam.ElseResult);
      AddInstruction(finishLabel);
    }

    /// <summary>
    /// Jumps to the continue label of myHolder.LastLoopConstruction; outside any loop nothing is
    /// added. In a for loop that label sits before the iterator expressions, so continue still runs
    /// them.
    /// </summary>
    public override void VisitContinueStatement(IContinueStatement continueStatementParam)
    {
      IControlFlowLoopConstruction construction = myHolder.LastLoopConstruction;
      if (construction != null)
        AddGotoInstruction(construction.ContinueLabel, continueStatementParam, true);
    }

    public override void VisitConstructorInitializer(IConstructorInitializer constructorInitializerParam)
    {
      AcceptByElements(constructorInitializerParam.Arguments);
    }

    public override void VisitDeclarationStatement(IDeclarationStatement declarationStatementParam)
    {
      AcceptByElements(declarationStatementParam.ConstantDeclarations);
      AcceptByElements(declarationStatementParam.VariableDeclarations);
    }

    /// <summary>
    /// Layout: start label, body, then the condition with the start label as its true target, so
    /// the body always runs once before the condition is tested. The using block disposes the
    /// construction when the visit ends, even on an exception.
    /// </summary>
    public override void VisitDoStatement(IDoStatement doStatementParam)
    {
      using (IControlFlowLoopConstruction construction = myHolder.Loop(doStatementParam))
      {
        AddInstruction(construction.StartLabel);
        AcceptByElement(doStatementParam.Body);
        VisitCondition(doStatementParam.Condition, construction.StartLabel, construction.FinishLabel, doStatementParam);
        AddInstruction(construction.FinishLabel);
      }
    }

    public override void VisitElementAccessExpression(IElementAccessExpression elementAccessExpressionParam)
    {
      AcceptByElement(elementAccessExpressionParam.Operand);
      AcceptByElements(elementAccessExpressionParam.Arguments);
    }

    public override void VisitEmptyStatement(IEmptyStatement emptyStatementParam)
    {
    }

    public override void VisitEqualityExpression(IEqualityExpression equalityExpressionParam)
    {
      VisitBinaryExpression(equalityExpressionParam);
    }

    public override void VisitExpressionInitializer(IExpressionInitializer expressionInitializerParam)
    {
      AcceptByElement(expressionInitializerParam.Value);
    }

    public override void VisitExpressionStatement(IExpressionStatement expressionStatementParam)
    {
      AcceptByElement(expressionStatementParam.Expression);
    }

    /// <summary>
    /// Layout: initializers, start label, condition (true to a fresh label, false to finish), fresh
    /// label, body, continue label, iterators, jump back to start, finish label. The initializers
    /// sit before the start label, so they run once.
    /// </summary>
    public override void VisitForStatement(IForStatement forStatementParam)
    {
      using (IControlFlowLoopConstruction construction = myHolder.Loop(forStatementParam))
      {
        AcceptByElements(forStatementParam.InitializerDeclarations);
        AcceptByElements(forStatementParam.InitializerExpressions);
        AddInstruction(construction.StartLabel);
        ILabelInstruction trueLabel = myLabelCollection.New(forStatementParam);
        VisitCondition(forStatementParam.Condition, trueLabel, construction.FinishLabel, forStatementParam);
        AddInstruction(trueLabel);
        AcceptByElement(forStatementParam.Body);
        AddInstruction(construction.ContinueLabel);
        AcceptByElements(forStatementParam.IteratorExpressions);
        AddGotoInstruction(construction.StartLabel, forStatementParam, false);
        AddInstruction(construction.FinishLabel);
      }
    }

    public override void VisitForeachVariableDeclaration(IForeachVariableDeclaration foreachVariableDeclarationParam)
    {
      AddEmptyInstruction(foreachVariableDeclarationParam);
    }

    /// <summary>
    /// The collection is evaluated once, before the start label. Each pass declares the iteration
    /// variable, then a conditional jump to the finish label stands for running out of elements,
    /// then come the body and a jump back to start.
    /// </summary>
    public override void VisitForeachStatement(IForeachStatement foreachStatementParam)
    {
      AcceptByElement(foreachStatementParam.Collection);
      using (IControlFlowLoopConstruction construction = myHolder.Loop(foreachStatementParam))
      {
        AddInstruction(construction.StartLabel);
        AcceptByElement(foreachStatementParam.IteratorDeclaration);
        AddConditionalGotoInstruction(construction.FinishLabel);
        AcceptByElement(foreachStatementParam.Body);
        AddGotoInstruction(construction.StartLabel, foreachStatementParam, false);
        AddInstruction(construction.FinishLabel);
      }
    }

    public override void VisitGeneralCatchClause(IGeneralCatchClause generalCatchClauseParam)
    {
      AcceptByElement(generalCatchClauseParam.Body);
    }

    /// <summary>
    /// Only a target that resolves to an ILabel produces a jump; an unresolved target adds nothing.
    /// The target comes from ByCodeLabel, the same call VisitLabelDeclaration uses to place the
    /// label in the sequence.
    /// </summary>
    public override void VisitGotoStatement(IGotoStatement gotoStatementParam)
    {
      ILabel codeLabel = gotoStatementParam.Target.Reference.Resolve() as ILabel;
      if (codeLabel != null)
        AddGotoInstruction(myLabelCollection.ByCodeLabel(codeLabel), gotoStatementParam, true);
    }

    /// <summary>
    /// Jumps to the label myHolder.LastSwitchConstruction hands out for the goto's case label;
    /// nothing is added outside a switch or when the goto has no label.
    /// </summary>
    public override void VisitGotoCaseStatement(IGotoCaseStatement gotoCaseStatementParam)
    {
      IControlFlowSwitchConstruction construction = myHolder.LastSwitchConstruction;
      if (construction != null)
      {
        ISwitchLabelStatement label = gotoCaseStatementParam.Label;
        if (label != null)
          AddGotoInstruction(construction.Label(label), gotoCaseStatementParam, true);
      }
    }

    /// <summary>
    /// With an else, the then branch ends with a jump over the else to a third label and the false
    /// label is placed before the else; without one, the false label directly follows the then
    /// branch. For if (c) A else B: condition, T, A, jump end, F, B, end.
    /// </summary>
    public override void VisitIfStatement(IIfStatement ifStatementParam)
    {
      ILabelInstruction trueLabel = myLabelCollection.New(ifStatementParam);
      ILabelInstruction falseLabel = myLabelCollection.New(ifStatementParam);
      VisitCondition(ifStatementParam.Condition, trueLabel, falseLabel, ifStatementParam);
      AddInstruction(trueLabel);
      AcceptByElement(ifStatementParam.Then);
      IStatement elseStatement = ifStatementParam.Else;
      if (elseStatement != null)
      {
        ILabelInstruction afterIfStatementLabel = myLabelCollection.New(ifStatementParam);
        AddGotoInstruction(afterIfStatementLabel, ifStatementParam, false);
        AddInstruction(falseLabel);
        AcceptByElement(elseStatement);
        AddInstruction(afterIfStatementLabel);
      }
      else
        AddInstruction(falseLabel);
    }

    /// <summary>
    /// The invoked expression is visited before the arguments, matching C# evaluation order.
    /// </summary>
    public override void VisitInvocationExpression(IInvocationExpression invocationExpressionParam)
    {
      AcceptByElement(invocationExpressionParam.InvokedExpression);
      AcceptByElements(invocationExpressionParam.Arguments);
    }

    public override void VisitIsExpression(IIsExpression isExpressionParam)
    {
      AcceptByElement(isExpressionParam.Operand);
    }

    public override void VisitLabelDeclaration(ILabelDeclaration labelDeclarationParam)
    {
      // DeclaredElement must be an ILabel; the cast throws otherwise.
      AddInstruction(myLabelCollection.ByCodeLabel((ILabel)labelDeclarationParam.DeclaredElement));
    }

    public override void VisitLabelStatement(ILabelStatement labeledStatementParam)
    {
      AcceptByElement(labeledStatementParam.Label);
    }

    public override void VisitLiteralExpression(ILiteralExpression literalExpressionParam)
    {
      AddEmptyInstruction(literalExpressionParam);
    }

    public override void VisitLocalConstantDeclaration(ILocalConstantDeclaration declaration)
    {
      // The value's instructions come first and the declaration's empty instruction after, so the
      // declaration point follows the value it is given.
      AcceptByElement(declaration.ValueExpression);
      AddEmptyInstruction(declaration);
    }

    public override void VisitLocalVariableDeclaration(ILocalVariableDeclaration declaration)
    {
      AcceptByElement(declaration.Initial);
      AddEmptyInstruction(declaration);
    }

    public override void VisitLockStatement(ILockStatement lockStatementParam)
    {
      // The monitor expression, then the body; taking the lock adds no instruction of its own.
      AcceptByElement(lockStatementParam.Monitor);
      AcceptByElement(lockStatementParam.Body);
    }

    public override void VisitMultiplicativeExpression(IMultiplicativeExpression multiplicativeExpressionParam)
    {
      VisitBinaryExpression(multiplicativeExpressionParam);
    }

    public override void VisitObjectCreationExpression(IObjectCreationExpression objectCreationExpressionParam)
    {
      // Arguments are visited before the creation's empty instruction, so the object counts as
      // created after its arguments are evaluated.
      AcceptByElements(objectCreationExpressionParam.Arguments);
      AddEmptyInstruction(objectCreationExpressionParam);
    }

    public override void VisitParameterDeclaration(IParameterDeclaration parameterDeclarationParam)
    {
    }

    public override void VisitParenthesizedExpression(IParenthesizedExpression parenthesizedExpressionParam)
    {
      AcceptByElement(parenthesizedExpressionParam.Expression);
    }

    public override void VisitPostfixOperatorExpression(IPostfixOperatorExpression postfixOperatorExpressionParam)
    {
      AcceptByElement(postfixOperatorExpressionParam.Operand);
    }

    public override void VisitReferenceExpression(IReferenceExpression referenceExpressionParam)
    {
      AcceptByElement(referenceExpressionParam.QualifierExpression);
      AddEmptyInstruction(referenceExpressionParam);
    }

    public override void VisitReferenceName(IReferenceName referenceNameParam)
    {
    }

    public override void VisitRelationalExpression(IRelationalExpression relationalExpressionParam)
    {
      VisitBinaryExpression(relationalExpressionParam);
    }

    public override void VisitReturnStatement(IReturnStatement returnStatementParam)
    {
      // The return value is evaluated first, then a jump to the pre-return label leads through the
      // pre-return chain to the return exit; AddGotoInstruction attaches the finally graphs of the
      // try constructions it passes.
      AcceptByElement(returnStatementParam.Value);
      AddGotoInstruction(myPreReturnInstruction, returnStatementParam, true);
    }

    public override void VisitShiftExpression(IShiftExpression shiftExpressionParam)
    {
      VisitBinaryExpression(shiftExpressionParam);
    }

    public override void VisitSpecificCatchClause(ISpecificCatchClause specificCatchClauseParam)
    {
      // The exception variable's declaration is visited before the catch body.
      AcceptByElement(specificCatchClauseParam.ExceptionDeclaration);
      AcceptByElement(specificCatchClauseParam.Body);
    }

    public override void VisitSwitchLabelStatement(ISwitchLabelStatement switchLabelParam)
    {
      // Places the section label where it appears in the block; the dispatch jump in
      // VisitSwitchStatement gets its targets through the same construction.Label call.
      IControlFlowSwitchConstruction construction = myHolder.LastSwitchConstruction;
      if (construction != null)
        AddInstruction(construction.Label(switchLabelParam));
    }

    /// <summary>
    /// The switch value is visited, then one conditional jump lists every case label, plus the
    /// finish label when there is no default, so a value matching no case leaves the switch. With a
    /// null block the dispatch jump has no targets and adds nothing, and no finish label is placed.
    /// </summary>
    public override void VisitSwitchStatement(ISwitchStatement switchStatementParam)
    {
      using (IControlFlowSwitchConstruction construction = myHolder.Switch(switchStatementParam))
      {
        AcceptByElement(switchStatementParam.Condition);
        ArrayList labels = new ArrayList();
        IBlock block = switchStatementParam.Block;
        if (block != null)
        {
          bool defaultStatementFound = false;
          foreach (IStatement statement in block.Statements)
          {
            ISwitchLabelStatement switchLabel = statement as ISwitchLabelStatement;
            if (switchLabel != null)
            {
              if (switchLabel.IsDefault)
                defaultStatementFound = true;
              labels.Add(construction.Label(switchLabel));
            }
          }
          if (!defaultStatementFound)
            labels.Add(construction.FinishLabel);
        }
        AddConditionalGotoInstruction((ILabelInstruction[])labels.ToArray(typeof(ILabelInstruction)));
        if (block != null)
        {
          IStatement prevStatement = null;
          foreach (IStatement statement in block.Statements)
          {
            // A jump to the finish label goes before each label that follows a non-label
            // statement, so one section never falls into the next. For case 1: a(); case 2: case
            // 3: b(); a jump is inserted before case 2 but not before case 3, so grouped labels
            // share one section.
            if (statement is ISwitchLabelStatement &&
              prevStatement != null && !(prevStatement is ISwitchLabelStatement))
              AddGotoInstruction(myHolder.LastSwitchConstruction.FinishLabel, statement, false);
            prevStatement = statement;
            AcceptByElement(statement);
          }
          // If the block has statements, the last section also gets an explicit jump to the finish
          // label before the label itself.
          if (prevStatement != null)
            AddGotoInstruction(myHolder.LastSwitchConstruction.FinishLabel, switchStatementParam, false);
          AddInstruction(construction.FinishLabel);
        }
      }
    }

    public override void VisitThisExpression(IThisExpression thisExpressionParam)
    {
      AddEmptyInstruction(thisExpressionParam);
    }

    /// <summary>
    /// The thrown type comes from the expression, or for a bare throw from the containing
    /// ICatchClause GetContainingElement finds. The jump goes to the catch label myTryHolder gives
    /// for that type, or to the throw exit. When no type is found, only the expression's
    /// instructions are added.
    /// </summary>
    public override void VisitThrowStatement(IThrowStatement throwStatementParam)
    {
      IExpression exceptionExpressionExpression = throwStatementParam.Exception;
      AcceptByElement(exceptionExpressionExpression);
      IType exceptionExpressionType = null;
      if (exceptionExpressionExpression != null)
        exceptionExpressionType = exceptionExpressionExpression.Type();
      else
      {
        ICatchClause catchClause = (ICatchClause)throwStatementParam.GetContainingElement(typeof(ICatchClause), false);
        if (catchClause != null)
          exceptionExpressionType = catchClause.ExceptionType;
      }
      if (exceptionExpressionType != null)
      {
        ILabelInstruction catchLabel = myTryHolder.CatchLabel(exceptionExpressionType);
        if (catchLabel == null)
          catchLabel = myThrowLabel;
        AddGotoInstruction(catchLabel, throwStatementParam, true);
      }
    }

    /// <summary>
    /// Conditional jumps to all catch labels and to the catch for the predefined Exception type (or
    /// the throw exit) sit both before and after the try body, so an exception can leave the block
    /// on entry or at its end; then a jump to the finish label. ExitTryBlock is called after those
    /// jumps and before the catch clauses. Each catch clause starts at its own catch label and ends
    /// with a jump to the finish label, and the construction is popped only after the finish label
    /// is placed.
    /// </summary>
    public override void VisitTryStatement(ITryStatement tryStatementParam)
    {
      IType exceptionType = Predefined.GetInstance(tryStatementParam.GetManager().Solution).Type.Exception;
      myTryHolder.Push(tryStatementParam);
      TryConstructionHolder.TryConstruction construction = myTryHolder.Peek();
      ILabelInstruction finishLabel = construction.FinishLabel;
      AddConditionalGotoInstruction(construction.AllCatchLabels());
      AddConditionalThrowInstruction(exceptionType);
      AcceptByElement(tryStatementParam.Try);
      AddConditionalGotoInstruction(construction.AllCatchLabels());
      AddConditionalThrowInstruction(exceptionType);
      AddGotoInstruction(finishLabel, tryStatementParam, false);
      construction.ExitTryBlock();
      foreach (ICatchClause catchClause in tryStatementParam.Catches)
      {
        AddInstruction(construction.CatchLabel(catchClause));
        AcceptByElement(catchClause);
        AddGotoInstruction(finishLabel, tryStatementParam, false);
      }
      AddInstruction(finishLabel);
      myTryHolder.Pop();
    }

    public override void VisitUnaryOperatorExpression(IUnaryOperatorExpression unaryOperatorExpressionParam)
    {
      AcceptByElement(unaryOperatorExpressionParam.Operand);
    }

    public override void VisitUncheckedExpression(IUncheckedExpression uncheckedExpressionParam)
    {
      AcceptByElement(uncheckedExpressionParam.Operand);
    }

    public override void VisitUncheckedStatement(IUncheckedStatement uncheckedStatementParam)
    {
      AcceptByElement(uncheckedStatementParam.Body);
    }

    public override void VisitUnsafeCodeAddressOfExpression(IUnsafeCodeAddressOfExpression unsafeCodeAddressOfExpressionParam)
    {
      AcceptByElement(unsafeCodeAddressOfExpressionParam.Operand);
    }

    public override void VisitUnsafeCodeFixedStatement(IUnsafeCodeFixedStatement unsafeCodeFixedStatementParam)
    {
      AcceptByElements(unsafeCodeFixedStatementParam.PointerDeclarations);
      AcceptByElement(unsafeCodeFixedStatementParam.Body);
    }

    public override void VisitUnsafeCodeFixedPointerDeclaration(IUnsafeCodeFixedPointerDeclaration unsafeCodeFixedPointerDeclarationParam)
    {
      AcceptByElement(unsafeCodeFixedPointerDeclarationParam.Initial);
      AddEmptyInstruction(unsafeCodeFixedPointerDeclarationParam);
    }

    public override void VisitUnsafeCodePointerAccessExpression(IUnsafeCodePointerAccessExpression unsafeCodePointerAccessExpressionParam)
    {
      AcceptByElement(unsafeCodePointerAccessExpressionParam.PointerExpression);
    }

    public override void VisitUnsafeCodePointerIndirectionExpression(IUnsafeCodePointerIndirectionExpression unsafeCodePointerIndirectionExpressionParam)
    {
      AcceptByElement(unsafeCodePointerIndirectionExpressionParam.Operand);
    }

    public override void VisitUnsafeCodeStackAllocInitializer(IUnsafeCodeStackAllocInitializer unsafeCodeStackAllocInitializerParam)
    {
      AcceptByElement(unsafeCodeStackAllocInitializerParam.DimExpr);
    }

    public override void VisitUnsafeCodeUnsafeStatement(IUnsafeCodeUnsafeStatement unsafeCodeUnsafeStatementParam)
    {
      AcceptByElement(unsafeCodeUnsafeStatementParam.Body);
    }

    /// <summary>
    /// Variable declarations and the resource expression are visited before the construction is
    /// pushed, so they lie outside it. The body is bracketed by conditional throws of the
    /// predefined Exception type, as in a try with no catch clauses, then a jump to the finish
    /// label, which is placed before the pop.
    /// </summary>
    public override void VisitUsingStatement(IUsingStatement usingStatementParam)
    {
      IType exceptionType = Predefined.GetInstance(usingStatementParam.GetManager().Solution).Type.Exception;
      AcceptByElements(usingStatementParam.VariableDeclarations);
      AcceptByElement(usingStatementParam.Expression);
      myTryHolder.Push(usingStatementParam);
      ILabelInstruction finishLabel = myTryHolder.Peek().FinishLabel;
      AddConditionalThrowInstruction(exceptionType);
      AcceptByElement(usingStatementParam.Body);
      AddConditionalThrowInstruction(exceptionType);
      AddGotoInstruction(finishLabel, usingStatementParam, false);
      AddInstruction(finishLabel);
      myTryHolder.Pop();
    }

    /// <summary>
    /// Layout: start label, condition (true to a fresh label, false to finish), fresh label, body,
    /// jump back to start, finish label. The condition is tested before the first pass, so the body
    /// may run zero times.
    /// </summary>
    public override void VisitWhileStatement(IWhileStatement whileStatementParam)
    {
      using (IControlFlowLoopConstruction construction = myHolder.Loop(whileStatementParam))
      {
        AddInstruction(construction.StartLabel);
        ILabelInstruction trueLabel = myLabelCollection.New(whileStatementParam);
        VisitCondition(whileStatementParam.Condition, trueLabel, construction.FinishLabel, whileStatementParam);
        AddInstruction(trueLabel);
        AcceptByElement(whileStatementParam.Body);
        AddGotoInstruction(construction.StartLabel, whileStatementParam, false);
        AddInstruction(construction.FinishLabel);
      }
    }
  }
}
