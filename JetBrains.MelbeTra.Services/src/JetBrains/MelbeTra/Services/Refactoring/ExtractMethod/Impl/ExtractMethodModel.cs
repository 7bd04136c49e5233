/*
 * Base model for the extract-method refactoring; subclasses decide which elements are scanned, how
 * parameters are found, and how the body and call are generated. The constructor copies the
 * static-ness of the enclosing member. Initialize then runs ScanReferences followed by
 * EvaluateParameters, which fills myExtractMethodParameters. After that, callers can rename the
 * method, toggle IsStatic, and reorder entries with MoveUp/MoveDown. CreateInvocationExpression
 * reads that array in its current order to build the call's argument list.
 */
using System;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Services.Refactoring.Util;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Services.Refactoring.ExtractMethod.Impl 
{
    public abstract class ExtractMethodModel : IExtractMethodModel
    {
        private string myMethodName = null;
        private bool myUsesInstanceMembers = false;
        protected IFunctionDeclaration myFunctionDeclaration = null;
        private bool myIsStatic = false;
        /// <summary>
        /// Starts empty and is filled by the subclass's EvaluateParameters; the array is shared by
        /// MoveUp/MoveDown and by invocation building.
        /// </summary>
        protected IExtractMethodParameter[] myExtractMethodParameters = new IExtractMethodParameter[] {};

		public abstract IElement GenerateInvocation();
        protected abstract IElement[] GetElementsToScan();
        protected abstract void EvaluateParameters();
		public abstract IBlock GenerateBody();

        public ExtractMethodModel(IFunctionDeclaration functionDeclaration)
        {
			myFunctionDeclaration = functionDeclaration;
			// The new method starts out static only when the member it is extracted from is
			// static.
			myIsStatic = GetTypeMemberDeclaration().IsStatic;
        }

        public IFunctionDeclaration FunctionDeclaration
        {
            get
            {
                return myFunctionDeclaration;
            }
        }

        public bool UsesInstanceMembers
        {
            get
            {
                return myUsesInstanceMembers;
            }
        }

        public bool IsStatic
        {
            get
            {
                return myIsStatic;
            }
            set
            {
                // Making the method static is refused once instance use was detected; turning it
                // off is always accepted. Before Initialize has run, UsesInstanceMembers is still
                // false, so true is accepted.
                if (value && UsesInstanceMembers)
                {
                    throw new ExtractedBlockUsesInstanceVariablesException();
                }
                else
                {
                    myIsStatic = value;
                }
            }
        }

        public string MethodName
        {
            set
            {
                myMethodName = value;
            }
            get
            {
                return myMethodName;
            }
        }

        public IExtractMethodParameter[] ExtractMethodParameters
        {
            get
            {
                return myExtractMethodParameters;
            }
        }

        protected IInvocationExpression CreateInvocationExpression()
        {
            PsiManager psiManager = FunctionDeclaration.GetManager();
            IElementFactory elementFactory = psiManager.ElementFactory;

            // The call is built from MethodName when this runs, so the name must be set first.
            IInvocationExpression invocationExpression = (IInvocationExpression)elementFactory.CreateExpression("$0()", MethodName);
            IArgument previous = null;

            foreach (IExtractMethodParameter parameter in ExtractMethodParameters)
            {
                if (parameter.Included)
                {
                    ParameterKind parameterKind = ParameterKind.UNKNOWN;
                    switch (parameter.TransferType)
                    {
						case TransferType.ReturnValue:
							// A return-value entry becomes an argument only if its ParameterType
							// also has the Input bit, and then it is passed by value. Pure
							// outputs, such as the expression result whose Variable is null, are
							// skipped.
							if ((parameter.ParameterType & ParameterType.Input) == 0)
							{
								continue;
							}
							parameterKind = ParameterKind.VALUE; break;
                        case TransferType.InParameter: parameterKind = ParameterKind.VALUE; break;
                        case TransferType.OutParameter: parameterKind = ParameterKind.OUTPUT; break;
                        case TransferType.RefParameter: parameterKind = ParameterKind.REFERENCE; break;
                    }

                    // Name may be changed, use information supplied directly from Variable
                    String name = parameter.Variable.ShortName;
                    Logger.Assert(name != null, "shortName != null");
                    Logger.Assert(name.Length > 0, "shortName.Length > 0");

                    // The argument is a plain reference to the caller's variable by its short
                    // name.
                    IReferenceExpression referenceExpression = psiManager.ElementFactory.CreateReferenceExpression(name); 
                    Logger.Assert(referenceExpression != null, "referenceExpression != null");

                    IArgument argument = psiManager.ElementFactory.CreateArgument(parameterKind, referenceExpression);
                    // Each added argument becomes the anchor for the next, starting from null, so
                    // arguments follow the order of ExtractMethodParameters.
                    previous = invocationExpression.AddArgumentAfter(argument, previous);
                }
            }

            return invocationExpression;
        }

        /// <summary>
        /// Swaps the entry at index with the nearest later entry whose TransferType has a Parameter
        /// bit; entries without that bit are jumped over. If no such entry exists, nothing changes.
        /// Example: for [a, r, b] where r lacks the bit, MoveDown(0) gives [b, r, a].
        /// </summary>
        public void MoveDown(int index)
        {
            for (int j = index + 1; j < myExtractMethodParameters.Length; j++)
            {
                if ((myExtractMethodParameters[j].TransferType & TransferType.Parameter) != 0)
                {
                    Swap(index, j);
                    break;
                }
            }
        }

        /// <summary>
        /// Mirror of MoveDown: swaps with the nearest earlier entry that has a Parameter bit, or
        /// leaves the array unchanged.
        /// </summary>
        public void MoveUp(int index)
        {
            for (int j = index - 1; j >= 0; j--)
            {
                if ((myExtractMethodParameters[j].TransferType & TransferType.Parameter) != 0)
                {
                    Swap(index, j);
                    break;
                }
            }
        }

        private void Swap(int index1, int index2)
        {
            IExtractMethodParameter holder = myExtractMethodParameters[index1];
            myExtractMethodParameters[index1] = myExtractMethodParameters[index2];
            myExtractMethodParameters[index2] = holder;
        }

        private void ScanReferences()
        {
            // One detector is shared across all elements, so a hit in any of them sets the flag,
            // and the traversal stops early once it is set.
            InstanceUsageDetector instanceUsageDetector = new InstanceUsageDetector();
            foreach (IElement element in GetElementsToScan())
            {
                instanceUsageDetector.ProcessBeforeInterior(element);
                element.ProcessDescendants(instanceUsageDetector);
            }

            myUsesInstanceMembers = instanceUsageDetector.UsedInstanceMembers;

            if (myUsesInstanceMembers)
            {
                // Found instance use forces the method non-static, overriding the value taken from
                // the enclosing member.
                myIsStatic = false;
            }
        }

        /// <summary>
        /// The parameter array is empty until this runs, so ExtractMethodParameters and generation
        /// should only be used afterwards.
        /// </summary>
        public virtual void Initialize()
        {
            ScanReferences();
            EvaluateParameters();
        }

        /// <summary>
        /// Uses the function declaration itself when it is a type member; otherwise it uses the
        /// type member that contains it.
        /// </summary>
        private ITypeMemberDeclaration GetTypeMemberDeclaration()
        {
            if (myFunctionDeclaration is ITypeMemberDeclaration)
            {
                return (ITypeMemberDeclaration)myFunctionDeclaration;
            }

            return myFunctionDeclaration.GetContainingTypeMemberDeclaration();
        }

        /// <summary>
        /// Flags instance use on `this`, on `base`, or on an unqualified reference that resolves to
        /// a non-static type member. Qualified references such as `other.Field` are ignored,
        /// because their instance comes from the qualifier.
        /// </summary>
        private class InstanceUsageDetector : IRecursiveElementProcessor
        {
            private bool myUsedInstanceMembers = false;

            public bool UsedInstanceMembers
            {
                get
                {
                    return myUsedInstanceMembers;
                }
            }

            public bool InteriorShouldBeProcessed(IElement element)
            {
                return true;
            }

            public bool ProcessingIsFinished
            {
                get
                {
                    // Doubles as the stop signal: once instance use is found, traversal can end.
                    return myUsedInstanceMembers;
                }
            }

            public void ProcessBeforeInterior(IElement element)
            {
                if (element is IThisExpression || element is IBaseExpression)
                {
                    myUsedInstanceMembers = true;
                }
                else
                {
                    foreach (IReference reference in element.GetReferences())
                    {
                        IQualifiableReference qualifiableReference = reference as IQualifiableReference;
					
                        if (qualifiableReference != null)
                        {
                            if (!qualifiableReference.IsQualified())
                            {
                                // Results that do not resolve to a type member, such as locals or
                                // unresolved names, are ignored.
                                ITypeMember typeMember = reference.Resolve() as ITypeMember;
                                if (typeMember != null && !typeMember.IsStatic)
                                {
                                    myUsedInstanceMembers = true;
                                    break;
                                }
                            }                            
                        }
                    }
                }
            }

            public void ProcessAfterInterior(IElement element)
            {
            }
        }
    }
}
