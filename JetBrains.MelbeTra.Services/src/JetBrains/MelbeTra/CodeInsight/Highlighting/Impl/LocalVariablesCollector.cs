/*
 * Gives a function's parameters and local variables index numbers. Collect starts a fresh table
 * and adds each parameter, then walks the body and adds variables from local, foreach and catch
 * declarations. Each VariableInfo is stored with the table's entry count at insertion, so distinct
 * entries get 0, 1, 2 in order.
 */
using System.Collections;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ControlFlow.Error;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl
{
	
	internal class LocalVariablesCollector : IRecursiveElementProcessor
	{
		private Hashtable myVariables;

		public LocalVariablesCollector()
		{
		}

		public Hashtable Collect(IFunctionDeclaration functionDeclaration)
		{
			myVariables = new Hashtable();

			foreach(IParameter parameter in ((IFunction) functionDeclaration.DeclaredElement).Parameters)
			{
				AddInfo(new VariableInfo(parameter));
			}

			functionDeclaration.Body.ProcessDescendants(this);

			return myVariables;
		}

		public bool InteriorShouldBeProcessed(IElement element)
		{
			return true;
		}

		public bool ProcessingIsFinished
		{
			get
			{
				return false;
			}
		}

		public void ProcessBeforeInterior(IElement element)
		{
			ILocalVariable variable = null;
	
			// Declarations whose element is not an ILocalVariable add nothing.
			if (element is ILocalVariableDeclaration)
				variable = ((ILocalVariableDeclaration) element).DeclaredElement as ILocalVariable;
			else if (element is IForeachVariableDeclaration)
				variable = ((IForeachVariableDeclaration) element).DeclaredElement as ILocalVariable;
			else if (element is ICatchVariableDeclaration)
				variable = ((ICatchVariableDeclaration) element).DeclaredElement as ILocalVariable;

			if (variable != null) 
			{	
				VariableInfo variableInfo = new VariableInfo(variable);
				AddInfo(variableInfo);
			}
		}

		private void AddInfo(VariableInfo info)
		{
			// Parent before children: a parameter with two children gets 0, and its children get 1
			// and 2.
			myVariables[info] = myVariables.Count;

			foreach(VariableInfo child in info.Children)
			{
				AddInfo(child);
			}
		}

		public void ProcessAfterInterior(IElement element)
		{
			
		}
	}
}
