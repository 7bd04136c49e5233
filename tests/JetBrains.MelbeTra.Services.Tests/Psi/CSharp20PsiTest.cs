/*
 * Sets up a project with two extra sources: Generics.cs, and BoxPart.cs, which holds a second part
 * of Box<T>. It checks resolve and typing of generic types, member types through type arguments,
 * anonymous methods and partial classes. Node finds the tree node at a given occurrence of a text
 * in Generics.cs. Element climbs from that node to the outermost element of a given kind whose
 * text is exactly that text, and TypeOf reads an expression's type name through Element. Offsets
 * are taken from GenericsSource, so the parsed file must match that string character for
 * character.
 */
using System.Collections;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Util;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Services.Tests.Psi
{
  /// <summary>
  /// Resolve and types of C# 2.0 code in a project: generic types of the sources and of mscorlib
  /// with their type parameters (a generic delegate's in its signature), member types through the
  /// type arguments, anonymous methods and partial classes (two parts of one in a file).
  /// </summary>
  [TestFixture]
  public class CSharp20PsiTest : PsiProjectTestBase
  {
    /// <summary>
    /// Every snippet the tests look up must appear here exactly as written. Element uses the first
    /// occurrence, which is why each anonymous method uses its own parameter name (x, y, z, w).
    /// Shelf is split into two parts within this text, and Box into one part here and one in
    /// BoxPart.cs.
    /// </summary>
    private const string GenericsSource =
      "using System;\n" +
      "using System.Collections.Generic;\n" +
      "\n" +
      "namespace Sample\n" +
      "{\n" +
      "  public delegate int Transform(int value);\n" +
      "  public delegate bool Filter<T>(T item);\n" +
      "  public delegate T Echo<T>(T value);\n" +
      "\n" +
      "  public partial class Shelf<TBook>\n" +
      "  {\n" +
      "    public int Size;\n" +
      "  }\n" +
      "\n" +
      "  public partial class Shelf<TBook>\n" +
      "  {\n" +
      "    public int Find(Filter<TBook> filter) { return 0; }\n" +
      "  }\n" +
      "\n" +
      "  public partial class Box<T>\n" +
      "  {\n" +
      "    public T Value;\n" +
      "    public T Get() { return Value; }\n" +
      "  }\n" +
      "\n" +
      "  class Use\n" +
      "  {\n" +
      "    static int Apply(Transform transform, int value) { return transform(value); }\n" +
      "    Transform myField = delegate(int z) { return z; };\n" +
      "\n" +
      "    void Run(List<int> list, Dictionary<string, List<int>> map, Box<string> box, Shelf<string> shelf, int min)\n" +
      "    {\n" +
      "      object[] all = new object[] { list[0], map[\"a\"], map[\"a\"][1], list.ToArray(), box.Value, box.Get() };\n" +
      "      int twice = Apply(delegate(int x) { return x * 2; }, 3);\n" +
      "      Transform local = delegate(int y) { return y; };\n" +
      "      EventHandler handler = delegate(object sender, EventArgs e) { };\n" +
      "      local = delegate(int w) { return w; };\n" +
      "      foreach (KeyValuePair<string, List<int>> pair in map) { object key = pair.Key; }\n" +
      "      shelf.Find(delegate(string title) { return title.Length > min; });\n" +
      "    }\n" +
      "  }\n" +
      "}\n";

    private const string BoxPartSource =
      "using System;\n" +
      "\n" +
      "namespace Sample\n" +
      "{\n" +
      "  public partial class Box<T> : IComparable\n" +
      "  {\n" +
      "    public int Count;\n" +
      "    public int CompareTo(object other) { return Count - ((Box<T>) other).Count; }\n" +
      "  }\n" +
      "}\n";

    /// <summary>
    /// Alternating file name and file content.
    /// </summary>
    protected override string[] ExtraFiles
    {
      get { return new string[] {"Generics.cs", GenericsSource, "BoxPart.cs", BoxPartSource}; }
    }

    private ITreeNode Node(string text, int occurrence)
    {
      // Occurrence counts from zero, so 0 is the first match in GenericsSource.
      int start = OffsetOf(GenericsSource, text, occurrence);
      // The node covering the range may be a token inside the wanted element, which is why Element
      // climbs from it.
      return PsiFile("Generics.cs").ToTreeNode().FindNodeAt(new TextRange(start, start + text.Length));
    }

    /// <summary>The outermost element of the given kind spanning exactly the text.</summary>
    private IElement Element(string text, System.Type kind)
    {
      IElement element = null;
      // Climbs while the node text still equals the searched text and keeps the last element of
      // the kind it sees, so the outermost one wins. The climb stops at the first parent with more
      // text.
      for (ITreeNode node = Node(text, 0); node != null && node.GetText() == text; node = node.Parent)
        if (kind.IsInstanceOfType(node.ToElement()))
          element = node.ToElement();
      // Fails with the searched text as the message when no element of the kind spans it.
      Assert.IsNotNull(element, text);
      return element;
    }

    private string TypeOf(string text)
    {
      // Primitive types show as keywords and other types as namespace-qualified runtime names, for
      // example "int" and "System.Collections.Generic.List`1".
      return ((IExpression) Element(text, typeof (IExpression))).Type().GetLongPresentableName();
    }

    [Test]
    public void GenericTypes_ResolveWithTheirTypeParameters_ByRuntimeName()
    {
      IReferenceName list = (IReferenceName) Element("List<int>", typeof (IReferenceName));
      ITypeElement listType = (ITypeElement) list.Reference.Resolve();
      ITypeElement box = (ITypeElement) ((IReferenceName) Element("Box<string>", typeof (IReferenceName))).Reference.Resolve();

      // Runtime names carry a backtick and the number of type parameters.
      Assert.AreEqual("System.Collections.Generic.List`1", listType.CLRName);
      Assert.AreEqual("T", listType.TypeParameters[0].ShortName);
      Assert.AreEqual(new string[] {"TKey", "TValue"}, new string[] {
        ((ITypeElement) ((IReferenceName) Element("Dictionary<string, List<int>>", typeof (IReferenceName))).Reference.Resolve()).TypeParameters[0].ShortName,
        ((ITypeElement) ((IReferenceName) Element("Dictionary<string, List<int>>", typeof (IReferenceName))).Reference.Resolve()).TypeParameters[1].ShortName});
      Assert.AreEqual("Sample.Box`1", box.CLRName);
      // The cache returns the same object that resolve gives, not an equal copy.
      Assert.AreSame(listType, Manager.GetDeclarationsCache(DeclarationsCacheScope.SolutionScope(Solution, true)).GetTypeElementByCLRName("System.Collections.Generic.List`1"));
      // Inside Box<T>, the field's type is Box's own type parameter.
      ITypeOwner field = (ITypeOwner) box.GetMembers("Value")[0];
      Assert.AreSame(box.TypeParameters[0], ((IDeclaredType) field.Type).Resolve().DeclaredElement);
      // A generic delegate's signature names the delegate's own type parameter.
      IDelegate echo = (IDelegate) Node("Echo", 0).Parent.ToElement(), filter = (IDelegate) Node("Filter", 0).Parent.ToElement();
      Assert.AreSame(echo.TypeParameters[0], ((IDeclaredType) echo.ReturnType).Resolve().DeclaredElement);
      Assert.AreSame(echo.TypeParameters[0], ((IDeclaredType) echo.Parameters[0].Type).Resolve().DeclaredElement);
      Assert.AreSame(filter.TypeParameters[0], ((IDeclaredType) filter.Parameters[0].Type).Resolve().DeclaredElement);
    }

    [Test]
    public void MemberTypes_TakeTheTypeArgumentsOfTheQualifier()
    {
      IIndexer indexer = (IIndexer) ((IElementAccessExpression) Element("list[0]", typeof (IElementAccessExpression))).Reference.Resolve();

      // The indexer declared on List`1 returns its own type parameter, and the substitution to int
      // happens only in the expression's type on the next line.
      Assert.IsInstanceOf(typeof (ITypeParameter), ((IDeclaredType) indexer.Type).GetTypeElement());
      Assert.AreEqual("int", TypeOf("list[0]"));
      // A generic type with arguments is shown by its runtime name alone, without the arguments.
      Assert.AreEqual("System.Collections.Generic.List`1", TypeOf("map[\"a\"]"));
      Assert.AreEqual("int", TypeOf("map[\"a\"][1]"));
      Assert.AreEqual("int[]", TypeOf("list.ToArray()"));
      Assert.AreEqual("string", TypeOf("box.Value"));
      Assert.AreEqual("string", TypeOf("box.Get()"));
      // mscorlib also has a static class KeyValuePair; KeyValuePair<K, V> is KeyValuePair`2.
      Assert.AreEqual("string", TypeOf("pair.Key"));
    }

    [Test]
    public void AnonymousMethod_DeclaresItsParameters_AndConvertsToTheParameterDelegate()
    {
      IAnonymousMethodExpression method = (IAnonymousMethodExpression) Element("delegate(int x) { return x * 2; }", typeof (IAnonymousMethodExpression));
      // The first character of "x * 2" is the identifier x, and its parent is the reference
      // expression that resolves to the parameter.
      int at = OffsetOf(GenericsSource, "x * 2");
      IReferenceExpression x = (IReferenceExpression) PsiFile("Generics.cs").ToTreeNode().FindNodeAt(new TextRange(at, at + 1)).Parent.ToElement();

      Assert.AreSame(method.ParameterDeclarations[0].DeclaredElement, x.Reference.Resolve());
      // The signature node covers only the parenthesised parameter list.
      Assert.AreEqual("(int x)", ((IAnonymousMethodExpressionNode) method.ToTreeNode()).SignatureNode.GetText());
      // Passed to Apply(Transform, int), so it converts to Transform. The other three are assigned
      // to a Transform local or field.
      Assert.AreEqual("Sample.Transform", method.GetImplicitlyConvertedTo().GetLongPresentableName());
      foreach (string other in new string[] {"delegate(int y) { return y; }", "delegate(int z) { return z; }", "delegate(int w) { return w; }"})
        Assert.AreEqual("Sample.Transform", ((IExpression) Element(other, typeof (IAnonymousMethodExpression))).GetImplicitlyConvertedTo().GetLongPresentableName(), other);
      Assert.AreEqual("System.EventHandler", ((IExpression) Element("delegate(object sender, EventArgs e) { }", typeof (IAnonymousMethodExpression))).GetImplicitlyConvertedTo().GetLongPresentableName());
      IInvocationExpression apply = (IInvocationExpression) Element("Apply(delegate(int x) { return x * 2; }, 3)", typeof (IInvocationExpression));
      Assert.IsInstanceOf(typeof (IMethod), ((IReferenceExpression) apply.InvokedExpression).Reference.Resolve());
      // Find(Filter<TBook>), declared in the second part of Shelf<TBook> in the file, takes one for a Shelf<string>.
      IInvocationExpression find = (IInvocationExpression) Element("shelf.Find(delegate(string title) { return title.Length > min; })", typeof (IInvocationExpression));
      IDeclaredElement found = ((IReferenceExpression) find.InvokedExpression).Reference.Resolve();
      Assert.IsInstanceOf(typeof (IMethod), found);
      // Searches the whole solution. The first usage starts at "Find", not at "shelf.", so the
      // reference range covers only the name.
      IReference[] usages = Manager.Finder.FindReferences(found, SearchDomainFactory.CreateSearchDomain(Solution, false), NullProgressIndicator.INSTANCE);
      Assert.AreEqual(OffsetOf(GenericsSource, "Find(delegate"), usages[0].GetRange().StartOffset);
    }

    [Test]
    public void PartialModifier_MarksTheClass()
    {
      // The whole declaration text, from the modifiers to the closing brace, so the match is the
      // class declaration itself and not a part of it.
      IClassLikeDeclaration box = (IClassLikeDeclaration) Element("public partial class Box<T>\n  {\n    public T Value;\n    public T Get() { return Value; }\n  }", typeof (IClassLikeDeclaration));
      IClassLikeDeclaration use = (IClassLikeDeclaration) Node("Use", 0).Parent.ToElement();

      Assert.IsTrue(box.IsPartial);
      Assert.IsFalse(use.IsPartial);
      // The name identifier excludes the type parameter list.
      Assert.AreEqual("Box", ((IClassLikeDeclarationNode) box.ToTreeNode()).NameIdentifier.GetText());
    }

    [Test]
    public void PartialClass_IsDeclaredByAllItsParts_WithTheirMembersAndBaseTypes()
    {
      ITypeElement box = (ITypeElement) ((IReferenceName) Element("Box<string>", typeof (IReferenceName))).Reference.Resolve();

      // One declaration from each of the two files.
      Assert.AreEqual(2, box.GetDeclarations().Length);
      // Count comes from the BoxPart.cs part and Value from the Generics.cs part, each found once
      // on the merged type.
      Assert.AreEqual(1, box.GetMembers("Count").Length);
      Assert.AreEqual(1, box.GetMembers("Value").Length);
      ArrayList superTypes = new ArrayList();
      foreach (IDeclaredType superType in box.GetSuperTypes())
        superTypes.Add(superType.GetLongPresentableName());
      // object as the implicit base class, then IComparable from the BoxPart.cs part, in that
      // order.
      Assert.AreEqual(new string[] {"object", "System.IComparable"}, superTypes.ToArray(typeof (string)));
    }
  }
}
