/*
 * Extracts the anonymous delegates found in one field's initializer into methods of the field's
 * own class. The constructor does all the work in one pass. The base search registers each
 * delegate through GetDelegateData, each delegate's text is parsed into a method declaration, and
 * that declaration is inserted into the physical tree after the field. DelegateChange is then
 * called per delegate expression and looks the method up in myMethods, keyed by the same declared
 * elements.
 */
using System;
using System.Collections.Generic;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Degenerator.FileChanges;
using JetBrains.MelbeTra.Degenerator.FileProcessor;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Degenerator.Delegates
{
    /// <summary>
    /// Turns each anonymous delegate in a field initializer into a named method of its own inserted
    /// right after the field, and rewrites each delegate into a construction of its delegate type
    /// over its method.
    /// </summary>
    public class FieldDelegatesManager: DelegatesManager
    {
        /// <summary>
        /// Project of the field; the parser for each generated method is created against it.
        /// </summary>
        private IProject myProject;
        /// <summary>
        /// Delegates found in the field, keyed by each anonymous method's declared element; filled
        /// only by GetDelegateData and read by the constructor loop and DelegateChange.
        /// </summary>
        private Dictionary<IDeclaredElement, DelegateMethod> myMethods = new Dictionary<IDeclaredElement, DelegateMethod>();
        private string myFieldName;
        private PsiManager myPsiManager;

        public FieldDelegatesManager(IFieldDeclaration field, PsiManager psiManager)
        {
            this.myPsiManager = psiManager;
            this.myFieldName = field.DeclaredName;
            myProject = field.GetProject();
            // Must run before the loop: myMethods stays empty until the search has reported
            // delegates through GetDelegateData.
            SearchingForDelegated(field);
            if (IsNotEmpty)
            foreach (DelegateMethod delegateMethod in myMethods.Values)
            {
                IMethodDeclaration method = ConstructDelegateMethod(delegateMethod);
                IClassMemberDeclaration classMemberField = field as IClassMemberDeclaration;
                IClassLikeDeclaration fieldClass = field.GetContainingTypeDeclaration() as IClassLikeDeclaration;
                // Each insertion changes the real file tree, so it happens inside its own
                // PhysicalChangeCookie scope.
                using (new PhysicalChangeCookie(psiManager))
                {
                    fieldClass.AddClassMemberDeclarationAfter(method, classMemberField);
                }
            }
        }

        protected override void GetDelegateData(IAnonymousMethodExpression expression)
        {
            // Each delegate of the field gets a method of its own, found again by its declared
            // element when the delegate is rewritten.
            myMethods.Add(expression.DeclaredElement, new DelegateMethod(expression, myFieldName, true));
        }

        /// <summary>
        /// Turns the text produced by DelegateMethod into a method declaration by lexing and
        /// parsing it as one C# member; the assertion fails if the text parses to anything other
        /// than a method.
        /// </summary>
        private IMethodDeclaration ConstructDelegateMethod(DelegateMethod delegateMethod)
        {
            string methodText = delegateMethod.GetText();
            LanguageService csLangService = LanguageServiceManager.Instance.GetLanguageService(LanguageType.CSHARP);
            ILexer lexer = csLangService.CreateLexer(methodText.ToCharArray());
            ICSharpParser parser = csLangService.CreateParser(lexer, myProject) as ICSharpParser;
            ITreeNode node = parser.ParseMemberDeclaration();
            IMethodDeclaration method = node as IMethodDeclaration;
            Logger.Assert(method != null);
            // The parsed node gets a dummy holder from the element factory before it is returned
            // for insertion.
            myPsiManager.ElementFactory.CreateDummyHolder(method.ToTreeNode());
            return method;
        }

        public override void DelegateChange(FileChangeManagerAdapter adapter, IAnonymousMethodExpression expression)
        {
            // Throws KeyNotFoundException for a delegate that the constructor's search did not
            // register.
            DelegateMethod method = myMethods[expression.DeclaredElement];
            string delegateType = TypeFactory.CreateType(method.Type).GetLongPresentableName();
            if (Program.DEBUG)
            {
                Console.Out.WriteLine("DelegateType is {0}", delegateType);
            }
            // The generated method is a sibling of the field, so its bare name is enough: for
            // delegate type System.EventHandler and method M the text is "new
            // System.EventHandler(M)".
            string replacedText = string.Format("new {0}({1})", delegateType, method.Name);
            FileChangeUtil.DelegateChange(adapter, expression, replacedText);
        }
    }
}
