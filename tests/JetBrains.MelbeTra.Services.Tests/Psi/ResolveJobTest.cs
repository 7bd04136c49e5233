using JetBrains.MelbeTra.Psi;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Services.Tests.Psi
{
  [TestFixture]
  public class ResolveJobTest : PsiProjectTestBase
  {
    private static void Dump(ITreeNode node)
    {
      if (!(node is IElement)) System.Console.WriteLine("NOT IElement: " + node.GetType().FullName + " " + node.GetText());
      for (ITreeNode child = node.FirstChild; child != null; child = child.NextSibling) Dump(child);
    }

    [Test]
    public void EveryReferenceResolves()
    {
      IFile file = PsiFile("Square.cs");
      Dump(file.ToTreeNode());
      IReference[] references = AllReferences(file);
      foreach (IReference reference in references)
      {
        IDeclaredElement element = reference.Resolve();
        System.Console.WriteLine(reference.GetName() + " " + reference.GetRange() + " -> " + (element == null ? "null " + reference.CheckResolveResult() : element.GetElementType() + " " + element.ToString()));
      }
    }
  }
}
