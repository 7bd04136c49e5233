/*
 * Collects a method's anonymous delegates like PsiDelegatesManager but leaves the syntax tree
 * untouched, emitting the helper class as text through a file change instead. The constructor only
 * sets the names and the static flag and runs the search. AppendDelegateClass must be called
 * afterwards, once myFields and myMethods are complete, to queue the class text after the method.
 */
using System;
using JetBrains.MelbeTra.Degenerator.FileChanges;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Degenerator.FileProcessor;

namespace JetBrains.MelbeTra.Degenerator.Delegates
{
    public class TextDelegatesManager : MethodDelegatesManager
    {
        public TextDelegatesManager(IFunctionDeclaration method, MethodDelegatesManager parent):base()
        {
            myMethodName = method.DeclaredName;
            myName = myClassPrefix + myMethodName + myClassPostfix;
            myExternalClassName = method.GetContainingTypeDeclaration().DeclaredName;
            IFunction function = method.DeclaredElement as IFunction;
            if (function != null)
            {
                isStaticContext = function.IsStatic;
            }
            else
            {
               Console.Out.WriteLine("function == null!!");
            }

            SearchingForDelegated(method);
        }

        protected override void GetDelegateData(IAnonymousMethodExpression expression)
        {
            FileChangeManagerAdapter adapter = new FileChangeManagerAdapter();
            ChangeDelegateProcessor processor = new ChangeDelegateProcessor(this, adapter, expression);
            expression.Body.ProcessDescendants(processor);

            // Type arguments are collected over the whole expression, not just the body, into the
            // same adapter as the body edits before the commit.
            TypeArgumentsCollector collector = new TypeArgumentsCollector(adapter);
            expression.ProcessDescendants(collector);

            string result = adapter.CommitChanges(expression.Body);
            myMethods.Add(expression.DeclaredElement, new DelegateMethod(expression, result, myMethodName));
        }

        public void AppendDelegateClass(FileChangeManagerAdapter adapter, IFunctionDeclaration methodElement)
        {
            string delegateClassText = GetDelegateClassText();            
            // A declaration that is not a class member is anchored by its containing type member,
            // so the class text goes after that member.
            IClassMemberDeclaration methodDeclaration = (methodElement as IClassMemberDeclaration) ?? (methodElement.GetContainingTypeMemberDeclaration() as IClassMemberDeclaration);            
            FileChangeUtil.DelegateClassInsertChange(adapter, methodDeclaration, delegateClassText);            
        }        

    }
}
