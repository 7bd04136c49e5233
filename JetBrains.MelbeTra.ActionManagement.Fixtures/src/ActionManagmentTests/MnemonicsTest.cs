/*
 * Checks MnemonicProcessor against gold data. DoTest reads a data file line by line into menu
 * items and lets UpdateMnemonics rewrite their texts. It then checks the resulting lines under the
 * same test name. MyMenuItem is a minimal IMenuItem with a writable Text, so changes made by the
 * processor are kept.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.Shell.Test;
using NUnit.Framework;

namespace JetBrains.MelbeTra.ActionManagmentTests
{
  using BaseTest = JetBrains.MelbeTra.Shell.Test.BaseTest;

  [TestFixture]
  public class MnemonicsTest : BaseTest
  {
    private class MyMenuItem: IMenuItem
    {
      public static readonly string SEPARATOR = "-";
      private string myText;

      public MyMenuItem(string text)
      {
        myText = text;
      }

      public bool IsSeparator
      {
        // Only a line that is exactly "-" counts as a separator, so "-" with surrounding spaces is
        // ordinary text.
        get { return myText == SEPARATOR; }
      }

      #region IMenuItem Members

      public string Text
      {
        get { return myText; }
        set { myText = value; }
      }

      #endregion
    }

    #region BaseTest overrides

    protected override string RelativeTestDataPath
    {
      get { return @"ActionManager\Mnemonics"; }
    }

    #endregion

    private void DoTest(string name)
    {
      List<MyMenuItem> items = new List<MyMenuItem>();
      using(StreamReader reader = new StreamReader(GetTestDataFilePath(name)))
      {
        string line;
        while((line = reader.ReadLine()) != null) {
          items.Add(new MyMenuItem(line));
        }
      }
      MnemonicProcessor processor = new MnemonicProcessor();
      // The list is passed as a non-generic ICollection, and the same item objects are read back
      // below.
      System.Collections.ICollection actionItems = items;
      processor.UpdateMnemonics(actionItems);
      StringBuilder builder = new StringBuilder();
      // Texts are emitted in file order, one per line, so an empty data file produces an empty
      // string.
      foreach(MyMenuItem item in items) {
        builder.AppendLine(item.Text);
      }
      Check(name, builder.ToString(), "bad mnemonic");
    }

    [Test]
    public void test01()
    {
      DoTest("test01");
    }

    [Test]
    public void test02()
    {
      DoTest("test02");
    }

    [Test]
    public void test03()
    {
      DoTest("test03");
    }

    [Test]
    public void test04()
    {
      DoTest("test04");
    }

    [Test]
    public void test05()
    {
      DoTest("test05");
    }

    [Test]
    public void test06()
    {
      DoTest("test06");
    }
  }
}
