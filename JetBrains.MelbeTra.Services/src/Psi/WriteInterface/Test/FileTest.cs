/*
 * Tests adding a using directive: the processor builds a directive for System.Diagnostics through
 * the file's element factory and inserts it as an import, and each test runs it over one data file
 * through DoTest.
 */
using JetBrains.MelbeTra.Psi;

using NUnit.Framework;

namespace JetBrains.MelbeTra.Psi.WriteInterface.Test
{
  [TestFixture]
  public class FileTest : BaseWriteInterfaceTest
  {
    protected override string LocalTestDataPath
    {
      get
      {
        return "psi\\writeInterface\\file";
      }
    }

    private void AddStringUsingProcessor(ITreeNode node)
    {
      // The node only serves to reach its file; where it sits inside the file plays no part in
      // what is added.
      IFile file = node.ToElement().GetContainingFile();
      IUsingDirective usingDirective = file.GetManager().ElementFactory.CreateUsingDirective("System.Diagnostics");
      // The anchor argument is null, so no existing import is named as the insertion point.
      file.AddImportBefore(usingDirective, null);
    }

    [Test]
    public void testAddStringUsing01()
    {
      DoTest("addStringUsing01.cs", new TestProcessor(AddStringUsingProcessor));
    }

    [Test]
    public void testAddStringUsing02()
    {
      DoTest("addStringUsing02.cs", new TestProcessor(AddStringUsingProcessor));
    }
  }
}
