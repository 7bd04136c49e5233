/*
 * Runs rename-refactoring tests over source files in the actions\rename test data. For each test
 * file, the caret's declared element is renamed to "zzz", or, if it is an overridable member with
 * root super members, each of those roots is. Conflicts are searched before anything changes.
 * Non-resolvable conflicts are written to a .tmp listing and checked. Otherwise the rename
 * executes, and every document it touched is saved as .tmp and checked.
 */
using System.IO;
using System.Collections;

using NUnit.Framework;

using MelbeTra;

using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Editor.Impl;
using JetBrains.MelbeTra.Refactoring;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;

using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Refactoring.Test
{
  [TestFixture]
  public class RenameTest : BaseTestWithEditor
  {
    protected override string LocalTestDataPath
    {
      get { return @"actions\rename"; }
    }    

    /// <summary>
    /// Called with a project built from the test files. It reads the element under the caret
    /// through the editor's data context, under the key "psiDeclaredElement". A null element fails
    /// the test at once, before any refactoring is built.
    /// </summary>
    protected override void DoTest(JetBrains.MelbeTra.ProjectModel.Test.TestProject testProject)
    {
      JetBrains.MelbeTra.TestFramework.CaretPosition caret = GetCaretPosition();
      JetBrains.MelbeTra.Editor.Test.TestEditor editor = OpenEditor(testProject, caret);

      IDataContext dataContext = GetDataContext(editor);
      IDeclaredElement element = (IDeclaredElement)dataContext.GetData("psiDeclaredElement");
      
      Assert.IsNotNull(element);      

      ISolution solution = testProject.GetSolution();
      Assert.IsNotNull(solution);

      // Holds null when the element is not an IOverridableMember. An empty array is treated the
      // same way, so the element itself is renamed.
      IOverridableMember[] roots =
        element is IOverridableMember ? ((IOverridableMember) element).GetRootSuperMembers(true) : null;
      ArrayList renames = new ArrayList();
      // Renaming the roots rather than the element means that, with the caret on an override, the
      // base declarations get the new name. A member with two roots yields two AtomicRename
      // entries in one refactoring.
      if (roots != null && roots.Length > 0)
      {
        foreach (IOverridableMember root in roots)
          renames.Add(new AtomicRename(root, "zzz"));
      }
      else
        renames.Add(new AtomicRename(element, "zzz"));
      
      // ToArray with the element type gives a typed AtomicRename[] for the constructor; the plain
      // ArrayList.ToArray() would give object[] and fail the cast. A null progress indicator is
      // used because no UI is shown.
      RenameRefactoring renameRefactoring = new RenameRefactoring( 
        (AtomicRename[])renames.ToArray(typeof(AtomicRename)), 
        solution, NullProgressIndicator.INSTANCE);
      
      // Conflicts are searched before Execute, so a file with conflicts is never changed. Only
      // non-resolvable conflicts select the conflict branch; resolvable ones still let the rename
      // run.
      IConflictSearcher conflicts = renameRefactoring.GetConflictSearcher();
      conflicts.SearchConflicts();
      IConflict[] conflictsArr = conflicts.NonResolveableConflicts;      
      if (conflictsArr.Length > 0)
      {
        IProjectItem item = editor.Document.ProjectItem;
        // The listing starts with "CONFLICTS FOUND:", then one description per line, and is
        // written next to the test file's full test name. Check then receives the editor's file
        // name, so the expected output for a conflict case is this listing.
        using (StreamWriter writer = new StreamWriter(GetFullTestName(item.Name) + ".tmp"))
        {
          writer.WriteLine("CONFLICTS FOUND:");
          foreach (IConflict conflict in conflictsArr)
            writer.WriteLine(conflict.Description);
        }
        
        Check(Path.GetFileName(item.Location), "text mismatch");      
      }
      else 
      {
        renameRefactoring.Execute();
        
        // Only documents reported by the refactoring are saved. Each is saved under its own file
        // name plus .tmp in the test data folder and checked one by one, so a rename that spans
        // several files checks each file.
        foreach (JetBrains.MelbeTra.Editor.IDocument doc in renameRefactoring.GetDocuments())
        {
          DocumentImpl document = (DocumentImpl) doc;
          string location = document.ProjectItem.Location;
          document.SaveAs(Path.Combine(Path.Combine(PathUtil.TestDataPath, LocalTestDataPath), 
            Path.GetFileName(location) + ".tmp"));
          Check(Path.GetFileName(location), "text mismatch");
        }
      }
    }
    
    /// <summary>
    /// Turns bare file names into full test names with GetFullTestName. It then passes them, along
    /// with the local data path, to the inherited DoTest overload.
    /// </summary>
    private void DoTest(string[] testDataFiles)
    {
      ArrayList full = new ArrayList();
      foreach (string name in testDataFiles)
        full.Add(GetFullTestName(name));
      DoTest(LocalTestDataPath, (string[])full.ToArray(typeof (string)));
    }
    
    /// <summary>
    /// Each test names one source file in actions\rename; its caret marks the element to rename.
    /// </summary>
    [Test]
    public void test01()
    {
      DoTest(new string[] {"test01.cs"});
    }
    
    [Test]
    public void test04()
    {
      DoTest(new string[] {"test04.cs"});
    }
    
    [Test]
    public void test05()
    {
      DoTest(new string[] {"test05.cs"});
    }
    
    [Test]
    public void test06()
    {
      DoTest(new string[] {"test06.cs"});
    }

    [Test]
    public void test07()
    {
      DoTest(new string[] { "test07.cs" });
    }

    [Test]
    public void test08()
    {
      DoTest(new string[] { "test08.cs" });
    }

    [Test]
    public void test09()
    {
      DoTest(new string[] { "test09.cs" });
    }

    [Test]
    public void test10()
    {
      DoTest(new string[] { "test10.cs" });
    }

    [Test]
    public void test11()
    {
      DoTest(new string[] { "test11.cs" });
    }

    [Test]
    public void test12()
    {
      DoTest(new string[] { "test12.cs" });
    }

    [Test]
    public void test13()
    {
      DoTest(new string[] { "test13.cs" });
    }

    [Test]
    public void test14()
    {
      DoTest(new string[] { "test14.cs" });
    }

    [Test]
    public void test15()
    {
      DoTest(new string[] { "test15.cs" });
    }

    [Test]
    public void test16()
    {
      DoTest(new string[] { "test16.cs" });
    }

    [Test]
    public void test17()
    {
      DoTest(new string[] { "test17.cs" });
    }

    [Test]
    public void test18()
    {
      DoTest(new string[] { "test18.cs" });
    }

    [Test]
    public void test19()
    {
      DoTest(new string[] { "test19.cs" });
    }

    [Test]
    public void test20()
    {
      DoTest(new string[] { "test20.cs" });
    }

    [Test]
    public void test21()
    {
      DoTest(new string[] { "test21.cs" });
    }

    [Test]
    public void test22()
    {
      DoTest(new string[] { "test22.cs" });
    }

    [Test]
    public void test23()
    {
      DoTest(new string[] { "test23.cs" });
    }

    [Test]
    public void test24()
    {
      DoTest( new string[] {"test24.cs"} );
    }

    [Test]
    public void test25()
    {
      DoTest( new string[] {"test25.cs"} );
    }

    [Test]
    public void test27()
    {
      DoTest( new string[] {"test27.cs"} );
    }

    [Test]
    public void test28()
    {
      DoTest( new string[] {"test28.cs"} );
    }

    [Test]
    public void test29()
    {
      DoTest( new string[] {"test29.cs"} );
    }
  }
}
