/*
 * Defines three navigation commands. Go to type runs pattern filtering through a GotoTypeModel,
 * whose handler lists matching class elements and navigates by qualified name. Go to type
 * declaration resolves the declared element in the context to a variable's type or an invocable's
 * return type and shows its navigation result. Go to usage runs a reference search under a
 * progress window. It then hands the collected references to a GotoUsageModel, which builds
 * sorted, labelled list items, tooltips and navigation targets for a popup at the invocation
 * point.
 */
using JetBrains.MelbeTra;
using Resources = JetBrains.MelbeTra.Resources;
namespace MelbeTra
{
   internal class GotoTypeAction : JetBrains.MelbeTra.Actions.Action
   {
      public override string Description
      {
         get
         {
            return Resources.ResourcesMessages.GetActionGotoClass();
         }
      }

      public override bool IsAvailable( JetBrains.MelbeTra.Actions.IDataContext context )
      {
         return context.GetData( "solution" ) != null;
      }

      /// <summary>
      /// Builds a fresh model whose handler is created from false, as in Execute, and calls the
      /// base model's string-pattern overload directly, so items can be listed without opening the
      /// form; the selected item written back through ref is discarded.
      /// </summary>
      public NameListItemDescriptor[] GetItemsForTest( string regExp, JetBrains.MelbeTra.Actions.IDataContext invocationContext )
      {
         NameListItemDescriptor selected = null;
         return new GotoTypeModel( new JetBrains.MelbeTra.IDE.Actions.GotoTypeActionHandler( false ) ).GetFilteredItems( regExp, ref selected );
      }

      public override void Execute( JetBrains.MelbeTra.Actions.IDataContext invocationContext )
      {
         object sol = invocationContext.GetData( "solution" );
         if ( sol == null )
         {
            return;
         }

         // Feature usage is recorded only once a solution is present, and before the handler and
         // form are created.
         JetBrains.MelbeTra.Tips.TipsManager.Instance.FeatureIsUsed( "GoToType" );
         JetBrains.MelbeTra.IDE.Actions.GotoTypeActionHandler handler = new JetBrains.MelbeTra.IDE.Actions.GotoTypeActionHandler( false );
         // The form comes from GetInstance rather than a constructor and is shown with Show, not
         // ShowDialog, so Execute returns while the form stays open.
         GotoByNameForm form = GotoByNameForm.GetInstance( new GotoTypeModel( handler ) );
         form.Show();
      }
      #region model
      /// <summary>
      /// Adapts the type handler to the go-to-by-name form: the base model supplies the compiled
      /// pattern and a result limit, the handler enumerates matching class elements, and checkbox
      /// changes are pushed back into the same handler.
      /// </summary>
      class GotoTypeModel : GotoByNameModel
      {
         JetBrains.MelbeTra.IDE.Actions.GotoTypeActionHandler myHandler;
         public GotoTypeModel( JetBrains.MelbeTra.IDE.Actions.GotoTypeActionHandler handler )
         {
            myHandler = handler;
         }

         public override string CheckBoxText
         {
            get
            {
               return Resources.ResourcesMessages.GetIncludeLibraries();
            }
         }

         /// <summary>
         /// Each matching element becomes one descriptor pairing its short name with its qualified
         /// name, plus its symbol type for display; GotoSelectedItemInternal later reads
         /// QualifiedText back from the chosen descriptor to navigate.
         /// </summary>
         protected override NameListItemDescriptor[] GetFilteredItems( System.Text.RegularExpressions.Regex regex, int limit )
         {
            System.Collections.ArrayList items = new System.Collections.ArrayList();
            foreach ( JetBrains.MelbeTra.Psi.IDeclaredElementInfo info in myHandler.GetClassElementInfos( regex, limit ) )
            {
               JetBrains.MelbeTra.Util.StringPair pair = new JetBrains.MelbeTra.Util.StringPair( info.ShortName, info.QualifiedName );
               items.Add( new NameListItemDescriptor( pair, info.GetSymbolType() ) );
            }
            // ToArray with the element type yields a typed NameListItemDescriptor array; the
            // parameterless ToArray would return object[] and this cast would fail.
            return ( NameListItemDescriptor[] )items.ToArray( typeof( NameListItemDescriptor ) );
         }

