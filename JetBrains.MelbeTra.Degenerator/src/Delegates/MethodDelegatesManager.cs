/*
 * Shared machinery for pulling a method's anonymous delegates into a private nested helper class.
 * Captured locals and parameters become helper fields and delegate bodies become helper methods.
 * Inside the bodies, this and unqualified outer-instance members are redirected through the
 * helper's externalClass field. Subclasses fill myFields and myMethods during the base search by
 * running ChangeDelegateProcessor over each delegate body. Afterwards the public change methods
 * rewrite the enclosing method: MethodChange creates the helper instance, the declaration, for,
 * using and foreach handlers copy captured values into it, ReferenceChange redirects uses to it,
 * and DelegateChange turns each delegate into a delegate construction over a helper method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Degenerator.FileChanges;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Degenerator.Delegates
{
    /// <summary>
    /// Both subclasses set the names and isStaticContext before running the search, and the
    /// generated text depends on them being set.
    /// </summary>
    public abstract class MethodDelegatesManager: DelegatesManager
    {
        public string Name
        {
            get { return myName; }
        }

        /// <summary>
        /// Helper class name, built by subclasses as prefix + method name + postfix, for example
        /// "_" + "Foo" + "DelegatesClass" = "_FooDelegatesClass".
        /// </summary>
        protected string myName;
        protected string myMethodName;
        /// <summary>
        /// Name of the class containing the method; it types the helper's externalClass field and
        /// constructor parameter.
        /// </summary>
        protected string myExternalClassName;
        /// <summary>
        /// Captured locals and parameters keyed by declared element; ChangeDelegateProcessor adds
        /// to it while walking delegate bodies, and every rewrite handler below uses it to decide
        /// whether a variable lives in the helper instance.
        /// </summary>
        protected Dictionary<IDeclaredElement, DelegateField> myFields = new Dictionary<IDeclaredElement, DelegateField>();
        protected Dictionary<IDeclaredElement, DelegateMethod> myMethods = new Dictionary<IDeclaredElement, DelegateMethod>();
        protected readonly string myClassPostfix = "DelegatesClass";
        protected readonly string myClassPrefix = "_";
        /// <summary>
        /// Name of the local that holds the helper instance in the rewritten method; every
        /// redirected use is written as delegateClassInstance.name.
        /// </summary>
        protected readonly string myInstanceName = "delegateClassInstance";
        protected readonly string myExternalClassInstanceName = "externalClass";
        /// <summary>
        /// Set from the method's IsStatic; a static method has no this to pass, so no constructor
        /// text is generated and the instance is created with new X().
        /// </summary>
        protected bool isStaticContext = false;

        /// <summary>
        /// Builds the helper class as text in a fixed order: outer-instance field, captured fields,
        /// constructor, then one method per delegate. Returns an empty string when no delegates
        /// were found.
        /// </summary>
        public string GetDelegateClassText()
        {
            if (IsNotEmpty)
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.AppendFormat("\n\nprivate class {0} \n{{\n", myName);
                stringBuilder.AppendFormat("\n  public {0} {1};\n\n", myExternalClassName, myExternalClassInstanceName);

                foreach (DelegateField field in myFields.Values)
                {
                    stringBuilder.AppendFormat("{0}\n", field.GetText());
                }
                stringBuilder.AppendFormat("\n{0}\n", ConstructorText(isStaticContext));
                foreach (DelegateMethod method in myMethods.Values)
                {
                    stringBuilder.AppendFormat("\n{0}\n", method.GetText());
                }
                stringBuilder.Append("\n}\n");
                return stringBuilder.ToString();
            }
            return "";
        }

        /// <summary>
        /// Builds the statements that create the helper instance and copy every captured parameter
        /// into it. For a non-static method Foo of Bar with a captured parameter whose helper field
        /// is named x, the text is "_FooDelegatesClass delegateClassInstance = new
        /// _FooDelegatesClass(this);" followed by "delegateClassInstance.x = x;".
        /// </summary>
        public void MethodChange(FileChangeManagerAdapter adapter, IFunctionDeclaration method)
        {
            StringBuilder stringBuilder = new StringBuilder();
            if (isStaticContext)
            {
                stringBuilder.AppendFormat("\n{0} {1} = new {0}();\n", myName, myInstanceName);
            }
            else
            {
                stringBuilder.AppendFormat("\n{0} {1} = new {0}(this);\n", myName, myInstanceName);
            }
            // Only declarations with a parameter list contribute copies; otherwise just the
            // creation statement is passed on.
            IDeclarationWithParameters methodWithParameters = method as IDeclarationWithParameters;
            if (methodWithParameters != null)
            {
                IRegularParameterDeclaration[] methodParameters = methodWithParameters.ParameterDeclarations;
                foreach (IRegularParameterDeclaration parameter in methodParameters)
                {
                    IDeclaredElement declaredParameter = parameter.DeclaredElement;
                    if (myFields.ContainsKey(declaredParameter))
                    {
                        string name = myFields[declaredParameter].Name;
                        stringBuilder.AppendFormat("{0}.{1} = {1};\n", myInstanceName, name);
                    }
                }
            }
            FileChangeUtil.DelegateMethodChange(adapter, method, stringBuilder.ToString());
        }

        /// <summary>
        /// Produces one copy statement per captured variable or constant in the declaration. A
        /// variable declared without an initializer produces no copy, since it has no value yet; a
        /// constant always has one.
        /// </summary>
        public void LocalDeclarationChange(FileChangeManagerAdapter adapter, IDeclarationStatement statement)
        {
            StringBuilder stringBuilder = new StringBuilder();
            foreach (ILocalVariableDeclaration declaration in statement.VariableDeclarations)
            {
                IDeclaredElement declaredElement = declaration.DeclaredElement;
                if ((myFields.ContainsKey(declaredElement)) && (declaration.Initial != null))
                {
                    string name = myFields[declaredElement].Name;                    
                    stringBuilder.AppendFormat("\n{0}.{1} = {1};", myInstanceName, name);
                }                
            }
            foreach (ILocalConstantDeclaration declaration in statement.ConstantDeclarations)
            {
                IDeclaredElement declaredElement = declaration.DeclaredElement;
                if (myFields.ContainsKey(declaredElement))
                {
                    string name = myFields[declaredElement].Name;
                    stringBuilder.AppendFormat("\n{0}.{1} = {1};", myInstanceName, name);
                }
            }
            FileChangeUtil.DelegateLocalDeclarationChange(adapter, statement, stringBuilder.ToString());
        }

        /// <summary>
        /// Captured loop variables move into the helper: each one's initializer text becomes an
        /// assignment such as "delegateClassInstance.i = 0;". The matching declarations go to
        /// DelegateForInitializerChange and the assignments to DelegateForChange.
        /// </summary>
        public void ForChange(FileChangeManagerAdapter adapter, IForStatement statement)
        {
            StringBuilder stringBuilder = new StringBuilder();
            ILocalVariableDeclaration[] initials = (statement as _IForStatement).InitializerDeclarations;
            List<ILocalVariableDeclaration> finalInitials = new List<ILocalVariableDeclaration>();
            foreach (ILocalVariableDeclaration declaration in initials)
            {
                IDeclaredElement declaredElement = declaration.DeclaredElement;
                if (myFields.ContainsKey(declaredElement))
                {
                    // myField выйдет за пределы области видимости, поэтому обращаемся к ней через класс-делегат
                    string name = myFields[declaredElement].Name;
                    string declarationValue = declaration.Initial.GetText();
                    stringBuilder.AppendFormat("\n{0}.{1} = {2};", myInstanceName, name, declarationValue);
                    finalInitials.Add(declaration);
                }
            }

            stringBuilder.Append("\n");
            FileChangeUtil.DelegateForInitializerChange(adapter, statement, finalInitials.ToArray());
            FileChangeUtil.DelegateForChange(adapter, statement, stringBuilder.ToString());
        }

        /// <summary>
        /// Only a using statement with exactly one declaration can be rewritten; its declaration
        /// becomes "delegateClassInstance.name = value" so the helper field holds the resource.
        /// </summary>
        public void UsingChange(FileChangeManagerAdapter adapter, IUsingStatement statement)
        {
            ILocalVariableDeclaration[] usings = statement.VariableDeclarations;
            if (usings.Length == 1)
            {
                IDeclaredElement declaredElement = usings[0].DeclaredElement;
                if (myFields.ContainsKey(declaredElement))
                {
                    string name=myFields[declaredElement].Name;
                    string value = usings[0].Initial.GetText();
                    string replacedText = string.Format("{0}.{1} = {2}", myInstanceName, name, value);
                    FileChangeUtil.DelegateUsingChange(adapter, statement, replacedText);
                }
            }
            else
            {   // если объявления using записаны через запятую (типа using(a,b ...)
                foreach (ILocalVariableDeclaration declaration in usings)
                {
                    IDeclaredElement declaredElement = declaration.DeclaredElement;
                    // With several declarations none may be captured; a captured one trips this
                    // assertion instead of being rewritten.
                    Logger.Assert(!myFields.ContainsKey(declaredElement), "Can't degenerate this usingStatement!");
                }
            }
        }

        /// <summary>
        /// The iteration variable stays declared by the foreach; a captured one gets the copy text
        /// "delegateClassInstance.name = name;" passed to DelegateForeachChange.
        /// </summary>
        public void ForeachChange(FileChangeManagerAdapter adapter, IForeachStatement statement)
        {
            IDeclaredElement declaredElement = (statement as _IForeachStatement).IteratorDeclaration.DeclaredElement;
            if (myFields.ContainsKey(declaredElement))
            {
                string name = myFields[declaredElement].Name;
                string replacedText = string.Format("\n{0}.{1} = {1};", myInstanceName, name);
                FileChangeUtil.DelegateForeachChange(adapter, statement, replacedText);
            }
        }

        /// <summary>
        /// Unlike the field variant, the generated method is reached through the helper instance:
        /// for type System.Action and method M the delegate becomes "new
        /// System.Action(delegateClassInstance.M)".
        /// </summary>
        public override void DelegateChange(FileChangeManagerAdapter adapter, IAnonymousMethodExpression expression)
        {
            DelegateMethod method = myMethods[expression.DeclaredElement];
            string delegateType = TypeFactory.CreateType(method.Type).GetLongPresentableName();

            if (Program.DEBUG)
            {
                Console.Out.WriteLine("DelegateType is {0}", delegateType);
            }
            string replacedText = string.Format("new {0}({1}.{2})",  delegateType, myInstanceName, method.Name);

            FileChangeUtil.DelegateChange(adapter, expression, replacedText); 
        }

        /// <summary>
        /// Qualified references such as a.b are left alone; only a bare name can denote a captured
        /// local or parameter.
        /// </summary>
        public void ReferenceChange(FileChangeManagerAdapter adapter, IReferenceExpression expression)
        {
            if (expression.QualifierExpression==null)
            {
                ReferenceChange(adapter, expression, expression.Reference.Resolve());   
            }
        }

        /// <summary>
        /// A reference to a captured element is renamed to "delegateClassInstance.name"; elements
        /// not in myFields are left unchanged.
        /// </summary>
        public void ReferenceChange(FileChangeManagerAdapter adapter, IReferenceExpression reference, IDeclaredElement element)
        {
            string replacedText;
            if (myFields.ContainsKey(element))
            {
                replacedText = FieldUsageText(myFields[element]);
                FileChangeUtil.RenameChange(adapter, reference, replacedText);
            }
        }

        protected string FieldUsageText(DelegateField field)
        {
            return string.Format("{0}.{1}", myInstanceName, field.Name);
        }

        protected string FieldText(DelegateField field)
        {
            return field.GetText();
        }

        protected string MethodText(DelegateMethod method)
        {
            return method.GetText();
        }

        /// <summary>
        /// Returns an empty string in a static context; otherwise a constructor storing the outer
        /// instance, e.g. "public _FooDelegatesClass (Bar externalClass) { this.externalClass =
        /// externalClass; }".
        /// </summary>
        protected string ConstructorText(bool isStaticContext)
        {
            StringBuilder stringBuilder=new StringBuilder();
            if (!isStaticContext)
            {
                stringBuilder.AppendFormat("public {0} ({1} externalClass) \n{{\n     this.{2} = externalClass;\n}}\n", myName, myExternalClassName, myExternalClassInstanceName);
            }
            return stringBuilder.ToString();
        }
       

        /// <summary>
        /// Walks a single delegate body, recording captured variables into the manager's myFields
        /// and queuing into the adapter the edits that redirect this and outer instance members
        /// through externalClass.
        /// </summary>
        protected class ChangeDelegateProcessor : ElementVisitor, IRecursiveElementProcessor
        {
            MethodDelegatesManager myManager;
            FileChangeManagerAdapter myAdapter;
            /// <summary>
            /// The delegate's containing type plus all its superclasses; an unqualified instance
            /// member declared in any of them belongs to the outer object.
            /// </summary>
            List<ITypeElement> myClasses;
            /// <summary>
            /// Text range of the whole delegate, used to tell variables declared inside it from
            /// captured ones.
            /// </summary>
            TextRange myDelegateRange;

            public ChangeDelegateProcessor(MethodDelegatesManager manager, FileChangeManagerAdapter adapter, IAnonymousMethodExpression delegat)
            {
                myManager = manager;
                myAdapter = adapter;
                myDelegateRange = delegat.GetTreeTextRange();
                ITypeElement delegateClass = delegat.GetContainingTypeDeclaration().DeclaredElement;
                myClasses = new List<ITypeElement>();
                myClasses.Add(delegateClass);
                foreach (IClass declaration in MiscUtil.GetAllSuperClasses(delegateClass))
                {
                    myClasses.Add(declaration);
                }
            }

            public override void VisitBaseExpression(IBaseExpression expression)
            {
                // A base expression is not rewritten; it is only reported through the exception
                // logger.
                ExceptionLogger.Instance.LogCriticalException(new NotImplementedException("Base expressions not done yet"));
            }

            public override void VisitThisExpression(IThisExpression expression)
            {
                // Replaces this with the helper's outer-instance field name.
                FileChangeUtil.InDelegateThisChange(myAdapter, expression, myManager.myExternalClassInstanceName);
            }

            public override void VisitReferenceExpression(IReferenceExpression expression)
            {
                // An instance member of the outer class named without a qualifier is reached
                // through the outer-class instance field too.
                if (expression.QualifierExpression != null)
                    return;
                // A local or parameter of the method declared outside the anonymous method is
                // captured: it becomes a field of the helper class (the body keeps its name).
                IDeclaredElement element = expression.Reference.Resolve();
                // Only locals and parameters get a type. An unresolved reference gives a null
                // element, which leaves type null and fails the member test below, so it is passed
                // over.
                IType type = element is ILocalVariable ? ((ILocalVariable) element).Type : element is IParameter ? ((IParameter) element).Type : null;
                IDeclaration[] declarations = type == null ? null : element.GetDeclarations();
                // Only the first declaration is tested against the delegate range; the ContainsKey
                // check keeps a variable used several times from being added twice.
                if (declarations != null && declarations.Length > 0 && !myDelegateRange.Contains(declarations[0].GetTreeTextRange()) && !myManager.myFields.ContainsKey(element))
                    myManager.myFields.Add(element, new DelegateField(element, type));
                ITypeMember member = element as ITypeMember;
                // Type elements and static members are excluded because they are reached without
                // an instance; for an instance member M of the outer class the edit prefixes
                // "externalClass." giving externalClass.M.
                if (member != null && !(member is ITypeElement) && !member.IsStatic && myClasses.Contains(member.GetContainingType()))
                    FileChangeUtil.InDelegateMembersChange(myAdapter, expression, myManager.myExternalClassInstanceName + ".");
            }

            /// <summary>
            /// Returning true here and false from ProcessingIsFinished lets the walk reach every
            /// descendant of the body.
            /// </summary>
            public bool InteriorShouldBeProcessed(IElement element)
            {
                return true;
            }

            /// <summary>
            /// Only C# elements are dispatched to the Visit methods; other elements are passed
            /// over.
            /// </summary>
            public void ProcessBeforeInterior(IElement element)
            {
                ICSharpElement cElement = element as ICSharpElement;
                if (cElement != null)
                {
                    cElement.Accept(this);
                }
            }

            public void ProcessAfterInterior(IElement element)
            {
            }

            public bool ProcessingIsFinished
            {
                get { return false; }
            }
        }
    }
}
