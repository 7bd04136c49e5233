/*
 * Checks that references in Square.cs resolve to their declarations: a namespace alias, types,
 * members and overloads from the framework metadata, members declared in Shapes.cs, a constant and
 * a parameter. A separate file adds a call to an undeclared name to show how a failed resolve is
 * reported. References are found by locating a text's occurrence in the source and asking the PSI
 * tree for the reference at that offset.
 */
using System.Collections;
using JetBrains.MelbeTra.Psi;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Services.Tests.Psi
{
  /// <summary>
  /// References of the sample project resolve through PsiManager, the declarations cache and the
  /// PSI of mscorlib and System built from their metadata.
  /// </summary>
  [TestFixture]
  public class ResolveJobTest : PsiProjectTestBase
  {
    /// <summary>
    /// Undefined is declared nowhere in the project or the referenced assemblies.
    /// </summary>
    private const string BrokenSource =
      "namespace Sample\n" +
      "{\n" +
      "  class Broken\n" +
      "  {\n" +
      "    void Run() { Undefined.Call(); }\n" +
      "  }\n" +
      "}\n";

    protected override string[] ExtraFiles
    {
      get { return new string[] {"Broken.cs", BrokenSource}; }
    }

    private IDeclaredElement ResolveAt(string text, int occurrence)
    {
      // Adds one to the text's start so the offset falls inside the name rather than at its first
      // character.
      IReference reference = PsiFile("Square.cs").ToTreeNode().FindReferenceAt(OffsetOf(SquareSource, text, occurrence) + 1);
      Assert.IsNotNull(reference, text);
      return reference.Resolve();
    }

    [Test]
    public void EveryReferenceResolvesToItsDeclaration()
    {
      // The message gives the name and range of the reference that failed to resolve.
      foreach (IReference reference in AllReferences(PsiFile("Square.cs")))
        Assert.IsNotNull(reference.Resolve(), reference.GetName() + " at " + reference.GetRange());

      // The alias names the namespace; the overload follows the argument type.
      Assert.AreEqual("System.Collections", ((INamespace) ResolveAt("Col.", 0)).QualifiedName);
      // ToString of a resolved element shows its kind and qualified name.
      Assert.AreEqual("Class(qualifiedName:System.Collections.ArrayList)", ResolveAt("ArrayList", 0).ToString());
      // The first WriteLine gets Describe's string result, so the string overload is chosen.
      Assert.AreEqual("Method(qualifiedName:System.Console.WriteLine(string))", ResolveAt("WriteLine", 0).ToString());
      // The second WriteLine gets Math.Max's int result, so the int overload is chosen.
      Assert.AreEqual("Method(qualifiedName:System.Console.WriteLine(int))", ResolveAt("WriteLine", 1).ToString());
      Assert.AreEqual("Method(qualifiedName:System.Math.Max(int,int))", ResolveAt("Max", 0).ToString());
      // args is a string[], so Length resolves to the property declared on System.Array.
      Assert.AreEqual("Property(qualifiedName:System.Array.Length)", ResolveAt("Length", 0).ToString());

      // Source members: an inherited method declared in the other file, and a constant.
      IDeclaredElement describe = ResolveAt("Describe", 0);
      Assert.AreEqual(DeclaredElementType.METHOD, describe.GetElementType());
      Assert.AreEqual("Shape", describe.GetContainingType().ShortName);
      // Describe is called on a Square but declared in Shape, so its declaration lives in
      // Shapes.cs.
      Assert.AreEqual(Item("Shapes.cs"), describe.GetDeclarations()[0].GetContainingFile().ProjectItem);
      // The second "Max" is Shape.Max, the source constant, not Math.Max.
      Assert.IsInstanceOf(typeof (IConstant), ResolveAt("Max", 1));
      Assert.AreEqual(DeclaredElementType.PARAMETER, ResolveAt("side;", 0).GetElementType());
    }

    [Test]
    public void UnresolvableNameIsReported()
    {
      // The reference is still found and named even though nothing declares it.
      IReference reference = PsiFile("Broken.cs").ToTreeNode().FindReferenceAt(OffsetOf(BrokenSource, "Undefined") + 1);
      Assert.AreEqual("Undefined", reference.GetName());
      Assert.IsNull(reference.Resolve());
      // CheckResolveResult reports the failure as NOT_RESOLVED, while Resolve gives null.
      Assert.AreEqual(ResolveErrorType.NOT_RESOLVED, reference.CheckResolveResult());
    }
  }
}
