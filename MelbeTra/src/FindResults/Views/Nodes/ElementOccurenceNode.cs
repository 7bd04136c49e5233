/*
 * Represents a search result that is a declared element rather than a text position, built on
 * SmartElementNode's element pointer. The line text is the element's signature, formatted by a
 * shared presenter, computed once and cached. Location comes from the containing module when the
 * element is compiled, or from the project item of its single declaration, and otherwise falls
 * back to a fixed name. Coordinates are always empty. Comparison sorts these nodes before any
 * other kind of occurrence node.
 */
using System;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;
using NodeType=JetBrains.MelbeTra.IDE.Search.FindResults.NodeType;

namespace MelbeTra.FindResults.Views.Nodes
{
    /// <summary>
    /// Summary description for ElementOccurenceNode.
    /// </summary>
    internal class ElementOccurenceNode : SmartElementNode, JetBrains.MelbeTra.IDE.Search.FindResults.IOccurenceNode, IDisposable
    {
        /// <summary>
        /// Fallback location used when no module or single declaring file is found;
        /// DirectoryGroupingProvider also uses it as a directory key.
        /// </summary>
        public const string DEFAULT_FILE_NAME = "<solution>";

        private static DeclaredElementPresenter ourPresenter;

        private string myText;

        static ElementOccurenceNode()
        {
            // Configured once in the static constructor and shared by all instances;
            // LibraryUsageNode copies several of these settings when it builds its own presenter.
            ourPresenter = new DeclaredElementPresenter();
            ourPresenter.ShowTypesQualified = true;
            ourPresenter.ShowName = NameStyle.SHORT;
            ourPresenter.ShowParameterTypes = true;
        }

        public ElementOccurenceNode( IDeclaredElement element ) : base( element )
        {
        }

        public static DeclaredElementPresenter Presenter
        {
            get
            {
                return ourPresenter;
            }
        }
        
        #region IOccurenceNode Members

        public DocumentCoords Coords
        {
            get
            {
                return DocumentCoords.Empty;
            }
        }

        public string LineText
        {
            get
            {
                // The cache is never cleared, so the text stays as first formatted, including the
                // "<NULL>" value, even if the element later resolves differently.
                if( myText != null )
                    return myText;

                IDeclaredElement declaredElement = Element.DeclaredElement;
                if( declaredElement == null )
                    myText = "<NULL>";
                else
                    myText = Presenter.Format( declaredElement );

                return myText;
            }
        }

        public string Location
        {
            get
            {
                IDeclaredElement declaredElement = Element.DeclaredElement;
                ICompiledElement compiledElement = declaredElement as ICompiledElement;
                if( compiledElement != null )
                {
                    // The module is taken to be either a project or an assembly: anything that is
                    // not an IProject is cast to IAssembly.
                    JetBrains.MelbeTra.ProjectModel.IModule module = compiledElement.GetContainingModule();
                    if( module is JetBrains.MelbeTra.ProjectModel.IProject )
                       return ((JetBrains.MelbeTra.ProjectModel.IProject) module).Name;

                    return ((JetBrains.MelbeTra.ProjectModel.IAssembly)module).Name;
                }
                
                if( declaredElement != null )
                {
                    IDeclaration[] declarations = declaredElement.GetDeclarations();
                    // Zero or several declarations (e.g. a type split over two files) give no
                    // single file, so the fallback name is returned.
                    if( declarations.Length == 1 )
                    {
                        IFile file = ((IElement) declarations[ 0 ]).GetContainingFile();
                        if( file != null )
                        {
                            JetBrains.MelbeTra.ProjectModel.IProjectItem projectItem = file.ProjectItem;
                            if( projectItem != null )
                                return projectItem.Location;
                        }
                    }
                }

                return DEFAULT_FILE_NAME;
            }
        }

        public string PresentableLocation
        {
            get
            {
                IDeclaredElement declaredElement = Element.DeclaredElement;
                if( declaredElement != null )
                {
                    IDeclaration[] declarations = declaredElement.GetDeclarations();
                    if( declarations.Length == 1 )
                    {
                        IFile file = ((IElement) declarations[ 0 ]).GetContainingFile();
                        if( file != null )
                        {
                            JetBrains.MelbeTra.ProjectModel.IProjectItem projectItem = file.ProjectItem;
                            if( projectItem != null )
                                return projectItem.GetPresentableProjectPath();
                        }
                    }
                }

                // Falls back to Location, which for compiled elements gives the module name.
                return Location;
            }
        }

        public int Compare(JetBrains.MelbeTra.IDE.Search.FindResults.IOccurenceNode node)
        {
            // Returning -1 for every other node type places element nodes first;
            // OccurenceNode.Compare negates this and gives 1 from its side, so the order is the
            // same from both sides.
            if( ! (node is ElementOccurenceNode) )
                return -1;

            // Elements in the same location are then ordered by their formatted signature text.
            int result = String.Compare( this.Location, node.Location );
            if( result != 0 )
                return result;
            
            return string.Compare( LineText, node.LineText );
        }

        public NodeType Type
        {
            get
            {
                return NodeType.Default;
            }
        }

        #endregion

        public IDeclaredElement DeclaredElement
        {
            get
            {
                return Element.DeclaredElement;
            }
        }
    }
}
