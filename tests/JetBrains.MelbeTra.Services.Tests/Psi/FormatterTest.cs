/*
 * Adds two badly laid-out files to the sample project through ExtraFiles, formats their PSI trees
 * in place and compares the resulting text. The default profile rewrites spacing, brace placement,
 * blank lines and line endings, turning \n into \r\n, and maps a caret offset to the same token.
 * The indent profile changes leading whitespace only. A third test formats a lone statement with
 * settings that remove if/else braces.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Services.Tests.Psi
{
  /// <summary>
  /// CodeFormatter.FormatFile on badly laid out project files, with the default and the indent-only
  /// profiles.
  /// </summary>
  [TestFixture]
  public class FormatterTest : PsiProjectTestBase
  {
    /// <summary>
    /// Mixes misplaced braces, missing and extra spaces, uneven indents, a leading space before
    /// using, \n line endings and a trailing blank line; the expected output has \r\n endings and
    /// no trailing newline.
    /// </summary>
    private const string MessySource =
      "  using System;\n" +
      "namespace Sample {\n" +
      "public class Messy{\n" +
      "        private int myValue;\n" +
      "public int Twice(int a){\n" +
      "if(a>0)\n" +
      "{ myValue=a*2;\n" +
      "}\n" +
      "   else\n" +
      "  {\n" +
      "myValue = Math.Max( a,0 );\n" +
      "}\n" +
      "        return myValue;\n" +
      "  }\n" +
      "}\n" +
      "}\n\n";

    /// <summary>
    /// Already has \r\n endings and no trailing newline, so only indentation is wrong; a*2 is left
    /// unspaced so the indent-only test can show that spacing is not touched.
    /// </summary>
    private const string ShiftedSource =
      "namespace Sample\r\n" +
      "{\r\n" +
      "public class Shifted\r\n" +
      "  {\r\n" +
      "public int Twice(int a)\r\n" +
      "      {\r\n" +
      "return a*2;\r\n" +
      "    }\r\n" +
      "}\r\n" +
      "}";

    /// <summary>
    /// Name and text pairs, appended by the base class after Shapes.cs and Square.cs.
    /// </summary>
    protected override string[] ExtraFiles
    {
      get { return new string[] {"Messy.cs", MessySource, "Shifted.cs", ShiftedSource}; }
    }

    [Test]
    public void FormatFileFollowsTheProfile()
    {
      IFileNode fileNode = (IFileNode) PsiFile("Messy.cs").ToTreeNode();
      // The caret is the offset of "return" in the unformatted text; FormatFile returns where that
      // position ends up, and the assertion after the expected text checks it still lands on
      // "return".
      int caret = CodeFormatter.FormatFile(fileNode, MessySource.IndexOf("return"), CodeFormatter.DEFAULT_PROFILE);
      // Default settings: braces on the next line, four-space indents, spaces around binary
      // operators and after commas and keywords, a blank line around the namespace and members.
      Assert.AreEqual(
        "using System;\r\n" +
        "\r\n" +
        "namespace Sample\r\n" +
        "{\r\n" +
        "    public class Messy\r\n" +
        "    {\r\n" +
        "        private int myValue;\r\n" +
        "\r\n" +
        "        public int Twice(int a)\r\n" +
        "        {\r\n" +
        "            if (a > 0)\r\n" +
        "            {\r\n" +
        "                myValue = a * 2;\r\n" +
        "            }\r\n" +
        "            else\r\n" +
        "            {\r\n" +
        "                myValue = Math.Max(a, 0);\r\n" +
        "            }\r\n" +
        "            return myValue;\r\n" +
        "        }\r\n" +
        "    }\r\n" +
        "}", fileNode.GetText());
      Assert.AreEqual(fileNode.GetText().IndexOf("return"), caret);
    }

    [Test]
    public void IndentProfileOnlyReindentsLines()
    {
      IFileNode fileNode = (IFileNode) PsiFile("Shifted.cs").ToTreeNode();
      // -1 is passed as the caret, and the returned value is not checked.
      CodeFormatter.FormatFile(fileNode, -1, CodeFormatter.INDENT_PROFILE);
      Assert.AreEqual(
        "namespace Sample\r\n" +
        "{\r\n" +
        "    public class Shifted\r\n" +
        "    {\r\n" +
        "        public int Twice(int a)\r\n" +
        "        {\r\n" +
        "            return a*2;\r\n" +
        "        }\r\n" +
        "    }\r\n" +
        "}", fileNode.GetText());
    }
    /// <summary>
    /// Braces set to be removed: the block's comment and statement come out in their own order.
    /// </summary>
    [Test]
    public void RemovedBracesKeepTheOrderOfTheBlock()
    {
      // The brace setting is changed on a clone rather than on DEFAULT_PROFILE.Settings, which
      // FormatFileFollowsTheProfile also formats with.
      FormatSettings settings = (FormatSettings) CodeFormatter.DEFAULT_PROFILE.Settings.Clone();
      settings.FORCE_IFELSE_BRACES_STYLE = ForceBraceStyle.ALWAYS_REMOVE;
      // An outer block holding an if whose braced body has a comment followed by an assignment.
      ITreeNode statement = Manager.ElementFactory.CreateStatement("{\nif (a > 0)\n{\n/* twice */\nb = a * 2;\n}\n}").ToTreeNode();
      CodeFormatter.Format(statement, new CodeFormatter.FormatProfile(settings, CodeFormatter.ProfileOptions.FORMAT));
      string text = statement.GetText();
      // Substring(1) skips the outer block's own opening brace, so any remaining "{" means the
      // if's braces survived.
      StringAssert.DoesNotContain("{", text.Substring(1));
      // The formatted text is the failure message, so a wrong order shows what was produced.
      Assert.Less(text.IndexOf("/* twice */"), text.IndexOf("b = a * 2;"), text);
    }
  }
}