         /// <summary>
         /// The checkbox state goes straight into ReInitialize on the existing handler, so later
         /// GetFilteredItems calls go through the reinitialized handler; the handler starts from
         /// false, the same value an unchecked box passes.
         /// </summary>
         public override void CheckBoxChecked( bool boxChecked )
         {
            myHandler.ReInitialize( boxChecked );
         }

         protected override void GotoSelectedItemInternal( NameListItemDescriptor selectedItem )
         {
            string qualifiedName = selectedItem.QualifiedText;
            myHandler.GotoClassDeclaration( qualifiedName );
         }

         public override string HeaderText
         {
            get
            {
               return Resources.ResourcesMessages.GetGotoType();
            }
         }
      }
      #endregion
   }

   internal class GotoTypeDeclarationAction : JetBrains.MelbeTra.Actions.Action
   {
      public override string Description
      {
         get
         {
            return Resources.Messages.GetMessage( "IDS_ACTION_GOTO_TYPE_DECLARATION" );
         }
      }

      /// <summary>
      /// Derives the type to jump to: for a variable, its type; for an invocable, its return type;
      /// each is reduced by GetScalarType first. Any other element, a missing context entry, or a
      /// scalar type that is not an IDeclaredType gives null.
      /// </summary>
      static JetBrains.MelbeTra.Psi.ITypeElement GetTypeElement( JetBrains.MelbeTra.Actions.IDataContext context )
      {
         JetBrains.MelbeTra.Psi.IDeclaredElement declaredElement = context.GetData( "psiDeclaredElement" ) as JetBrains.MelbeTra.Psi.IDeclaredElement;
         JetBrains.MelbeTra.Psi.IVariable variable = declaredElement as JetBrains.MelbeTra.Psi.IVariable;
         JetBrains.MelbeTra.Psi.IInvocable invocable = declaredElement as JetBrains.MelbeTra.Psi.IInvocable;
         JetBrains.MelbeTra.Psi.IDeclaredType declaredType = null;
         // The variable test comes first, so an element that is both a variable and an invocable
         // is treated by its variable type.
         if ( variable != null )
         {
            declaredType = variable.Type.GetScalarType() as JetBrains.MelbeTra.Psi.IDeclaredType;
         }
         else if ( invocable != null )
         {
            declaredType = invocable.ReturnType.GetScalarType() as JetBrains.MelbeTra.Psi.IDeclaredType;
         }

         if ( declaredType != null )
         {
            return declaredType.GetTypeElement();
         }
         return null;
      }

      /// <summary>
      /// Runs the full derivation rather than only checking the context entry, so the command is
      /// offered only when Execute can actually find a type element.
      /// </summary>
      public override bool IsAvailable( JetBrains.MelbeTra.Actions.IDataContext context )
      {
         return GetTypeElement( context ) != null;
      }

      /// <summary>
      /// Returns null when no type element is found; otherwise it passes the element with true to
      /// NavigationUtil and returns the result without showing it, leaving Show to the caller.
      /// </summary>
      internal IDE.INavigationResult	GetNavigationResult( JetBrains.MelbeTra.Actions.IDataContext invocationContext )
      {
         JetBrains.MelbeTra.Psi.ITypeElement type = GetTypeElement( invocationContext );
         if ( type == null )
            return null;
         return IDE.NavigationUtil.GetNavigationResult( type, true );
      }

      public override void Execute( JetBrains.MelbeTra.Actions.IDataContext invocationContext )
      {
         IDE.INavigationResult result = GetNavigationResult(  invocationContext );
         if ( result != null )
            result.Show();
      }
   }

   internal class GotoUsageAction : JetBrains.MelbeTra.Actions.Action
   {
      public override string Description
      {
         get
         {
            return Resources.Messages.GetMessage( "IDS_ACTION_GOTO_USAGE" );
         }
      }

