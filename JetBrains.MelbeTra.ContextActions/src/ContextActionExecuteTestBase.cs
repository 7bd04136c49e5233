/*
 * Checks what a context action does: the caret goes to the first caret marker, the chosen item
 * runs, and the edited document plus any additional files are written to .tmp files that Check
 * compares. When the action or the requested item is unavailable, a line saying so is written
 * instead of the document.
 */
using System;
using System.IO;
using JetBrains.MelbeTra.ContextActions.CSharp;
using JetBrains.MelbeTra.Editor.Impl;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.TextControl;

namespace JetBrains.MelbeTra.ContextActions
{
  public abstract class ContextActionExecuteTestBase : ContextActionTestBase
  {
    protected virtual IBulbItem SelectItem( IContextAction action, string attr )
    {
      // Without a parameter the action must have exactly one item; with one, the first item whose
      // text matches ignoring case is chosen, or null when none does.
      if( attr == null )
      {
        if( action.Items.Length != 1 )
          throw new NotImplementedException("ContextActions with only one Item is Supported");
        return action.Items[0];
      }
      foreach( IBulbItem item in action.Items )
        if( item.Text.ToLower().Equals( attr.ToLower() ))
          return item;
      return null;
    }

    
    protected virtual string InitTextControl( ITextControl control )
    {
      string attr;
      control.CaretModel.MoveTo( GetCaretPosition( out attr ).Offset, TextControlScrollType.MakeVisible );
      return attr;
    }
    protected override void ProcessAction(ContextActionCreator actionCreator, ITextControl control, ISolution solution )
    {
      ICSharpContextAction  action = actionCreator();
      
      string attr = InitTextControl( control );
      
      string resultFile = CreateTempFile( File );
      // Unavailability is recorded as text rather than raised as a failure, so the comparison in
      // Check decides whether that outcome was expected.
      if( !action.IsAvailable() )
      {
        using( TextWriter tw = System.IO.File.CreateText( resultFile ))
        {
          tw.WriteLine("NOT AVAILABLE");
        }
      }
      else
      {
        if( action.Items.Length == 0 )
          throw new ArgumentException("No items for Available action!");

        IBulbItem item = SelectItem( action, attr );
        if( item == null )
        {
          using( TextWriter tw = System.IO.File.CreateText( resultFile ))
          {
            tw.WriteLine("NOT AVAILABLE FOR {0}", attr);
          }
        }
        else
        {
          ExecuteItem( control, action, item, solution );
          
          DocumentUtil.SaveDocumentToFile(control.Document, resultFile);

          foreach( string file in AdditionalFiles )
          {
            // Additional files are looked up in the current project by name; a missing one is
            // recorded as NO SUCH FILE rather than thrown.
            IProjectFile addFile = (IProjectFile) CurrentProject.GetSubItem(file);
            if( addFile != null )
              DocumentUtil.SaveDocumentToFile(DocumentManager.GetInstance(Solution).GetDocument(addFile), CreateTempFile(file));
            else
            {
              using( TextWriter tw = System.IO.File.CreateText( CreateTempFile(file) ))
              {
                tw.WriteLine("NO SUCH FILE");
              }
            }
          }
        }
      }
      // Additional files are compared before the main file, even when the action was unavailable.
      foreach ( string file in AdditionalFiles )
      {
        Check( file, "Additional Files Check Missmatch");
      }
      Check( File, "text mismatch");
    }

    protected virtual void ExecuteItem( ITextControl control, ICSharpContextAction action, IBulbItem item, ISolution solution )
    {
      item.Execute(solution, control );
    }
  }
}
