/*
 * Serves as the base for Visual Basic declaration nodes that are also their own declared element:
 * DeclaredElement returns the node itself, and GetDeclarations wraps it in a one-item array that
 * is built once and kept. Name, range and kind come from abstract members that subclasses supply,
 * and the document range is derived from GetNameRange through the containing file. Clone drops the
 * cached array so a copy never reports the original node as its declaration.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
    using System.Xml;
    using JetBrains.MelbeTra.ProjectModel;
    using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
    using JetBrains.MelbeTra.Psi.Impl;
    using JetBrains.MelbeTra.Psi.Search;
    using JetBrains.MelbeTra.Util;
    using JetBrains.MelbeTra.VB.Psi;
    using JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve;



    internal abstract class VBNonCachedDeclarationBase : VBCompositeElement, IDeclaredElement, IResolveDeclaration {
        /// <summary>
        /// Filled lazily by GetDeclarations; it is null until the first call and again after Clone.
        /// </summary>
        private IDeclaration[] myDeclarations = null;

        internal VBNonCachedDeclarationBase(CompositeNodeType type)
            : base(type) {
        }

        public IDeclaredElement DeclaredElement {
            get { return this; }
        }

        public IDeclaration[] GetDeclarations() {
            if(myDeclarations == null)
                myDeclarations = new IDeclaration[] { this }; // concurrent access problems are meaningless here
            return myDeclarations;
        }

        public string ShortName {
            get { return DeclaredName; }
        }

        public IModule Module {
            get { return GetProject(); }
        }

        /// <summary>
        /// Maps the tree range from GetNameRange into document coordinates; a node with no
        /// containing file yields DocumentRange.InvalidRange.
        /// </summary>
        public DocumentRange GetNameDocumentRange() {
            var file = GetContainingFile();
            return file == null ? DocumentRange.InvalidRange : file.GetDocumentRange(GetNameRange());
        }

        public override object Clone() {
            var clone = (VBNonCachedDeclarationBase)base.Clone();
            clone.myDeclarations = null;
            return clone;
        }

        public abstract ISearchDomain GetAccessibilityDomain();

        /// <summary>
        /// Looks for an enclosing ITypeDeclaration and returns its declared element only when that
        /// is an ITypeElement, otherwise null.
        /// </summary>
        public ITypeElement GetContainingType() {
            var typeDeclaration = (IDeclaration)GetContainingElement(typeof(ITypeDeclaration), false);
            return typeDeclaration != null ? typeDeclaration.DeclaredElement as ITypeElement : null;
        }

        public abstract DeclaredElementType GetElementType();

        public XmlNode GetXMLDoc(bool inherit) {
            return null;
        }

        public XmlNode GetXMLDescriptionSummary(bool inherit) {
            return null;
        }

        /// <summary>
        /// Validity is only the shared identifier check, with no Visual Basic rule added here.
        /// </summary>
        public bool IsNameValid(string name) {
            return SharedImplUtil.IsIdentifier(name);
        }

        public bool IsSynthetic() {
            return false;
        }

        public abstract void Accept(DeclaredElementVisitor visitor);

        public abstract IValue ToValue(ProjectModel.LanguageType language);

        public abstract string DeclaredName { get;}

        public abstract void SetName(string name);

        public abstract TextRange GetNameRange();
    }
}
