/*
 * Logs the members ImplementationNavigatorAction would navigate to at each caret offset where it
 * is available, then compares that log with expected results. DoTestOneFile opens myWriter on a
 * temp file, runs the inherited availability test, closes the writer and checks the log.
 * OnActionAvailable appends to myWriter, so it relies on DoTestOneFile having opened the writer
 * first.
 */
using System.IO;
using JetBrains.MelbeTra.ContextActions.CSharp;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.TextControl;
using NUnit.Framework;

namespace JetBrains.MelbeTra.ContextActions
{
  public abstract class ImplementationNavigatorTestBase : ContextActionAvailabilityTestBase
  {
    /// <summary>
    /// Open only between the CreateText and Close calls in DoTestOneFile.
    /// </summary>
    private TextWriter myWriter;

    protected override ICSharpContextAction CreateContextAction(ICSharpContextActionDataProvider provider)
    {
      return new ImplementationNavigatorAction(provider);
    }

    protected override void OnActionAvailable(ICSharpContextAction aAction, int offset, ITextControl control)
    {
      DocumentCoords pos = control.Document.GetCoordsByOffset(offset);

      myWriter.WriteLine("-------------- offset {0} line {1} col {2} --------------------", offset, pos.Line+1, pos.Column+1 );

      // Fully qualified signatures with modifiers, parameter names and types keep each logged
      // member unambiguous.
      DeclaredElementPresenter dep = new DeclaredElementPresenter();
      dep.ShowAccessRights = true;
      dep.ShowBrackets = true;
      dep.ShowExplicitInterfaceQualification = true;
      dep.ShowModifiers = true;
      dep.ShowName = NameStyle.FQN;
      dep.ShowParameterContainer = ParameterContainerStyle.Brackets;
      dep.ShowParameterNames = true;
      dep.ShowParameterTypes = true;
      dep.ShowType = TypeStyle.QualifiedNonDelegateType;
      dep.ShowTypeParameters = TypeParameterStyle.Brackets;
      dep.ShowTypesQualified = true;

      ImplementationNavigatorAction action = (ImplementationNavigatorAction)aAction;

      foreach (IOverridableMember overridableMember in action.GetMembersToNavigate())
      {
        myWriter.WriteLine("  {0}", dep.Format(overridableMember));
      }

      // Flushed after each offset, so earlier entries reach the file even if a later step throws.
      myWriter.Flush();

    }

    protected void DoTestOneFile(string file, params string[] additional_files)
    {
      string fileOut = CreateTempFile(file);
      myWriter = System.IO.File.CreateText(fileOut);

      base.DoTestOneFile(file, additional_files);

      myWriter.Close();

      // An input file that marks an ignore_check position is only run; its log is deleted rather
      // than checked.
      if (GetNamedPosition("ignore_check").Count == 0)
        Check(file, "Found members differs");
      else
        System.IO.File.Delete(fileOut);
    }
  }

  [TestFixture()]
  public class ImplementationNavigatorTest : ImplementationNavigatorTestBase
  {
    protected override string ExtraPath
    {
      get
      {
        return "ImplementationNavigator";
      }
    }

    [Test()]
    public void Test_01()
    {
      DoTestOneFile("a_test01.cs");
    }
    [Test()]
    public void Test_02()
    {
      DoTestOneFile("a_test02.cs");
    }
    [Test()]
    public void Test_03()
    {
      DoTestOneFile("a_test03.cs");
    }
    [Test()]
    public void Test_04()
    {
      DoTestOneFile("a_test04.cs");
    }
    [Test()]
    public void Test_05()
    {
      DoTestOneFile("test05.cs");
    }

  }
}
