/*
 * Runs the host's refactorings end to end against one solution that the fixture loads from the C#
 * sources held in the string constants. Each test either opens a file with the caret on some text
 * or selects that text, registers through HostUser an answer for each dialog the command will
 * show, runs the command with Exec, and checks the resulting text. Text commits the documents and
 * walks the PSI tree with Checker, so every text check also fails on a parse error or an
 * unresolved reference; HostText reads the host's buffer instead, and Compiles saves files and
 * runs mcs on them. Answers must be registered before Exec, because the dialogs open while the
 * command runs. The fixture runs in an STA apartment because it drives WinForms dialogs.
 */
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell;
using NUnit.Framework;
using MelbeTraShell = JetBrains.MelbeTra.Shell.Shell;

namespace JetBrains.MelbeTra.Tests
{
  /// <summary>
  /// The refactorings, run by the host on a document open in its editor with the caret on a name;
  /// the user fills in the refactoring's dialog and presses OK. The files' text afterwards is what
  /// the refactoring implies, and the engine parses it with no errors and resolves every reference.
  /// Each test works on files of its own in the fixture's one solution.
  /// </summary>
  [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
  public class RefactoringTest
  {
    /// <summary>
    /// The sources are written with \n line ends only, so they can be compared with what Text and
    /// HostText return once those have turned \r\n into \n. Several come in pairs where one file
    /// uses a member of the other, so a refactoring is checked across files: Item and Basket, Order
    /// and Clerk, Ledger and Account, Stock and Depot, Counter and Gate, Crate and Dock, Payment
    /// and Cash, Vehicle and Car, Wallet and Coin.
    /// </summary>
    private const string ITEM = "namespace Shop\n{\n    public class Item\n    {\n        public int Price(int count)\n        {\n            return count * 10;\n        }\n    }\n}\n";
    private const string BASKET = "namespace Shop\n{\n    public class Basket\n    {\n        private Item myItem = new Item();\n\n        public int Total()\n        {\n            return myItem.Price(2);\n        }\n    }\n}\n";
    private const string ORDER = "namespace Shop\n{\n    public class Order\n    {\n        public int Count;\n    }\n}\n";
    private const string CLERK = "namespace Shop\n{\n    public class Clerk\n    {\n        public Order Take()\n        {\n            return new Order();\n        }\n    }\n}\n";
    /// <summary>
    /// The local total is declared once and read once, which gives the in-place rename two places
    /// that must both change.
    /// </summary>
    private const string TILL = "namespace Shop\n{\n    public class Till\n    {\n        public int Sum(int a)\n        {\n            int total = a + 1;\n            return total * 2;\n        }\n    }\n}\n";
    /// <summary>
    /// Tare is already a method of Scale, so renaming Weigh to Tare clashes; the whole constant is
    /// later compared with the file to show that declining the rename left it untouched.
    /// </summary>
    private const string SCALE = "namespace Shop\n{\n    public class Scale\n    {\n        public int Weigh(int x)\n        {\n            return x;\n        }\n\n        public int Tare(int x)\n        {\n            return 0;\n        }\n    }\n}\n";
    /// <summary>
    /// Post takes three parameters and its body ignores a, so a can be removed; the call Post(1, 2,
    /// 3) in ACCOUNT shows how the arguments are reordered at the call site.
    /// </summary>
    private const string LEDGER = "namespace Shop\n{\n    public class Ledger\n    {\n        public int Post(int a, int b, int c)\n        {\n            return b - c;\n        }\n    }\n}\n";
    private const string ACCOUNT = "namespace Shop\n{\n    public class Account\n    {\n        public int Close()\n        {\n            return new Ledger().Post(1, 2, 3);\n        }\n    }\n}\n";
    /// <summary>
    /// c is declared in a separate statement and then assigned, so extracting the assignment leaves
    /// c as a value the extracted code writes for the caller.
    /// </summary>
    private const string REPORT = "namespace Shop\n{\n    public class Report\n    {\n        public int Print(int a, int b)\n        {\n            int c;\n            c = a * b;\n            return c;\n        }\n    }\n}\n";
    private const string PRINTER = "namespace Shop\n{\n    public class Printer\n    {\n        public void Run()\n        {\n        }\n    }\n}\n";
    private const string SCANNER = "namespace Shop\n{\n    public class Scanner\n    {\n        public int Scan()\n        {\n            return 1;\n        }\n    }\n}\n";
    private const string STOCK = "namespace Shop\n{\n    public class Stock\n    {\n        public int myCount;\n    }\n}\n";
    /// <summary>
    /// The static field is read and written through the type name in GATE, unlike STOCK's instance
    /// field, which DEPOT uses through a parameter.
    /// </summary>
    private const string COUNTER = "namespace Shop\n{\n    public class Counter\n    {\n        public static int ourTotal;\n    }\n}\n";
    private const string GATE = "namespace Shop\n{\n    public class Gate\n    {\n        public int Pass()\n        {\n            Counter.ourTotal = 1;\n            return Counter.ourTotal;\n        }\n    }\n}\n";
    private const string DEPOT = "namespace Shop\n{\n    public class Depot\n    {\n        public int Fill(Stock stock)\n        {\n            stock.myCount = 5;\n            return stock.myCount;\n        }\n    }\n}\n";
    /// <summary>
    /// Multiplication and division associate to the left, so "price * 19" is the left operand of "/
    /// 100" and can be extracted as an expression on its own.
    /// </summary>
    private const string TAX = "namespace Shop\n{\n    public class Tax\n    {\n        public int Of(int price)\n        {\n            return price * 19 / 100;\n        }\n    }\n}\n";
    /// <summary>
    /// "5 * 3" is a subexpression here because * binds tighter than +.
    /// </summary>
    private const string FEE = "namespace Shop\n{\n    public class Fee\n    {\n        public int Of(int n)\n        {\n            return n + 5 * 3;\n        }\n    }\n}\n";
    /// <summary>
    /// Twice calls Of, so introducing a parameter in Of must also change that call.
    /// </summary>
    private const string RATE = "namespace Shop\n{\n    public class Rate\n    {\n        public int Of(int n)\n        {\n            return n * 7;\n        }\n\n        public int Twice()\n        {\n            return Of(2);\n        }\n    }\n}\n";
    /// <summary>
    /// x is a + 1, and inlining it into x * 2 needs parentheses to keep the value.
    /// </summary>
    private const string SUM = "namespace Shop\n{\n    public class Sum\n    {\n        public int Of(int a)\n        {\n            int x = a + 1;\n            return x * 2;\n        }\n    }\n}\n";
    private const string CRATE = "namespace Shop\n{\n    public class Crate\n    {\n    }\n}\n";
    private const string DOCK = "namespace Shop\n{\n    public class Dock\n    {\n        private Crate myCrate = new Crate();\n    }\n}\n";
    private const string TAG = "namespace Shop\n{\n    public class Tag\n    {\n        public int Size;\n    }\n}\n";
    /// <summary>
    /// GetWatts is both declared and called in this class, so converting it to a property must also
    /// rewrite the call in Double.
    /// </summary>
    private const string LAMP = "namespace Shop\n{\n    public class Lamp\n    {\n        public int GetWatts()\n        {\n            return 60;\n        }\n\n        public int Double()\n        {\n            return GetWatts() * 2;\n        }\n    }\n}\n";
    private const string DOOR = "namespace Shop\n{\n    public class Door\n    {\n        public int Width\n        {\n            get { return 80; }\n        }\n\n        public int Double()\n        {\n            return Width * 2;\n        }\n    }\n}\n";
    private const string PAYMENT = "namespace Shop\n{\n    public interface IPayment\n    {\n        int Amount();\n    }\n}\n";
    private const string CASH = "namespace Shop\n{\n    public class Cash : IPayment\n    {\n        public int Amount()\n        {\n            return 1;\n        }\n    }\n}\n";
    private const string VEHICLE = "namespace Shop\n{\n    public abstract class Vehicle\n    {\n        public abstract int Wheels();\n    }\n}\n";
    private const string CAR = "namespace Shop\n{\n    public class Car : Vehicle\n    {\n        public override int Wheels()\n        {\n            return 4;\n        }\n    }\n}\n";
    private const string MENU = "namespace Shop\n{\n    public class Menu\n    {\n        public void Open()\n        {\n        }\n\n        public void Close()\n        {\n        }\n    }\n}\n";
    private const string WALLET = "namespace Shop\n{\n    public class Wallet\n    {\n        private Coin myCoin = new Coin();\n    }\n}\n";
    private const string COIN = "namespace Shop\n{\n    public class Coin\n    {\n        public int Value()\n        {\n            return 1;\n        }\n    }\n}\n";

    private const string BILL = "namespace Shop\n{\n    public class Bill\n    {\n        public int Of(int n)\n        {\n            return n * 4;\n        }\n    }\n}\n";
    /// <summary>
    /// Seconds is static, so a field introduced from inside it must be static too.
    /// </summary>
    private const string CLOCK = "namespace Shop\n{\n    public class Clock\n    {\n        public static int Seconds(int hours)\n        {\n            return hours * (60 * 60);\n        }\n    }\n}\n";

    /// <summary>
    /// The selected expression sits in a base(...) argument, where no instance exists yet.
    /// </summary>
    private const string SPAN = "namespace Shop\n{\n    public class Span\n    {\n        public Span(int seconds)\n        {\n        }\n    }\n\n    public class Hours : Span\n    {\n        public Hours(int n) : base(n * (60 * 60))\n        {\n        }\n    }\n}\n";

    /// <summary>
    /// The local is named change, which is the name the signature test gives the parameter a, to
    /// cause a clash.
    /// </summary>
    private const string CASHIER = "namespace Shop\n{\n    public class Cashier\n    {\n        public int Pay(int a)\n        {\n            int change = a - 1;\n            return change;\n        }\n    }\n}\n";

    /// <summary>
    /// Two classes share one file, so that one of them can be moved into a file of its own.
    /// </summary>
    private const string SHELF = "namespace Shop\n{\n    public class Shelf\n    {\n        private Box myBox = new Box();\n    }\n\n    public class Box\n    {\n    }\n}\n";

    /// <summary>
    /// The loop body writes i, so a variable taken from the condition i &lt; n would be computed
    /// only once.
    /// </summary>
    private const string LOOP = "namespace Shop\n{\n    public class Loop\n    {\n        public int Count(int n)\n        {\n            int i = 0;\n            while (i < n)\n            {\n                i++;\n            }\n            return i;\n        }\n    }\n}\n";

    /// <summary>
    /// One host, made once for the whole fixture; every test runs its commands through it and edits
    /// the same solution.
    /// </summary>
    private AddInHost myHost;
    /// <summary>
    /// A new user for each test, so the answers registered in one test cannot be used in another.
    /// </summary>
    private HostUser myUser;

    [OneTimeSetUp]
    public void SetUp()
    {
      // The arguments come in pairs of file name and text. The files that refactorings create
      // (IPrinter.cs, Device.cs, Carton.cs, Sticker.cs) are not in this list.
      myHost = new AddInHost("Item.cs", ITEM, "Basket.cs", BASKET, "Order.cs", ORDER, "Clerk.cs", CLERK, "Till.cs", TILL, "Scale.cs", SCALE,
        "Ledger.cs", LEDGER, "Account.cs", ACCOUNT, "Report.cs", REPORT, "Printer.cs", PRINTER, "Scanner.cs", SCANNER, "Stock.cs", STOCK,
        "Depot.cs", DEPOT, "Tax.cs", TAX, "Fee.cs", FEE, "Rate.cs", RATE, "Sum.cs", SUM, "Crate.cs", CRATE, "Dock.cs", DOCK, "Tag.cs", TAG,
        "Lamp.cs", LAMP, "Door.cs", DOOR, "Payment.cs", PAYMENT, "Cash.cs", CASH, "Vehicle.cs", VEHICLE, "Car.cs", CAR, "Menu.cs", MENU,
        "Wallet.cs", WALLET, "Coin.cs", COIN, "Shelf.cs", SHELF, "Counter.cs", COUNTER, "Gate.cs", GATE, "Bill.cs", BILL, "Clock.cs", CLOCK,
        "Span.cs", SPAN, "Cashier.cs", CASHIER, "Loop.cs", LOOP);
    }

    [OneTimeTearDown]
    public void TearDown()
    {
      myHost.Dispose();
    }

    [SetUp]
    public void NewUser()
    {
      myUser = new HostUser();
    }

    [TearDown]
    public void UserLeaves()
    {
      // Faults is read only after Dispose. A non-empty list fails the test that just ran, even
      // when all of that test's own asserts passed.
      myUser.Dispose();
      Assert.IsEmpty(myUser.Faults);
    }

    /// <summary>
    /// The document's text in the engine, after checking that the engine parses it with no
    /// errors and resolves each of its references.
    /// </summary>
    private string Text(string file)
    {
      // The path the host gives the file is used to find it in the solution the shell currently
      // has open.
      ISolution solution = MelbeTraShell.Instance.ProjectManager.GetCurrentSolution();
      IProjectItem item = solution.FindProjectItem(myHost.PathOf(file));
      // Committing first makes the PSI reflect the edits the refactoring made through the
      // documents; otherwise the tree checked below could be an older one.
      PsiManager.GetInstance(solution).CommitAllDocuments();
      // The PSI file is read, and its tree walked, only while the read lock is held.
      using (ReadLockCookie.Create())
      {
        IFile psiFile = PsiManager.GetInstance(solution).GetPsiFile(item);
        Checker checker = new Checker();
        psiFile.ProcessDescendants(checker);
        // The file name is the failure message, so a failing check says which file held the error.
        Assert.IsEmpty(checker.Faults, file);
        // The document's text is returned, not the PSI's, with its \r\n line ends turned into \n
        // so it can be compared with the constants.
        return MelbeTraShell.Instance.DocumentManager.GetDocument(item).GetText().Replace("\r\n", "\n");
      }
    }

    /// <summary>
    /// Collects a fault for each error node and for each reference that does not resolve, anywhere
    /// in the tree it walks.
    /// </summary>
    private class Checker : IRecursiveElementProcessor
    {
      public ArrayList Faults = new ArrayList();

      /// <summary>
      /// It descends into every element and never stops early, so the whole file is checked.
      /// </summary>
      public bool InteriorShouldBeProcessed(IElement element) { return true; }
      public bool ProcessingIsFinished { get { return false; } }
      public void ProcessAfterInterior(IElement element) { }

      public void ProcessBeforeInterior(IElement element)
      {
        // The text of the error node goes into the message, to show where the parse failed.
        if (element.ToTreeNode() is IErrorElementNode)
          Faults.Add("error at " + element.ToTreeNode().GetText());
        // Every reference of every element must resolve; a null from Resolve records the
        // reference's name and range.
        foreach (IReference reference in element.GetReferences())
          if (reference.Resolve() == null)
            Faults.Add(reference.GetName() + " unresolved at " + reference.GetRange());
      }
    }

    /// <summary>
    /// The user types the text into the window's text box held in the field, and presses OK.
    /// </summary>
    private static void TypeAndOK(Form form, string textBox, string text)
    {
      // The text is set on the control directly rather than typed, and the OK button is then
      // clicked through OK.
      HostUser.Field(form, textBox).Text = text;
      OK(form);
    }

    /// <summary>
    /// The user selects the text in the file open in the editor.
    /// </summary>
    private void Select(string file, string text)
    {
      // Opening the file with the text puts it in the active editor; the selection then covers the
      // first occurrence of that text in the document.
      JetBrains.MelbeTra.Editor.IEditor editor = myHost.Open(file, text);
      int start = editor.Document.GetText().IndexOf(text);
      editor.SelectionModel.SelectText(new JetBrains.MelbeTra.Util.TextRange(start, start + text.Length));
    }

    /// <summary>
    /// The text of the file in the host's buffer, as the host's editor shows it.
    /// </summary>
    private string HostText(string file)
    {
      // The host's own buffer is read, not the PSI, so a file that a refactoring creates is
      // checked as the host shows it; no parse or resolve check is made here.
      return myHost.Dte.RunningDocuments.Find(myHost.PathOf(file)).Buffer.Text.Replace("\r\n", "\n");
    }

    /// <summary>
    /// The user saves the files (open in the host's editor), and mcs compiles them as C# 1.x.
    /// </summary>
    private void Compiles(params string[] files)
    {
      // ISO-1 limits mcs to C# 1 features, and a library target needs no Main; the output goes
      // beside the test files.
      string arguments = "-langversion:ISO-1 -target:library -out:\"" + myHost.PathOf("Compiled.dll") + "\"";
      foreach (string file in files)
      {
        // Each file is saved first, because mcs reads the files from disk, not the editor's
        // buffer.
        myHost.Dte.RunningDocuments.Find(myHost.PathOf(file)).Document.Save(null);
        // Paths are quoted so that a path with spaces stays one argument.
        arguments += " \"" + myHost.PathOf(file) + "\"";
      }
      ProcessStartInfo info = new ProcessStartInfo("mcs", arguments);
      info.UseShellExecute = false;
      info.RedirectStandardOutput = true;
      info.RedirectStandardError = true;
      using (Process mcs = Process.Start(info))
      {
        // Both streams are captured and used as the failure message when mcs exits with a code
        // other than 0.
        string output = mcs.StandardError.ReadToEnd() + mcs.StandardOutput.ReadToEnd();
        // The process must have exited before ExitCode can be read.
        mcs.WaitForExit();
        Assert.AreEqual(0, mcs.ExitCode, output);
      }
    }

    /// <summary>
    /// The grid's rows below its header as the user reads them, a line a row: its cells but the first.
    /// </summary>
    private static string Rows(SourceGrid2.GridVirtual grid)
    {
      string rows = "";
      for (int row = 1; row < grid.RowsCount; row++)
        for (int column = 1; column < grid.ColumnsCount; column++)
          rows += grid.GetCell(new SourceGrid2.Position(row, column)).GetValue(new SourceGrid2.Position(row, column)) + (column < grid.ColumnsCount - 1 ? " " : "\n");
      return rows;
    }

    private static void OK(Form form)
    {
      ((Button) HostUser.Field(form, "myOKButton")).PerformClick();
    }

    private static void Click(Form form, string button)
    {
      ((Button) HostUser.Field(form, button)).PerformClick();
    }

    /// <summary>
    /// The user types the text into the cell of the grid and presses Enter.
    /// </summary>
    private static void TypeInCell(SourceGrid2.GridVirtual grid, int row, int column, string text)
    {
      // Starting the edit is taken to add the cell's editor as the grid's last child control,
      // which is where TypeAndEnter looks for it.
      SourceGrid2.Position position = new SourceGrid2.Position(row, column);
      grid.GetCell(position).StartEdit(position, "");
      TypeAndEnter(grid.Controls[grid.Controls.Count - 1], text);
    }

    private static void TypeAndEnter(Control editor, string text)
    {
      editor.Text = text;
      // OnKeyDown is protected, so it is called through reflection to deliver the Enter that
      // commits the typed value to the cell.
      typeof (Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(editor, new object[] {new KeyEventArgs(Keys.Enter)});
    }

    [Test]
    public void RenameMethodUsedInTwoFiles()
    {
      // The caret lands on the declaration of Price; Basket's call has to change as well.
      myHost.Open("Item.cs", "Price");
      // The answer is registered before Exec, because the rename dialog opens while the command
      // runs.
      myUser.Answer(typeof (global::MelbeTra.RenameDialog), delegate(Form form) { TypeAndOK(form, "myNameTextBox", "Cost"); });
      Assert.IsTrue(myHost.Exec("Rename"));
      StringAssert.Contains("public int Cost(int count)", Text("Item.cs"));
      StringAssert.Contains("return myItem.Cost(2);", Text("Basket.cs"));
    }

    [Test]
    public void RenameClass()
    {
      myHost.Open("Order.cs", "Order");
      myUser.Answer(typeof (global::MelbeTra.RenameDialog), delegate(Form form) { TypeAndOK(form, "myNameTextBox", "Purchase"); });
      Assert.IsTrue(myHost.Exec("Rename"));
      StringAssert.Contains("public class Purchase", Text("Order.cs"));
      StringAssert.Contains("public Purchase Take()\n        {\n            return new Purchase();", Text("Clerk.cs"));
    }

    /// <summary>
    /// A local is renamed in place: its declaration and uses become the fields of a template in
    /// the editor, and what the user types goes into all of them.
    /// </summary>
    [Test]
    public void RenameLocal()
    {
      // The caret is on the use of total, not its declaration; the rename must still reach both.
      myHost.Open("Till.cs", "total * 2");
      Assert.IsTrue(myHost.Exec("Rename"));
      VisualStudio.TextView view = myHost.Dte.RunningDocuments.Find(myHost.PathOf("Till.cs")).View;
      // The name goes to the editor's view a character at a time, as typing would. The assertion
      // then needs both the declaration and the use to read sum.
      foreach (char c in "sum")
        view.ExecCommand(1, c);
      view.ExecCommand(3, null);
      StringAssert.Contains("int sum = a + 1;\n            return sum * 2;", Text("Till.cs"));
    }

    /// <summary>
    /// A name that is no identifier: the dialog does not take it. A name that clashes with another
    /// method of the class: the conflict browser lists the conflict, and the user declines.
    /// </summary>
    [Test]
    public void RenameToANameThatIsNoIdentifierOrClashes()
    {
      // First pass: the dialog is cancelled, so Exec's result is not asserted.
      myHost.Open("Scale.cs", "Weigh");
      bool okEnabled = true;
      myUser.Answer(typeof (global::MelbeTra.RenameDialog), delegate(Form form)
      {
        // "1st" begins with a digit and so is no C# identifier.
        HostUser.Field(form, "myNameTextBox").Text = "1st";
        // The OK button's state is read while the dialog is still open.
        okEnabled = HostUser.Field(form, "myOKButton").Enabled;
        form.DialogResult = DialogResult.Cancel;
      });
      myHost.Exec("Rename");
      Assert.IsFalse(okEnabled);

      ArrayList conflicts = new ArrayList();
      // Second pass: two answers are queued, one for the rename dialog and then one for the
      // conflict browser that its OK brings up.
      myUser.Answer(typeof (global::MelbeTra.RenameDialog), delegate(Form form) { TypeAndOK(form, "myNameTextBox", "Tare"); });
      myUser.Answer(typeof (global::MelbeTra.ConflictBrowserForm), delegate(Form form)
      {
        foreach (object conflict in ((ListBox) HostUser.Field(form, "myConflicts")).Items)
          conflicts.Add(conflict.ToString());
        Click(form, "myCancelButton");
      });
      // The file is opened again to put the caret back on Weigh before the second rename.
      myHost.Open("Scale.cs", "Weigh");
      Assert.IsTrue(myHost.Exec("Rename"));
      Assert.AreEqual(1, conflicts.Count);
      StringAssert.Contains("Tare", (string) conflicts[0]);
      // The whole file must equal the original source, showing that cancelling in the conflict
      // browser made no edit.
      Assert.AreEqual(SCALE, Text("Scale.cs"));
    }

    /// <summary>
    /// Reorder (c before b), remove (a) and add (string note, "x" at the calls) parameters.
    /// </summary>
    [Test]
    public void ChangeSignature()
    {
      myHost.Open("Ledger.cs", "Post");
      myUser.Answer(typeof (global::MelbeTra.ChangeSignatureDialog), delegate(Form form)
      {
        // Rows 1 to 3 of the grid hold a, b and c, with the header in row 0.
        SourceGrid2.GridVirtual grid = (SourceGrid2.GridVirtual) HostUser.Field(form, "myGrid");
        // c (row 3) moves up past b, giving a, c, b; then a (row 1) is removed, giving c, b.
        grid.SetFocusCell(new SourceGrid2.Position(3, 0));
        Click(form, "myMoveUpButton");
        grid.SetFocusCell(new SourceGrid2.Position(1, 0));
        Click(form, "myRemoveButton");
        // Adding puts a new row 3 in edit, and its open editor takes the type "string". Column 1
        // of that row then takes the name, and column 3 the value the calls will pass.
        Click(form, "myAddButton");
        TypeAndEnter(grid.Controls[grid.Controls.Count - 1], "string");
        TypeInCell(grid, 3, 1, "note");
        TypeInCell(grid, 3, 3, "\"x\"");
        OK(form);
      });
      Assert.IsTrue(myHost.Exec("ChangeSignature"));
      // Traced through the steps: Post(int a, int b, int c) becomes Post(int c, int b, string
      // note), and the call Post(1, 2, 3) becomes Post(3, 2, "x").
      StringAssert.Contains("public int Post(int c, int b, string note)", Text("Ledger.cs"));
      StringAssert.Contains("return new Ledger().Post(3, 2, \"x\");", Text("Account.cs"));
    }

    /// <summary>
    /// A parameter renamed to the name of a local of the method: the conflict browser lists the
    /// local, and the user declines.
    /// </summary>
    [Test]
    public void ChangeSignatureToAParameterNameThatClashes()
    {
      myHost.Open("Cashier.cs", "Pay");
      ArrayList conflicts = new ArrayList();
      myUser.Answer(typeof (global::MelbeTra.ChangeSignatureDialog), delegate(Form form)
      {
        // Row 1, column 1 is parameter a's name, which now clashes with the local change.
        TypeInCell((SourceGrid2.GridVirtual) HostUser.Field(form, "myGrid"), 1, 1, "change");
        OK(form);
      });
      myUser.Answer(typeof (global::MelbeTra.ConflictBrowserForm), delegate(Form form)
      {
        foreach (object conflict in ((ListBox) HostUser.Field(form, "myConflicts")).Items)
          conflicts.Add(conflict.ToString());
        Click(form, "myCancelButton");
      });
      Assert.IsTrue(myHost.Exec("ChangeSignature"));
      Assert.AreEqual(1, conflicts.Count);
      StringAssert.Contains("change", (string) conflicts[0]);
      // After the user declines, the file must still equal the original source.
      Assert.AreEqual(CASHIER, Text("Cashier.cs"));
    }

    /// <summary>
    /// The grid lists the parameters by value (a, b), not the return value (c); once the user takes
    /// no return value, c is an out parameter in the grid too. The name typed into the grid is the
    /// new method's.
    /// </summary>
    [Test]
    public void ExtractMethod()
    {
      // The selection is the assignment alone, without the declaration of c.
      Select("Report.cs", "c = a * b;");
      string returned = null, outParameter = null;
      myUser.Answer(typeof (global::MelbeTra.ExtractMethodDialog), delegate(Form form)
      {
        SourceGrid2.GridVirtual grid = (SourceGrid2.GridVirtual) HostUser.Field(form, "myGrid");
        // The grid is read twice: before the combo is changed and after it.
        returned = Rows(grid);
        ((ComboBox) HostUser.Field(form, "myReturnValueCombo")).SelectedItem = global::MelbeTra.ExtractMethodDialog.NO_RETURN_VALUE;
        outParameter = Rows(grid);
        // Row 2, column 3 is b's name in the new method. The assertions below show the new method
        // uses y while the call still passes b.
        TypeInCell(grid, 2, 3, "y");
        HostUser.Field(form, "myNameTextBox").Text = "Show";
        HostUser.Screenshot();
        OK(form);
      });
      Assert.IsTrue(myHost.Exec("ExtractMethod"));
      Assert.AreEqual("<none> int a\n<none> int b\n", returned);
      Assert.AreEqual("<none> int a\n<none> int b\nout int c\n", outParameter);
      string text = Text("Report.cs");
      StringAssert.Contains("Show(a, b, out c);", text);
      StringAssert.Contains("void Show(int a, int y, out int c)", text);
      StringAssert.Contains("c = a * y;", text);
    }

    [Test]
    public void ExtractInterface()
    {
      // The caret on the class name selects the class whose members go into the interface.
      myHost.Open("Printer.cs", "Printer");
      myUser.Answer(typeof (global::MelbeTra.actionsUI.ExtractInterfaceDialog), delegate(Form form)
      {
        HostUser.Field(form, "myInterfaceNameTextBox").Text = "IPrinter";
        Click(form, "mySelectAllButton");
        OK(form);
      });
      Assert.IsTrue(myHost.Exec("ExtractInterface"));
      StringAssert.Contains("public class Printer : IPrinter", Text("Printer.cs"));
      // The new file is opened so that it is among the host's running documents before HostText
      // and Compiles look it up.
      myHost.Open("IPrinter.cs", "void Run");
      // The generated file has no trailing newline, unlike the fixture's sources.
      Assert.AreEqual("namespace Shop\n{\n    public interface IPrinter\n    {\n        void Run();\n    }\n}", HostText("IPrinter.cs"));
      Compiles("Printer.cs", "IPrinter.cs");
    }

    [Test]
    public void ExtractSuperclass()
    {
      myHost.Open("Scanner.cs", "Scanner");
      myUser.Answer(typeof (global::MelbeTra.ExtractSuperclassDialog), delegate(Form form)
      {
        HostUser.Field(form, "myClassNameTextbox").Text = "Device";
        Click(form, "mySelectAllButton");
        OK(form);
      });
      Assert.IsTrue(myHost.Exec("ExtractSuperclass"));
      StringAssert.Contains("public class Scanner : Device", Text("Scanner.cs"));
      // Text also checks the created Device.cs for errors and unresolved references.
      StringAssert.Contains("int Scan()", Text("Device.cs"));
    }

    [Test]
    public void EncapsulateField()
    {
      myHost.Open("Stock.cs", "myCount");
      myUser.Answer(typeof (global::MelbeTra.EncapsulateFieldDialog), delegate(Form form) { TypeAndOK(form, "myNameTextbox", "Count"); });
      Assert.IsTrue(myHost.Exec("EncapsulateField"));
      // The field stays, and the new property Count reads and writes it; Depot's uses then go
      // through the property.
      StringAssert.Contains("get { return myCount; }\n            set { myCount = value; }", Text("Stock.cs"));
      StringAssert.Contains("stock.Count = 5;\n            return stock.Count;", Text("Depot.cs"));
      Compiles("Stock.cs", "Depot.cs");

      // The static case: the assertions expect the field, and the property's uses in Gate, to be
      // qualified with Shop.Counter.
      myHost.Open("Counter.cs", "ourTotal");
      myUser.Answer(typeof (global::MelbeTra.EncapsulateFieldDialog), delegate(Form form) { TypeAndOK(form, "myNameTextbox", "Total"); });
      Assert.IsTrue(myHost.Exec("EncapsulateField"));
      StringAssert.Contains("public static int Total\n        {\n            get { return Shop.Counter.ourTotal; }", Text("Counter.cs"));
      StringAssert.Contains("Shop.Counter.Total = 1;\n            return Shop.Counter.Total;", Text("Gate.cs"));
      Compiles("Counter.cs", "Gate.cs");
    }

    [Test]
    public void IntroduceVariable()
    {
      // The first occurrence of "price * 19" is in Of; the remaining "/ 100" then applies to the
      // new variable.
      Select("Tax.cs", "price * 19");
      myUser.Answer(typeof (global::MelbeTra.IntroduceVariableDialog), delegate(Form form) { TypeAndOK(form, "myNameCombo", "gross"); });
      Assert.IsTrue(myHost.Exec("IntroduceVariable"));
      StringAssert.Contains("int gross = price * 19;\n            return gross / 100;", Text("Tax.cs"));
    }

    /// <summary>
    /// A variable taken from a while condition would freeze a local that the loop body writes:
    /// the conflict browser names it, and Cancel leaves the file as it was.
    /// </summary>
    [Test]
    public void IntroduceVariableFromALoopConditionThatTheBodyChanges()
    {
      Select("Loop.cs", "i < n");
      ArrayList conflicts = new ArrayList();
      // Two answers are queued: the name dialog, then the conflict browser.
      myUser.Answer(typeof (global::MelbeTra.IntroduceVariableDialog), delegate(Form form) { TypeAndOK(form, "myNameCombo", "more"); });
      myUser.Answer(typeof (global::MelbeTra.ConflictBrowserForm), delegate(Form form)
      {
        foreach (object conflict in ((ListBox) HostUser.Field(form, "myConflicts")).Items)
          conflicts.Add(conflict.ToString());
        Click(form, "myCancelButton");
      });
      Assert.IsTrue(myHost.Exec("IntroduceVariable"));
      Assert.AreEqual(1, conflicts.Count);
      // The conflict names the local i, in single quotes.
      StringAssert.Contains("'i'", (string) conflicts[0]);
      // Cancel must leave the file exactly as it was loaded.
      Assert.AreEqual(LOOP, Text("Loop.cs"));
    }

    [Test]
    public void IntroduceField()
    {
      Select("Fee.cs", "5 * 3");
      myUser.Answer(typeof (global::MelbeTra.IntroduceFieldDialog), delegate(Form form) { TypeAndOK(form, "myNameCombo", "myExtra"); });
      Assert.IsTrue(myHost.Exec("IntroduceField"));
      string text = Text("Fee.cs");
      // The assertions check only that myExtra is set to 5 * 3 and that the expression in Of is
      // replaced.
      StringAssert.Contains("myExtra = 5 * 3", text);
      StringAssert.Contains("return n + myExtra;", text);
    }

    /// <summary>
    /// A field name typed that is no identifier leaves OK disabled; the user cancels, and the
    /// occurrences marked while the dialog was open are marked no more.
    /// </summary>
    [Test]
    public void IntroduceFieldNameThatIsNoIdentifierThenCancel()
    {
      Select("Bill.cs", "n * 4");
      bool okEnabled = true;
      int marked = 0;
      myUser.Answer(typeof (global::MelbeTra.IntroduceFieldDialog), delegate(Form form)
      {
        HostUser.Field(form, "myNameCombo").Text = "1st";
        okEnabled = HostUser.Field(form, "myOKButton").Enabled;
        // Usages are counted while the dialog is open: n * 4 occurs once, giving 1.
        marked = Occurrences();
        form.DialogResult = DialogResult.Cancel;
      });
      // The dialog is cancelled, so Exec's result is not asserted.
      myHost.Exec("IntroduceField");
      Assert.IsFalse(okEnabled);
      Assert.AreEqual(1, marked);
      // Once the dialog is closed, no usage highlight may remain.
      Assert.AreEqual(0, Occurrences());
      Assert.AreEqual(BILL, Text("Bill.cs"));
    }

    /// <summary>
    /// The occurrences marked in the active editor.
    /// </summary>
    private static int Occurrences()
    {
      int count = 0;
      // Only highlighters of the USAGE type in the active editor are counted; other highlights are
      // ignored.
      foreach (JetBrains.MelbeTra.Editor.IRangeHighlighter highlighter in MelbeTraShell.Instance.EditorManager.GetActiveEditor().HighlightModel.GetAllHighlighters())
        if (highlighter.HighlightInfoType == JetBrains.MelbeTra.Editor.HighlightInfoType.USAGE)
          count++;
      return count;
    }

    /// <summary>
    /// In a static method, a read-only field assigned in the constructors is a static one, assigned
    /// in a static constructor, which the class gets when it has none.
    /// </summary>
    [Test]
    public void IntroduceStaticFieldInitializedInConstructors()
    {
      Select("Clock.cs", "60 * 60");
      myUser.Answer(typeof (global::MelbeTra.IntroduceFieldDialog), delegate(Form form)
      {
        ((RadioButton) HostUser.Field(form, "myConstructorRadio")).Checked = true;
        ((CheckBox) HostUser.Field(form, "myRadonlyCheckbox")).Checked = true;
        TypeAndOK(form, "myNameCombo", "ourHour");
      });
      Assert.IsTrue(myHost.Exec("IntroduceField"));
      string text = Text("Clock.cs");
      StringAssert.Contains("private static readonly int ourHour;", text);
      StringAssert.Contains("static Clock()\n        {\n            Shop.Clock.ourHour = 60 * 60;\n        }", text);
      // Compiling shows that the generated static constructor and its assignment are valid C# 1.
      Compiles("Clock.cs");
    }

    /// <summary>
    /// An expression in a constructor initializer's argument, where no instance exists yet, becomes a
    /// static field.
    /// </summary>
    [Test]
    public void IntroduceFieldInAConstructorInitializer()
    {
      Select("Span.cs", "60 * 60");
      myUser.Answer(typeof (global::MelbeTra.IntroduceFieldDialog), delegate(Form form) { TypeAndOK(form, "myNameCombo", "ourHour"); });
      Assert.IsTrue(myHost.Exec("IntroduceField"));
      string text = Text("Span.cs");
      // The parentheses around the selection stay, with the field's name inside them.
      StringAssert.Contains("public Hours(int n) : base(n * (ourHour))", text);
      // Because no instance exists during base(...), the field is static and initialized where it
      // is declared.
      StringAssert.Contains("private static int ourHour = 60 * 60;", text);
      Compiles("Span.cs");
    }

    [Test]
    public void IntroduceParameter()
    {
      // The first "7" in Rate.cs is the literal in Of, since nothing earlier in the file contains
      // that digit.
      Select("Rate.cs", "7");
      myUser.Answer(typeof (global::StandardActions.IntroduceParameterDialog), delegate(Form form) { TypeAndOK(form, "myNameCombo", "factor"); });
      Assert.IsTrue(myHost.Exec("IntroduceParameter"));
      string text = Text("Rate.cs");
      StringAssert.Contains("public int Of(int n, int factor)\n        {\n            return n * factor;", text);
      // The call in Twice now passes the literal that was replaced.
      StringAssert.Contains("return Of(2, 7);", text);
    }

    [Test]
    public void InlineVariable()
    {
      // The caret is on the use of x; the variable's declaration goes and its value is put in
      // place of x.
      myHost.Open("Sum.cs", "x * 2");
      Assert.IsTrue(myHost.Exec("InlineVariable"));
      // The parentheses are needed because + binds looser than *.
      StringAssert.Contains("return (a + 1) * 2;", Text("Sum.cs"));
    }

    [Test]
    public void MoveTypeToAnotherNamespace()
    {
      myHost.Open("Crate.cs", "Crate");
      myUser.Answer(typeof (global::MelbeTra.MoveRefactoringDialog), delegate(Form form) { TypeAndOK(form, "myNamespaceTextBox", "Shop.Storage"); });
      Assert.IsTrue(myHost.Exec("Move"));
      StringAssert.Contains("namespace Shop.Storage", Text("Crate.cs"));
      // The text is not used; the call is there for Text's checks, which fail if Dock's reference
      // to Crate no longer resolves after the move.
      Text("Dock.cs");
    }

    [Test]
    public void MoveTypeToAnotherFile()
    {
      // "Box\n" first matches the declaration of Box, because the other uses of Box are followed
      // by a space or by "()".
      myHost.Open("Shelf.cs", "Box\n");
      myUser.Answer(typeof (global::MelbeTra.MoveRefactoringDialog), delegate(Form form)
      {
        ((RadioButton) HostUser.Field(form, "myExtractRadio")).Checked = true;
        TypeAndOK(form, "myFileNameTextBox", "Carton.cs");
      });
      Assert.IsTrue(myHost.Exec("Move"));
      // The new file holds only Box and ends without a newline.
      Assert.AreEqual("namespace Shop\n{\n    public class Box\n    {\n    }\n}", HostText("Carton.cs"));
      Text("Carton.cs");
      // Shelf's file keeps its own class, and its field of type Box must still resolve.
      Assert.AreEqual("namespace Shop\n{\n    public class Shelf\n    {\n        private Box myBox = new Box();\n    }\n}\n", Text("Shelf.cs"));
    }

    [Test]
    public void CopyType()
    {
      myHost.Open("Tag.cs", "Tag");
      myUser.Answer(typeof (global::MelbeTra.CopyTypeDialog), delegate(Form form) { TypeAndOK(form, "myNameTextBox", "Sticker"); });
      Assert.IsTrue(myHost.Exec("CopyType"));
      StringAssert.Contains("public class Sticker", Text("Sticker.cs"));
      // For the new file, the engine's document and the host's buffer must agree.
      Assert.AreEqual(Text("Sticker.cs"), HostText("Sticker.cs"));
      // The original file must be untouched by the copy.
      Assert.AreEqual(TAG, Text("Tag.cs"));
    }

    [Test]
    public void FunctionToProperty()
    {
      // "GetWatts()\n" matches the declaration, because the call in Double is followed by " * 2".
      myHost.Open("Lamp.cs", "GetWatts()\n");
      myUser.Answer(typeof (global::MelbeTra.FunctionToPropertyDialog), delegate(Form form) { TypeAndOK(form, "myPropertyNameTextBox", "Watts"); });
      Assert.IsTrue(myHost.Exec("FunctionToProperty"));
      string text = Text("Lamp.cs");
      StringAssert.Contains("public int Watts", text);
      StringAssert.Contains("return Watts * 2;", text);
    }

    [Test]
    public void PropertyToFunction()
    {
      // "Width\n" matches the property's declaration, not its use in Double.
      myHost.Open("Door.cs", "Width\n");
      myUser.Answer(typeof (global::StandardActions.PropertyToFunctionDialog), delegate(Form form) { TypeAndOK(form, "myGetterTextBox", "GetWidth"); });
      Assert.IsTrue(myHost.Exec("PropertyToFunction"));
      string text = Text("Door.cs");
      StringAssert.Contains("public int GetWidth()", text);
      StringAssert.Contains("return GetWidth() * 2;", text);
    }

    [Test]
    public void ConvertInterfaceToAbstractClass()
    {
      myHost.Open("Payment.cs", "IPayment");
      Assert.IsTrue(myHost.Exec("ConvertInterfaceToAbstractClass"));
      StringAssert.Contains("public abstract class IPayment", Text("Payment.cs"));
      // Cash's method implemented the interface; once that becomes an abstract class, the method
      // is expected to be an override.
      StringAssert.Contains("public override int Amount()", Text("Cash.cs"));
    }

    [Test]
    public void ConvertAbstractClassToInterface()
    {
      myHost.Open("Vehicle.cs", "Vehicle");
      Assert.IsTrue(myHost.Exec("ConvertAbstractClassToInterface"));
      Assert.AreEqual("namespace Shop\n{\n    public interface Vehicle\n    {\n        int Wheels();\n    }\n}\n", Text("Vehicle.cs"));
      // The expected text changes Car's override to a plain public method that implements the
      // interface.
      StringAssert.Contains("public int Wheels()", Text("Car.cs"));
      Compiles("Vehicle.cs", "Car.cs");
    }

    [Test]
    public void MoveMemberUpAndDown()
    {
      myHost.Open("Menu.cs", "Close");
      Assert.IsTrue(myHost.Exec("MoveMemberUp"));
      // Both methods are empty, so swapping their order equals swapping their names. "Shut" is a
      // placeholder that lets three Replace calls swap Open and Close.
      Assert.AreEqual(MENU.Replace("Open", "Shut").Replace("Close", "Open").Replace("Shut", "Close"), Text("Menu.cs"));
      Assert.IsTrue(myHost.Exec("MoveMemberDown"));
      // Moving the same method down again must restore the original text exactly.
      Assert.AreEqual(MENU, Text("Menu.cs"));
    }

    [Test]
    public void DelegateMembers()
    {
      // The first "  }\n}" is inside the line that closes Wallet, so the caret is inside the class
      // body.
      myHost.Open("Wallet.cs", "  }\n}");
      myUser.Answer(typeof (global::MelbeTra.GenerateListViewForm), delegate(Form form)
      {
        ((ListView) HostUser.Field(form, "myItems")).Items[0].Selected = true;
        Click(form, "myBtOK");
      });
      myUser.Answer(typeof (global::MelbeTra.GenerateOverridableListViewForm), delegate(Form form)
      {
        // Only members whose text starts with "Value" are checked, so just Coin's Value method is
        // delegated.
        foreach (TreeNode type in ((TreeView) HostUser.Field(form, "myTree")).Nodes)
          foreach (TreeNode member in type.Nodes)
            member.Checked = member.Text.StartsWith("Value");
        OK(form);
      });
      Assert.IsTrue(myHost.Exec("DelegateMembers"));
      StringAssert.Contains("public int Value()\n        {\n            return myCoin.Value();", Text("Wallet.cs"));
    }
  }
}
