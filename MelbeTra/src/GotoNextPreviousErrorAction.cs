/*
 * Implements next and previous error navigation as one base action. Its Execute reads the caret
 * offset from the context's editor, asks a subclass-chosen handler for the error range marker
 * relative to that offset, and moves the caret there. The two subclasses differ only in the
 * handler they construct and in their description.
 */
using Resources = JetBrains.MelbeTra.Resources;
namespace MelbeTra
{
   using JetBrains.MelbeTra.CodeInsight.Editor.Actions;

   internal abstract class GotoNextPreviousErrorAction : JetBrains.MelbeTra.Actions.Action
   {
      /// <summary>
      /// Called on every Execute with the current caret offset, and each subclass returns a newly
      /// constructed handler for it.
      /// </summary>
      protected abstract NextPreviousErrorHandler Handler( JetBrains.MelbeTra.Editor.IEditor editor, int offset );

      public override void Execute( JetBrains.MelbeTra.Actions.IDataContext invocationContext )
      {
         JetBrains.MelbeTra.Editor.IEditor editor = (JetBrains.MelbeTra.Editor.IEditor)invocationContext.GetData( "editor" );
         int startOffset = editor.CaretModel.GetOffset();
         JetBrains.MelbeTra.Editor.RangeMarkers.IRangeMarker error = Handler( editor, startOffset ).GetRangeMarker();

         // With no error in that direction, the caret stays put and no feature usage is recorded.
         if ( error != null )
         {
            JetBrains.MelbeTra.Tips.TipsManager.Instance.FeatureIsUsed("NextPrevError");
            // The caret goes to the error's start offset, then the view scrolls so the caret sits
            // centered.
            editor.CaretModel.MoveToOffset( error.Range.StartOffset );
            editor.ScrollToCaret( JetBrains.MelbeTra.Editor.ScrollType.CENTER );
         }
      }

      public override bool IsAvailable(JetBrains.MelbeTra.Actions.IDataContext context)
      {
         return JetBrains.MelbeTra.Actions.DataContextUtil.GetSourceFileFromDataContext( context ) != null;
      }
   }

   internal class GotoNextErrorAction : GotoNextPreviousErrorAction
   {
      public override string Description
      {
         get
         {
            return Resources.Messages.GetMessage( "IDS_ACTION_GOTO_NEXT_ERROR" );
         }
      }

      protected override NextPreviousErrorHandler Handler( JetBrains.MelbeTra.Editor.IEditor editor, int offset )
      {
         return new NextErrorHandler( editor, offset );
      }
   }

   internal class GotoPreviousErrorAction : GotoNextPreviousErrorAction
   {
      public override string Description
      {
         get
         {
            return Resources.Messages.GetMessage( "IDS_ACTION_GOTO_PREVIOUS_ERROR" );
         }
      }
      protected override NextPreviousErrorHandler Handler( JetBrains.MelbeTra.Editor.IEditor editor, int offset )
      {
         return new PreviousErrorHandler( editor, offset );
      }
   }
}
