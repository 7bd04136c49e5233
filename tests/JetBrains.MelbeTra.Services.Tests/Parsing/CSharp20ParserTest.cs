/*
 * Parses one C# 2.0 source with the full parser and walks the whole tree, recording each element
 * type it meets and each error element with its offset. The test requires the tree text to equal
 * the source exactly, no errors, and at least one node of each listed generic and anonymous-method
 * element type.
 */
using System.Collections;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl.Tree;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Services.Tests.Parsing
{
  /// <summary>
  /// The C# 2.0 constructs in the one C# parser: generics (type parameters, constraints, type
  /// arguments in types and in expressions), anonymous methods and the partial modifier.
  /// </summary>
  [TestFixture]
  public class CSharp20ParserTest
  {
    /// <summary>
    /// Some lines target parser ambiguities. "a &lt; b, more = a &gt; b" must stay two comparisons,
    /// and "&gt;&gt;" after nested type arguments must close two lists. Also covered are a cast to
    /// a generic type, an argument-less "delegate { }", and "partial" used as a variable name.
    /// </summary>
    private const string Source =
      "using System;\n" +
      "using System.Collections.Generic;\n" +
      "namespace Sample\n" +
      "{\n" +
      "  public delegate T Transform<T>(T value) where T : struct;\n" +
      "  public interface IBox<T> { T Get(); }\n" +
      "  public partial class Box<K, V> : List<KeyValuePair<K, V>>, IBox<V> where K : class, IComparable<K>, new() where V : struct\n" +
      "  {\n" +
      "    private Dictionary<string, List<V>> myMap = new Dictionary<string, List<V>>();\n" +
      "    private Transform<int> myTwice = delegate(int x) { return x * 2; };\n" +
      "    public V Get() { return myMap[\"a\"][0]; }\n" +
      "    public static T First<T>(List<T> items) where T : IComparable<T> { return items[0]; }\n" +
      "    public void Run(int a, int b)\n" +
      "    {\n" +
      "      List<List<int>> nested = new List<List<int>>();\n" +
      "      Dictionary<string, List<int>>[] maps = null;\n" +
      "      int first = First<int>(nested[0]) + Box<K, V>.First<int>(new List<int>());\n" +
      "      bool less = a < b, more = a > b;\n" +
      "      object o = (List<int>) null;\n" +
      "      Type t = typeof(Dictionary<int, string>);\n" +
      "      EventHandler h = delegate { a++; };\n" +
      "      Transform<int> f = delegate(int y) { return y + a; };\n" +
      "      foreach (KeyValuePair<K, V> pair in this) { }\n" +
      "      int partial = 1;\n" +
      "    }\n" +
      "  }\n" +
      "  partial struct Point { }\n" +
      "  partial interface IShape { }\n" +
      "}\n";

    private static void Collect(ITreeNode node, Hashtable kinds, ArrayList errors)
    {
      // Only one node is kept per element type, and a later node overwrites an earlier one, so
      // only the presence of the key matters. The cast to short matters because Hashtable compares
      // boxed keys: a boxed int would not match a short key.
      kinds[(short) ((TreeElement) node).type] = node;
      if (node is IErrorElementNode)
        errors.Add(((IErrorElementNode) node).ErrorDescription + " at " + node.GetStartOffset());
      for (ITreeNode child = node.FirstChild; child != null; child = child.NextSibling)
        Collect(child, kinds, errors);
    }

    [Test]
    public void FullParse_BuildsTheCSharp20Kinds_WithNoErrors()
    {
      IFileNode file = ParserService.ParseFileEx(Source.ToCharArray(), LanguageType.CSHARP, true);
      Hashtable kinds = new Hashtable();
      ArrayList errors = new ArrayList();
      Collect(file, kinds, errors);

      // Equal text shows that no characters were dropped or duplicated while building the tree.
      Assert.AreEqual(Source, file.GetText());
      Assert.IsEmpty(errors, string.Join("\n", (string[]) errors.ToArray(typeof(string))));
      foreach (short kind in new short[] {ElementType.TYPE_ARGUMENT_LIST, ElementType.TYPE_PARAMETER_LIST,
        ElementType.TYPE_PARAMETER_DECLARATION, ElementType.TYPE_PARAMETER_CONSTRAINTS_CLAUSE, ElementType.ANONYMOUS_METHOD_EXPRESSION})
        Assert.IsTrue(kinds.ContainsKey(kind), kind + " not built");
    }
  }
}
