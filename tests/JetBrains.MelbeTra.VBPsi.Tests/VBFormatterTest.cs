/*
 * Tests the VB formatter end to end. Each text is parsed through VBParserTest.ParseFile,
 * VBCodeFormatter rewrites the tree in place with a profile built from the given settings, and the
 * tree's text is compared with the expected layout. The first test uses the default settings and
 * checks that formatting an already formatted file changes nothing. The second switches single
 * settings and checks each one's effect. The third starts the shell, loads the VB language
 * assembly, builds the code style page's preview by reflection and reads back its private
 * document.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Xml;
using JetBrains.MelbeTra.OptionPages.CodeStyle.Impl;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Psi.Impl.Tree;
using JetBrains.MelbeTra.VB.CodeStyleUI;
using JetBrains.MelbeTra.VB.Psi.CodeStyle;
using JetBrains.MelbeTra.VB.Psi.Impl;
using NUnit.Framework;
using TheShell = JetBrains.MelbeTra.Shell.Shell;

namespace JetBrains.MelbeTra.VBPsi.Tests
{
  /// <summary>
  /// The VB formatter on a parsed file: spaces, line breaks, blank lines and indent by the
  /// settings.
  /// </summary>
  [TestFixture]
  public class VBFormatterTest
  {
    /// <summary>
    /// Every line starts at column zero, with extra spaces between some tokens and none around some
    /// operators or commas; there are no blank lines.
    /// </summary>
    private const string BadlySpaced =
      "Imports System\n" +
      "Imports  System.Collections\n" +
      "Namespace   Shapes\n" +
      "Public   Class   Square\n" +
      "Inherits Shape\n" +
      "Private mySide   As Integer=0\n" +
      "Public   Sub   New(  ByVal side As Integer ,ByVal name   As String)\n" +
      "mySide=side*2+ 1\n" +
      "If   mySide>3 Then\n" +
      "Console.WriteLine( \"big\" , mySide )\n" +
      "Else\n" +
      "mySide =0\n" +
      "End If\n" +
      "For i As Integer=0 To 10\n" +
      "Select Case i\n" +
      "Case 1\n" +
      "x = i\n" +
      "End Select\n" +
      "Next\n" +
      "End Sub\n" +
      "Public ReadOnly Property Side() As Integer\n" +
      "Get\n" +
      "Return   mySide\n" +
      "End Get\n" +
      "End Property\n" +
      "End Class\n" +
      "End Namespace\n";

    /// <summary>
    /// With the default settings, each nesting level adds four spaces, and a Case body sits one
    /// level below its Case. Binary operators and '=' get single spaces, commas are followed by one
    /// space, and nothing goes inside parentheses. Blank lines are added after the Imports and
    /// before and after Sub New.
    /// </summary>
    private const string Formatted =
      "Imports System\n" +
      "Imports System.Collections\n" +
      "\n" +
      "Namespace Shapes\n" +
      "    Public Class Square\n" +
      "        Inherits Shape\n" +
      "        Private mySide As Integer = 0\n" +
      "\n" +
      "        Public Sub New(ByVal side As Integer, ByVal name As String)\n" +
      "            mySide = side * 2 + 1\n" +
      "            If mySide > 3 Then\n" +
      "                Console.WriteLine(\"big\", mySide)\n" +
      "            Else\n" +
      "                mySide = 0\n" +
      "            End If\n" +
      "            For i As Integer = 0 To 10\n" +
      "                Select Case i\n" +
      "                    Case 1\n" +
      "                        x = i\n" +
      "                End Select\n" +
      "            Next\n" +
      "        End Sub\n" +
      "\n" +
      "        Public ReadOnly Property Side() As Integer\n" +
      "            Get\n" +
      "                Return mySide\n" +
      "            End Get\n" +
      "        End Property\n" +
      "    End Class\n" +
      "End Namespace\n";

    /// <summary>
    /// The settings object passed in is changed, not copied, so callers should pass a fresh one.
    /// </summary>
    private static string Format(string text, VBFormatSettings settings)
    {
      // Makes the line breaks the formatter inserts the same "\n" that the expected strings use.
      settings.NEW_LINE = "\n";
      // ParseFile already asserts that the tree holds the whole input, so a lossy parse fails here
      // rather than in the comparison.
      TreeElement file = VBParserTest.ParseFile(text);
      // The formatter edits the tree itself; the result is read back from the same tree on the
      // next line.
      VBCodeFormatter.GetInstance(null).Format(file, new VBFormatProfile(settings, VBFormatProfile.ProfileOptions.FORMAT));
      return file.GetText();
    }

    [Test]
    public void LaysOutABadlySpacedFile()
    {
      Assert.AreEqual(Formatted, Format(BadlySpaced, new VBFormatSettings()));
      // Formatting the expected output again must give the same text, so the formatter is
      // idempotent on it.
      Assert.AreEqual(Formatted, Format(Formatted, new VBFormatSettings()), "a formatted file stays as it is");
    }

    [Test]
    public void FollowsTheSettings()
    {
      // Each line below changes one setting. Assignment loses its spaces ("a=1", "a=x") while '+'
      // still gets them ("x + y"), so binary operators are not governed by that setting. With no
      // space after a comma you get "Integer,ByVal", and "F (" comes from the method-parenthesis
      // setting. Two blank lines separate the field from the Sub, and the indent step is two
      // spaces.
      VBFormatSettings settings = new VBFormatSettings();
      settings.SPACE_AROUND_ASSIGNMENT_OP = false;
      settings.SPACE_AFTER_COMMA = false;
      settings.SPACE_BEFORE_METHOD_PARENTHESES = true;
      settings.BLANK_LINES_AROUND_INVOCABLE = 2;
      settings.INDENT_SIZE = 2;
      Assert.AreEqual(
        "Class C\n" +
        "  Private a As Integer=1\n" +
        "\n" +
        "\n" +
        "  Sub F (ByVal x As Integer,ByVal y As Integer)\n" +
        "    a=x + y\n" +
        "  End Sub\n" +
        "End Class\n",
        Format("Class C\nPrivate a As Integer = 1\nSub F( ByVal x As Integer, ByVal y As Integer )\na = x+y\nEnd Sub\nEnd Class\n", settings));
    }

    /// <summary>
    /// The code style pages' preview lays out an expression sample as an expression.
    /// </summary>
    [Test, Apartment(ApartmentState.STA)]
    public void PreviewFormatsAnExpressionSample()
    {
      // The preview needs the running shell with the VB language service's assembly loaded; the
      // test runs in an STA apartment.
      TheShell.InitUnitTestModel();
      TheShell.Instance.Startup();
      TheShell.Instance.LoadAssemblies(typeof(VBLanguageService).Assembly);
      try
      {
        // The preview is a nested type, reached by name with the "+" separator reflection uses for
        // nested types.
        Type type = typeof(VBCodeStylePage).Assembly.GetType("JetBrains.MelbeTra.VB.CodeStyleUI.VBCodeStylePageWithPreview+VBCodeStylePreview");
        CodeStylePreview preview = (CodeStylePreview) Activator.CreateInstance(type, new object[] {new TestSolution("")});
        XmlDocument data = new XmlDocument();
        // The EXPRESSION type makes the sample be laid out as an expression rather than as a file.
        data.LoadXml("<Preview type=\"EXPRESSION\">(a+b)*2</Preview>");
        preview.Show(new CodeStylePreviewData(data.DocumentElement), new VBFormatSettings());
        // The formatted text is read from CodeStylePreview's private myDocument field; the
        // expected result has single spaces around '+' and '*'.
        Assert.AreEqual("(a + b) * 2", ((JetBrains.MelbeTra.Editor.IDocument) typeof(CodeStylePreview).GetField("myDocument", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(preview)).GetText());
      }
      finally
      {
        // Released in finally so that a failed assertion does not leave the shell running for
        // later tests.
        TheShell.Release();
      }
    }
  }
}
