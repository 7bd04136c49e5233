/*
 * Base for quick fixes that repair an unresolved reference by letting the user pick a declared
 * element to rename it to, editing every related occurrence at once through a live template.
 * Subclasses choose which reference expressions belong together. Each occurrence yields the
 * completion candidates accepted at its own position, and only candidates accepted at every
 * occurrence survive. The survivors are sorted with locals and parameters first and offered in one
 * template field spanning all occurrence ranges. The top candidate is the suggestion, or the
 * current name when no candidate remains.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi.ExpectedTypes;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;
using JetBrains.MelbeTra.Util;
using IDeclaredElement=JetBrains.MelbeTra.Psi.IDeclaredElement;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
    internal abstract class RenameWrongRefFixBase : FixBase
    {
        /// <summary>
        /// Expression holding the reference being fixed. It is null when the constructor's
        /// reference is null or when its element is not a reference expression.
        /// </summary>
        protected readonly IReferenceExpression myReferenceExpression;

        /// <summary>
        /// Returns the reference expressions to rename together. ExecuteEx looks among them for the
        /// fixed expression's range to choose the template's starting occurrence, and falls back to
        /// the first one.
        /// </summary>
        protected abstract IReferenceExpression[] CollectReferenceExpressions(IReferenceExpression referenceExpression);

        public RenameWrongRefFixBase(IReference reference)
        {
            myReferenceExpression = reference == null ? null : reference.GetElement() as IReferenceExpression;
        }

        protected override bool IsValid
        {
            get { return Valid(myReferenceExpression); }
        }

        protected override bool IsAvailableEx()
        {
            // The fix applies only to a reference that still belongs to its expression and is
            // completely unknown. It must not resolve, and it must yield no candidates from its
            // symbol table under its access context.
            if (!Valid(Reference))
                return false;
            IReferenceExpression reference = Reference.GetElement() as IReferenceExpression;
            if (reference == null)
                return false;
            // Rejects the case where the element now carries a different reference object than the
            // one read through Reference.
            if (reference.Reference != Reference)
                return false;
            IQualifiableReference qualifiableReference = Reference as IQualifiableReference;
            if (qualifiableReference.Resolve() != null)
                return false;
            return qualifiableReference.Resolve(qualifiableReference.GetReferenceSymbolTable(false), qualifiableReference.GetAccessContext()).Candidates.Length == 0;
        }

        protected override void ExecuteEx(IEditor editor)
        {
            // Occurrences come from the subclass's collection, and at least one is asserted
            // because occurrence 0 is used below.
            ReferenceOccurence[] referenceOccurences = ReferenceOccurences();
            CodeInsightUtil.Assert(referenceOccurences.Length >= 1);

            // The set starts as the first occurrence's accepted candidates and is narrowed by each
            // later occurrence. For example, {a, b, c}, then {b, c, d}, then {c} leaves {c}.
            HashSet intersection = new HashSet();
            TextRange referenceRange = myReferenceExpression.Reference.GetRange();
            TextRange[] referenceRanges = new TextRange[referenceOccurences.Length];
            int i = 0;
            for (int j = 0; j < referenceOccurences.Length; j++)
            {
                if (j == 0)
                    referenceOccurences[j].CopyTo(intersection);
                else
                    referenceOccurences[j].Intersect(intersection);

                // Every occurrence's range is recorded for the template. The index i marks the
                // occurrence whose range equals the fixed reference's range and stays 0 when none
                // matches.
                referenceRanges[j] = referenceOccurences[j].ReferenceRange();
                if (referenceOccurences[j].ReferenceRange() == referenceRange)
                    i = j;
            }

            IDeclaredElementInfo[] candidates = (IDeclaredElementInfo[])intersection.ToArray(typeof(IDeclaredElementInfo));
            // Sorting puts the preferred candidate first, as ordered by OurComparer, and its short
            // name becomes the suggestion. An empty intersection falls back to the first
            // occurrence's current name.
            Array.Sort(candidates, new OurComparer());
            string suggestedName = intersection.IsEmpty ? referenceOccurences[0].ReferenceName() : candidates[0].ShortName;

            // A single field named "ref" is created over all recorded ranges, starting at
            // occurrence i, and the template is executed in the editor with an invalid range as
            // the template range.
            ITemplateExpression expression = new DeclaredInfoTemplateExpression(candidates, suggestedName);
            TemplateField templateField = new TemplateField("ref", expression, i);
            TemplateManager templateManager = TemplateManager.Instance;
            TemplateFieldInfo templateFieldInfo = templateManager.CreateTemplateFieldInfo(templateField, referenceRanges);

            QuickFixUtil.ExecuteTemplate(templateManager, editor, TextRange.InvalidRange, new TemplateFieldInfo[] { templateFieldInfo });
        }

        protected override ICollection AffectedElements()
        {
            return new IElement[] { myReferenceExpression };
        }

        /// <summary>
        /// Current reference of the fixed expression, or null when the expression is missing.
        /// IsAvailableEx checks it with Valid before using it.
        /// </summary>
        protected IReference Reference
        {
            get
            {
                if (myReferenceExpression == null)
                    return null;
                return myReferenceExpression.Reference;
            }
        }

        private ReferenceOccurence[] ReferenceOccurences()
        {
            // Every occurrence is set to exclude namespaces and type elements from its candidates.
            bool filterClasses = true;
            bool filterNamespaces = true;
            IReferenceExpression[] references = CollectReferenceExpressions(myReferenceExpression);
            ReferenceOccurence[] occurences = new ReferenceOccurence[references.Length];
            for (int i = 0; i < references.Length; i++)
            {
                occurences[i] = new ReferenceOccurence(references[i]);
                occurences[i].FilterClasses = filterClasses;
                occurences[i].FilterNamespaces = filterNamespaces;
            }
            return occurences;
        }

        /// <summary>
        /// Template expression that wraps each candidate once, at construction. Each time lookup
        /// items are requested, it builds a new DeclaredElementLookupItem for every wrapped
        /// candidate.
        /// </summary>
        private class DeclaredInfoTemplateExpression : QuickFixUtil.QuickFixTemplateExpression
        {
            private IDeclaredElementInfo[] myCandidates;

            public DeclaredInfoTemplateExpression(IDeclaredElementInfo[] candidates, string suggestedName)
                : base(suggestedName)
            {
                myCandidates = new SafeDeclaredElementInfo[candidates.Length];
                for (int i = 0; i < candidates.Length; i++)
                    myCandidates[i] = new SafeDeclaredElementInfo(candidates[i]);
            }

            protected override Services.CodeInsight.Editor.Actions.Lookup.ILookupItem[] GetLookupItems()
            {
                Services.CodeInsight.Editor.Actions.Lookup.ILookupItem[] items = new Services.CodeInsight.Editor.Actions.Lookup.ILookupItem[myCandidates.Length];
                for (int i = 0; i < myCandidates.Length; i++)
                    items[i] = new DeclaredElementLookupItem(myCandidates[i]);
                return items;
            }
        }

        /// <summary>
        /// One occurrence of the reference, which decides which completion candidates at its
        /// position could replace it without breaking resolution there. The constructor casts the
        /// expression's reference to ICompleteableReference, so the reference must be completeable.
        /// </summary>
        private class ReferenceOccurence
        {
            private IReferenceExpression myReferenceExpression;
            private ICompleteableReference myReference;
            private bool myFilterClasses;
            private bool myFilterNamespaces;

            public TextRange ReferenceRange()
            {
                return myReference.GetRange();
            }

            public string ReferenceName()
            {
                return myReference.GetName();
            }

            public ReferenceOccurence(IReferenceExpression referenceExpression)
            {
                myReferenceExpression = referenceExpression;
                myReference = (ICompleteableReference)myReferenceExpression.Reference;
            }

            public bool FilterClasses
            {
                get { return myFilterClasses; }
                set { myFilterClasses = value; }
            }

            public bool FilterNamespaces
            {
                get { return myFilterNamespaces; }
                set { myFilterNamespaces = value; }
            }

            /// <summary>
            /// Adds every accepted candidate from this occurrence's completion symbol table,
            /// visiting all names (the empty prefix) and all symbols for each name. Nothing is
            /// added when there is no completion table.
            /// </summary>
            public void CopyTo(HashSet declaredElementInfoSet)
            {
                ISymbolTable completionSymbolTable = myReference.GetCompletionSymbolTable();
                if (completionSymbolTable == null)
                    return;

                foreach (string name in completionSymbolTable.Names(""))
                {
                    foreach (ISymbolInfo symbol in completionSymbolTable.GetAllSymbolInfos(name))
                    {
                        IDeclaredElementInfo declaredInfo = symbol.DeclaredElementInfo;
                        if (declaredInfo != null && IsAccepted(declaredInfo))
                            declaredElementInfoSet.Add(declaredInfo);
                    }
                }
            }

            /// <summary>
            /// Narrows the set to candidates that are also accepted here. Every element starts
            /// marked for removal, and those found in this table and accepted are unmarked. With no
            /// completion table nothing is unmarked, so the set becomes empty.
            /// </summary>
            public void Intersect(HashSet declaredElementInfoSet)
            {
                HashSet toRemove = new HashSet(declaredElementInfoSet);

                ISymbolTable completionSymbolTable = myReference.GetCompletionSymbolTable();
                if (completionSymbolTable != null)
                {
                    foreach (string name in completionSymbolTable.Names(""))
                    {
                        foreach (ISymbolInfo symbol in completionSymbolTable.GetAllSymbolInfos(name))
                        {
                            IDeclaredElementInfo declaredInfo = symbol.DeclaredElementInfo;
                            if (declaredInfo != null && declaredElementInfoSet.Contains(declaredInfo) && IsAccepted(declaredInfo))
                                toRemove.Remove(declaredInfo);
                        }
                    }
                }

                foreach (IDeclaredElementInfo toRemoveInfo in toRemove)
                    declaredElementInfoSet.Remove(toRemoveInfo);
            }

            /// <summary>
            /// Rejects the element when putting its name in place of this reference expression
            /// fails to resolve back to the element or leaves a resolve error.
            /// </summary>
            private bool FilterBySelf(IDeclaredElement element)
            {
                return FilterByContextHelper(element, myReferenceExpression, new ReferenceExpressionGetter(SelfGetter));
            }

            /// <summary>
            /// Applies only when this expression is the qualifier of a member access, such as x in
            /// x.Foo. It rejects the element when Foo no longer resolves cleanly after x is
            /// renamed, and otherwise imposes no filter.
            /// </summary>
            private bool FilterByMemberAccess(IDeclaredElement element)
            {
                IReferenceExpression referenceExpression = ReferenceExpressionNavigator.GetByQualifierExpression(myReferenceExpression);
                if (referenceExpression == null)
                    return false;

                return FilterByContextHelper(element, referenceExpression, new ReferenceExpressionGetter(MemberAccessGetter));
            }

            /// <summary>
            /// Picks the reference expression to substitute inside a copied expression. Through
            /// checkElement it reports whether the copy must resolve to the candidate itself or
            /// only has to resolve without error.
            /// </summary>
            private delegate IReferenceExpression ReferenceExpressionGetter(IReferenceExpression driverExpression, out bool checkElement);

            /// <summary>
            /// The driver expression itself is replaced, so its resolution must land on the
            /// candidate.
            /// </summary>
            private IReferenceExpression SelfGetter(IReferenceExpression driverExpression, out bool checkElement)
            {
                checkElement = true;

                return driverExpression;
            }

            /// <summary>
            /// The driver's qualifier is replaced, but the driver's own reference names another
            /// member, so only its resolve error is checked.
            /// </summary>
            private IReferenceExpression MemberAccessGetter(IReferenceExpression driverExpression, out bool checkElement)
            {
                checkElement = false;

                return (IReferenceExpression)driverExpression.QualifierExpression;
            }

            /// <summary>
            /// Returns true, meaning reject, when any expected type at this position does not
            /// accept the element's variable type or invocable return type. Namespaces, type
            /// elements and elements without a type are rejected as soon as one expected type
            /// exists. With no expected types nothing is rejected, and for an element that is both
            /// variable and invocable the return type wins.
            /// </summary>
            private bool FilterByExpectedType(IDeclaredElement element)
            {
                foreach (ExpectedType expectedType in ExpectedTypesUtil.GetExpectedTypes(myReferenceExpression))
                {
                    if (element is INamespace || element is ITypeElement)
                        return true;
                    IType type = null;
                    if (element is IVariable)
                        type = ((IVariable)element).Type;
                    if (element is IInvocable)
                        type = ((IInvocable)element).ReturnType;
                    if (type == null)
                        return true;
                    if (!expectedType.Constraint.IsAccepted(type))
                        return true;
                }
                return false;
            }

            /// <summary>
            /// Builds a reference named after the element and keeps any qualifier of toReplace, so
            /// a.B with candidate C becomes a.C. If toReplace is the copy root, the new expression
            /// becomes the copy; otherwise it replaces toReplace inside the copy. The copy then
            /// gets the original context as its resolve context and is returned, or null is
            /// returned when it is not a reference expression.
            /// </summary>
            private IReferenceExpression SubstituteReference(IDeclaredElement element, IExpression context, IExpression copy, IReferenceExpression toReplace)
            {
                IElementFactory factory = element.GetManager().ElementFactory;
                IReferenceExpression newReference;
                if (toReplace.QualifierExpression != null)
                    newReference = (IReferenceExpression)factory.CreateExpression("$1.$0", FixBase.Escape(element.ShortName), toReplace.QualifierExpression);
                else
                    newReference = (IReferenceExpression)factory.CreateExpression("$0", FixBase.Escape(element.ShortName));

                if (toReplace == copy)
                    copy = newReference;
                else
                    toReplace.ReplaceBy(newReference);

                copy.ToTreeNode().SetResolveContextForDummyContainer(context.ToTreeNode()); // to force resolve

                return copy as IReferenceExpression;
            }

            /// <summary>
            /// Tests a candidate on a detached copy and leaves the real tree untouched. The copy
            /// covers the enclosing invocation when the expression is invoked, or a delegate
            /// creation "new D(expr)" with exactly one argument, or otherwise the expression alone.
            /// Returns true, meaning reject, when checkElement is set and the checked reference
            /// does not resolve to the candidate, or when it reports any resolve error.
            /// </summary>
            private bool FilterByContextHelper(IDeclaredElement element, IReferenceExpression expression, ReferenceExpressionGetter expressionGetter)
            {
                if (expression == null)
                    return false;

                IReference reference;

                bool resolveIsBad;
                IInvocationExpression invocationExpression = InvocationExpressionNavigator.GetByInvokedExpression(expression);
                if (invocationExpression != null)
                {
                    IInvocationExpression invocationCopy = (IInvocationExpression)invocationExpression.Copy();
                    IReferenceExpression replacedCopy = expressionGetter.Invoke((IReferenceExpression)invocationCopy.InvokedExpression, out resolveIsBad);
                    SubstituteReference(element, invocationExpression, invocationCopy, replacedCopy);

                    reference = ((IReferenceExpression)invocationCopy.InvokedExpression).Reference;
                }
                else
                {
                    IObjectCreationExpression objectCreationExpression = ObjectCreationExpressionNavigator.GetByArgument(ArgumentNavigator.GetByValue(expression));
                    if (objectCreationExpression != null
                        && objectCreationExpression.TypeReference != null
                        && objectCreationExpression.Arguments.Length == 1
                        && objectCreationExpression.TypeReference.Resolve() is IDelegate)
                    {
                        IObjectCreationExpression objectCreationCopy = (IObjectCreationExpression)objectCreationExpression.Copy();
                        IReferenceExpression replacedCopy = expressionGetter.Invoke((IReferenceExpression)objectCreationCopy.Arguments[0].Value, out resolveIsBad);
                        SubstituteReference(element, objectCreationExpression, objectCreationCopy, replacedCopy);

                        reference = ((IReferenceExpression)objectCreationCopy.Arguments[0].Value).Reference;
                    }
                    else
                    {
                        IReferenceExpression expressionCopy = (IReferenceExpression)expression.Copy();
                        IReferenceExpression replacedCopy = expressionGetter.Invoke(expressionCopy, out resolveIsBad);
                        // Here the substitution result must be used, because the copied expression
                        // itself may have been the one replaced.
                        expressionCopy = SubstituteReference(element, expression, expressionCopy, replacedCopy);

                        reference = expressionCopy.Reference;
                    }
                }

                return (resolveIsBad && !element.Equals(reference.Resolve()))
                       || reference.CheckResolveResult() != ResolveErrorType.OK;
            }

            /// <summary>
            /// Rejects namespaces and type elements when the matching filter flags are set.
            /// </summary>
            private bool FilterByFlags(IDeclaredElementInfo info)
            {
                if (myFilterNamespaces && info.GetSymbolType() == DeclaredElementType.NAMESPACE)
                    return true;
                if (myFilterClasses && info.IsTypeElement)
                    return true;

                return false;
            }

            /// <summary>
            /// Rejects elements whose escaped short name is not a valid identifier, because the
            /// name would be written into code.
            /// </summary>
            private bool FilterByName(IDeclaredElement element)
            {
                return !ValidityChecker.IsValidIdentifier(FixBase.Escape(element.ShortName));
            }

            /// <summary>
            /// Applies the filters in order and stops at the first rejection: flags, missing
            /// element, expected type, name, then the two copy-and-resolve checks. The costly
            /// checks therefore run only for candidates that passed the others.
            /// </summary>
            private bool IsAccepted(IDeclaredElementInfo info)
            {
                if (FilterByFlags(info))
                    return false;

                IDeclaredElement element = info.GetDeclaredElement();
                if (element == null)
                    return false;

                if (FilterByExpectedType(element))
                    return false;
                if (FilterByName(element))
                    return false;

                if (FilterBySelf(element))
                    return false;

                if (FilterByMemberAccess(element))
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Orders candidates so the preferred one comes first. Local variables and local constants
        /// come before parameters, and parameters before any other kind. Within one kind, locals
        /// and parameters are ordered by declaration position, and other kinds by short name.
        /// </summary>
        private class OurComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                if (x == y)
                    return 0;

                IDeclaredElementInfo info1 = (IDeclaredElementInfo)x;
                IDeclaredElementInfo info2 = (IDeclaredElementInfo)y;
                DeclaredElementType type1 = info1.GetSymbolType();
                DeclaredElementType type2 = info2.GetSymbolType();

                if (type1 == type2)
                {
                    switch (type1)
                    {
                        case DeclaredElementType.LOCAL_VARIABLE:
                        case DeclaredElementType.PARAMETER:
                        case DeclaredElementType.LOCAL_CONSTANT:
#							pragma warning disable 619
							IDeclaration[] thatDecls = info2.GetDeclaredElement().GetDeclarations();
                            IDeclaration[] thisDecls = info1.GetDeclaredElement().GetDeclarations();
#							pragma warning restore 619
							// Among same-kind locals or parameters, one without declarations sorts
							// first. Otherwise the later declaration wins: x at offset 120 against
							// y at 40 gives 40 - 120 = -80, so x comes first.
							if (thatDecls.Length == 0 && thisDecls.Length == 0)
                                return string.Compare(info1.ShortName, info2.ShortName);
                            if (thisDecls.Length == 0)
                                return -1;
                            if (thatDecls.Length == 0)
                                return 1;
                            return thatDecls[0].ToTreeNode().GetStartOffset() - thisDecls[0].ToTreeNode().GetStartOffset();
                        default:
                            return string.Compare(info1.ShortName, info2.ShortName);
                    }
                }

                switch (type1)
                {
                    case DeclaredElementType.LOCAL_VARIABLE:
                    case DeclaredElementType.LOCAL_CONSTANT:
                        return -1;
                    case DeclaredElementType.PARAMETER:
                        if (type2 != DeclaredElementType.LOCAL_CONSTANT && type2 != DeclaredElementType.LOCAL_VARIABLE)
                            return -1;
                        return 1;
                    default:
                        return 1;
                }

            }
        }

    }
}
