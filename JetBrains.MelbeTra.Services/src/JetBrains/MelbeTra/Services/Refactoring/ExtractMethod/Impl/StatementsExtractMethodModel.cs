/*
 * Models extracting a range of statements into a new method. EvaluateParameters runs a
 * control-flow analysis of the range to classify variables as input, output or input/output
 * parameters, picks a lone pure output as the return value, and records the range's exit points.
 * Along the way it tags declarations and references of output variables, and tags break or
 * continue statements, with persistent-data keys. GenerateBody later reads those tags through
 * StatementsProcessor to rewrite a copy of the statements. GenerateInvocation replaces the
 * original range with the call and whatever declarations, return, break or continue are needed at
 * the call site. Both generators read fields filled by EvaluateParameters, so it has to run first.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ControlFlow;
using JetBrains.MelbeTra.Psi.Search;

using JetBrains.MelbeTra.Services.Refactoring.Util;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Services.Refactoring.ExtractMethod.Impl
{
  public class StatementsExtractMethodModel : ExtractMethodModel
  {
    #region fields

    /// <summary>
    /// The statements being extracted; never null, which the constructor asserts.
    /// </summary>
    private IStatementsRange myStatementsRange;
    /// <summary>
    /// Every variable declared anywhere within the range, nested declarations included.
    /// </summary>
    private IVariable[] myDeclaredVariables;
    /// <summary>
    /// Locals and function parameters referenced in the range but neither declared in it nor
    /// classified as inputs; GenerateBody declares them inside the new method.
    /// </summary>
    private IVariable[] myVariablesToDeclareWithin;
    /// <summary>
    /// The statement the call site needs after the call: a value-less return, or a fresh break or
    /// continue. It is null when the range falls through normally.
    /// </summary>
    private IStatement myFinalizerStatement;

    #endregion

    #region public static fields

    /// <summary>
    /// Attaches to declarations and references of an output variable the parameter created for it,
    /// so StatementsProcessor can tell which declarators to turn into assignments.
    /// </summary>
    private static readonly Key DECLARATION_KEY = new Key("ExtractMethodModel.DECLARATION_KEY");
    /// <summary>
    /// Marks break and continue statements that leave the range; only the presence of the data
    /// matters, so the key itself is stored as the value.
    /// </summary>
    private static readonly Key STATEMENT_TO_REPLACE_KEY = new Key("ExtractMethodModel.STATEMENT_TO_REMOVE");

    #endregion

    #region Properties

    public IStatementsRange StatementsRange
    {
      get { return myStatementsRange; }
    }

    #endregion

    public StatementsExtractMethodModel(IFunctionDeclaration functionDeclaration, IStatementsRange statementsRange)
      : base(functionDeclaration)
    {
      Logger.Assert(statementsRange != null);
      myStatementsRange = statementsRange;
    }

    #region IExtractMethodModel Members

    /// <summary>
    /// The call-site statements are inserted before the original range while it still exists to
    /// serve as the anchor, and only then is the range removed from its own block. The method
    /// returns the last inserted statement.
    /// </summary>
    public override IElement GenerateInvocation()
    {
      IStatementsRange result = myFunctionDeclaration.Body.AddStatementsRangeBefore(CreateStatementsRange(), myStatementsRange);

      IBlock oldBlock = BlockNavigator.GetByStatement(myStatementsRange.Statements[0]);
      oldBlock.RemoveStatementsRange(myStatementsRange);

      return result.Statements[result.Statements.Length - 1];
    }

    #endregion

    #region Helper functions

    /// <summary>
    /// Set by AnalyzeExitPoints when the range contains a return with a value, so the call must
    /// itself be returned from the caller.
    /// </summary>
    private bool myShouldPassReturn = false;

    /// <summary>
    /// Returns the first parameter transferred as the return value, or null when there is none.
    /// </summary>
    private IExtractMethodParameter GetReturnOutput()
    {
      foreach(IExtractMethodParameter param in ExtractMethodParameters)
        if (param.TransferType == TransferType.ReturnValue)
          return param;
      return null;
    }

    /// <summary>
    /// Builds the call-site statements in a scratch block. For example, with a single output `x`
    /// declared inside the range this gives `int x = Foo(...);`; if `x` was declared outside it
    /// gives `x = Foo(...);`; with no output it gives `Foo(...);`; with a value return passed
    /// through it gives `return Foo(...);`.
    /// </summary>
    private IStatementsRange CreateStatementsRange()
    {
      PsiManager manager = FunctionDeclaration.GetManager();
      IBlock result = manager.ElementFactory.CreateEmptyBlock();
      
      IInvocationExpression expression = CreateInvocationExpression();

      IStatement expressionStatement = null;
      IExtractMethodParameter outputExpr = GetReturnOutput();
      if (myShouldPassReturn)
      {
        expressionStatement = manager.ElementFactory.CreateStatement("return $0;", expression);
      }
      else
      {
        if (outputExpr == null)
        {
          expressionStatement = manager.ElementFactory.CreateStatement("$0;", expression);
        }
        else
        {
          if (outputExpr.IsDeclaredInside)
          {
            expressionStatement = manager.ElementFactory.CreateStatement("$0 $1 = $2;", outputExpr.Type, outputExpr.Variable.ShortName, expression);
          }
          else
          {
            expressionStatement = manager.ElementFactory.CreateStatement("$0 = $1;", outputExpr.Variable.ShortName, expression);
          }
        }
      }
      ((IBlock) result).AddStatementBefore(expressionStatement, null);

      // по хорошему мы должны для declaredVariables делать анализ, и возвращать только те их них, что юзаются после.
      // с нестед функциями и без проблем нет, а вот с анонимными могут быть накладки. проще считать, что везде юзаются
      ArrayList vars = new ArrayList(myDeclaredVariables);
      // Variables declared in the range but handed back through out or ref parameters still need a
      // declaration in the caller, e.g. `int y;`, before the call can pass them.
      foreach (IExtractMethodParameter param in ExtractMethodParameters)
      {
        if (param.IsDeclaredInside && param.TransferType != TransferType.ReturnValue)
        {
          IDeclarationStatement declarationInside = (IDeclarationStatement)
            manager.ElementFactory.CreateStatement("$0 $1;", param.Type, param.Variable.ShortName);
          ((IBlock)result).AddStatementAfter(declarationInside, null);
          vars.Remove(param.Variable);
        }
      }

      //if the first exitpoint is continue.. some LRR code
      if (myFinalizerStatement is IContinueStatement)
      {
        IStatement lastStatement = myStatementsRange.Statements[myStatementsRange.Statements.Length - 1];
        IStatement additionalStatement = lastStatement;
        IBlock lastBlock = BlockNavigator.GetByStatement(lastStatement);
        if (lastBlock != null)
        {
          additionalStatement = lastBlock;
        }

        if (ForStatementNavigator.GetByBody(additionalStatement) == null &&
          DoStatementNavigator.GetByBody(additionalStatement) == null &&
          WhileStatementNavigator.GetByBody(additionalStatement) == null &&
          ForeachStatementNavigator.GetByBody(additionalStatement) == null)
        {
          ((IBlock) result).AddStatementBefore(myFinalizerStatement, null);
        }

        if (lastBlock != null && !lastBlock.Statements[lastBlock.Statements.Length - 1].Equals(lastStatement))
        {
          ((IBlock) result).AddStatementBefore(myFinalizerStatement, null);
        }
      }
      else
      {
        // Any other finalizer, a break or a value-less return, is added to the call site
        // unconditionally.
        if (myFinalizerStatement != null)
        {
          ((IBlock) result).AddStatementBefore(myFinalizerStatement, null);
        }
      }

      return result.GetAllStatementsRange();
    }

    /// <summary>
    /// Builds `return;`, or `return name;` when a return parameter exists. GenerateBody uses it to
    /// replace the break and continue statements that were tagged for replacement.
    /// </summary>
    private IStatement GetReturnStatement()
    {
      IExtractMethodParameter retVal = ExtractMethodModelUtil.GetReturnExtractMethodParameter(this);
      PsiManager manager = FunctionDeclaration.GetManager();
      if (retVal == null)
      {
        return manager.ElementFactory.CreateStatement("return;");
      }
      else
      {
        return manager.ElementFactory.CreateStatement("return $0;", retVal.Name);
      }
    }

    /// <summary>
    /// Copies the range into an empty block and walks it with StatementsProcessor. The block itself
    /// is passed to ProcessBeforeInterior before its descendants are walked. Execute applies the
    /// collected edits only after the walk, so the tree is not modified while it is being
    /// traversed.
    /// </summary>
    public override IBlock GenerateBody()
    {
      PsiManager manager = myFunctionDeclaration.GetManager();

      IBlock result = manager.ElementFactory.CreateEmptyBlock();
      result.AddStatementsRangeAfter(myStatementsRange, (IStatement) null);

      IStatement defaultReturn = GetReturnStatement();

      StatementsProcessor processor = new StatementsProcessor(defaultReturn);
      processor.ProcessBeforeInterior(result);
      result.ProcessDescendants(processor);
      processor.Execute();

      // When the return value is a real variable, `return name;` is appended. If the last
      // statement declares that same name with an initializer, it is folded instead: `int r = a +
      // b;` becomes `return a + b;` and the declarator is removed.
      IExtractMethodParameter returnMethodParameter = ExtractMethodModelUtil.GetReturnExtractMethodParameter(this);
      if (returnMethodParameter != null && returnMethodParameter.Variable != null)
      {
        IReturnStatement retStatement = (IReturnStatement)
          manager.ElementFactory.CreateStatement("return $0;", returnMethodParameter.Name);

        if (result.Statements.Length > 0)
        {
          IDeclarationStatement lastStatement = result.Statements[result.Statements.Length - 1] as IDeclarationStatement;
          if (lastStatement != null)
          {
            foreach (ILocalVariableDeclaration decl in lastStatement.VariableDeclarations)
            {
              if (decl.Initial is IExpressionInitializer && decl.DeclaredName == returnMethodParameter.Name)
              {
                retStatement = (IReturnStatement)
                  manager.ElementFactory.CreateStatement("return $0;", ((IExpressionInitializer)decl.Initial).Value);
                lastStatement.RemoveVariableDeclaration(decl);
              }
            }
          }
        }
        ((IBlock) result).AddStatementBefore(retStatement, null);
      }

      //all the remaining inner variables get declared
      foreach (IVariable variableReferenced in myVariablesToDeclareWithin)
      {
        // Out and ref parameters arrive through the method signature, so only the other inner
        // variables get a local declaration.
        if (IsNotOutputParameter(variableReferenced))
        {
          IDeclarationStatement declarationInside = (IDeclarationStatement)
            manager.ElementFactory.CreateStatement("$0 $1;", variableReferenced.Type, variableReferenced.ShortName);
          ((IBlock) result).AddStatementAfter(declarationInside, null);
        }
      }

      return result;
    }


    /// <summary>
    /// Returns false only when the variable is carried by an out or ref parameter.
    /// </summary>
    private bool IsNotOutputParameter(IVariable referencedVariable)
    {
      foreach (IExtractMethodParameter param in myExtractMethodParameters)
      {
        if ((param.TransferType == TransferType.OutParameter || param.TransferType == TransferType.RefParameter)
          && param.Variable == referencedVariable)
          return false;
      }
      return true;
    }

    /// <summary>
    /// Analyzers numbers of exit points and thier type. 
    /// Rejects if there are two or more exit points or return types doesn't agree with return type requested..
    /// </summary>
    /// <param name="exitPoints"></param>
    private void AnalyzeExitPoints(IInstruction[] exitPoints, IGraph graph)
    {
      // Only jump instructions are examined. Jumps that target the throw exit are ignored, so
      // throws never count as exit points.
      myFinalizerStatement = null;
      PsiManager manager = myFunctionDeclaration.GetManager();

      for (int i = 0; i < exitPoints.Length; i++)
      {
        IInstruction instruction = exitPoints[i];
        IJumpInstruction jump = instruction as IJumpInstruction;
        if (jump != null)
        {
          ILabelInstruction label = jump.Label;
          IStatement jumpStatement = (IStatement) instruction.CodeElements[0];
          if (label.Equals(graph.PreReturnInstruction))
          {
            // A value-less return becomes the finalizer, while a return with a value only sets
            // myShouldPassReturn. A later return-bound jump throws only if a finalizer is already
            // set.
            if (myFinalizerStatement == null)
            {
              if (jumpStatement is IReturnStatement)
              {
                IReturnStatement returnStatement = (IReturnStatement)jumpStatement;
                if (returnStatement.Value == null)
                {
                  myFinalizerStatement = jumpStatement;
                }
                else
                {
                  myShouldPassReturn = true;
                }
              }
            }
            else
            {
              throw new ExtractedBlockHasMoreThanOneExitPointException();
            }
          }
          else if (!label.Equals(graph.ThrowExit))
          {
            // All break or continue exits must be of the same kind: mixing them with each other or
            // with a return finalizer throws. Each one is tagged so that the body replaces it with
            // the default return, while the call site re-emits it.
            if (jumpStatement is IContinueStatement)
            {
              if (myFinalizerStatement != null && !(myFinalizerStatement is IContinueStatement))
              {
                myFinalizerStatement = null;
                throw new ExtractedBlockHasMoreThanOneExitPointException();
              }
              if (myFinalizerStatement == null) myFinalizerStatement = manager.ElementFactory.CreateStatement("continue;");
              jumpStatement.PutPersistentData(STATEMENT_TO_REPLACE_KEY, STATEMENT_TO_REPLACE_KEY);
            }
            else if (jumpStatement is IBreakStatement)
            {
              if (myFinalizerStatement != null && !(myFinalizerStatement is IBreakStatement))
              {
                myFinalizerStatement = null;
                throw new ExtractedBlockHasMoreThanOneExitPointException();
              }
              if (myFinalizerStatement == null) myFinalizerStatement = manager.ElementFactory.CreateStatement("break;");
              jumpStatement.PutPersistentData(STATEMENT_TO_REPLACE_KEY, STATEMENT_TO_REPLACE_KEY);
            }
            else
            {
              // Any other jump target leaving the range counts as an additional exit point and is
              // rejected.
              throw new ExtractedBlockHasMoreThanOneExitPointException();
            }
          }
        }
      }
    }

    /// <summary>
    /// Rejects ranges that can be entered other than at their start. It then builds parameters in
    /// order: inputs, then outputs, then an optional pseudo return parameter. Each input is removed
    /// from the referenced list, so that what remains becomes myVariablesToDeclareWithin.
    /// </summary>
    protected override void EvaluateParameters()
    {
      IFunction function = myFunctionDeclaration.DeclaredElement as IFunction;

      ArrayList declaredElements = GetDeclaredElements();
      myDeclaredVariables = (IVariable[])declaredElements.ToArray(typeof(IVariable));
      ArrayList referencedElements = GetReferencedElements(function, declaredElements);

      // now we are collecting the information about control flow - input/output variables are the target
      ControlFlowAnalyzer analyzer = new ControlFlowAnalyzer(myFunctionDeclaration, myStatementsRange);

      // there should be no branches out of body
      if (analyzer.HasExtraEntryPoints())
      {
        throw new MultipleEntryPointsException();
      }

      //there could be several return points, continue, break, etc.
      // they are handles elsewhere
      IInstruction[] exitpoints = analyzer.ExitPoints();
      IVariable[] inputArray = analyzer.InputVariables();
      IVariable[] outputArray = analyzer.OutputVariables();

      ArrayList paramList = new ArrayList();
      HashSet paramSet = new HashSet();
      // Input parameters.
      for (int i = 0; i < inputArray.Length; i++)
      {
        IVariable variable = inputArray[i];
        IExtractMethodParameter param = new ExtractMethodParameter(variable, ParameterType.Input);
        paramSet.Add(variable);
        paramList.Add(param);
        referencedElements.Remove(variable);
      }

      for (int i = 0; i < outputArray.Length; i++)
      {
        IVariable variable = outputArray[i];

        bool isDeclaredInside = false;
        foreach (IVariable declaredVar in myDeclaredVariables)
        {
          if (variable.Equals(declaredVar))
          {
            isDeclaredInside = true;
          }
        }

        // An output that is already an input has its Input parameter removed and is re-added as
        // InputOutput.
        bool alreadyInput = paramSet.Contains(variable);
        if (alreadyInput)
        {
          foreach (IExtractMethodParameter param in paramList)
          {
            if (param.Variable.Equals(variable))
            {
              //we change the type to inputOutput later on
              paramList.Remove(param);
              break;
            }
          }
        }
        ParameterType type = alreadyInput ? ParameterType.InputOutput : ParameterType.Output;
        IExtractMethodParameter param2 = null;
        // Only a sole output that is not also an input becomes the return value. With outputs x
        // and y, both become ordinary output parameters.
        if (!alreadyInput && outputArray.Length == 1)
          param2 = new ExtractMethodParameter(variable, type, isDeclaredInside, TransferType.ReturnValue);
        else
          param2 = new ExtractMethodParameter(variable, type, isDeclaredInside);

        if (isDeclaredInside)
        {
          IDeclaration[] declarations = variable.GetDeclarations();
          foreach (IDeclaration declaration in declarations)
          {
            declaration.PutPersistentData(DECLARATION_KEY, param2);
          }
        }

        //we mark all the references as inside declarations
        FindResultConsumer result = new FindResultConsumer();
        // References are searched across the variable's whole accessibility domain, and each is
        // tagged with the parameter that now carries the variable.
        variable.GetManager().Finder.FindReferences(variable, variable.GetAccessibilityDomain(), result, NullProgressIndicator.INSTANCE);
        IReference[] refs = (IReference[]) result.GetResults(typeof (IReference));
        foreach (IReference reference in refs)
        {
          reference.GetElement().PutPersistentData(DECLARATION_KEY, param2);
        }

        paramSet.Add(variable);
        paramList.Add(param2);
      }

      // Variables to declare within
      myVariablesToDeclareWithin = (IVariable[]) referencedElements.ToArray(typeof(IVariable));

      // Exit points are analyzed after the parameters are built, because a value return must be
      // able to demote the chosen return-value parameter.
      AnalyzeExitPoints(exitpoints, analyzer.ControlFlowGraph());
      // The caller's own return value takes the return slot, so any output return value is demoted
      // to an out parameter and a pseudo parameter of the function's return type is added.
      if (myShouldPassReturn)
      {
        // if we are going to pass return from after our function, then 
        // no output return parameter should be declared in our function
        foreach(IExtractMethodParameter param in paramList)
          if (param.TransferType == TransferType.ReturnValue)
            param.TransferType = TransferType.OutParameter;

        paramList.Add(new ExtractMethodParameter(function.ReturnType, ParameterType.Output, TransferType.ReturnValue, "<Method Return>"));
      }

      myExtractMethodParameters = (IExtractMethodParameter[]) paramList.ToArray(typeof(IExtractMethodParameter));
    }

    /// <summary>
    /// Collects the elements referenced in the range that are either locals declared outside it or
    /// parameters of the enclosing function; duplicates in the collector's output are kept.
    /// </summary>
    private ArrayList GetReferencedElements(IFunction function, ArrayList declaredElements)
    {
      ReferenceCollector collector = new ReferenceCollector(false);
      foreach (IStatement statement in myStatementsRange.Statements)
      {
        statement.ProcessDescendants(collector);
      }

      ArrayList result = new ArrayList();
      HashSet hashSet = new HashSet(function.Parameters);
      foreach (IDeclaredElement element in collector.ReferencedElements)
      {
        if (element is ILocalVariable)
        {
          if (!declaredElements.Contains(element))
            result.Add(element);
        }

        if (hashSet.Contains(element))
          result.Add(element);
      }
      return result;
    }
    #region declaredElementsCollector

    /// <summary>
    /// Keeps only the declared elements that are variables, discarding other declarations found in
    /// the range.
    /// </summary>
    private ArrayList GetDeclaredElements()
    {
      DeclaredElementsCollector collector = new DeclaredElementsCollector();
      foreach(IStatement statement in myStatementsRange.Statements)
      {
        statement.ProcessDescendants(collector);
      }

      ArrayList result = new ArrayList();
      foreach (IDeclaredElement element in collector.DeclaredElements)
      {
        if (element is IVariable)
          result.Add(element);
      }
      return result;
    }

    /// <summary>
    /// Visits every element without pruning, and the hash set drops repeated declared elements.
    /// </summary>
    private class DeclaredElementsCollector : IRecursiveElementProcessor
    {

      private HashSet myDeclaredElements = new HashSet();

      public IDeclaredElement[] DeclaredElements
      {
        get
        {
          return (IDeclaredElement[]) myDeclaredElements.ToArray(typeof(IDeclaredElement));
        }
      }
      #region IRecursiveElementProcessor Members

      public bool InteriorShouldBeProcessed(IElement element)
      {
        return true;
      }

      public bool ProcessingIsFinished
      {
        get { return false; }
      }

      public void ProcessBeforeInterior(IElement element)
      {
        IDeclaration decl = element as IDeclaration;
        if (decl != null)
        {
          myDeclaredElements.Add(decl.DeclaredElement);
        }
      }

      public void ProcessAfterInterior(IElement element)
      {
      }

      #endregion
    }
    #endregion

    /// <summary>
    /// Exposes the range's statements, in order, as the elements to be scanned.
    /// </summary>
    protected override IElement[] GetElementsToScan()
    {
      IStatement[] statements = myStatementsRange.Statements;
      IElement[] result = new IElement[statements.Length];
      for (int i=0; i < statements.Length; i++)
      {
        IStatement statement = statements[i];
        result[i] = statement;
      }
      return result;
    }
    #endregion

    /// <summary>
    /// Records edits to a copied body during a walk and applies them in Execute. The walk descends
    /// only into statements and blocks.
    /// </summary>
    private class StatementsProcessor : IRecursiveElementProcessor
    {
      private IStatement myDefaultReturnStatement;
      private ArrayList myStatementsToReplace = new ArrayList();
      private Hashtable myStatementsToAdd = new Hashtable();
      private ArrayList myDeclarationsToRemove = new ArrayList();

      public StatementsProcessor(IStatement defaultReturnStatement)
      {
        myDefaultReturnStatement = defaultReturnStatement;
      }

      public bool InteriorShouldBeProcessed(IElement element)
      {
        return element is IStatement || element is IBlock;
      }

      public bool ProcessingIsFinished
      {
        get { return false; }
      }

      /// <summary>
      /// Assignments are inserted after their declaration statements before any declarators are
      /// removed, so the anchors still exist. Tagged jumps are then replaced with the default
      /// return.
      /// </summary>
      public void Execute()
      {
        foreach (IStatement toAdd in myStatementsToAdd.Keys)
        {
          IStatement anchor = (IStatement)myStatementsToAdd[toAdd];
          BlockNavigator.GetByStatement(anchor).AddStatementAfter(toAdd, anchor);
        }
        foreach (IStatement toRepl in myStatementsToReplace)
        {
          toRepl.ReplaceBy(myDefaultReturnStatement);
        }
        foreach (ILocalVariableDeclaration toRemove in myDeclarationsToRemove)
        {
          IDeclarationStatement statement = DeclarationStatementNavigator.GetByVariableDeclaration(toRemove);
          statement.RemoveVariableDeclaration(toRemove);
        }
      }

      public void ProcessBeforeInterior(IElement element)
      {
        PsiManager manager = element.GetManager(); ;

        IStatement statement = element as IStatement;
        if (statement == null)
          return;

        IDeclarationStatement dech = statement as IDeclarationStatement;
        if (dech != null)
        {
          foreach (ILocalVariableDeclaration decl in dech.VariableDeclarations)
          {
            IExtractMethodParameter param = (IExtractMethodParameter)decl.GetPersistentData(DECLARATION_KEY);
            // A declarator tagged with a parameter that has the Parameter transfer flag loses its
            // declaration, since the variable becomes a method parameter. Its initializer survives
            // as an assignment, so `int x = 5;` becomes `x = 5;`.
            if (param != null && (param.TransferType & TransferType.Parameter) != 0)
            {
              if (decl.Initial != null)
              {
                IVariableInitializer initializer = decl.Initial;
                if (initializer is IExpressionInitializer)
                {
                  IStatement statement1 = manager.ElementFactory.CreateStatement(
                    "$0 = $1;", decl.DeclaredName, ((IExpressionInitializer)initializer).Value);

                  myStatementsToAdd.Add(statement1, dech);
                }
              }
              myDeclarationsToRemove.Add(decl);
            }
          }
        }

        // Tagged break and continue statements are queued for replacement by the default return.
        if (statement.GetPersistentData(STATEMENT_TO_REPLACE_KEY) != null)
        {
          myStatementsToReplace.Add(statement);
        }
      }

      public void ProcessAfterInterior(IElement element)
      {
      }
    }
  }
}
