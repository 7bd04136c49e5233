using System;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Tests;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;
using JetBrains.MelbeTra.Util;
using NUnit.Framework;

namespace JetBrains.MelbeTra.PsiViewer.Tests
{
  /// <summary>
  /// The PSI viewer in the add-in, behind the licence check as tests/JetBrains.MelbeTra.Tests tries the add-in's
  /// commands: the host in internal mode (where the add-in registers PsiViewer and ViewPsiForActiveDocument) with a
  /// solution open, the shell loading the newer assemblies of the add-in's list that the viewer meets (its own, the
  /// action manager, VB.NET); each command opens the viewer's modal form, which the hand works in and closes.
  /// </summary>
  [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
  public class PsiViewerTest
  {
    private const string ITEM = "namespace Shop\n{\n  public class Item\n  {\n    private int myCount;\n  }\n}\n";

    private AddInHost myHost;

    [OneTimeSetUp]
    public void SetUp()
    {
      myHost = new AddInHost(true, null, new Assembly[] {typeof (ActionManager).Assembly, typeof (PsiViewerForm).Assembly,
        typeof (JetBrains.MelbeTra.VB.Psi.Impl.VBLanguageService).Assembly}, new string[] {"Item.cs", ITEM});
    }

    [OneTimeTearDown]
    public void TearDown()
    {
      myHost.Dispose();
    }

    /// <summary>
    /// Runs the command that opens the viewer; the hand works in the viewer once, then closes it.
    /// </summary>
    private void InViewer(string command, HostUser.FormAnswer hand)
    {
      bool done = false;
      using (HostUser user = new HostUser())
      {
        user.Answer(typeof (PsiViewerForm), delegate(Form form)
        {
          if (done)
            return;
          done = true;
          try
          {
            hand(form);
          }
          finally
          {
            form.DialogResult = DialogResult.Cancel;
          }
        });
        Assert.IsTrue(myHost.Exec(command));
        CollectionAssert.IsEmpty(user.Faults);
        Assert.IsTrue(done, "the viewer opened");
      }
    }

    private static TreeList Tree(Form form)
    {
      return (TreeList) HostUser.Member(form, "treeViewPsi");
    }

    private static string Dump(TreeListNodes nodes, string indent)
    {
      string s = "";
      foreach (TreeListNode node in nodes)
        s += indent + ((DevExpressTreeNode) node).RichText.Text + "\n" + Dump(node.Nodes, indent + "  ");
      return s;
    }

    private static string Focused(Form form)
    {
      TreeListNode node = Tree(form).FocusedNode;
      return node == null ? null : ((DevExpressTreeNode) node).RichText.Text;
    }

    /// <summary>
    /// The user picks the item of the viewer's Create menu: a click on it, as the menu takes it.
    /// </summary>
    private static void Create(Form form, int item)
    {
      ContextMenu menu = (ContextMenu) HostUser.Member(form, "psiContextMenu");
      Timer pick = new Timer();
      pick.Interval = 100;
      pick.Tick += delegate
      {
        pick.Dispose();
        object tracker = typeof (Menu).GetProperty("Tracker", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(menu, null);
        tracker.GetType().GetMethod("ExecFocusedItem", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tracker, new object[] {menu, menu.MenuItems[item]});
      };
      pick.Start();
      ((Button) HostUser.Member(form, "buttonCreate")).PerformClick();
    }

    private static IWinFormTextControl Text(Form form)
    {
      return (IWinFormTextControl) HostUser.Member(form, "myWinFormTextControl");
    }

    /// <summary>
    /// The user types the text into the viewer, creates its tree (Create..., File) and opens all its nodes.
    /// </summary>
    private static void CreateFile(Form form, string text)
    {
      Text(form).Document.InsertText(0, text);
      Create(form, 0);
      Tree(form).Nodes[0].ExpandAll();
    }

    /// <summary>
    /// PsiViewer (the add-in's command, JetBrains.MelbeTra.PsiViewer's form): the tree of the C# typed into the viewer, its file at the top (the
    /// structure's dummy root is hidden), without whitespace until Show whitespaces is checked.
    /// </summary>
    [Test]
    public void PsiViewerShowsTheTreeOfTheTypedText()
    {
      InViewer("PsiViewer", delegate(Form form)
      {
        CreateFile(form, "class Shop\n{\n  int myCount;\n}\n");
        Assert.AreEqual("IFile\n  IUsingList\n  Class(qualifiedName:Shop)\n    Token(0,5)(type:CLASS_KEYWORD, text:class)\n" +
          "    Identifier(6,4)(type:IDENTIFIER, text:Shop)\n    IClassBody\n      Token(11,1)(type:LBRACE, text:{)\n" +
          "      IMultipleFieldDeclaration\n        ITypeUsage\n          IPredefinedTypeReference\n" +
          "            Token(15,3)(type:INT_KEYWORD, text:int)\n        IFieldDeclaration\n" +
          "          Identifier(19,7)(type:IDENTIFIER, text:myCount)\n        Token(26,1)(type:SEMICOLON, text:;)\n" +
          "      Token(28,1)(type:RBRACE, text:})\n", Dump(Tree(form).Nodes, ""));
        HostUser.Screenshot();

        ((DevExpress.XtraEditors.CheckEdit) HostUser.Member(form, "checkBoxShowWhitespaces")).Checked = true;
        Tree(form).Nodes[0].ExpandAll();
        string tree = Dump(Tree(form).Nodes, "");
        StringAssert.Contains("\n    Token(0,5)(type:CLASS_KEYWORD, text:class)\n    Whitespace(5,1)(type:WHITE_SPACE, text: )\n" +
          "    Identifier(6,4)", tree);
        StringAssert.Contains("\n      Whitespace(13,2)(type:WHITE_SPACE, text:  )\n      IMultipleFieldDeclaration\n", tree);
      });
    }

    /// <summary>
    /// A language with parser capabilities (VB.NET): its Create menu lists them after
    /// File, and a capability parses the text as that construct.
    /// </summary>
    [Test]
    public void PsiViewerParsesTheTextAsTheCapabilityPicked()
    {
      InViewer("PsiViewer", delegate(Form form)
      {
        DevExpress.XtraEditors.ComboBoxEdit language = (DevExpress.XtraEditors.ComboBoxEdit) HostUser.Member(form, "comboBoxLanguage");
        foreach (object item in language.Properties.Items)
          if ((string) item == "VB.NET")
            language.SelectedItem = item;
        Text(form).Document.InsertText(0, "count = count + 1");
        Create(form, 2);
        Menu.MenuItemCollection items = ((ContextMenu) HostUser.Member(form, "psiContextMenu")).MenuItems;
        Assert.AreEqual(new string[] {"File", "Member Declaration", "Statement", "Expression"},
          new string[] {items[0].Text, items[1].Text, items[2].Text, items[3].Text});
        Tree(form).Nodes[0].ExpandAll();
        StringAssert.StartsWith("IAssignmentStatement\n  IReferenceExpression\n    IVBIdentifier\n" +
          "      VBToken(0,5)(type:IDENTIFIER, text:count)\n  VBToken(6,1)(type:EQ, text:=)\n  IAdditiveExpression\n",
          Dump(Tree(form).Nodes, ""));
      });
    }

    /// <summary>
    /// Find... in the viewer: the dialog focuses the first node below the focused one whose text holds what is
    /// typed (in any case unless Match case) and selects its text in the viewer's text.
    /// </summary>
    [Test]
    public void FindFocusesTheMatchingNodeAndSelectsItsText()
    {
      InViewer("PsiViewer", delegate(Form form)
      {
        CreateFile(form, "class Shop\n{\n  int myCount;\n}\n");
        ((Button) HostUser.Member(form, "buttonFind")).PerformClick();
        FindDialog find = (FindDialog) HostUser.Find(typeof (FindDialog));
        ((TextBox) HostUser.Member(find, "textBoxWhat")).Text = "MYCOUNT";
        ((Button) HostUser.Member(find, "buttonFind")).PerformClick();
        Assert.AreEqual("Identifier(19,7)(type:IDENTIFIER, text:myCount)", Focused(form));
        Assert.AreEqual(new TextRange(19, 26), Text(form).SelectionModel.Range);
        find.Close();
      });
    }

    /// <summary>
    /// Find again goes on from the match to the next one.
    /// </summary>
    [Test]
    public void FindAgainFocusesTheNextMatch()
    {
      InViewer("PsiViewer", delegate(Form form)
      {
        CreateFile(form, "class Shop\n{\n  int myCount;\n  int myCount2;\n}\n");
        ((Button) HostUser.Member(form, "buttonFind")).PerformClick();
        FindDialog find = (FindDialog) HostUser.Find(typeof (FindDialog));
        ((TextBox) HostUser.Member(find, "textBoxWhat")).Text = "myCount";
        ((Button) HostUser.Member(find, "buttonFind")).PerformClick();
        ((Button) HostUser.Member(find, "buttonFind")).PerformClick();
        Assert.AreEqual("Identifier(34,8)(type:IDENTIFIER, text:myCount2)", Focused(form));
        find.Close();
      });
    }

    /// <summary>
    /// ViewPsiForActiveDocument: the viewer shows the tree of the file in the editor, its own text hidden, and
    /// focuses the node of the editor's selection.
    /// </summary>
    [Test]
    public void ViewPsiForActiveDocumentFocusesTheNodeOfTheSelection()
    {
      IEditor editor = myHost.Open("Item.cs", "myCount");
      editor.SelectionModel.SelectText(new TextRange(ITEM.IndexOf("myCount"), ITEM.IndexOf("myCount") + 7));
      InViewer("ViewPsiForActiveDocument", delegate(Form form)
      {
        Assert.AreEqual("Identifier(57,7)(type:IDENTIFIER, text:myCount)", Focused(form));
        Assert.IsFalse(Text(form).ContentControl.Visible);
        Assert.IsFalse(((Button) HostUser.Member(form, "buttonCreate")).Enabled);
      });
    }

    /// <summary>
    /// GoToPsiViewer, JetBrains.MelbeTra.PsiViewer's own action in the newer action system, made a host command by the add-in's action
    /// manager: the viewer over the active document, the node at the caret focused.
    /// </summary>
    [Test]
    public void GoToPsiViewerFocusesTheNodeAtTheCaret()
    {
      myHost.Open("Item.cs", "Item\n");
      InViewer("GoToPsiViewer", delegate(Form form)
      {
        Assert.AreEqual("Class(qualifiedName:Shop.Item)", Focused(form));
      });
    }
  }
}