      public override bool IsAvailable( JetBrains.MelbeTra.Actions.IDataContext context )
      {
         return context.GetData( "psiDeclaredElement" ) != null;
      }

      /// <summary>
      /// Works in three stages: resolve the search target, collect references in a progress window,
      /// then show them in a multiple-alternatives popup at the screen point from the context.
      /// </summary>
      public override void Execute( JetBrains.MelbeTra.Actions.IDataContext invocationContext )
      {
         // Feature usage is recorded before the target is checked, so it counts even when no
         // target resolves.
         JetBrains.MelbeTra.Tips.TipsManager.Instance.FeatureIsUsed( "GoToUsage" );
         // The target comes from ActionUtil rather than directly from the psiDeclaredElement entry
         // that IsAvailable tests; a null target ends the command with nothing shown.
         JetBrains.MelbeTra.Psi.IDeclaredElement target = ActionUtil.GetSearchTarget( invocationContext );
         if ( target == null )
            return;
         System.Drawing.Point point = (System.Drawing.Point)invocationContext.GetData( "screenPoint" );

         JetBrains.MelbeTra.Psi.Search.IFinder finder = target.GetManager().Finder;
         JetBrains.MelbeTra.Psi.Search.FindResultConsumer consumer = new JetBrains.MelbeTra.Psi.Search.FindResultConsumer();
         // Searches for references only and skips plain text occurrences; matches accumulate in
         // the consumer, which GotoUsageModel reads afterwards.
         JetBrains.MelbeTra.Psi.Search.SearchAction searchAction = new JetBrains.MelbeTra.Psi.Search.SearchAction( finder, target, consumer,
            JetBrains.MelbeTra.Psi.Search.SearchPattern.REFERENCES | JetBrains.MelbeTra.Psi.Search.SearchPattern.SKIP_TEXT_OCCURENCES );
         bool aborted;
         // The search task runs inside a progress window disposed by the using block; when the run
         // reports aborted, the command returns and the consumer's results are never shown.
         using ( JetBrains.MelbeTra.Progress.ProgressWindow progress = new JetBrains.MelbeTra.Progress.ProgressWindow( true ) )
         {
            progress.ExecuteTask( searchAction.Task, Resources.ResourcesMessages.GetSearchingUsages(), out aborted );
         }
         if ( aborted )
            return;
         // The model reads the consumer's results in MakeDescriptors, so it is built only after
         // the search has filled them.
         GotoUsageModel model = new GotoUsageModel( consumer, target );
         MultipleUIContext muContext = new MultipleUIContext( model );
         muContext.Point = point;
         muContext.QuickSearchEnabled = true;
         // DefaultAction serves as the fallback handler that shows a no-usages tip, and the
         // tooltip builder turns each item's stored find result into a trimmed rich-text line.
         muContext.Handler = new DefaultActionHandler( GotoUsageAction.GotoUsageModel.DefaultAction );
         muContext.ToolTipBuilder = new MultipleAlternativesUI.ToolTipTextBuilder( model.ToolTipText );
         muContext.Editor = (JetBrains.MelbeTra.Editor.IEditor)invocationContext.GetData( "editor" );
         MultipleAlternativesUI.ShowMultipleAlternatives( muContext );
      }

