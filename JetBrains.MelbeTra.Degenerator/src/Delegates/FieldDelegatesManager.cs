using System;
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
    /// Turns every anonymous delegate in a field initializer into one named method inserted right
    /// after the field, and rewrites each delegate into a construction of its delegate type over
    /// that method.
    /// </summary>
    public class FieldDelegatesManager: DelegatesManager
    {
        private IProject myProject;
        private DelegateMethod myMethod;
        private string myFieldName;
        private PsiManager myPsiManager;

        public FieldDelegatesManager(IFieldDeclaration field, PsiManager psiManager)
        {
            this.myPsiManager = psiManager;
            this.myFieldName = field.DeclaredName;
            myProject = field.GetProject();
            // The search has to run before IsNotEmpty is read, because it is what fills the
            // delegate data.
            SearchingForDelegated(field);
            if (IsNotEmpty)
            {
                IMethodDeclaration method = ConstructDelegateMethod();
                IClassMemberDeclaration classMemberField = field as IClassMemberDeclaration;
                IClassLikeDeclaration fieldClass = field.GetContainingTypeDeclaration() as IClassLikeDeclaration;
                // The new method has to be added inside a physical change cookie, because it
                // changes the real file tree and not a detached copy.
                using (new PhysicalChangeCookie(psiManager))
                {
                    fieldClass.AddClassMemberDeclarationAfter(method, classMemberField);
                }
            }
        }

        protected override void GetDelegateData(IAnonymousMethodExpression expression)
        {
            // Only one method is kept, so if a field holds several delegates, the last one found
            // replaces the earlier ones.
            myMethod = new DelegateMethod(expression, myFieldName, true);
        }

        private IMethodDeclaration ConstructDelegateMethod()
        {
            // The method text is parsed as a member declaration, so a text that does not parse to
            // a method fails the assert that follows.
            string methodText = myMethod.GetText();
            LanguageService csLangService = LanguageServiceManager.Instance.GetLanguageService(LanguageType.CSHARP);
            ILexer lexer = csLangService.CreateLexer(methodText.ToCharArray());
            ICSharpParser parser = csLangService.CreateParser(lexer, myProject) as ICSharpParser;
            ITreeNode node = parser.ParseMemberDeclaration();
            IMethodDeclaration method = node as IMethodDeclaration;
            Logger.Assert(method != null);
            // Attaches the parsed method to a dummy holder so it has a parent before it is
            // inserted into the class.
            myPsiManager.ElementFactory.CreateDummyHolder(method.ToTreeNode());
            return method;
        }

        public override void DelegateChange(FileChangeManagerAdapter adapter, IAnonymousMethodExpression expression)
        {
            string delegateType = TypeFactory.CreateType(myMethod.Type).GetLongPresentableName();
            if (Program.DEBUG)
            {
                Console.Out.WriteLine("DelegateType is {0}", delegateType);
            }
            // For example, a delegate type D and a method M give "new D(M)", with no instance
            // qualifier, because the method sits in the field's own class.
            string replacedText = string.Format("new {0}({1})", delegateType, myMethod.Name);
            FileChangeUtil.DelegateChange(adapter, expression, replacedText);
        }
    }
}
