/*
 * Turns the resolve status of each reference found in a code element into error highlights, adding
 * them to the error stage given at construction. CheckForResolveProblems walks the element's
 * references and switches on the status each one reports. Each branch then gathers what its
 * message needs, such as candidates from an uncached resolve, call arguments, parameter lists or
 * operand types, before it builds a specific error object. IsInvocation and Arguments recognise
 * the same five call-like forms, and CandidatesString formats candidate lists for ambiguity
 * messages. The stage is the only state shared between calls.
 */
using System.Text;
using JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl.Resolve;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl
{
    /// <summary>
    /// Maps each resolve error type to zero or more error objects. Several types are deliberately
    /// left silent, and others are reported only in particular syntactic contexts.
    /// </summary>
    public class ResolveProblemHighlighter
    {
        /// <summary>
        /// Receives every error this class produces; it is set once in the constructor and only
        /// ever passed errors through AddError.
        /// </summary>
        AbstractErrorStage myStage;

        /// <summary>
        /// The stage must be supplied here, since every reporting branch calls AddError on it
        /// without a null check.
        /// </summary>
        public ResolveProblemHighlighter(AbstractErrorStage stage)
        {
            myStage = stage;
        }

        /// <summary>
        /// Lists the candidates one per indented line after a leading newline. Returns null for
        /// references that cannot report candidates, and an empty string when there are none.
        /// </summary>
        private string CandidatesString(IReference reference)
        {
            IInternalReference ireference = reference as IInternalReference;
            if (ireference == null)
                return null;

            StringBuilder builder = new StringBuilder();
            // Candidates are taken from a fresh ResolveWithoutCache call rather than from Resolve,
            // so they reflect the full candidate set of the failed resolve.
            foreach (IDeclaredElementInfo info in ireference.ResolveWithoutCache().Candidates)
            {
                // Each candidate adds a newline and two spaces before its formatted text, so two
                // candidates A and B produce "\n  A\n  B".
                builder.Append("\n  ");
                builder.Append(ErrorUtil.CANDIDATE_PRESENTER.Format(info));
            }

            return builder.ToString();
        }

        /// <summary>
        /// Decides whether the reference sits at a call-like site. The checks run in the same order
        /// as in Arguments, so a true result here normally means Arguments finds an argument list
        /// too, and a change to one should be mirrored in the other.
        /// </summary>
        private bool IsInvocation(IReference reference)
        {
            // All checks inspect the element the reference belongs to, not the reference itself.
            IElement element = reference.GetElement();

            // True when the element is the invoked expression of a call, such as Foo in Foo(1).
            if (InvocationExpressionNavigator.GetByInvokedExpression(element as IExpression) != null)
                return true;

            if (element is IElementAccessExpression)
                return true;

            // Assumes the element sits at least two levels below a parent node; a shallower
            // element would throw here.
            if (element.ToTreeNode().Parent.Parent.ToElement() is IObjectCreationExpression)
                return true;

            // A constructor initializer such as : base(x) carries its own argument list.
            if (element is IConstructorInitializer)
                return true;

            // True when the element is an attribute's name, such as Obsolete in [Obsolete("x")].
            if (AttributeNavigator.GetByName(element as IReferenceName) != null)
                return true;

            return false;
        }

        /// <summary>
        /// Returns the argument list of the call-like construct around the element, checking the
        /// same five forms as IsInvocation in the same order. It returns null when none matches,
        /// and callers then drop the error.
        /// </summary>
        private IArgument[] Arguments(IElement element)
        {
            IInvocationExpression invocation = InvocationExpressionNavigator.GetByInvokedExpression(element as IExpression);
            if (invocation != null)
                return invocation.Arguments;

            if (element is IElementAccessExpression)
                return ((IElementAccessExpression) element).Arguments;

            // The object creation is looked for two tree levels above the element, the same place
            // IsInvocation checks.
            IObjectCreationExpression objectCreation = element.ToTreeNode().Parent.Parent.ToElement() as IObjectCreationExpression;
            if (objectCreation != null)
                return objectCreation.Arguments;

            if (element is IConstructorInitializer)
                return ((IConstructorInitializer) element).Arguments;

            IAttribute attribute = AttributeNavigator.GetByName(element as IReferenceName);
            if (attribute != null)
                return attribute.Arguments;
            return null;
        }

        /// <summary>
        /// Entry point: reports every resolve problem of the element's references into the stage.
        /// An element with several references can yield several errors in one call.
        /// </summary>
        public void CheckForResolveProblems(IElement element)
        {
            foreach (IReference reference in element.GetReferences())
            {
                // A qualified reference whose qualifier did not resolve is skipped, so an error is
                // reported only on the qualifier and not repeated on every name hanging off it.
                if (reference is Psi.Resolve.IQualifiableReference && ((Psi.Resolve.IQualifiableReference) reference).IsQualified() && ! ((Psi.Resolve.IQualifiableReference) reference).GetQualifier().Resolved)
                    continue;

                // The status decides which branch runs. Every branch ends in break, so each
                // reference yields at most one branch's worth of errors, although the
                // argument-type branch can add one error per argument.
                ResolveErrorType error = reference.CheckResolveResult();
                switch (error)
                {
                    // The following statuses produce no highlight at all.
                    case ResolveErrorType.OK:
                        break;
                    case ResolveErrorType.INCORRECT_RETURN_TYPE:
                        break;

                    case ResolveErrorType.WRONG_SCAN_NAMESPACE_ALIAS_RESULT:
                        break;
                    case ResolveErrorType.WRONG_SCAN_LITERAL_DEPENDENT:
                        break;

                    // A single inaccessible target is reported straight away, with no extra
                    // lookup.
                    case ResolveErrorType.ACCESS_RIGHTS:
                        myStage.AddError(new AccessRightsError(reference));
                        break;

                    case ResolveErrorType.MULTIPLE_CANDIDATES_WITH_INCORRECT_ACCESS_RIGHTS:
                    {
                        // As in the other multiple-candidate branches, a reference that is not an
                        // IInternalReference, or whose uncached resolve has no candidates, is
                        // reported with nothing.
                        IInternalReference ireference = reference as IInternalReference;
                        if (ireference == null) break;
                        IDeclaredElementInfo[] candidates = ireference.ResolveWithoutCache().Candidates;
                        if (candidates.Length == 0) break;
                        // sameType tells the message whether all candidates are the same kind of
                        // symbol. For example, candidates method, method, property end with
                        // sameType false, because the second comparison differs.
                        bool sameType = true;
                        bool sameRights = true;
                        // The loop compares each candidate with the one before it, so one
                        // difference anywhere clears the flag. With a single candidate both flags
                        // stay true.
                        for (int i = 1; i < candidates.Length; i++)
                        {
                            sameType &= candidates[i].GetSymbolType() == candidates[i - 1].GetSymbolType();
                            sameRights &= candidates[i].GetAccessRights() == candidates[i - 1].GetAccessRights();
                        }
                        // Only the first candidate is passed to the error, and the flags decide
                        // the message variant.
                        if (sameRights)
                            myStage.AddError(new MultipleAccessRightsError(reference, candidates[0], sameType));
                        else
                            myStage.AddError(new MultipleAccessRights2Error(reference, candidates[0], sameType));
                        break;
                    }

                    case ResolveErrorType.STATIC_PROBLEM:
                    {
                        ITypeMember member = reference.Resolve() as ITypeMember;
                        // The reference is assumed to resolve to a type member when this error
                        // type is reported; a null or non-member result would throw here.
                        if (member.IsStatic)
                            myStage.AddError(new StaticElementInNonStaticContextError(reference));
                        else
                            myStage.AddError(new NonStaticElementInStaticContextError(reference));
                        break;
                    }

                    case ResolveErrorType.MULTIPLE_CANDIDATES_WITH_STATIC_PROBLEM:
                    {
                        // Same candidate lookup and sameType computation as the access-rights
                        // branch; here no access-rights comparison is needed.
                        IInternalReference ireference = reference as IInternalReference;
                        if (ireference == null) break;
                        IDeclaredElementInfo[] candidates = ireference.ResolveWithoutCache().Candidates;
                        if (candidates.Length == 0) break;
                        bool sameType = true;
                        for (int i = 1; i < candidates.Length; i++)
                            sameType &= candidates[i].GetSymbolType() == candidates[i - 1].GetSymbolType();
                        // Only the first candidate's static flag chooses between the two message
                        // variants.
                        if (candidates[0].IsStatic)
                            myStage.AddError(new MultipleStaticElementInNonStaticContextError(reference, candidates[0], sameType));
                        else
                            myStage.AddError(new MultipleNonStaticElementInStaticContextError(reference, candidates[0], sameType));
                        break;
                    }

                    case ResolveErrorType.INCORRECT_INVOCABLE_USE:
                    {
                        // With a single target, the resolved element is wrapped in a
                        // DeclaredElementInfo and passed with sameType true. An unresolved
                        // reference gets no error.
                        IDeclaredElement element2 = reference.Resolve();
                        if (element2 == null) break;
                        myStage.AddError(new CannotUseInvocableError(reference, new DeclaredElementInfo(element2), true));
                        break;
                    }

                    case ResolveErrorType.MULTIPLE_CANDIDATES_INCORRECT_INVOCABLE_USE:
                    {
                        IInternalReference ireference = reference as IInternalReference;
                        if (ireference == null) break;
                        IDeclaredElementInfo[] candidates = ireference.ResolveWithoutCache().Candidates;
                        if (candidates.Length == 0) break;
                        bool sameType = true;
                        for (int i = 1; i < candidates.Length; i++)
                            sameType &= candidates[i].GetSymbolType() == candidates[i - 1].GetSymbolType();
                        myStage.AddError(new CannotUseInvocableError(reference, candidates[0], sameType));
                        break;
                    }

                    case ResolveErrorType.INCORRECT_PARAMETER_NUMBER:
                    {
                        // Argument-count errors are shown only at call-like sites such as
                        // invocations, indexers, object creation, constructor initializers and
                        // attributes, because Arguments returns arguments only for those.
                        if (! IsInvocation(reference)) break;
                        // The resolved element is converted to an invocable; a target that is not
                        // invocable ends the branch silently.
                        IInvocable target = MiscUtil.GetInvocable(reference.Resolve());
                        if (target == null) break;
                        IArgument[] arguments = Arguments(element);
                        if (arguments == null) break;
                        // The range computed here is only used for the validity check; the error
                        // objects receive the reference itself.
                        TextRange range = ErrorUtil.RangeByInvocation(reference);
                        // When no invocation range is available the error would have nowhere to
                        // appear, so it is dropped.
                        if (range.Equals(TextRange.InvalidRange)) break;

                        // Delegate constructors get only the argument count, while indexers and
                        // ordinary invocables also get the expected parameter count. For example,
                        // a method (int, string) called with three arguments gives
                        // IncorrectArgumentNumberError with 2 and 3.
                        if (target is IConstructor && target.GetContainingType() is IDelegate)
                            myStage.AddError(new DelegateConstructorIncorrectArgumentNumberError(reference, arguments.Length));
                        else if (target is IIndexer)
                            myStage.AddError(new IndexerIncorrectArgumentNumberError(reference, target.Parameters.Length, arguments.Length));
                        else
                            myStage.AddError(new IncorrectArgumentNumberError(reference, target.Parameters.Length, arguments.Length));
                        break;
                    }

                    case ResolveErrorType.INCORRECT_PARAMETER_TYPE:
                    {
                        // The single-candidate type check reports per argument, so one call can
                        // add several errors, one per mismatched argument.
                        if (! IsInvocation(reference)) break;

                        IInvocable target = MiscUtil.GetInvocable(reference.Resolve());
                        // Delegate constructors take a method group, so per-argument type checks
                        // do not apply to them.
                        if (target == null || (target is IConstructor && target.GetContainingType() is IDelegate)) break;

                        // Arguments are located from the reference's own element, which
                        // IsInvocation has just confirmed to be a call-like site.
                        IArgument[] arguments = Arguments(reference.GetElement());
                        if (arguments == null) break;

                        IParameter[] parameters = target.Parameters;
                        // Reading the last parameter assumes the target has at least one
                        // parameter; an empty Parameters array would throw here.
                        bool isParameterArray = parameters[parameters.Length - 1].IsParameterArray;

                        // With a params array the last parameter is checked apart from the others.
                        // For example, parameters (int a, params string[] rest) give length 1, so
                        // only argument 0 is checked in this loop.
                        int length = isParameterArray ? parameters.Length - 1 : parameters.Length;
                        // Indexing arguments by parameter position assumes the call has at least
                        // as many arguments as fixed parameters, which the parameter-type error is
                        // taken to imply.
                        for (int i = 0; i < length; i++)
                        {
                            // Missing arguments, and arguments without a value expression, are
                            // skipped rather than reported.
                            if (arguments[i] != null && arguments[i].Value != null)
                            {
                                // The type is checked before the kind (value, ref, out), so an
                                // argument with the wrong type never also gets a kind error.
                                if (! arguments[i].Value.IsAssignableTo(parameters[i].Type))
                                    myStage.AddError(new IncorrectArgumentTypeError(arguments[i], parameters[i].Type));
                                else if (parameters[i].Kind != arguments[i].Kind)
                                    myStage.AddError(new IncorrectArgumentKindError(arguments[i], parameters[i].Kind));
                            }
                        }

                        // Without a params array every parameter has already been checked by the
                        // loop above.
                        if (! isParameterArray) break;

                        // If the params parameter's declared type is not an array type, the
                        // trailing arguments are left unchecked.
                        IArrayType type = parameters[parameters.Length - 1].Type as IArrayType;
                        if (type == null) break;

                        // When the argument count equals the parameter count, the last argument
                        // may be an array passed straight to the params parameter. If it is
                        // assignable to the array type, only its kind is checked and the
                        // per-element check is skipped.
                        if (arguments.Length == parameters.Length)
                        {
                            IArgument argument = arguments[arguments.Length - 1];
                            if (argument.Value != null && argument.Value.IsAssignableTo(type))
                            {
                                if (! argument.Kind.Equals(ParameterKind.VALUE))
                                    myStage.AddError(new IncorrectArgumentKindError(argument, ParameterKind.VALUE));
                                break;
                            }
                        }

                        // Otherwise each trailing argument is expanded into the params array and
                        // has to match the element type. For example, three arguments against (int
                        // a, params string[] rest) check arguments 1 and 2 against string.
                        IType param = type.ElementType;
                        for (int i = parameters.Length - 1; i < arguments.Length; i++)
                        {
                            if (arguments[i] != null && arguments[i].Value != null)
                            {
                                // Expanded params elements must always be passed by value; ref or
                                // out on them gives a kind error with VALUE as the expected kind.
                                if (! arguments[i].Value.IsAssignableTo(param))
                                    myStage.AddError(new IncorrectArgumentTypeError(arguments[i], param));
                                else if (! arguments[i].Kind.Equals(ParameterKind.VALUE))
                                    myStage.AddError(new IncorrectArgumentKindError(arguments[i], ParameterKind.VALUE));
                            }
                        }

                        break;
                    }

                    case ResolveErrorType.MULTIPLE_CANDIDATES_INCORRECT_PARAMETER_NUMBER:
                    case ResolveErrorType.MULTIPLE_CANDIDATES_INCORRECT_PARAMETER_TYPE:
                    {
                        // Both the count and the type variants with several candidates produce the
                        // same summary error. It shows the call's argument signature next to the
                        // list of candidates.
                        if (! IsInvocation(reference)) break;
                        IInternalReference ireference = reference as IInternalReference;
                        if (ireference == null) break;
                        IDeclaredElementInfo[] candidates = ireference.ResolveWithoutCache().Candidates;
                        if (candidates.Length == 0) break;
                        bool sameType = true;
                        for (int i = 1; i < candidates.Length; i++)
                            sameType &= candidates[i].GetSymbolType() == candidates[i - 1].GetSymbolType();
                        // Without an argument list there is no signature to show, so nothing is
                        // reported.
                        IArgument[] arguments = Arguments(reference.GetElement());
                        if (arguments == null) break;
                        StringBuilder builder = new StringBuilder();
                        builder.Append(reference.GetName());
                        // Builds a signature of the call from the argument types, e.g. Foo(ref
                        // int, string), or Name[int] for indexers. Arguments with no value show
                        // the unknown type.
                        builder.Append(element is IElementAccessExpression ? "[" : "(");
                        for (int i = 0; i < arguments.Length; i++)
                        {
                            if (i > 0) builder.Append(", ");
                            // Value arguments get no prefix; only out and ref are written before
                            // the type.
                            switch (arguments[i].Kind)
                            {
                                case ParameterKind.OUTPUT:    builder.Append("out ");   break;
                                case ParameterKind.REFERENCE: builder.Append("ref ");   break;
                            }
                            IExpression value = arguments[i].Value;
                            // The unknown type comes from the predefined types of the argument's
                            // solution and is shown by its presentable name.
                            IType type = value != null ? value.Type() : Predefined.GetInstance(arguments[i].GetManager().Solution).Type.Unknown;

                            builder.Append(type.PresentableName);
                        }
                        builder.Append(element is IElementAccessExpression ? "]" : ")");
                        // CandidatesString cannot return null here, because the reference was
                        // already confirmed to be an IInternalReference. Only the first candidate
                        // and the sameType flag go into the error.
                        myStage.AddError(new IncorrectArgumentsError(reference, builder.ToString(), CandidatesString(reference), candidates[0], sameType));
                        break;
                    }

                    case ResolveErrorType.NOT_METHOD_AS_DELEGATE_CREATION_PARAMETER:
                    case ResolveErrorType.MULTIPLE_CANDIDATES_NOT_METHOD:
                    {
                        // Climbs from the reference's expression to the argument holding it as its
                        // value, then to the object creation that owns that argument, as in new
                        // Handler(Foo).
                        IObjectCreationExpression objectCreation = ObjectCreationExpressionNavigator.GetByArgument(ArgumentNavigator.GetByValue(reference.GetElement() as IExpression));
                        // Reported only when the reference is the single argument of an object
                        // creation, which is the form of a delegate creation.
                        if (objectCreation == null || objectCreation.Arguments.Length != 1) break;
                        myStage.AddError(new NotMethodAsDelegateCreationParameterError(reference));
                        break;
                    }

                    case ResolveErrorType.INCORRECT_SIGNATURE_IN_DELEGATE_CREATION:
                    case ResolveErrorType.MULTIPLE_CANDIDATES_WITH_INCORRECT_SIGNATURE:
                    {
                        // Same climb as the branch above: a delegate creation form whose only
                        // argument is the reference.
                        IObjectCreationExpression objectCreation = ObjectCreationExpressionNavigator.GetByArgument(ArgumentNavigator.GetByValue(reference.GetElement() as IExpression));
                        if (objectCreation == null || objectCreation.Arguments.Length != 1) break;
                        // The delegate type comes from the object creation's type reference; if it
                        // does not resolve to a delegate, nothing is reported.
                        IDelegate @delegate = objectCreation.TypeReference.Resolve() as IDelegate;
                        if (@delegate == null) break;
                        myStage.AddError(new IncorrectSignatureInDelegateCreationError(reference, @delegate));
                        break;
                    }

                    case ResolveErrorType.NOT_INVOCABLE:
                    case ResolveErrorType.MULTIPLE_CANDIDATES_NOT_INVOCABLE:
                    {
                        // The check uses the element being examined rather than the reference's
                        // element.
                        IInvocationExpression invocationExpression = InvocationExpressionNavigator.GetByInvokedExpression(element as IExpression);
                        // Only a reference that is actually being invoked gets the not-invocable
                        // error.
                        if (invocationExpression == null) break;
                        // The error is attached to the element's tree node, not to the reference.
                        myStage.AddError(new ShouldBeInvocableError(element.ToTreeNode()));
                        break;
                    }

                    case ResolveErrorType.NOT_VARIABLE:
                    case ResolveErrorType.MULTIPLE_CANDIDATES_NOT_VARIABLES:
                        // Both variants are reported as an attribute-parameter error whatever the
                        // surrounding context, with no further checks.
                        myStage.AddError(new NotVariableAsAttributeParameterError(reference));
                        break;

                    case ResolveErrorType.NOT_RESOLVED:
                    case ResolveErrorType.MULTIPLE_CANDIDATES_NOT_RESOLVED:
                    {
                        // The element kind decides the message. Indexers and operator expressions
                        // get type-specific errors, constructor references get type errors, and
                        // any other element falls back to a plain not-resolved error.
                        if (element is IElementAccessExpression)
                        {
                            IExpression operand = ((IElementAccessExpression) element).Operand;
                            if (operand == null) break;
                            // An indexer that cannot be resolved is reported against the type of
                            // the expression being indexed; with no operand nothing is reported.
                            myStage.AddError(new IndexerNotResolvedError(reference, operand.Type()));
                        }
                        else if (element is IBinaryExpression)
                        {
                            IBinaryExpression expression = (IBinaryExpression) element;
                            IExpression left = expression.LeftOperand;
                            IExpression right = expression.RightOperand;
                            if (left == null || right == null) break;
                            IType leftType = left.Type();
                            IType rightType = right.Type();
                            IType unknown = Predefined.GetInstance(element.GetManager().Solution).Type.Unknown;
                            // When an operand type is unknown, the operand has already failed on
                            // its own, so no operator error is added on top of it.
                            if (unknown.Equals(leftType) || unknown.Equals(rightType))
                                break;
                            // The operator text is read from the binary expression's tree node, so
                            // the message shows the operator as written.
                            string sign = ((IBinaryExpressionNode) expression.ToTreeNode()).OperationSign.GetText();
                            myStage.AddError(new CannotApplyBinaryOperatorError((IExpression) expression, leftType, rightType, sign));
                        }
                        else if (element is IUnaryOperatorExpression)
                        {
                            IUnaryOperatorExpression expression = (IUnaryOperatorExpression) element;
                            IExpression operand = expression.Operand;
                            if (operand == null) break;
                            IType operandType = operand.Type();
                            // As for binary operators, an operand of unknown type suppresses the
                            // error.
                            IType unknown = Predefined.GetInstance(element.GetManager().Solution).Type.Unknown;
                            if (unknown.Equals(operandType))
                                break;
                            // Prefix and postfix operators both end in
                            // CannotApplyUnaryOperatorError; only the node type used to read the
                            // sign differs.
                            string sign = ((IUnaryOperatorExpressionNode) expression.ToTreeNode()).OperatorSign.GetText();
                            myStage.AddError(new CannotApplyUnaryOperatorError(expression, operandType, sign));
                        }
                        else if (element is IPostfixOperatorExpression)
                        {
                            IPostfixOperatorExpression expression = (IPostfixOperatorExpression) element;
                            IExpression operand = expression.Operand;
                            if (operand == null) break;
                            IType operandType = operand.Type();
                            IType unknown = Predefined.GetInstance(element.GetManager().Solution).Type.Unknown;
                            if (unknown.Equals(operandType))
                                break;
                            string sign = ((IPostfixOperatorExpressionNode) expression.ToTreeNode()).OperatorSign.GetText();
                            myStage.AddError(new CannotApplyUnaryOperatorError(expression, operandType, sign));
                        }
                        else if (element is IAssignmentExpression)
                        {
                            // Only operator references on an assignment are reported here; any
                            // other reference type on an assignment gets no error at all, not even
                            // the fallback.
                            if (reference.ReferenceType != ReferenceType.OPERATOR) break;
                            IAssignmentExpression expression = (IAssignmentExpression) element;
                            IExpression dest = expression.Dest;
                            IExpression source = expression.Source;
                            if (dest == null || source == null) break;
                            IType destType = dest.Type();
                            IType sourceType = source.Type();
                            IType unknown = Predefined.GetInstance(element.GetManager().Solution).Type.Unknown;
                            if (unknown.Equals(destType) || unknown.Equals(sourceType))
                                break;
                            string sign = ((IAssignmentExpressionNode) expression.ToTreeNode()).Operator.GetText();
                            // The compound assignment operator text ends in '=', so dropping its
                            // last character yields the binary operator, e.g. "+=" becomes "+".
                            sign = sign.Substring(0, sign.Length - 1);
                            myStage.AddError(new CannotApplyBinaryOperatorError(expression, destType, sourceType, sign));
                        }
                        else if (element is IReferenceName && reference.ReferenceType == ReferenceType.CONSTRUCTOR)
                        {
                            // The object creation is found from its type name; if the name is not
                            // part of one, or its type does not resolve, nothing is reported.
                            IObjectCreationExpression objectCreation = ObjectCreationExpressionNavigator.GetByReferenceName((IReferenceName) element);
                            if (objectCreation == null) break;
                            IDeclaredElement type = objectCreation.TypeReference.Resolve();
                            if (type == null) break;
                            // A type that resolves to something other than a type element is
                            // reported as "type expected". Among type elements only interfaces are
                            // reported here.
                            if (type is ITypeElement)
                            {
                                if (type is IInterface)
                                    myStage.AddError(new CannotCreateInstanceOfInterfaceError((IReferenceName) element));
                            }
                            else
                                myStage.AddError(new TypeExpectedError(type, element.ToTreeNode(), reference));
                        }
                        else
                            myStage.AddError(new NotResolvedError(reference));
                        break;
                    }

                    case ResolveErrorType.TYPE_OR_NAMESPACE_EXPECTED:
                        myStage.AddError(new TypeOrNamespaceExpectedError(reference));
                        break;

                    case ResolveErrorType.MULTIPLE_CANDIDATES:
                    {
                        // A null list means the reference cannot report candidates, and then no
                        // error is added. An empty list is still reported.
                        string candidates = CandidatesString(reference);
                        if (candidates == null) break;

                        bool isInvocation    = IsInvocation(reference);
                        // Call-like sites are highlighted over the invocation range and other
                        // references over their own range, so in Foo(1) the whole call is marked,
                        // while a bare name marks just the name.
                        TextRange range      = isInvocation ? ErrorUtil.RangeByInvocation(reference) : reference.GetRange();
                        string rangeProperty = isInvocation ? "invocation" : "reference";
                        // Element accesses also count as invocations, but their range property is
                        // overridden to "indexer" after the first choice.
                        if (element is IElementAccessExpression) rangeProperty = "indexer";

                        myStage.AddError(new MultipleResolveCandidatesError(range, rangeProperty, candidates, reference));
                        break;
                    }

                    case ResolveErrorType.INCORRECT_SIGNATURE_IN_DOCCOMMENT:
                    case ResolveErrorType.MULTIPLE_CANDIDATES_INCORRECT_SIGNATURE_IN_DOCCOMMENT:
                        // These statuses are taken to come only from doc comment references; any
                        // other reference would fail the cast with an InvalidCastException.
                        myStage.AddError(new IncorrectSignatureInDocCommentError((IDocCommentReference) reference));
                        break;

                    case ResolveErrorType.NOT_RESOLVED_IN_DOCCOMMENT:
                        myStage.AddError(new NotResolvedInDocCommentError((IDocCommentReference) reference));
                        break;

                    case ResolveErrorType.MULTIPLE_CANDIDATES_NOT_RESOLVED_IN_DOCCOMMENT:
                    {
                        IDocCommentReference docReference = (IDocCommentReference) reference;
                        // With no signature range, a doc reference that matches only a group of
                        // method-like overloads (methods, indexers, operators) is not reported as
                        // ambiguous. Any other kind among the candidates still gives the error.
                        if (docReference.GetSignatureRange() == TextRange.InvalidRange)
                        {
                            IInternalReference ireference = reference as IInternalReference;
                            if (ireference != null)
                            {
                                IDeclaredElementInfo[] candidates = ireference.ResolveWithoutCache().Candidates;
                                // methods starts true and is cleared by any candidate kind other
                                // than indexer, method, sign operator or conversion operator. Two
                                // METHOD candidates keep it true, so no error is added, while
                                // METHOD plus PROPERTY reports. An empty candidate list also
                                // leaves it true.
                                bool methods = true;
                                foreach (IDeclaredElementInfo info in candidates)
                                {
                                    DeclaredElementType symbolType = info.GetSymbolType();
                                    if (symbolType != DeclaredElementType.INDEXER &&
                                        symbolType != DeclaredElementType.METHOD &&
                                        symbolType != DeclaredElementType.SIGN_OPERATOR &&
                                        symbolType != DeclaredElementType.CONVERSION_OPERATOR)
                                        methods = false;
                                }
                                if (methods) break;
                            }
                        }
                        // This is also reached when the reference is not an IInternalReference or
                        // a signature range exists, so in those cases the error is always added.
                        myStage.AddError(new MultipleCandidatesInDocCommentError(docReference));
                        break;
                    }

                    case ResolveErrorType.IS_NOT_ATTRIBUTE:
                    case ResolveErrorType.MULTIPLE_CANDIDATES_NOT_ATTRIBUTE:
                        // Both variants produce the same attribute-name error without inspecting
                        // candidates.
                        myStage.AddError(new AttributeNameExpectedError(reference));
                        break;

                    // The reference checker is expected never to return ignorable results here.
                    case ResolveErrorType.IGNORABLE:
                    case ResolveErrorType.MULTIPLE_CANDIDATES_IGNORABLE:
                        Logger.Assert(false, "that's impossible :(((");
                        break;

                    // Any status not listed above produces no highlight.
                    default:
                        break;
                }
            }
        }
    }
}