      #region model
      /// <summary>
      /// Turns the consumer's raw results into popup list items and acts on a picked item; the
      /// objects passed to ToolTipText and Action are cast to TextualFindResultItem, the same type
      /// MakeDescriptors stores as values in its descriptor map.
      /// </summary>
      class GotoUsageModel : ICustomActionPerformer, IActionPerformer
      {
         /// <summary>
         /// Both presenters are static, created lazily on first access and shared by every model
         /// instance; Presenter1 formats names in full style for the main text, Presenter2
         /// qualifies namespace and type containers for the secondary column.
         /// </summary>
         static JetBrains.MelbeTra.Psi.DeclaredElementPresenter ourPresenter1;
         static JetBrains.MelbeTra.Psi.DeclaredElementPresenter ourPresenter2;
         static JetBrains.MelbeTra.Psi.DeclaredElementPresenter Presenter1
         {
            get
            {
               if ( ourPresenter1 == null )
               {
                  ourPresenter1 = new JetBrains.MelbeTra.Psi.DeclaredElementPresenter();
                  ourPresenter1.ShowName = JetBrains.MelbeTra.Psi.NameStyle.FULL;
               }
               return ourPresenter1;
            }
         }
         static JetBrains.MelbeTra.Psi.DeclaredElementPresenter Presenter2
         {
            get
            {
               if ( ourPresenter2 == null )
               {
                  ourPresenter2 = new JetBrains.MelbeTra.Psi.DeclaredElementPresenter();
                  ourPresenter2.ShowNamespaceContainer = JetBrains.MelbeTra.Psi.NamespaceContainerStyle.QUALIFIED;
                  ourPresenter2.ShowTypeContainer = JetBrains.MelbeTra.Psi.TypeContainerStyle.QUALIFIED;
               }
               return ourPresenter2;
            }
         }

         MelbeTra.FindResults.Views.FindResultsNodeViewProvider myRichTextProvider;
         JetBrains.MelbeTra.Psi.Search.FindResultConsumer myConsumer;
         JetBrains.MelbeTra.Psi.IDeclaredElement myElement;

