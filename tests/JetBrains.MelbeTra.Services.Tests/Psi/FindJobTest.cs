/*
 * Checks the finder against the two-file sample project from the base class: references to a
 * method and to a constructor, inheritors of an interface, members implementing an interface
 * method, and base elements of an override. Each test looks up a declared element by name in a
 * file's PSI and runs a finder call over a search domain built from the test solution. It then
 * compares counts, project items, offsets or a sorted, comma-joined list of names.
 */
using System.Collections;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Services.Tests.Psi
{
  /// <summary>
  /// The finder (PsiManager.Finder) over the sample project: usages, inheritors, implementing
  /// members and base elements.
  /// </summary>
  [TestFixture]
  public class FindJobTest : PsiProjectTestBase
  {
    /// <summary>
    /// Finds the declaration with the given name in the file's PSI and returns the element it
    /// declares.
    /// </summary>
    private IDeclaredElement Declared(string file, string name)
    {
      return Declarations.Find(PsiFile(file), name).DeclaredElement;
    }

    /// <summary>
    /// A new search domain is built from the test solution on every access.
    /// </summary>
    private ISearchDomain Domain
    {
      get { return SearchDomainFactory.CreateSearchDomain(Solution, false); }
    }

    /// <summary>
    /// Reduces finder output to one comparable string, so the tests do not depend on the order
    /// results arrive in. A result is either a declared element or an ElementFindResultItem
    /// wrapping one; anything else falls back to ToString. A member prints as Type.Member, for
    /// example "Square.Area". An element with no containing type prints its short name, for example
    /// "Shape".
    /// </summary>
    private static string Names(object[] results)
    {
      ArrayList names = new ArrayList();
      foreach (object result in results)
      {
        IDeclaredElement element = result as IDeclaredElement;
        if (element == null && result is ElementFindResultItem)
          element = ((ElementFindResultItem) result).DeclaredElement;
        names.Add(element == null ? result.ToString() : element.GetContainingType() == null ? element.ShortName : element.GetContainingType().ShortName + "." + element.ShortName);
      }
      names.Sort();
      return string.Join(",", (string[]) names.ToArray(typeof (string)));
    }

    [Test]
    public void UsagesOfAMethod()
    {
      // Describe is declared in Shapes.cs and called only in Square's Main, as square.Describe(2),
      // so exactly one reference is expected, starting at the first "Describe" in SquareSource.
      IReference[] references = Manager.Finder.FindReferences(Declared("Shapes.cs", "Describe"), Domain, NullProgressIndicator.INSTANCE);
      Assert.AreEqual(1, references.Length);
      Assert.AreEqual(Item("Square.cs"), references[0].GetElement().GetContainingFile().ProjectItem);
      Assert.AreEqual(OffsetOf(SquareSource, "Describe"), references[0].GetRange().StartOffset);
    }

    [Test]
    public void UsagesOfAConstructorWhoseClassHasInheritors()
    {
      // Shape has a single constructor, and its only use is base("square") in Square's
      // constructor; the calls to new Square(...) name Square's own constructor, not this one.
      IConstructor constructor = ((ITypeElement) Declared("Shapes.cs", "Shape")).Constructors[0];
      IReference[] references = Manager.Finder.FindReferences(constructor, Domain, NullProgressIndicator.INSTANCE);
      Assert.AreEqual(1, references.Length);
      Assert.AreEqual(Item("Square.cs"), references[0].GetElement().GetContainingFile().ProjectItem);
    }

    [Test]
    public void InheritorsAndImplementingMembers()
    {
      FindResultConsumer inheritors = new FindResultConsumer();
      // Shape implements IShape directly and Square inherits it through Shape, so both appear.
      Manager.Finder.FindInheritors((ITypeElement) Declared("Shapes.cs", "IShape"), Domain, inheritors, NullProgressIndicator.INSTANCE);
      Assert.AreEqual("Shape,Square", Names(inheritors.GetResults()));

      IShapeArea area = new IShapeArea(this);
      FindResultConsumer implementing = new FindResultConsumer();
      Manager.Finder.FindImplementingMembers((IOverridableMember) area.Element, Domain, implementing, false, NullProgressIndicator.INSTANCE);
      Assert.AreEqual("Shape.Area,Square.Area", Names(implementing.GetResults()));
    }

    [Test]
    public void BaseElementsOfAnOverride()
    {
      // Square.Area overrides the abstract Shape.Area, and the expected base list holds Shape.Area
      // alone.
      IDeclaredElement squareArea = Declared("Square.cs", "Area");
      Assert.AreEqual("Shape.Area", Names(Manager.Finder.FindBaseElements(squareArea)));
    }

    /// <summary>IShape.Area, the first Area declared in Shapes.cs.</summary>
    private class IShapeArea
    {
      public IDeclaredElement Element;
      public IShapeArea(FindJobTest test)
      {
        ITypeElement shape = (ITypeElement) test.Declared("Shapes.cs", "IShape");
        // IShape declares one Area, so index 0 is that method.
        Element = shape.GetMembers("Area")[0];
      }
    }
  }
}
