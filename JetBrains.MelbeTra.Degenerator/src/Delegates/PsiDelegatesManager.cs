/*
 * Pulls a method's anonymous delegates into a nested helper class by editing the syntax tree
 * directly. The constructor sets the names and the static flag, then runs the base search, which
 * reports each delegate through GetDelegateData. That walk rewrites the delegate body into method
 * text and also records captured variables in myFields. Only after every delegate has been seen
 * does the constructor generate the helper class text, parse it and insert it after the method, so
 * the class includes every field found along the way.
 */
using System;
using System.Linq;
using JetBrains.MelbeTra.Degenerator.FileChanges;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Degenerator.FileProcessor;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Degenerator.Delegates
{
    public class PsiDelegatesManager : MethodDelegatesManager
    {
        #region Fields
        
        private IClassLikeDeclaration myClass; // класс, в котором находится наш метод
        private PsiManager myPsiManager;

        #endregion

        public PsiDelegatesManager(IFunctionDeclaration method, PsiManager manager)
        {
            myPsiManager = manager;
            myMethodName = method.DeclaredElement.ShortName;
            myName = myClassPrefix + myMethodName + myClassPostfix;
            myClass = method.GetContainingTypeDeclaration() as IClassLikeDeclaration;
            myExternalClassName = myClass.DeclaredName;
            IFunction function = method.DeclaredElement as IFunction;
            // When the declared element is not a function the message is printed and the method is
            // treated as non-static.
            if (function != null)
            {
                isStaticContext = function.IsStatic;
            }
            else
            {
                Console.Out.WriteLine("function == null!!");
            }

            SearchingForDelegated(method);

            if (IsNotEmpty)
            {
                IClassDeclaration delegatesClass = ConstructDelegateClass();
                // A declaration that is not itself a class member is anchored by its containing
                // type member instead, so the helper is placed after that member.
                IClassMemberDeclaration classMemberMethod = (method as IClassMemberDeclaration) ?? (method.GetContainingTypeMemberDeclaration() as IClassMemberDeclaration);                
                using (new PhysicalChangeCookie(myPsiManager))
                {
                    myClass.AddClassMemberDeclarationAfter(delegatesClass, classMemberMethod);
                }
            }
        }

        protected override void GetDelegateData(IAnonymousMethodExpression expression)
        {
            // Each delegate gets a fresh adapter, so the edits queued for its body are committed
            // on their own and produce only that body's rewritten text.
            FileChangeManagerAdapter fileChangeManagerAdapter = new FileChangeManagerAdapter();
            ChangeDelegateProcessor processor = new ChangeDelegateProcessor(this, fileChangeManagerAdapter, expression);
            expression.Body.ProcessDescendants(processor);
            // The processor must run before the commit; it also grows myFields as a side effect,
            // which the helper class text needs later.
            string result = fileChangeManagerAdapter.CommitChanges(expression.Body);
            
            myMethods.Add(expression.DeclaredElement, new DelegateMethod(expression, result, myMethodName));
        }

        /// <summary>
        /// Methods build csharp class from string
        /// </summary>
        private IClassDeclaration ConstructNewDelegatesClass()
        {
            // The templates fill $0, $1 and $2 with the helper name, the outer class name and the
            // outer-instance field name.
            IClassDeclaration delegatesClass = (IClassDeclaration)myPsiManager.ElementFactory.CreateTypeMemberDeclaration("private class $0 {}", myName);
            foreach (DelegateMethod method in myMethods.Values)
            {
                IMethodDeclaration methodDeclaration = (IMethodDeclaration)myPsiManager.ElementFactory.CreateTypeMemberDeclaration(method.GetText());
                delegatesClass.AddMethodDeclarationAfter(methodDeclaration, null);
            }

            {
                // This builder always adds the constructor taking the outer instance and makes the
                // outer field private, unlike the text built by GetDelegateClassText.
                IConstructorDeclaration method = (IConstructorDeclaration)myPsiManager.ElementFactory.CreateTypeMemberDeclaration("public $0 ($1 $2) {this.$2 = $2;}", myName, myExternalClassName, myExternalClassInstanceName);
                delegatesClass.AddConstructorDeclarationAfter(method, null);


                foreach (DelegateField field in myFields.Values)
                {
                    IFieldDeclaration declaration = (IFieldDeclaration)myPsiManager.ElementFactory.CreateTypeMemberDeclaration(field.GetText());
                    delegatesClass.AddClassMemberDeclarationAfter(declaration, null);
                }

                {
                    IFieldDeclaration param1 = (IFieldDeclaration)myPsiManager.ElementFactory.CreateTypeMemberDeclaration("private $0 $1;", myExternalClassName, myExternalClassInstanceName);
                    delegatesClass.AddClassMemberDeclarationAfter(param1, null);

                    return delegatesClass;
                }
            }
        }

        /// <summary>
        /// Parses the helper class text as a single C# member declaration against the outer class's
        /// project; the assertion fails if the result is not a class declaration.
        /// </summary>
        private IClassDeclaration ConstructDelegateClass()
        {
            string classText = GetDelegateClassText();
            LanguageService csLangService = LanguageServiceManager.Instance.GetLanguageService(LanguageType.CSHARP);
            ILexer lexer = csLangService.CreateLexer(classText.ToCharArray());
            ICSharpParser parser = csLangService.CreateParser(lexer, myClass.GetProject()) as ICSharpParser;            
            ITreeNode node = parser.ParseMemberDeclaration();
            IClassDeclaration classDeclaration = node as IClassDeclaration;
            Logger.Assert(classDeclaration != null);

            myPsiManager.ElementFactory.CreateDummyHolder(classDeclaration.ToTreeNode());
            return classDeclaration;
        }
    }
}