         public GotoUsageModel( JetBrains.MelbeTra.Psi.Search.FindResultConsumer consumer, JetBrains.MelbeTra.Psi.IDeclaredElement element )
         {
            myConsumer = consumer;
            myElement = element;
            myRichTextProvider = new MelbeTra.FindResults.Views.FindResultsNodeViewProvider();
         }
         /// <summary>
         /// Builds the location suffix appended to each item's text: a colon and space, the
         /// IDS_LINE message for the line, and a trailing space. coords.Line is zero-based, so a
         /// Line of 9 is passed as 10. The 7 is only the builder's starting capacity.
         /// </summary>
         string CoordsText( JetBrains.MelbeTra.Editor.DocumentCoords coords )
         {
            System.Text.StringBuilder builder = new System.Text.StringBuilder( 7 );
            builder.Append( ": " );
            builder.Append( Resources.Messages.GetMessage( "IDS_LINE", coords.Line + 1 ) );
            return builder.Append( " " ).ToString();
         }
         /// <summary>
         /// Formats the declaration enclosing a usage. Type declarations and anything that is not a
         /// type member are formatted alone; a type member is prefixed with its containing type and
         /// a dot, as in T.M, unless no containing type is found.
         /// </summary>
         string MemberText( JetBrains.MelbeTra.Psi.IDeclaration tmd )
         {
            if ( !( tmd is JetBrains.MelbeTra.Psi.ITypeMemberDeclaration ) || tmd is JetBrains.MelbeTra.Psi.ITypeDeclaration )
               return Presenter1.Format( tmd.DeclaredElement );

            JetBrains.MelbeTra.Psi.ITypeDeclaration enclosingType = ( ( JetBrains.MelbeTra.Psi.IElement )tmd ).GetContainingTypeDeclaration();
            if ( enclosingType == null )
               return Presenter1.Format( tmd.DeclaredElement );

            return Presenter1.Format( enclosingType.DeclaredElement ) + "." + Presenter1.Format( tmd.DeclaredElement );
         }
         /// <summary>
         /// Creates one descriptor for each IReference among the consumer's results and maps that
         /// descriptor to its find result item in the out table; any other result object produces
         /// no item. The returned array is sorted alphabetically, not in search order.
         /// </summary>
         public IListItemDescriptor[] MakeDescriptors( out System.Collections.Hashtable descriptorToElementMap )
         {
            JetBrains.MelbeTra.Psi.Search.FindResultItemFactory factory = JetBrains.MelbeTra.Psi.Search.FindResultItemFactory.Instance;
            descriptorToElementMap = new System.Collections.Hashtable();
            object[] results = myConsumer.GetResults();
            System.Collections.ArrayList list = new System.Collections.ArrayList( results.Length );
            JetBrains.MelbeTra.Psi.PsiManager psiManager = myElement.GetManager();
            foreach ( object o in results )
            {
               JetBrains.MelbeTra.Psi.IReference refer = o as JetBrains.MelbeTra.Psi.IReference;
               if ( refer != null )
               {
                  JetBrains.MelbeTra.Psi.Search.TextualFindResultItem item = (JetBrains.MelbeTra.Psi.Search.TextualFindResultItem)factory.CreateFindResultItem( refer );

                  JetBrains.MelbeTra.Psi.IExpression expr = refer.GetElement() as JetBrains.MelbeTra.Psi.IExpression;
                  // Expressions report how they access the target; any other reference element
                  // counts as a plain use.
                  JetBrains.MelbeTra.Psi.ExpressionAccessType access = expr != null ? expr.GetAccessType() : JetBrains.MelbeTra.Psi.ExpressionAccessType.USE;
                  System.Drawing.Image img;
                  // Only variable targets get an access icon: a usage whose access has the WRITE
                  // flag set shows the assignment image, any other the return image; all other
                  // targets share the unknown-file image.
                  if ( myElement is JetBrains.MelbeTra.Psi.IVariable )
                     img = Resources.ResourceLoader.GetImage( ( access & JetBrains.MelbeTra.Psi.ExpressionAccessType.WRITE ) == 0 ? "return1.gif" : "assignment1.gif" );
                  else
                     img = Resources.ResourceLoader.GetImage( "files.unknown.gif" );

                  JetBrains.MelbeTra.ProjectModel.IProjectItem pi = item.ProjectItem;
                  // Finds the syntax node at the usage's range in the tree of the file that holds
                  // it, so the declarations around the usage can be looked up.
                  JetBrains.MelbeTra.Psi.ITreeNode fileRef = ((JetBrains.MelbeTra.Psi.IElement)psiManager.GetPsiFile( pi )).ToTreeNode().FindNodeAt( item.ResultRange );
                  JetBrains.MelbeTra.Psi.IDeclaration memberDecl = fileRef.ToElement().GetContainingTypeMemberDeclaration();
                  // Prefers the enclosing type member; a usage outside any member falls back to
                  // its namespace declaration.
                  if ( memberDecl == null )
                     memberDecl = fileRef.ToElement().GetContainingNamespaceDeclaration();

                  // The secondary column names the type around that declaration; when there is
                  // none, the declaration itself, such as the namespace, is used, and with no
                  // declaration at all the column is empty.
                  JetBrains.MelbeTra.Psi.IDeclaration typeDecl = memberDecl == null ? null : ((JetBrains.MelbeTra.Psi.IElement)memberDecl).GetContainingTypeDeclaration();
                  if ( typeDecl == null )
                     typeDecl = memberDecl;

                  string text = ( memberDecl == null ? pi.Name : MemberText( memberDecl ) ) + CoordsText( item.Coords );
                  string secondary = typeDecl == null ? string.Empty : Presenter2.Format( typeDecl.DeclaredElement );

                  IListItemDescriptor d = new StandardNameListItemDescriptor( new JetBrains.MelbeTra.Util.StringPair( text, secondary ), img );
                  // The table is keyed by the descriptor object itself, so a chosen row can be
                  // mapped back to its find result item.
                  descriptorToElementMap[ d ] = item;
                  list.Add( d );
               }
            }
            IListItemDescriptor[] descriptors = ( IListItemDescriptor[] )list.ToArray
               ( typeof( IListItemDescriptor ) );
            System.Array.Sort( descriptors, new AlphabeticItemDescriptorComparer() );
            return descriptors;
         }

