/*
 * Represents a usage found inside a compiled library, wrapping a LibraryUsageFindResultItem and
 * the element it presents. Its text is the item formatted with a lazily built presenter. That
 * presenter mirrors ElementOccurenceNode's but shows full types. Location is the containing
 * project's or assembly's location, and comparison sorts library usages after every other kind of
 * occurrence node.
 */
using System;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Util;
using NodeType=JetBrains.MelbeTra.IDE.Search.FindResults.NodeType;

namespace MelbeTra.FindResults.Views.Nodes
{
    internal class LibraryUsageNode : SmartElementNode, JetBrains.MelbeTra.IDE.Search.FindResults.IOccurenceNode, IDisposable
    {
        private LibraryUsageFindResultItem myItem;

        /// <summary>
        /// Built on first access; ElementOccurenceNode.Presenter settings are copied at that moment
        /// and not read again.
        /// </summary>
        private static DeclaredElementPresenter ourPresenter;
        public static DeclaredElementPresenter Presenter
        {
            get
            {
                if( ourPresenter == null )
                {
                    ourPresenter = new DeclaredElementPresenter();
                    ourPresenter.ShowType = TypeStyle.FULL;
                    ourPresenter.ShowTypesQualified = ElementOccurenceNode.Presenter.ShowTypesQualified;
                    ourPresenter.ShowName = ElementOccurenceNode.Presenter.ShowName;
                    ourPresenter.ShowMemberContainer = ElementOccurenceNode.Presenter.ShowMemberContainer;
                    ourPresenter.ShowTypeContainer = ElementOccurenceNode.Presenter.ShowTypeContainer;
                    ourPresenter.ShowParameterTypes = ElementOccurenceNode.Presenter.ShowParameterTypes;
                }
                return ourPresenter;
            }
        }
        
        public LibraryUsageNode( LibraryUsageFindResultItem item ) : base( item.PresentedElement )
        {
            this.myItem = item;
        }

        #region IOccurenceNode Members

        public string LineText
        {
            get
            {
                return myItem.Presentation( Presenter );
            }
        }

        public string Location
        {
            get
            {
                // Uses the module's Location, whereas ElementOccurenceNode uses the module's Name;
                // the module is taken to be a project or an assembly.
                IModule module = myItem.CompiledElement.GetContainingModule();
                if( module is IProject )
                    return ((IProject) module).Location;

                return ((IAssembly)module).Location;
            }
        }

        public string PresentableLocation
        {
            get
            {
                return Location;
            }
        }

        /// <summary>
        /// Implemented explicitly because SmartElementNode already exposes a public Type of type
        /// DeclaredElementType, so the interface's NodeType Type cannot also be public under that
        /// name.
        /// </summary>
        NodeType JetBrains.MelbeTra.IDE.Search.FindResults.IOccurenceNode.Type
        {
            get
            {
                return NodeType.Default;
            }
        }

        public DocumentCoords Coords
        {
            get
            {
                return DocumentCoords.Empty;
            }
        }

        public int Compare(JetBrains.MelbeTra.IDE.Search.FindResults.IOccurenceNode node)
        {
            // Returning 1 for all other node types places library usages last;
            // ElementOccurenceNode returns -1 against these and OccurenceNode negates this result,
            // so both sides agree.
            if( ! (node is LibraryUsageNode) )
                return 1;

            int result = String.Compare( this.Location, node.Location );
            if( result != 0 )
                return result;
            
            return string.Compare( LineText, node.LineText );
        }

        #endregion

        public IDeclaredElement PresentedElement
        {
            get
            {
                return myItem.PresentedElement;
            }
        }

        public TextRange Range(DeclaredElementPresenter presenter)
        {
            return myItem.ReferenceRange( presenter );
        }
    }
}
