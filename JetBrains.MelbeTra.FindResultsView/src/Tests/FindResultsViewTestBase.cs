/*
 * Shared base for the find results view tests. It points test data at the FindResultsView folder
 * and supplies fake result providers that the tests hand to the view manager. Two providers return
 * fixed empty contents, one builds textual items from caret movements marked in test files, and
 * one wraps declared elements. Each provider sets up its sections at construction, does nothing on
 * rerun and reports that a rerun is possible, and TextualItemsProvider can replace its only
 * section through SetCaretMovements.
 */
using System;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor;

namespace JetBrains.MelbeTra.FindResultsView.Tests
{
  public abstract class FindResultsViewTestBase : BaseTestWithTextControl
  {
    protected override string RelativeTestDataPath
    {
      get { return "FindResultsView"; }
    }

    protected abstract override void DoTest(IProject project);

    /// <summary>
    /// Has no sections at all and reports -1 as the initial section, so the view has nothing to
    /// select.
    /// </summary>
    protected class EmptyTreeProvider : IFindResultsItemsProvider
    {
      public string Title
      {
        get { return string.Empty; }
      }

      public FindResultsViewSection[] Sections()
      {
        FindResultsViewSection[] sections = new FindResultsViewSection[0];
        return sections;
      }

      public int InitialSection
      {
        get { return -1; }
      }

      public void RerunSearch()
      {
      }

      public bool CanRerunSearch
      {
        get { return true; }
      }

      public event EventHandler CanRerunSearchChanged;
    }

    /// <summary>
    /// Two list sections with no items, so a view shows section headers but no rows; the first
    /// section is the initial one.
    /// </summary>
    protected class EmptyListSectionsProvider : IFindResultsItemsProvider
    {
      private FindResultsViewSection[] mySections = new FindResultsViewSection[]
                                                      {
                                                        new FindResultsViewSection("Section 1",
                                                                                   FindResultsItemsDisplayMode.List,
                                                                                   new IFindResultsViewItem[]{}),
                                                        new FindResultsViewSection("Section 2",
                                                                                   FindResultsItemsDisplayMode.List,
                                                                                   new IFindResultsViewItem[]{})
                                                      };

      public string Title
      {
        get { return string.Empty; }
      }

      public FindResultsViewSection[] Sections()
      {
        return mySections;
      }

      public int InitialSection
      {
        get { return 0; }
      }

      public void RerunSearch()
      {
      }

      public bool CanRerunSearch
      {
        get { return true; }
      }

      public event EventHandler CanRerunSearchChanged;
    }

    protected class TextualItemsProvider : IFindResultsItemsProvider
    {
      private readonly FindResultsViewTestBase myOwner;

      /// <summary>
      /// Items are built immediately, so the referenced files must already belong to the project
      /// when the provider is created.
      /// </summary>
      public TextualItemsProvider(FindResultsViewTestBase owner, CaretMovement[] caretMovements, FindResultsItemsDisplayMode displayMode)
      {
        myOwner = owner;
        IFindResultsViewItem[] items = GetItems(caretMovements);
        mySections = new FindResultsViewSection[]{ new FindResultsViewSection("Occurences", displayMode, items) };
      }

      /// <summary>
      /// Each caret movement becomes one textual item covering its source offset to its target
      /// offset in the source file, so offsets 10 and 15 give the range 10 to 15. Both boolean
      /// arguments are false. The cast assumes each file name resolves to a project file.
      /// </summary>
      private IFindResultsViewItem[] GetItems(CaretMovement[] caretMovements)
      {
        IFindResultsViewItem[] result = new IFindResultsViewItem[caretMovements.Length];
        for (int i = 0; i < caretMovements.Length; i++)
        {
          CaretMovement caretMovement = caretMovements[i];

          IProjectItem item = myOwner.GetProjectFile(caretMovement.SourcePosition.FileName);
          IProjectFile projectFile = (IProjectFile) item;
          result[i] = new TextualFindResultsViewItem(projectFile, new TextRange(caretMovement.SourcePosition.Offset, caretMovement.TargetPosition.Offset), false, false);
        }
        return result;
      }
      
      #region IFindResultsItemsProvider Members

      public string Title
      {
        get { return string.Empty; }
      }

      private FindResultsViewSection[] mySections;
      public FindResultsViewSection[] Sections()
      {
        return mySections;
      }

      public int InitialSection
      {
        get { return 0; }
      }

      public void RerunSearch()
      {
      }

      public bool CanRerunSearch
      {
        get { return true; }
      }

      public event EventHandler CanRerunSearchChanged;
      
      /// <summary>
      /// Keeps the current display mode and stores a new Occurences section built from the new
      /// movements. The sections array itself is reused, so an array already returned by Sections()
      /// shows the change.
      /// </summary>
      public void SetCaretMovements(CaretMovement[] caretMovements)
      {
        IFindResultsViewItem[] items = GetItems(caretMovements);
        mySections[0] = new FindResultsViewSection("Occurences", mySections[0].DisplayMode, items);
      }

      #endregion
    }

    protected class DeclaredElementsProvider : IFindResultsItemsProvider
    {
      /// <summary>
      /// Wraps each element in its own declared element item, all placed in one section named
      /// Declared elements.
      /// </summary>
      public DeclaredElementsProvider(IDeclaredElement[] declaredElements, FindResultsItemsDisplayMode displayMode)
      {
        mySections = new FindResultsViewSection[1];
        DeclaredElementFindResultsViewItem[] items = new DeclaredElementFindResultsViewItem[declaredElements.Length];
        for (int i = 0; i < declaredElements.Length; i++)
        {
          IDeclaredElement declaredElement = declaredElements[i];
          items[i] = new DeclaredElementFindResultsViewItem(declaredElement);
        }
        mySections[0] = new FindResultsViewSection("Declared elements", displayMode, items);
      }

      #region IFindResultsItemsProvider Members

      public string Title
      {
        get { return string.Empty; }
      }

      private FindResultsViewSection[] mySections;
      public FindResultsViewSection[] Sections()
      {
        return mySections;
      }

      public int InitialSection
      {
        get { return 0; }
      }

      public void RerunSearch()
      {
      }

      public bool CanRerunSearch
      {
        get { return true; }
      }

      public event EventHandler CanRerunSearchChanged;

      #endregion
    }
  }
}
