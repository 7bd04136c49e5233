/*
 * Shared base for context action tests. DoTestOneFile reads a data file through a named-position
 * processor that collects markers such as caret, on and off, then loads the processed files into a
 * test solution. DoTest then opens the main file in a text control and hands it to a subclass's
 * ProcessAction. The processor, main file name and additional file list are kept in fields between
 * these calls, and the current project is set while DoTest runs.
 */
using System;
using System.IO;
using System.Collections;
using JetBrains.MelbeTra.ContextActions.CSharp;
using JetBrains.MelbeTra.ProjectModel;

using JetBrains.MelbeTra.EditorManager;
using JetBrains.MelbeTra.Psi;
using TextControlTextControlScrollType=JetBrains.MelbeTra.TextControl.TextControlScrollType;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.Impl;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ContextActions
{
  public abstract class ContextActionTestBase : BaseTestWithSingleProject
  {
    private string	 myFile;
    private ArrayList	 myAdditionalFiles;
    private IProject	 myCurrentProject;

    public string File
    {
      get
      {
        return myFile;
      }
    }
    public string[]  AdditionalFiles
    {
      get
      {
        return (string[]) myAdditionalFiles.ToArray( typeof( string ));
      }              
    }
    public IProject CurrentProject
    {
      get
      {
        return myCurrentProject;
      }
    }
    
    /// <summary>
    /// Replaced with a fresh processor on each DoTestOneFile call, so positions never come from an
    /// earlier data file.
    /// </summary>
    private NamedPositionsProcessor myProcessor	= new MyCaretProcessor();
    
    protected override void DoTest( IProject project )
    {
      myCurrentProject = project;
      IProjectFile  file = (IProjectFile) project.GetSubItem( Path.GetFileName(myFile));
      Logger.Assert(file != null, "Project file not found!");
      ISolution solution = project.GetSolution();

      // A stale dump from an earlier run is removed first, with any deletion error ignored, so a
      // dump present afterwards belongs to this run.
      string dump = GetTestDataFilePath( myFile) + ".dump";
      try { System.IO.File.Delete( dump ); } catch {};
      ITextControl control = OpenTextControl( file );
      try
      {
        // The delegate builds a new action on a new data provider each time it is called, which
        // lets subclasses create one per caret position after moving the caret.
        ProcessAction( delegate { return CreateContextAction( 
                                         new CachedCSharpContextActionDataProvider( solution, control )); }, 
                       control, solution 
                     );
      } catch {
        // On any failure the PSI text of the file is written to the .dump file, with errors while
        // writing swallowed, and the original exception is rethrown.
        try
        {
          using( TextWriter w = System.IO.File.CreateText( dump ))
            w.WriteLine(PsiManager.PsiFile(file).GetText());
        } catch {};
        
        throw;
      } finally
      {
        if( control != null )
          control.Dispose();
      }
      // Reached only when ProcessAction succeeds; after an exception the field keeps the project.
      myCurrentProject = null;
    }

    protected abstract ICSharpContextAction CreateContextAction( ICSharpContextActionDataProvider provider );
    protected abstract string ExtraPath	{ get; }
    protected abstract void ProcessAction( ContextActionCreator action, ITextControl control, ISolution solution );
    
    public CaretPosition GetCaretPosition(out string attr)
    {
      ArrayList parametrisedPositions = GetNamedPosition("caret");
      if( parametrisedPositions.Count == 0 )
        throw new ArgumentException("Caret Not found");
      // When several caret markers exist, the first collected one wins, in the order of the
      // processor's PositionNames.
      ParametrisedCaretPosition position = (ParametrisedCaretPosition) parametrisedPositions[0];
      attr = position.Parameter;
      return position.Position;
    }

    public ArrayList GetNamedPosition( string positionName )
    {
      ArrayList result = new ArrayList();
      foreach ( string name in myProcessor.PositionNames ) {
        if( name.Equals(positionName) ) {
          foreach ( CaretPosition position in myProcessor.Positions( name ) )
            result.Add(new ParametrisedCaretPosition( position, null ));
        } else if ( name.StartsWith( positionName ) ) {
          string c = name.Substring( name.IndexOf(':')+1 ).Replace(':',' ' );
          foreach ( CaretPosition position in myProcessor.Positions( name ) )
            result.Add(new ParametrisedCaretPosition(position, c));
        }
      }
      
      return result;
    }

    public ArrayList GetOnPosition()
    {
      return GetNamedPosition("on");
    }
    public ArrayList GetOffPosition()
    {
      return GetNamedPosition("off");
    }
    
    public ITextControl OpenTextControl( IProjectFile projectItem )
    {
      IDocument document = DocumentManager.GetInstance(projectItem.GetSolution()).GetDocument(projectItem);
      ITextControl control = TextControlManager.Instance.CreateTextControl( document );
      control.CaretModel.MoveTo( 0, TextControlTextControlScrollType.MakeVisible );

      return control;
    }
    
    protected string CreateTempFile( string filename )
    {
      return GetTestDataFilePath(filename)+".tmp";
    }

    protected override string RelativeTestDataPath
    {
      get
      {
        // With ExtraPath BracesRemove this gives ContextActions\BracesRemove.
        return System.IO.Path.Combine("ContextActions\\", ExtraPath );
      }
    }
    
    protected ArrayList GetTestDataFilePath( string[] files )
    {
      ArrayList result = new ArrayList();
      foreach ( string file in files )
        result.Add(GetTestDataFilePath( file));
      return result;
    }
    
    protected void DoTestOneFile( string file, params string[] additional_files )
    {
      file = GetTestDataFilePath(file);
      myAdditionalFiles = new ArrayList( additional_files );
      
      myProcessor = new MyCaretProcessor();
      myProcessor.Process( file );

      // DoTest looks the file up in the project by this bare name, taken from the processed copy
      // rather than the original data file.
      myFile =  System.IO.Path.GetFileName(myProcessor.GetProcessedFilePath(file));
      
      ArrayList targets = new ArrayList( additional_files );
      targets.AddRange( myProcessor.GetProcessedFiles() );
      
      DoTestSolution( (string[]) targets.ToArray( typeof( string )));
      myProcessor.Shutdown();
    }


    class MyCaretProcessor: NamedPositionsProcessor
    {
      /// <summary>
      /// Accepting &lt; and &gt; as well lets marker names, and so item-text parameters, contain
      /// angle brackets.
      /// </summary>
      protected override bool IsValidNameChar( char c, bool first )
      {
        return base.IsValidNameChar( c, first ) || c=='<' || c=='>';
      }
    }
  }
}
