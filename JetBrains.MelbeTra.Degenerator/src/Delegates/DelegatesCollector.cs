/*
 * Walks a tree as a recursive element processor and creates a delegates manager for each function
 * declaration and each field declaration it meets, storing it in a dictionary keyed by that
 * declaration. Functions get a PsiDelegatesManager and fields a FieldDelegatesManager. The
 * processor does not descend into either, so a declaration nested inside one gets no manager of
 * its own.
 */
using System.Collections.Generic;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;

namespace JetBrains.MelbeTra.Degenerator.Delegates
{
    public class DelegatesCollector : ElementVisitor , IRecursiveElementProcessor
    {
        private PsiManager myPsiManager;
        private Dictionary<IElement , DelegatesManager> myManagers = new Dictionary<IElement, DelegatesManager>();

        public DelegatesCollector(PsiManager psiManager)
        {
            this.myPsiManager = psiManager;
        }

        public Dictionary<IElement , DelegatesManager> Managers
        {
            get { return myManagers; }
        }
                

        /// <summary>
        /// Stops descent at functions and fields, leaving their contents to the managers created
        /// for them.
        /// </summary>
        public bool InteriorShouldBeProcessed(IElement element)
        {
            if (element is IFunctionDeclaration)
                return false;
            if (element is IFieldDeclaration)
                return false;         
            return true;
        }

        public void ProcessBeforeInterior(IElement element)
        {
            if (element is IFunctionDeclaration)
            {
                IFunctionDeclaration functionDeclaration = element as IFunctionDeclaration;
                MethodDelegatesManager elementDelegatesManager = new PsiDelegatesManager(functionDeclaration, myPsiManager);
                // Dictionary.Add throws on a duplicate key, so one collector must not be handed
                // the same declaration twice.
                myManagers.Add(functionDeclaration,elementDelegatesManager);
                return;
            }
            if (element is IFieldDeclaration)
            {
                IFieldDeclaration fieldDeclaration = element as IFieldDeclaration;
                FieldDelegatesManager forceManager = new FieldDelegatesManager(fieldDeclaration, myPsiManager);
                myManagers.Add(fieldDeclaration,forceManager);                
            }            
        }

        public void ProcessAfterInterior(IElement element)
        { 
        }

        /// <summary>
        /// Always false, so the walk never stops early and every element outside functions and
        /// fields is visited.
        /// </summary>
        public bool ProcessingIsFinished
        {
            get { return false; }
        }
    }
}
