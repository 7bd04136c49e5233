/*
 * Quick fixes that rewrite code when types or signatures disagree. One pair copies a method's or a
 * delegate's parameter list and return type onto the other. Several change a declared element's
 * type to the type of an argument, assignment source, initializer, return value or foreach
 * element. Others rebind a reference to a chosen type candidate, comment out an unused member, or
 * requalify a static member access with its containing type. The fixes plug into FixBase by
 * overriding members such as Text, IsValid, IsAvailableEx, AffectedElements and ExecuteEx, and
 * SignatureFixBase shares its parameter-rewriting helper with both signature fixes.
 */
#pragma warning disable 108
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
    internal abstract class SignatureFixBase : FixBase
    {
        protected SignatureFixBase() {}

        /// <summary>
        /// Aligns the declaration's parameters to the signature position by position: a mismatched
        /// parameter is replaced, missing trailing ones are added and surplus ones removed.
        /// paramNames needs at least signature.ParameterCount entries. For example, with (int a,
        /// string b, bool c) against signature (int, long), a is kept, b becomes a long named
        /// paramNames[1], and c is removed.
        /// </summary>
        protected void ExecuteEx(IDeclarationWithParameters declaration, InvocableSignature signature, string[] paramNames)
        {
            IParameterDeclaration[] parameterDeclarations = declaration.ParameterDeclarations;
            // i is the declaration's current parameter count and j is the count the signature
            // requires.
            int i = parameterDeclarations.Length, j = signature.ParameterCount;
            IElementFactory fact = GetElementFactory(declaration);
            for (int k = 0; k < j; k++)
            {
                IType type = signature.GetParameterType(k);
                ParameterKind kind = signature.GetParameterKind(k);
                bool isParamArray = signature.IsParamArray(k);
                if (k < i)
                {
                    IParameter parameter = (IParameter)((parameterDeclarations[k]).DeclaredElement);
                    // Only type, kind and the params flag are compared, so a matching parameter
                    // keeps its own name even when paramNames differs. object.Equals also treats
                    // two null types as equal.
                    if (!object.Equals(parameter.Type, type) || parameter.Kind != kind || parameter.IsParameterArray != isParamArray)
                    {
                        IParameterDeclaration newDeclaration = fact.CreateParameterDeclaration(kind, isParamArray, type, paramNames[k]);
                        // The array slot is updated to the node returned by ReplaceBy, so it
                        // refers to the declaration that is now in the tree.
                        parameterDeclarations[k] = parameterDeclarations[k].ReplaceBy(newDeclaration);
                    }
                }
                else
                {
                    IParameterDeclaration newDeclaration = fact.CreateParameterDeclaration(kind, isParamArray, type, paramNames[k]);
                    // New parameters are added in increasing k, so they follow the signature's
                    // order, each with the same null anchor.
                    declaration.AddParameterDeclarationBefore(newDeclaration, null);
                }
            }
            // Removal runs after the first loop, which never touches slots at k >= j, so these
            // entries are still the original surplus declarations.
            for (int k = j; k < i; k++)
                declaration.RemoveParameterDeclaration(parameterDeclarations[k]);
        }
    }

    /// <summary>
    /// Holds a delegate and a reference that is expected to resolve to a method. Subclasses decide
    /// which of the two is Source and which is Target, and every declaration of Target is rewritten
    /// to match Source's parameters and, when they differ, its return type.
    /// </summary>
    internal abstract class ChangeSignatureFixBase : SignatureFixBase
    {
        private IDelegate myDelegate;
        private IReference myReference;

        protected ChangeSignatureFixBase(IDelegate delegat, IReference reference)
        {
            myDelegate = delegat;
            myReference = reference;
        }

        protected abstract IInvocable Target { get; }
        protected abstract IInvocable Source { get; }

        public override string Text { get { return Resources.ResourcesMessages.GetQFixChangeSignature(DeclaredElementPresenter.NAME_PRESENTER.Format(Target)); } }

        /// <summary>
        /// The fix is valid only while the reference, Source and Target all pass Valid. Source and
        /// Target are checked with different flags.
        /// </summary>
        protected override bool IsValid { get { return Valid(myReference) && Valid(Source, false) && Valid(Target, true); } }

        protected override bool IsAvailableEx() { return true; }

        /// <summary>
        /// Names are taken from the source's parameters and escaped once, so all target
        /// declarations receive the same names for the parameters they replace or add.
        /// </summary>
        protected override void ExecuteEx(IEditor editor)
        {
            IInvocable source = Source;
            IInvocable target = Target;
            IParameter[] parameters = source.Parameters;
            string[] paramNames = new string[parameters.Length];
            for (int i = 0; i < paramNames.Length; i++)
                paramNames[i] = Escape(parameters[i].ShortName);

            // The return types are compared once, before the loop. Equal return types leave every
            // declaration's return type untouched.
            bool signaluresDifferent = !source.ReturnType.Equals(target.ReturnType);
            foreach (IDeclaration declaration in target.GetDeclarations())
            {
                // The cast requires every declaration of the target to have a parameter list.
                IDeclarationWithParameters methodDeclaration = (IDeclarationWithParameters)declaration;
                ExecuteEx(methodDeclaration, source.Signature, paramNames);
                if (signaluresDifferent) SetTargetReturnType(methodDeclaration, source.ReturnType);
            }
        }

        protected abstract void SetTargetReturnType(IDeclarationWithParameters targetDeclaration, IType type);

        protected IDelegate Delegate { get { return myDelegate; } }
        /// <summary>
        /// Resolves the reference on each read and gives null when the reference resolves to
        /// something that is not a method.
        /// </summary>
        protected IMethod Method { get { return myReference.Resolve() as IMethod; } }
    }

    /// <summary>
    /// Makes the delegate match the method: the method is Source, and the delegate's declarations
    /// are rewritten.
    /// </summary>
    internal class ChangeDelegateSignatureFix : ChangeSignatureFixBase
    {
        public ChangeDelegateSignatureFix(IDelegate delegat, IReference reference) : base(delegat, reference) { }

        /// <summary>
        /// The delegate's declarations are the ones ExecuteEx rewrites, so they are the affected
        /// elements.
        /// </summary>
        protected override ICollection AffectedElements() { return Delegate.GetDeclarations(); }

        protected override IInvocable Source { get { return Method; } }
        protected override IInvocable Target { get { return Delegate; } }

        protected override void SetTargetReturnType(IDeclarationWithParameters targetDeclaration, IType type)
        {
            ((IDelegateDeclaration)targetDeclaration).SetReturnType(type);
        }
    }

    /// <summary>
    /// Changes a foreach variable's declared type to the element type supplied by the caller when
    /// the fix is created.
    /// </summary>
    internal class ChangeForeachVarTypeFix : ChangeTypeFixBase
    {
        private IForeachVariableDeclaration myIteratorDeclaration;
        private IType myElementType;

        public ChangeForeachVarTypeFix(IForeachVariableDeclaration iteratorDeclaration, IType elementType)
        {
            myIteratorDeclaration = iteratorDeclaration;
            myElementType = elementType;
        }

        protected override bool IsValid { get { return Valid(myIteratorDeclaration); } }
        protected override IType GetTargetType() { return myElementType; }

        protected override IDeclaredElement GetDeclaredElement()
        {
            if (myIteratorDeclaration != null)
                return myIteratorDeclaration.DeclaredElement;
            return null;
        }
    }

    /// <summary>
    /// The reverse of the delegate fix: the delegate is Source, and the method's declarations are
    /// rewritten to match it.
    /// </summary>
    internal class ChangeMethodSignatureFix : ChangeSignatureFixBase
    {
        public ChangeMethodSignatureFix(IDelegate delegat, IReference reference) : base(delegat, reference) { }

        protected override ICollection AffectedElements() { return Method.GetDeclarations(); }

        protected override IInvocable Source { get { return Delegate; } }
        protected override IInvocable Target { get { return Method; } }

        protected override void SetTargetReturnType(IDeclarationWithParameters targetDeclaration, IType type)
        {
            ((IMethodDeclaration)targetDeclaration).SetReturnType(type);
        }
    }

    internal class ChangeTypeInArgumentFix : ChangeTypeInArgumentFixBase
    {
        public ChangeTypeInArgumentFix(IArgument argument) : base(argument) { }

        /// <summary>
        /// Falls back to ERROR when no target type can be computed, for instance for an argument
        /// without a value.
        /// </summary>
        public override string Text
        {
            get
            {
                IType type = GetTargetType();
                if (type == null) return ERROR;
                return Resources.ResourcesMessages.GetQfixChangeTypeInArgument(type.PresentableName);
            }
        }

        /// <summary>
        /// The new type is the type of the argument's value expression, and null when the fix is
        /// invalid or the argument has no value.
        /// </summary>
        protected override IType GetTargetType()
        {
            if (!IsValid)
                return null;
            if (Argument.Value == null)
                return null;
            return Argument.Value.Type();
        }

        protected override IDeclaredElement GetDeclaredElement()
        {
            if (!IsValid)
                return null;
            // The element whose type changes is the parameter that NavigationUtil matches to this
            // argument.
            return NavigationUtil.GetParameterByArgument(Argument);
        }
    }

    /// <summary>
    /// Changes the declared type of an assignment's left side to the type of its right side. For
    /// example, with int x declared earlier, x = "s" gives target type string, and the declared
    /// element is whatever x's reference resolves to.
    /// </summary>
    internal class ChangeTypeInAssignmentFix : ChangeTypeFixBase
    {
        private IAssignmentExpression myAssignmentExpression;

        public ChangeTypeInAssignmentFix(IAssignmentExpression assignmentExpression)
        {
            myAssignmentExpression = assignmentExpression;
        }

        protected override bool IsValid { get { return Valid(myAssignmentExpression); } }

        protected override IType GetTargetType()
        {
            if (!IsValid || myAssignmentExpression.Source == null)
                return null;
            return myAssignmentExpression.Source.Type();
        }

        protected override IDeclaredElement GetDeclaredElement()
        {
            if (!IsValid)
                return null;
            if (myAssignmentExpression.Dest == null)
                return null;
            // The left side is mapped to a reference, and a left side that yields no reference
            // makes the fix find nothing to change.
            IReference reference = NavigationUtil.GetReferenceByLValue(myAssignmentExpression.Dest);
            if (reference == null)
                return null;
            return reference.Resolve();
        }
    }

    internal class ChangeTypeInInitializerFix : ChangeTypeFixBase
    {
        private IVariableInitializer myVariableInitializer;

        public ChangeTypeInInitializerFix(IExpression expression)
        {
            // The constructor walks up from the value expression to its initializer, and IsValid
            // then depends on that lookup.
            myVariableInitializer = ExpressionInitializerNavigator.GetByValue(expression);
        }

        protected override bool IsValid { get { return Valid(myVariableInitializer); } }

        protected override IType GetTargetType()
        {
            if (!IsValid)
                return null;
            // Only an expression initializer provides a type, so any other initializer kind yields
            // null.
            IExpressionInitializer initializer = myVariableInitializer as IExpressionInitializer;
            if (initializer != null)
                return initializer.Value.Type();
            return null;
        }

        protected override IDeclaredElement GetDeclaredElement()
        {
            if (!IsValid)
                return null;
            // The owner is tried as a local, then a field, then an event declaration, and the
            // first match wins.
            ILocalVariableDeclaration localDecl = LocalVariableDeclarationNavigator.GetByInitial(myVariableInitializer);
            if (localDecl != null) return localDecl.DeclaredElement;
            IFieldDeclaration fieldDecl = FieldDeclarationNavigator.GetByInitial(myVariableInitializer);
            if (fieldDecl != null) return fieldDecl.DeclaredElement;
            IEventDeclaration eventDecl = EventDeclarationNavigator.GetByInitial(myVariableInitializer);
            if (eventDecl != null) return eventDecl.DeclaredElement;
            return null;
        }
    }

    /// <summary>
    /// Changes the return type of the member containing a return statement to the type of the
    /// returned value.
    /// </summary>
    internal class ChangeTypeInReturnFix : ChangeTypeFixBase
    {
        private IReturnStatement myReturnStatement;

        public ChangeTypeInReturnFix(IReturnStatement returnStatement)
        {
            myReturnStatement = returnStatement;
        }

        protected override bool IsValid { get { return Valid(myReturnStatement); } }

        protected override IDeclaredElement GetDeclaredElement()
        {
            if (!IsValid) return null;
            // The declared element is the member declaration that contains the return statement.
            IDeclaration funDecl = myReturnStatement.GetContainingTypeMemberDeclaration();
            if (funDecl != null) return funDecl.DeclaredElement;
            return null;
        }

        protected override IType GetTargetType()
        {
            if (!IsValid || myReturnStatement.Value == null)
                return null;
            return myReturnStatement.Value.Type();
        }
    }

    /// <summary>
    /// Lets the user bind a reference to one of the type candidates in its resolve result. The
    /// public instance, with myActionId NON_ACTION, supplies the menu text and one child action per
    /// candidate. Each child keeps a candidate index and binds the reference to that type.
    /// </summary>
    internal class ChooseTypeFix : FixBase
    {
        private const int NON_ACTION = -1;

        private IQualifiableReference myReference;
        private int myActionId;
        /// <summary>
        /// Shared by all instances and created lazily on first use with qualified names.
        /// </summary>
        private static DeclaredElementPresenter ourPresenter;

        public ChooseTypeFix(IReference reference)
        {
            // Uses as, so a reference that is not qualifiable leaves myReference null. The private
            // constructor casts instead, because it only receives the parent's already-converted
            // reference.
            myReference = reference as IQualifiableReference;
            myActionId = NON_ACTION;
        }

        private ChooseTypeFix(IReference reference, int actionId)
        {
            myReference = (IQualifiableReference)reference;
            myActionId = actionId;
        }

        public override string Text
        {
            get
            {
                IDeclaredElementInfo[] dstTypes = GetDstTypes();
                // The parent's text describes the first candidate. IsAvailableEx demands at least
                // one candidate, so index 0 exists whenever the fix is offered.
                int action = myActionId == NON_ACTION ? 0 : myActionId;
                return Resources.ResourcesMessages.GetQFixChooseType(DeclaredElementPresenter.KIND_PRESENTER.Format(dstTypes[action]), Presenter.Format(dstTypes[action]));
            }
        }

        public override IQuickFixAction[] Actions
        {
          get {
            // Only the parent instance may build the child actions, and the children never expand
            // further.
            CodeInsightUtil.Assert(myActionId == NON_ACTION);
            IDeclaredElementInfo[] types = GetDstTypes();
            IQuickFixAction[] actions = new IQuickFixAction[types.Length];
            for (int i = 0; i < types.Length; i++)
              actions[i] = new ChooseTypeFix(myReference, i);
            return actions;
          }
        }

        protected override bool IsValid { get { return Valid(myReference); } }

        protected override bool IsAvailableEx() { return GetDstTypes().Length > 0; }

        protected override void ExecuteEx(IEditor editor)
        {
            // Only a child action, which holds a concrete index, can execute.
            CodeInsightUtil.Assert(myActionId != NON_ACTION);
            ITypeElement dstType = GetDstTypes()[myActionId].GetDeclaredElement() as ITypeElement;
            if (Valid(dstType, false))
                QuickFixUtil.BindTo(myReference, dstType);
        }

        private IDeclaredElementInfo[] GetDstTypes()
        {
            // Resolves with the reference's own symbol table and access context, then keeps only
            // the type-element candidates in their original order. For example, candidates
            // [namespace N, class A, class B] give [A, B], and action 1 binds to B.
            IResolveResult resolveResult = myReference.Resolve(myReference.GetReferenceSymbolTable(false), myReference.GetAccessContext());
            ArrayList typesList = new ArrayList(resolveResult.Candidates.Length);
            foreach (IDeclaredElementInfo candidate in resolveResult.Candidates)
                if (candidate.IsTypeElement)
                    typesList.Add(candidate);

            return (IDeclaredElementInfo[])typesList.ToArray(typeof(IDeclaredElementInfo));
        }

        protected override ICollection AffectedElements() { return new IElement[] { myReference.GetElement() }; }

        private DeclaredElementPresenter Presenter
        {
            get
            {
                if (ourPresenter == null)
                {
                    ourPresenter = new DeclaredElementPresenter();
                    ourPresenter.ShowName = NameStyle.QUALIFIED;
                }
                return ourPresenter;
            }
        }
    }

    /// <summary>
    /// Base for fixes on a member reported as unused. Its text names the member's kind, and the
    /// member declaration is the only affected element.
    /// </summary>
    internal abstract class UnusedMemberFixBase : FixBase
    {
        private ITypeMemberDeclaration myDeclaration;

        protected UnusedMemberFixBase(ITypeMemberDeclaration declaration)
        {
            myDeclaration = declaration;
        }

        protected UnusedMemberFixBase(IVariableDeclaration declaration)
        {
            // A variable declaration that is not a type member leaves the field null, and IsValid
            // then reports the fix invalid.
            myDeclaration = declaration as ITypeMemberDeclaration;
        }

        protected ITypeMemberDeclaration Declaration { get { return myDeclaration; } }
      
        public override string Text
        {
            get
            {
                if (!IsValid) return ERROR;
                return GetText(DeclaredElementPresenter.KIND_PRESENTER.Format(myDeclaration.DeclaredElement));
            }
        }

        protected override bool IsValid { get { return Valid(myDeclaration); } }
        
        protected override ICollection AffectedElements() { return new IElement[] { myDeclaration }; }

        /// <summary>
        /// Receives the formatted kind of the member, and each subclass turns it into its menu
        /// text.
        /// </summary>
        protected abstract string GetText(string memberKind);
    }

    /// <summary>
    /// Comments out the whole lines of an unused member's declaration.
    /// </summary>
    internal class CommentUnusedMemberFix : UnusedMemberFixBase
    {
        public CommentUnusedMemberFix(ITypeMemberDeclaration declaration) : base(declaration) { }

        public CommentUnusedMemberFix(IVariableDeclaration declaration) : base(declaration) { }

        /// <summary>
        /// Needs a containing file, because commenting works on the file's tokens and its document
        /// lines.
        /// </summary>
        protected override bool IsAvailableEx() { return Declaration.GetContainingFile() != null; }

        protected override void ExecuteEx(IEditor editor)
        {
            ExecuteEx(Declaration.GetContainingFile(), Declaration.ToTreeNode().GetRange(), editor);
        }

        protected override string GetText(string kind) { return Resources.ResourcesMessages.GetQFixCommentUnusedMember(kind); }

        private void ExecuteEx(IFile file, TextRange range, IEditor textControl)
        {
            IDocument document = textControl.Document;
            int startLine = document.GetCoordsByOffset(range.StartOffset).Line;
            int endLine = document.GetCoordsByOffset(range.EndOffset).Line + 1;
            TextRange rangeOfLine = new TextRange(document.GetLineStartOffset(startLine), document.GetLineStartOffset(endLine));

            ITokenNode startTokenNode = file.ToTreeNode().FindTokenAt(rangeOfLine.StartOffset);
            ITokenNode endTokenNode = file.ToTreeNode().FindTokenBefore(rangeOfLine.EndOffset);

            bool isContainsComments = false;
            // Tokens are walked forward from the first token of the range until endTokenNode or
            // the end of the file.
            for (ITokenNode tokenNode = startTokenNode; tokenNode != endTokenNode && tokenNode != null; tokenNode = tokenNode.GetNextToken())
            {
                ICommentNode comment = tokenNode as ICommentNode;
                if (comment != null && comment.CommentType == CommentType.MULTILINE_COMMENT)
                {
                    isContainsComments = true; break;
                }
            }

            if (isContainsComments)
            {
                // The line start is looked up again for each line after earlier insertions, so
                // every // lands at the current start of its line.
                for (int i = startLine; i < endLine; i++)
                    document.InsertText(document.GetLineStartOffset(i), "//");
            }
            else
            {
                // The line break comes from the code-style settings, so the comment markers sit on
                // lines of their own.
                string str = CodeStyleSettingsComponent.Instance.CodeStyleSettings.FormatSettings.NewLine;
                string prefix = "/*" + str, suffix = "*/" + str;
                document.InsertText(rangeOfLine.StartOffset, prefix);
                // The prefix is inserted first and shifts the text. For a range 100..160 and a
                // four-character prefix, the suffix goes in at 164.
                document.InsertText(rangeOfLine.EndOffset + prefix.Length, suffix);
            }
        }
    }

    /// <summary>
    /// Rewrites a static member access that is qualified by something other than a type or
    /// namespace, so that it is qualified by the member's containing type instead. For example,
    /// obj.Count with a static Count in class C becomes C.Count.
    /// </summary>
    internal class CorrectStaticAccessFix : FixBase
    {
        private IReference myReference;

        public CorrectStaticAccessFix(IReference reference)
        {
            myReference = reference;
        }

        public override string Text
        {
            get
            {
                ITypeMember typeMember = GetTypeMember();
                if (typeMember == null) return ERROR;
                return Resources.Messages.GetMessage("IDS_QFIX_CORRECT_STATIC_ACCESS", new object[] { DeclaredElementPresenter.KIND_NAME_PRESENTER.Format(typeMember) });
            }
        }

        protected override bool IsValid { get { return Valid(myReference); } }

        /// <summary>
        /// Requires a static member with a containing type whose qualifier is not already a type or
        /// namespace name.
        /// </summary>
        protected override bool IsAvailableEx()
        {
            IQualifiableReference qualifiable = myReference as IQualifiableReference;

            ITypeMember typeMember = GetTypeMember();
            if (typeMember == null || !typeMember.IsStatic || typeMember.GetContainingType() == null) return false;

            QualifierKind qualifierKind = qualifiable.GetQualifier().GetKind();
            return (qualifierKind != QualifierKind.TYPE) && (qualifierKind != QualifierKind.NAMESPACE);
        }

        protected override void ExecuteEx(IEditor editor)
        {
            IReference reference = myReference as IQualifiableReference;
            ITypeElement typeElement = GetTypeMember().GetContainingType();
            IElement element = reference.GetElement();
            IElementFactory fact = element.GetManager().ElementFactory;
            // A bare identifier expression is built first, and its reference is rebound below to
            // the containing type.
            IReferenceExpression newQualifier = (IReferenceExpression)fact.CreateExpression("__", new object[0]);

            IReferenceExpression oldReferenceExpr = element as IReferenceExpression;
            if (oldReferenceExpr != null)
            {
                oldReferenceExpr.QualifierExpression.ReplaceBy(newQualifier);
                // QualifierExpression is read again after ReplaceBy, so the binding applies to the
                // node now in the tree.
                QuickFixUtil.BindTo(((IReferenceExpression)oldReferenceExpr.QualifierExpression).Reference, typeElement);
            }
            else
            {
                IElementAccessExpression oldElementAccessExpr = element as IElementAccessExpression;
                if (oldElementAccessExpr != null)
                {
                    // For an element access, the operand plays the qualifier's role and is
                    // replaced and bound the same way.
                    oldElementAccessExpr.Operand.ReplaceBy(newQualifier);
                    QuickFixUtil.BindTo(((IReferenceExpression)oldElementAccessExpr.Operand).Reference, typeElement);
                }
                else
                    CodeInsightUtil.Assert(false);
            }
        }

        protected override ICollection AffectedElements() { return new IElement[] { myReference.GetElement() }; }

        /// <summary>
        /// Gives null when the fix is invalid or the reference resolves to something that is not a
        /// type member, and Text and IsAvailableEx both check for that.
        /// </summary>
        private ITypeMember GetTypeMember()
        {
            if (!IsValid)
                return null;
            return myReference.Resolve() as ITypeMember;
        }
    }
}
#pragma warning restore 108