         /// <summary>
         /// Trims the result view's rich text down to the tail that matches the end of the source
         /// line, dropping whatever the view puts before the code. The comparison uses both texts
         /// with leading whitespace removed, which leaves their ends unchanged.
         /// </summary>
         public JetBrains.UI.RichText.RichText ToolTipText( object obj )
         {
            JetBrains.MelbeTra.Psi.Search.TextualFindResultItem item = (JetBrains.MelbeTra.Psi.Search.TextualFindResultItem)obj;
            MelbeTra.FindResults.Views.Nodes.OccurenceNode node = new MelbeTra.FindResults.Views.Nodes.OccurenceNode( item );
            JetBrains.UI.RichText.RichText result = myRichTextProvider.GetNodeView( node ).Text;
            string s1 = result.Text.TrimStart( new char[]{} /* trim all whitespace*/ );
            string s2 = node.LineText.TrimStart( new char[]{} );

            int maxV = s1.Length;
            int maxP = s2.Length;
            // Walks backward from the last character of each text until the first mismatch or
            // until the shorter text runs out.
            for ( int i = 1; i <= maxV && i <= maxP; ++i )
            {
               if ( s1[ maxV - i ] != s2[ s2.Length - i ] )
               {
                  // At the first mismatch, i - 1 trailing characters agree, and splitting at
                  // Length - i + 1 keeps exactly those. Example: view "ab: x = 1" and line "y x =
                  // 1" agree for six characters from the end and differ at the seventh, so
                  // Split(3) leaves " x = 1".
                  return result.Split( result.Length - i + 1 )[ 1 ];
               }
            }
            // If every compared character matched and the view text is longer, its leading maxV -
            // maxP characters are cut off; if the line is at least as long, the whole view text is
            // returned.
            if ( maxV > maxP )
            {
               return result.Split( maxV - maxP )[ 1 ];
            }
            return result;
         }

         #region Implementation of IActionPerformer
         public string ActionCaption
         {
            get
            {
               return Resources.ResourcesMessages.GetChooseUsage( JetBrains.MelbeTra.Psi.DeclaredElementPresenter.NAME_PRESENTER.Format( myElement ) );
            }
         }
         /// <summary>
         /// obj is the find result item stored for the chosen descriptor; wrapping it in a
         /// Navigable lets the find-results navigation helper open its project item at the recorded
         /// range.
         /// </summary>
         public void Action( MultipleUIContext context, object obj )
         {
            JetBrains.MelbeTra.Psi.Search.TextualFindResultItem item = (JetBrains.MelbeTra.Psi.Search.TextualFindResultItem)obj;
            MelbeTra.FindResults.Views.NavigationUtil.GotoNavigable( new Navigable( item ) );
         }
         /// <summary>
         /// Shows the no-usages tip anchored at the editor when a screen point was supplied, and at
         /// the caret when the point is empty.
         /// </summary>
         public static void DefaultAction( MultipleUIContext context )
         {
            context.Position = context.Point != System.Drawing.Point.Empty ? JetBrains.MelbeTra.UI.RelativeToolTipPosition.ATEDITOR : JetBrains.MelbeTra.UI.RelativeToolTipPosition.ATCARET;
            MultipleAlternativesUI.ShowSimpleTip( Resources.ResourcesMessages.GetNoUsagesFound(), context );
         }
         #endregion

         #region Implementation of ICustomActionPerformer
         /// <summary>
         /// An empty array means no descriptor is ever shown grayed.
         /// </summary>
         public IListItemDescriptor[] GrayedDescriptors()
         {
            return new IListItemDescriptor[]{};
         }
         #endregion

         #region class Navigable
         /// <summary>
         /// Exposes a find result item as an INavigable: its project item and its absolute
         /// representation range become the file and range to navigate to.
         /// </summary>
         class Navigable : MelbeTra.FindResults.Views.Nodes.INavigable
         {
            JetBrains.MelbeTra.Psi.Search.TextualFindResultItem myItem;
            public Navigable( JetBrains.MelbeTra.Psi.Search.TextualFindResultItem item )
            {
               myItem = item;
            }

            #region Implementation of INavigable
            public JetBrains.MelbeTra.ProjectModel.IProjectItem ProjectItem
            {
               get
               {
                  return myItem.ProjectItem;
               }
            }

            public JetBrains.MelbeTra.Util.TextRange NavigationRange
            {
               get
               {
                  return myItem.AbsoluteRepresentationRange;
               }
            }
            #endregion
         }
         #endregion
      }
      #endregion
   }
}
