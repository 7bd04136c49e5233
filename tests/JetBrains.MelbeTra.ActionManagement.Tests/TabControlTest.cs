/*
 * Drives a TabControlX through its tab context menu and its page API, with a fresh shell, form and
 * three pages (One, Two, Three) in each test. SetUp starts the unit-test shell and loads the
 * action and tab control assemblies before the form is built; TearDown disposes the form before
 * releasing the shell. ChooseFromTabMenu finds a page by title with FindPage, builds a data
 * context on its caption, creates the menu that context names and clicks the matching item. Pages
 * reports the remaining titles in order for the tests to compare.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.CommonControls;
using JetBrains.MelbeTra.TabControl;
using NUnit.Framework;
using MelbeTraShell = JetBrains.MelbeTra.Shell.Shell;

namespace JetBrains.MelbeTra.ActionManagement.Tests
{
  /// <summary>
  /// A TabControlX of three pages on a form, closed through the context menu its tab captions name
  /// (TabActions: the tab actions of JetBrains.MelbeTra.TabControl), as a user right-clicking a tab would: the context is
  /// the caption's, which selects its page and holds the tab control.
  /// </summary>
  [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
  public class TabControlTest
  {
    /// <summary>
    /// Rebuilt by SetUp for every test and disposed in TearDown, so no pages or handlers carry over
    /// between tests.
    /// </summary>
    private Form myForm;
    private TabControlX myTabControl;

    /// <summary>
    /// A minimal closable page: ToString gives the caption text, which Pages and FindPage use to
    /// match titles.
    /// </summary>
    private class Page : ITabPage
    {
      private readonly TabCaptionWithImage myCaption;
      private readonly Label myContent = new Label();

      public Page(string title)
      {
        myCaption = new TabCaptionWithImage(this, null, title, true);
        myContent.Text = "The page " + title;
      }

      public bool CanClose
      {
        get { return true; }
      }

      public ITabCaption TabCaption
      {
        get { return myCaption; }
      }

      public Control TabContent
      {
        get { return myContent; }
      }

      public override string ToString()
      {
        return myCaption.Text;
      }
    }

    [SetUp]
    public void SetUp()
    {
      MelbeTraShell.InitUnitTestModel();
      MelbeTraShell.Instance.Startup();
      MelbeTraShell.Instance.LoadAssemblies(typeof (ActionManager).Assembly, typeof (TabControlX).Assembly);
      myForm = new Form();
      myForm.Size = new Size(400, 200);
      myTabControl = new TabControlX();
      myTabControl.Dock = DockStyle.Fill;
      myForm.Controls.Add(myTabControl);
      myForm.Show();
      foreach (string title in new string[] {"One", "Two", "Three"})
        myTabControl.AddPage(new Page(title));
      // Lets the shown form handle its queued window messages before a test uses the captions.
      Application.DoEvents();
    }

    [TearDown]
    public void TearDown()
    {
      myForm.Dispose();
      MelbeTraShell.Release();
    }

    private string Pages()
    {
      List<string> titles = new List<string>();
      foreach (ITabPage page in myTabControl.Pages)
        titles.Add(page.ToString());
      // Titles in the tab control's page order, joined by spaces, e.g. "One Three" once Two is
      // closed.
      return string.Join(" ", titles.ToArray());
    }

    /// <summary>
    /// Right-clicks the tab of the page and clicks the menu item.
    /// </summary>
    private void ChooseFromTabMenu(string title, string item)
    {
      // The context is built on the caption control's parent, the control a right-click on the tab
      // would hit.
      Control caption = FindPage(title).TabCaption.Control.Parent;
      IDataContext context = new DataContextImpl(caption, new DataRuleCollection());
      IContextMenuProvider menuProvider = context.GetData(ActionManager.CONTEXT_MENU_ID_DATA_CONSTANT);
      Assert.AreEqual(title, myTabControl.SelectedPage.ToString(), "the page of the tab is selected");
      IActionContextMenu menu = ActionManager.Instance.ActionBarManager.CreateActionContextMenu(menuProvider.GetContextMenuId(Point.Empty));
      menu.Update(context);
      // Each item whose text matches is checked as enabled and clicked; a text that matches no
      // item clicks nothing.
      foreach (ToolStripMenuItem menuItem in ((ContextMenuStrip) menu.Control).Items)
        if (menuItem.Text == item)
        {
          Assert.IsTrue(menuItem.Enabled, item);
          menuItem.PerformClick();
        }
      menu.Dispose();
      // Lets the work the click queued finish before the caller checks the pages.
      Application.DoEvents();
    }

    private ITabPage FindPage(string title)
    {
      foreach (ITabPage page in myTabControl.Pages)
        if (page.ToString() == title)
          return page;
      // Null when no page has the title.
      return null;
    }

    [Test]
    public void TabMenuClosesTabsAndAClosingHandlerVetoes()
    {
      ChooseFromTabMenu("Two", "Close");
      Assert.AreEqual("One Three", Pages());

      // With One and Three left, Three is kept and One closes.
      ChooseFromTabMenu("Three", "Close All but This");
      Assert.AreEqual("Three", Pages());

      myTabControl.AddPage(new Page("Four"));
      myTabControl.AddPage(new Page("Five"));
      // The handler returns false for Four, so Close All on Three Four Five leaves only Four.
      myTabControl.TabPageClosing += delegate(ITabControl tabControl, ITabPage page) { return page.ToString() != "Four"; };
      ChooseFromTabMenu("Five", "Close All");
      Assert.AreEqual("Four", Pages());
    }

    /// <summary>
    /// Pages removed all at once leave the selection history: a page added and removed later
    /// brings none of them back as the selected page.
    /// </summary>
    [Test]
    public void PagesRemovedAllAtOnceAreNotSelectedAgain()
    {
      myTabControl.RemoveAllPages();
      int changes = 0;
      myTabControl.SelectedPageChanged += delegate { changes++; };
      myTabControl.AddPage(new Page("Four"));
      // Four is the only page, so its removal leaves no selection; the earlier pages are not
      // restored.
      myTabControl.RemovePage(FindPage("Four"));
      Assert.IsNull(myTabControl.SelectedPage);
      myTabControl.AddPage(new Page("Five"));
      Assert.AreEqual("Five", myTabControl.SelectedPage.ToString());
      // Only the two additions count: removing Four to no selection raises no change here.
      Assert.AreEqual(2, changes, "Four, then Five selected");
    }
  }
}
