/*
 * Checks where a context action is offered: each caret position marked "on" in the test data must
 * make the action available, and each marked "off" must not. For every position the caret is moved
 * there and a fresh action is created, so no state carries over between positions. A mismatch
 * fails the test and shows the surrounding text.
 */
using System;
using JetBrains.MelbeTra.ContextActions.CSharp;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.TextControl;
using NUnit.Framework;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.TestFramework;

namespace JetBrains.MelbeTra.ContextActions
{
  public abstract class ContextActionAvailabilityTestBase : ContextActionTestBase
  {
    protected override void ProcessAction( ContextActionCreator action, ITextControl control, ISolution solution )
    {
      CheckPositions( action, (ParametrisedCaretPosition[]) GetOnPosition().ToArray( typeof( ParametrisedCaretPosition )), control, true);
      CheckPositions( action, (ParametrisedCaretPosition[]) GetOffPosition().ToArray( typeof( ParametrisedCaretPosition )), control, false);
    }

    protected virtual void OnActionAvailable( ICSharpContextAction action, int offset, ITextControl control ) {}

    protected void CheckPositions( ContextActionCreator actionCreator, ParametrisedCaretPosition[] caretPositions, ITextControl control, bool expectedPosition )
    {
      for( int i=0; i<caretPositions.Length; i++ ) {
        CaretPosition position = caretPositions[i].Position;
        // A parameter, such as the text after "on:", narrows availability to an item whose text
        // equals it ignoring case; an available action without such an item counts as unavailable.
        string attr = caretPositions[i].Parameter;
        control.CaretModel.MoveTo( position.Offset, TextControlScrollType.MakeVisible );
        ICSharpContextAction action = actionCreator();
        
        bool isAvalable = action.IsAvailable();
        if( isAvalable ) {
          if( attr!=null )
          {
            bool flag = false;
            foreach ( IBulbItem item in action.Items ) {
              if( item.Text.ToLower().Equals( attr.ToLower() ))
              {
                flag = true;
                break;
              }
            }
            isAvalable = flag;
          }
        }
        
        if( !( isAvalable == expectedPosition ) ) {
          char[] chars = control.Document.GetText().ToCharArray();
          int docLength = control.Document.GetTextLength();
          // The sample shows up to 100 characters on each side of the caret with |HERE| between
          // them; at offset 30 the left part starts at 0 and holds 30 characters.
          int cutFrom = Math.Max( 0, position.Offset-100 );
          string containsSample = String.Format("{0}|HERE|{1}", 
            new string( chars, cutFrom, position.Offset-cutFrom ), 
            (position.Offset < docLength) ? new string( chars, position.Offset, Math.Min(100, docLength - position.Offset ) ) : "" );
          // This is reached only on a mismatch, so the assertion always fails and reports the
          // offset, expected state, parameter and sample.
          Assert.AreEqual( expectedPosition, isAvalable, "Incorrect state at offset {0}.\nSupposed to be {1}:{4}{5}, but was {2}\n{3}", position.Offset, expectedPosition, isAvalable, containsSample, expectedPosition?"on:":"off:", attr==null ? "" : attr );
        } else {
          if( isAvalable ) {
            OnActionAvailable( action, position.Offset, control );
          }
        }
      }
    }
  }
}
