/*
 * Wraps an element pointer as a tree node. The node keeps the display name and element type taken
 * at construction and watches for the element disappearing. Non-grouping nodes subscribe to every
 * document that can change the pointer, and each change restarts an alarm. When the alarm fires,
 * the node commits those documents and re-resolves the element; if it is gone or invalid, it
 * raises Changed and unsubscribes. Grouping nodes, such as namespace groups, skip the
 * subscriptions. Navigation goes to the element's first declaration.
 */
using System;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Navigation;
using JetBrains.MelbeTra.UI;
using Resources = JetBrains.MelbeTra.Resources;


namespace MelbeTra.FindResults.Views.Nodes
{
    /// <summary>
    /// Summary description for SmartElementNode.
    /// </summary>
    public class SmartElementNode : IDisposable, INavigable, IGroupingNode
    {
        private bool myIsGrouping;

        private bool myIsTarget = false;

        private IElementPointer myElement;

        private bool myIsQualified = false;

        /// <summary>
        /// One alarm per node; cancelling pending requests before adding a new one turns a burst of
        /// edits into a single update.
        /// </summary>
        private Alarm myAlarm = new Alarm();

        private string myText;

        /// <summary>
        /// Loaded once from resources and used as the display text when the pointer does not
        /// resolve.
        /// </summary>
        private static readonly string INVALID;

        private DeclaredElementType myType;

        /// <summary>
        /// Documents this node is subscribed to; Dispose walks the same array, so it must hold
        /// exactly the subscribed documents.
        /// </summary>
        private IDocument[] myDocuments;

        private bool myIsDisposed = false;

        private int myNestedOccurences;
        
        static SmartElementNode()
        {
            INVALID = Resources.Messages.GetMessage("IDS_USAGEVIEW_INVALID");
        }

        #region Public properties

        public bool IsQualified
        {
            get
            {
                return myIsQualified;
            }

            set
            {
                myIsQualified = value;
            }
        }

        public bool IsTarget
        {
            get
            {
                return myIsTarget;
            }

            set
            {
                myIsTarget = value;
            }
        }

        public int NestedOccurences
        {
            get
            {
                return myNestedOccurences;
            }
            set 
            {
                myNestedOccurences = value;
            }
        }

        /// <summary>
        /// In the constructor chain, the element overloads create a pointer and the one-argument
        /// pointer overload passes grouping as false, so only this overload and the two-argument
        /// pointer overload can build a grouping node.
        /// </summary>
        public SmartElementNode( IDeclaredElement element, bool grouping )
            : this( ElementPointerFactory.CreatePointer(element),grouping)
        {
        }

        public IElementPointer Element
        {
            get
            {
                return myElement;
            }
        }

        public string Text
        {
            get
            {
                return myText;
            }
        }

        public DeclaredElementType Type
        {
            get
            {
                return myType;
            }
        }

        public bool IsGrouping
        {
            get
            {
                return myIsGrouping;
            }
        }

        #endregion

        public event EventHandler Changed;

        private void InvokeNodeChangedEvent() 
        {
            if( Changed != null )
            {
                Changed( this, EventArgs.Empty );
            }
        }

        public SmartElementNode( IDeclaredElement element )
            : this(ElementPointerFactory.CreatePointer(element))
        {
        }

        public SmartElementNode( IElementPointer element )
            : this(element,false)
        {
        }

        public SmartElementNode( IElementPointer element, bool grouping )
        {
            myIsGrouping = grouping;

            myElement = element;
            IDeclaredElement declaredElement = element.DeclaredElement;

            if (declaredElement == null)
            {
                myText = INVALID;
                myType = DeclaredElementType.UNKNOWN;
                // Schedules an update so that an unresolvable node reports Changed once the alarm
                // fires; myDocuments is assigned right after, so that update has no documents to
                // commit.
                OnDocumentChanged( null );
                myDocuments = new IDocument[0];
                return;
            }
            
            // Prefers the fully qualified name and falls back to the short name when the navigator
            // returns null.
            myText = QualifiedNameNavigator.GetFullyQualifiedName(declaredElement);
            if (myText == null)
                myText = declaredElement.ShortName;

            myType = declaredElement.GetElementType();

            if ( ! myIsGrouping )
            {
                // Only non-grouping nodes listen for edits; a namespace grouping node created by
                // NamespaceGroupingProvider never updates itself.
                myDocuments = ElementPointerUtil.GetDocumentWhichCanChangeElementPointer( myElement );

                foreach( IDocument d in myDocuments )
                {
                    d.DocumentChanged += new DocumentChangedEventHandler( OnDocumentChanged );
                }
            }
            else
            {
                myDocuments = new IDocument[ 0 ];
            }
        }
        #region Document Events

        public void OnDocumentChanged(DocumentChangeEventArgs e)
        {
            myAlarm.CancelAllRequests();
            // Each call replaces any pending update, so the update runs only after a delay of 200
            // on the alarm with no further change.
            myAlarm.AddRequest(new AlarmRequest(UpdateNode), 200);
        }

        private void UpdateNode() 
        {
            foreach( IDocument d in myDocuments )
            {
                // Each document's PSI is committed before re-resolving, so the pointer sees the
                // edited text.
                PsiManager.GetInstance( d.ProjectItem.GetSolution() ).Commit( d.ProjectItem );
            }

            IDeclaredElement element = myElement.DeclaredElement;
            // A still-valid element leaves the node untouched; the text and type fields are not
            // refreshed.
            if ( element == null || ! element.IsValid() ) 
            {
                InvokeNodeChangedEvent();
                Dispose();
            }
        }

        #endregion

        #region IDisposable

        public void Dispose() 
        {
            // Repeated calls are ignored, so a Dispose from UpdateNode followed by an external
            // Dispose does not unsubscribe twice.
            if ( myIsDisposed ) 
                return;

            foreach ( IDocument document in myDocuments ) 
            {
                document.DocumentChanged -= new DocumentChangedEventHandler( this.OnDocumentChanged );
            }
            myIsDisposed	= true;
        }
        #endregion

        private IDeclaration GetSourceDeclaration() 
        {
            if( myElement.DeclaredElement != null )
            {
                // Returns only the first declaration; for an element declared in several places,
                // navigation goes to whichever comes first.
                foreach( IDeclaration declaration in myElement.DeclaredElement.GetDeclarations() )
                    return declaration;
            }

            return null;
        }

        #region INavigable

        public IProjectItem ProjectItem
        {
            get 
            {
                IDeclaration sourceDeclaration = GetSourceDeclaration();
                if( sourceDeclaration == null)
                    return null;
                
                // Assumes the declaration has a containing file.
                return sourceDeclaration.GetContainingFile().ProjectItem;
            }
        }

        public TextRange NavigationRange
        {
            get 
            {
                IDeclaration sourceDeclaration = GetSourceDeclaration();
                if( sourceDeclaration == null)
                    return TextRange.InvalidRange;

                // The declaration's tree node is taken to be an IDeclarationNode, and navigation
                // targets only its name range, not the whole declaration.
                IDeclarationNode node = (IDeclarationNode)((IElement)sourceDeclaration).ToTreeNode();
                return node.GetNameRange();
            }
        }

        #endregion
    }
}
