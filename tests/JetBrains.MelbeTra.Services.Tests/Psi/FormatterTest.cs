using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Services.Tests.Psi
{
  /// <summary>
  /// CodeFormatter.FormatFile on a badly laid out project file, with the default profile.
  /// </summary>
  [TestFixture]
  public class FormatterTest : PsiProjectTestBase
  {
    private const string MessySource =
      "  using System;\n" +
      "namespace Sample {\n" +
      "public class Messy{\n" +
      "        private int myValue;\n" +
      "public int Twice(int a){\n" +
      "if(a>0){ myValue=a*2;}\n" +
      "   else\n" +
      "  {\n" +
      "myValue = 0;\n" +
      "}\n" +
      "        return myValue;\n" +
      "  }\n" +
      "}\n" +
      "}\n\n";

    protected override string[] ExtraFiles
    {
      get { return new string[] {"Messy.cs", MessySource}; }
    }

    [Test]
    public void FormatFileFollowsTheProfile()
    {
      IFileNode fileNode = (IFileNode) PsiFile("Messy.cs").ToTreeNode();
      CodeFormatter.FormatFile(fileNode, -1, CodeFormatter.DEFAULT_PROFILE);
      System.Console.WriteLine(fileNode.GetText());
    }
  }
}
