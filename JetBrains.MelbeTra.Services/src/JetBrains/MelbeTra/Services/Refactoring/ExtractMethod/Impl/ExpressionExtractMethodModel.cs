/*
 * Models extracting one expression into a new method that returns its value. After construction,
 * the base Initialize scans the expression for instance use and then calls EvaluateParameters.
 * EvaluateParameters turns each referenced local variable or parameter into an input entry and
 * appends one output entry carrying the expression's type as the return value. GenerateBody wraps
 * the expression in a return statement. GenerateInvocation puts a call to the new method where the
 * expression stood in the tree, using the base class's argument building.
 */
namespace JetBrains.MelbeTra.Services.Refactoring.ExtractMethod.Impl 
{
    using System.Collections;
    using JetBrains.MelbeTra.Psi;
    using JetBrains.MelbeTra.Psi.Resolve;
    using JetBrains.MelbeTra.Services.Refactoring.Util;

	public class ExpressionExtractMethodModel: ExtractMethodModel
    {
        private IExpression myExpression;
        
        public ExpressionExtractMethodModel(IFunctionDeclaration functionDeclaration, IExpression expression):base(functionDeclaration)
        {
            myExpression = expression;
            // The expression is stored before it is checked, so the field is already set when the
            // check runs.
            PsiUtil.CheckExpression(expression);
        }
        
        public override IElement GenerateInvocation()
        {
            IInvocationExpression invocation = CreateInvocationExpression();
            // The value returned is whatever ReplaceBy yields, not the invocation object built by
            // the factory.
            return myExpression.ReplaceBy(invocation);
        }
        
        protected override IElement[] GetElementsToScan()
        {
            return new IElement[] { myExpression };
        }

        protected override void EvaluateParameters()
        {
            ReferenceCollector referenceCollector = new ReferenceCollector(false);
            // The root is fed to the collector on its own, besides its descendants, so that an
            // expression which is itself a single reference, such as `x`, is also collected.
            referenceCollector.ProcessBeforeInterior(myExpression);
            myExpression.ProcessDescendants(referenceCollector);

            ArrayList parameters = new ArrayList();
            // Referenced elements that are neither locals nor parameters, such as fields or
            // methods, produce no entry here; their effect on static-ness is found by
            // ScanReferences.
            foreach (IDeclaredElement element in referenceCollector.ReferencedElements)
            {
                ILocalVariable localVariable = element as ILocalVariable;
                if (localVariable != null)
                {
					parameters.Add(new ExtractMethodParameter(localVariable, ParameterType.Input));
                }

                IParameter parameter = element as IParameter;
                if (parameter != null)
                {
                    parameters.Add(new ExtractMethodParameter(parameter, ParameterType.Input));
                }
            }

            // This entry has no variable, so Variable is null; because it is Output-only with
            // ReturnValue transfer, CreateInvocationExpression skips it rather than reading its
            // variable.
            parameters.Add(new ExtractMethodParameter(PsiUtil.GetExpressionType(myExpression), ParameterType.Output, TransferType.ReturnValue, "<Expression value>"));
            // ToArray(Type) returns an Array, hence the cast to the typed array that the rest of
            // the model reads.
            myExtractMethodParameters = (IExtractMethodParameter[])parameters.ToArray(typeof(IExtractMethodParameter));
        }

		public override IBlock GenerateBody()
		{
			PsiManager psiManager = myFunctionDeclaration.GetManager();
            IBlock newBlock = psiManager.ElementFactory.CreateEmptyBlock();

            // `$0` is filled with the extracted expression, giving `return <expression>;`.
            IReturnStatement returnStatement = (IReturnStatement)psiManager.ElementFactory.CreateStatement("return $0;", myExpression);
            // The block is new and empty, so the null anchor leaves the return as its single
            // statement.
            newBlock.AddStatementAfter(returnStatement, null);

			return newBlock;
		}
    }
}
