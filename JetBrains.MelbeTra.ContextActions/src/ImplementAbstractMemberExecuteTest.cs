/*
 * Execute tests for ImplementAbstractMemberAction in which the item attribute chosen for a test
 * controls how the action is carried out. SelectItem stores the attribute and asks the base for
 * its default item. ExecuteItem then reads the stored value. With no value it runs the normal
 * execution. With "DUMP" it replaces the document with the sorted short names of the selected type
 * elements. With any other value it processes the single selected element whose short name
 * matches, ignoring case. The stored value is cleared after every ExecuteItem call, so it never
 * leaks into a later item.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using JetBrains.MelbeTra.ContextActions.CSharp;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.Util;
using NUnit.Framework;

namespace JetBrains.MelbeTra.ContextActions
{
  public abstract class ImplementAbstractMemberExecuteTestBase : ContextActionExecuteTestBase {
    protected override ICSharpContextAction CreateContextAction(ICSharpContextActionDataProvider provider) {
      return new ImplementAbstractMemberAction(provider);
    }

    /// <summary>
    /// Null means default execution; it is set by SelectItem and reset in the finally block of
    /// ExecuteItem.
    /// </summary>
    private string myExecuteSpecialType = null;

    /// <summary>
    /// Passes null to the base so the attribute only steers ExecuteItem; the stored value takes
    /// effect only if SelectItem runs before ExecuteItem for the same item.
    /// </summary>
    protected override IBulbItem SelectItem(IContextAction action, string attr) {
      myExecuteSpecialType = attr;
      return base.SelectItem(action, null);
    }

    protected override void ExecuteItem(ITextControl control, ICSharpContextAction aAction, IBulbItem item, ISolution solution) {
      try {
        if (myExecuteSpecialType == null)
          base.ExecuteItem(control, aAction, item, solution);
        else if (myExecuteSpecialType == "DUMP") {
          ImplementAbstractMemberAction action = (ImplementAbstractMemberAction) aAction;
          ITypeElement[] elements = action.GetSelectedElements();
          // Collapses repeated elements through a HashSet, then sorts them by ShortName so the
          // dump order does not depend on the selection order.
          var list = new ArrayList(new HashSet(elements));
          list.Sort(new MyTypeElementComparer());

          var doc = control.Document;
          // Covers the whole document, from offset 0 to its length, so the dump replaces all of
          // the existing text.
          TextRange range = new TextRange(0, doc.GetTextLength());
          var sb = new StringBuilder();
          // Each name is followed by "\r\n"; e.g. selected elements B, A, B produce "A\r\nB\r\n".
          foreach (ITypeElement element in list) {
            sb.Append(element.ShortName);
            sb.Append("\r\n");
          }
          doc.ReplaceText(range, sb.ToString());
        } else {
          ImplementAbstractMemberAction action = (ImplementAbstractMemberAction) aAction;
          ITypeElement[] elements = action.GetSelectedElements();
          // Duplicates are removed here too; otherwise one type listed twice would trip the "Two
          // types found!" assertion.
          elements = (ITypeElement[])(new HashSet(elements)).ToArray(typeof (ITypeElement));

          bool wasSelected = false;
          foreach (ITypeElement element in elements) {
            // Both sides are upper-cased with the invariant culture, so an attribute "foo" matches
            // ShortName "Foo" whatever the current culture is.
            if (element.ShortName.ToUpper(CultureInfo.InvariantCulture) == myExecuteSpecialType.ToUpper(CultureInfo.InvariantCulture)) {
              // Checked before processing, so a second match fails the test before that element is
              // processed.
              Assert.IsFalse(wasSelected, "Two types found!");
              action.ProcessSelectedElement(element);
              wasSelected = true;
            }
          }
          // An attribute that matches no selected type fails the test, so a wrong attribute in a
          // data file cannot pass unnoticed.
          if (!wasSelected)
            Assert.Fail("No type found");
        }
      } finally {
        // Runs even when an assertion throws, so a failed test does not leave its attribute behind
        // for the next ExecuteItem call.
        myExecuteSpecialType = null;
      }
    }

    /// <summary>
    /// Orders type elements by ShortName using string.CompareTo; both arguments must be
    /// ITypeElement, or the casts throw.
    /// </summary>
    private class MyTypeElementComparer : IComparer {
      public int Compare(object x, object y) {
        ITypeElement t1 = (ITypeElement)x;
        ITypeElement t2 = (ITypeElement)y;
        return t1.ShortName.CompareTo(t2.ShortName);
      }
    }
  }

  [TestFixture]
  public class ImplementAbstractMemberExecuteTest : ImplementAbstractMemberExecuteTestBase {
    /// <summary>
    /// Every test here runs through the attribute handling of
    /// ImplementAbstractMemberExecuteTestBase, which also supplies CreateContextAction.
    /// </summary>
    protected override string ExtraPath { get { return "ImplementAbstractMember"; } }

    [Test]
    public void Test_01() {
      DoTestOneFile("test01.cs");
    }

    [Test]
    public void Test_02() {
      DoTestOneFile("test02.cs");
    }

    [Test]
    public void Test_03() {
      DoTestOneFile("test03.cs");
    }

    [Test]
    public void Test_04() {
      DoTestOneFile("test04.cs");
    }

    [Test]
    public void Test_05() {
      DoTestOneFile("test05.cs");
    }

    [Test]
    public void Test_06() {
      DoTestOneFile("test06.cs");
    }

    [Test]
    public void Test_07() {
      DoTestOneFile("test07.cs");
    }

    [Test]
    public void Test_08() {
      DoTestOneFile("test08.cs");
    }

    [Test]
    public void Test_09() {
      DoTestOneFile("test09.cs");
    }

    [Test]
    public void Test_10()
    {
      DoTestOneFile("test10.cs");
    }

    [Test]
    public void Test_11()
    {
      DoTestOneFile("test11.cs");
    }

    [Test]
    public void Test_12()
    {
      DoTestOneFile("test12.cs");
    }

    [Test]
    public void Test_13() {
      DoTestOneFile("test13.cs");
    }

    [Test]
    public void Test_14() {
      DoTestOneFile("test14.cs");
    }

    [Test]
    public void Test_15() {
      DoTestOneFile("test15.cs");
    }

    [Test]
    public void Test_16() {
      DoTestOneFile("test16.cs");
    }

    /// <summary>
    /// The Ignore attribute makes NUnit skip this test and report the given reason instead of
    /// running test17.cs.
    /// </summary>
    [Test]
    [Ignore("to Robin: I need to have all substitutions it that case: class C : I<Foo>, I<Bar>")]
    public void Test_17()
    {
      DoTestOneFile("test17.cs");
    }

    [Test]
    public void Test_18() {
      DoTestOneFile("test18.cs");
    }

    [Test]
    public void Test_19() {
      DoTestOneFile("test19.cs");
    }

    [Test]
    public void Test_20() {
      DoTestOneFile("test20.cs");
    }

    [Test]
    public void Test_21() {
      DoTestOneFile("test21.cs");
    }

    [Test]
    public void Test_22() {
      DoTestOneFile("test22.cs");
    }

    [Test]
    public void Test_23() {
      DoTestOneFile("test23.cs");
    }
  }
}
