/*
 * Tests the VB parser through one language service created and initialised once for the whole
 * class. Parser builds a fresh lexer and parser for each text, so no state carries between parses.
 * ParseFile also checks that the tree keeps the whole input. The walkers Collect, Render, FindKind
 * and CollectInactive all go depth-first over firstChild and nextSibling. Collect gathers node
 * kinds and error elements, and Render prints a tree as nested KIND(...) text for exact
 * comparison. ParseFile and FindKind are internal so that the formatter and statement-edit
 * fixtures can parse the same way.
 */
using System.Collections;
using System.Text;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl.Tree;
using JetBrains.MelbeTra.VB.Psi;
using JetBrains.MelbeTra.VB.Psi.Impl;
using NUnit.Framework;
using IBlockNode = JetBrains.MelbeTra.VB.Psi.IBlockNode;
using IClassDeclarationNode = JetBrains.MelbeTra.VB.Psi.IClassDeclarationNode;
using IIfStatementNode = JetBrains.MelbeTra.VB.Psi.IIfStatementNode;
using INamespaceDeclarationNode = JetBrains.MelbeTra.VB.Psi.INamespaceDeclarationNode;

namespace JetBrains.MelbeTra.VBPsi.Tests
{
  /// <summary>
  /// The VB parser through the language service: trees of every construct, the tree's node
  /// interfaces, operator precedence, the preprocessor, error recovery and the entry points.
  /// </summary>
  [TestFixture]
  public class VBParserTest
  {
    /// <summary>The VB 8 constructs that have a node kind.</summary>
    private const string Source =
      "#Const DEBUG = True\n" +
      "Option Explicit On\n" +
      "Imports System.Collections.Generic\n" +
      "<Assembly: CLSCompliant(True)>\n" +
      "#Region \"Types\"\n" +
      "Public Delegate Function Handler(ByVal sender As Object, ByRef count As Integer) As Boolean\n" +
      "Public Enum Color As Byte\n" +
      "  Red = 1\n" +
      "  Green\n" +
      "End Enum\n" +
      "Public Interface IShape\n" +
      "  Inherits IDisposable\n" +
      "  ReadOnly Property Area() As Integer\n" +
      "  Sub Draw(ByVal x As Integer)\n" +
      "  Event Changed As EventHandler\n" +
      "End Interface\n" +
      "#End Region\n" +
      "<Serializable()> _\n" +
      "Public Structure Point\n" +
      "  Public X, Y As Integer\n" +
      "  Public Shared Operator +(ByVal a As Point, ByVal b As Point) As Point\n" +
      "    Return New Point()\n" +
      "  End Operator\n" +
      "End Structure\n" +
      "Public MustInherit Class Shape(Of T As {Class, New})\n" +
      "  Implements IShape\n" +
      "  Private Declare Function Beep Lib \"kernel32\" (ByVal f As Integer) As Integer\n" +
      "  Public Event Changed As EventHandler Implements IShape.Changed\n" +
      "  Private WithEvents myTimer As Timer\n" +
      "  Private myItems As New List(Of T)\n" +
      "  Public MustOverride ReadOnly Property Area() As Integer Implements IShape.Area\n" +
      "  Public Property Name() As String\n" +
      "    Get\n" +
      "      Return myName\n" +
      "    End Get\n" +
      "    Set(ByVal value As String)\n" +
      "      myName = value\n" +
      "    End Set\n" +
      "  End Property\n" +
      "  Protected Overridable Sub Draw(ByVal x As Integer, Optional ByVal y As Integer = 0, ByVal ParamArray rest() As Object) Implements IShape.Draw\n" +
      "    Dim a() As Integer = {1, 2, 3}\n" +
      "    Dim s As String = \"a\" & CStr(x) & \"b\"\n" +
      "    ReDim Preserve a(10)\n" +
      "    For i As Integer = 0 To 10 Step 2\n" +
      "      If i Mod 2 = 0 Then Continue For\n" +
      "      Console.WriteLine(i)\n" +
      "    Next i\n" +
      "    For Each item As T In myItems\n" +
      "      Exit For\n" +
      "    Next\n" +
      "    Do While x > 0\n" +
      "      x -= 1\n" +
      "    Loop\n" +
      "    Do\n" +
      "      x += 1\n" +
      "    Loop Until x >= 10\n" +
      "    While x < 20\n" +
      "      x = x + 1\n" +
      "    End While\n" +
      "    Select Case x\n" +
      "      Case 1, 2 To 5\n" +
      "        x = 0\n" +
      "      Case Is > 10\n" +
      "        x = 1\n" +
      "      Case Else\n" +
      "        x = 2\n" +
      "    End Select\n" +
      "    Try\n" +
      "      Throw New Exception(\"x\")\n" +
      "    Catch ex As Exception When x > 0\n" +
      "      Console.WriteLine(ex.Message)\n" +
      "    Finally\n" +
      "      x = 0\n" +
      "    End Try\n" +
      "    With myItems\n" +
      "      .Clear()\n" +
      "    End With\n" +
      "    Using r As New System.IO.StringReader(s)\n" +
      "      SyncLock Me\n" +
      "        x = CType(r.Peek(), Integer)\n" +
      "      End SyncLock\n" +
      "    End Using\n" +
      "    If TypeOf s Is String AndAlso Not s Is Nothing Then\n" +
      "      AddHandler Changed, AddressOf OnChanged\n" +
      "      RaiseEvent Changed(Me, EventArgs.Empty)\n" +
      "    ElseIf x <> 3 Then\n" +
      "      x = DirectCast(TryCast(s, Object), String).Length\n" +
      "    Else\n" +
      "      Call Draw(x:=1)\n" +
      "    End If\n" +
      "#If DEBUG Then\n" +
      "    Console.WriteLine(GetType(T).Name)\n" +
      "#Else\n" +
      "    this is not code\n" +
      "#End If\n" +
      "    On Error GoTo Handler\n" +
      "    Erase a\n" +
      "Handler:\n" +
      "    Resume Next\n" +
      "  End Sub\n" +
      "  Private Sub OnChanged(ByVal sender As Object, ByVal e As EventArgs) Handles myTimer.Tick\n" +
      "  End Sub\n" +
      "  Public Shared Function Max(Of U)(ByVal a As U) As U\n" +
      "    Return a\n" +
      "  End Function\n" +
      "End Class\n" +
      "Module Program\n" +
      "  Sub Main()\n" +
      "    Dim p As Point = New Point()\n" +
      "    Dim a As Integer() = New Integer() {1, 2}, b(5) As String, c As New List(Of String)(10)\n" +
      "    Dim d As Date = #1/2/2007#\n" +
      "    Dim h As Integer = &HFF + 1L\n" +
      "    Dim ch As Char = \"a\"c\n" +
      "    If a Is Nothing Then Exit Sub Else a = Nothing\n" +
      "    Dim t As Object = dict!key\n" +
      "    Dim n As Integer = Me.GetHashCode() + _\n" +
      "      MyBase.GetHashCode()\n" +
      "    Dim arr(,) As Integer = New Integer(2, 3) {}\n" +
      "    GoTo done\n" +
      "    Stop\n" +
      "done:\n" +
      "    Return\n" +
      "  End Sub\n" +
      "  Public Custom Event Moved As EventHandler\n" +
      "    AddHandler(ByVal value As EventHandler)\n" +
      "    End AddHandler\n" +
      "    RemoveHandler(ByVal value As EventHandler)\n" +
      "    End RemoveHandler\n" +
      "    RaiseEvent(ByVal sender As Object, ByVal e As EventArgs)\n" +
      "    End RaiseEvent\n" +
      "  End Event\n" +
      "  Default Public ReadOnly Property Item(ByVal i As Integer) As String\n" +
      "    Get\n" +
      "      Return CStr(i)\n" +
      "    End Get\n" +
      "  End Property\n" +
      "  Public Sub New()\n" +
      "    MyBase.New()\n" +
      "  End Sub\n" +
      "End Module\n";

    /// <summary>
    /// Set once, when the class is first used, and shared by every test here and by the other
    /// fixtures that call ParseFile.
    /// </summary>
    private static readonly VBLanguageService ourService = Register();

    /// <summary>
    /// The service registers .vb and VBASIC with the core, as the shell component does at start.
    /// </summary>
    private static VBLanguageService Register()
    {
      VBLanguageService service = new VBLanguageService();
      // Init is what registers .vb and VBASIC. The ParserService call with LanguageType.VBASIC in
      // LanguageServiceParsesEachCapability depends on it having run.
      service.Init();
      return service;
    }

    private static IVBParser Parser(string text)
    {
      // The second argument of CreateParser is null. The cast to IVBParser gives access to
      // ParseFile, ParseExpression and ParseBlock.
      return (IVBParser) ourService.CreateParser(ourService.CreateLexer(text.ToCharArray()), null);
    }

    internal static TreeElement ParseFile(string text)
    {
      TreeElement file = (TreeElement) Parser(text).ParseFile();
      // The tree's text must equal the input character for character, so whitespace, directives,
      // inactive branches and skipped error text all have to stay in the tree.
      Assert.AreEqual(text, file.GetText(), "the tree holds the whole text");
      return file;
    }

    /// <summary>
    /// kinds is used as a set of type names, so repeated kinds are harmless. Each error becomes
    /// "offset description: 'text'", for example "61 Identifier expected: 'As)'".
    /// </summary>
    private static void Collect(TreeElement node, Hashtable kinds, ArrayList errors)
    {
      kinds[node.type.ToString()] = true;
      // An error element is recorded, and its children are still walked below.
      if (node is IErrorElementNode)
        errors.Add(node.GetTreeStartOffset() + " " + ((IErrorElementNode) node).ErrorDescription + ": '" + node.GetText() + "'");
      CompositeElement composite = node as CompositeElement;
      // Leaves are not composites, so the recursion stops at them.
      if (composite != null)
        for (TreeElement child = composite.firstChild; child != null; child = child.nextSibling)
          Collect(child, kinds, errors);
    }

    /// <summary>
    /// Composites as KIND(child, ...), names and literals as their text, whitespace left out.
    /// </summary>
    private static string Render(TreeElement node)
    {
      string kind = node.type.ToString();
      // Leaves, identifiers, literals and plain names (a reference expression whose first child is
      // an identifier) print as their trimmed text, so "a" renders as "a" and not as
      // REFERENCE_EXPRESSION(a). A qualified reference such as "f(1)(2).g" starts with an index
      // expression and so stays composite. The cast assumes a REFERENCE_EXPRESSION is a composite.
      if (node is LeafElement || kind == "V_B_IDENTIFIER" || kind == "LITERAL_EXPRESSION" ||
          (kind == "REFERENCE_EXPRESSION" && ((CompositeElement) node).firstChild.type.ToString() == "V_B_IDENTIFIER"))
        return node.GetText().Trim();
      // For example, "a ^ 2" gives "EXPONENTIATION_EXPRESSION(a, ^, 2)": the kind, then its
      // children in order.
      StringBuilder result = new StringBuilder(kind).Append('(');
      bool first = true;
      for (TreeElement child = ((CompositeElement) node).firstChild; child != null; child = child.nextSibling)
      {
        // Children that are empty or whitespace only are skipped, so the spacing of the source
        // never shows in the rendered tree.
        if (child.GetText().Trim().Length == 0)
          continue;
        // ", " is written only between printed children, never before the first one.
        if (!first)
          result.Append(", ");
        first = false;
        result.Append(Render(child));
      }
      return result.Append(')').ToString();
    }

    [Test]
    public void ParsesEveryConstructWithoutErrors()
    {
      Hashtable kinds = new Hashtable();
      ArrayList errors = new ArrayList();
      // Source must parse with no error element anywhere; each error string carries its offset so
      // that a failure shows where the parse went wrong.
      Collect(ParseFile(Source), kinds, errors);
      Assert.IsEmpty(errors);
      // Each listed kind must occur at least once. The kind's own name is the failure message, so
      // a missing construct is named directly.
      foreach (string kind in new string[] {
        "OPTION_STATEMENT", "ATTRIBUTE_TARGET", "REGION_PREPROCESSOR_DIRECTIVE", "DELEGATE_DECLARATION",
        "ENUM_MEMBER_DECLARATION", "INTERFACE_BASE_CLAUSE", "STRUCTURE_DECLARATION", "OPERATOR_DECLARATION",
        "TYPE_PARAMETER_CONSTRAINT_LIST", "TYPE_IMPLEMENTS_CLAUSE", "EXTERNAL_FUNCTION_DECLARATION", "EVENT_DECLARATION",
        "PROPERTY_DECLARATION", "ACCESSOR_DECLARATION", "IMPLEMENTS_CLAUSE", "HANDLES_CLAUSE", "ARRAY_CREATION_EXPRESSION",
        "REDIM_STATEMENT", "FOR_STATEMENT", "CONTINUE_STATEMENT", "FOR_EACH_STATEMENT", "DO_LOOP_STATEMENT", "WHILE_STATEMENT",
        "SELECT_STATEMENT", "CASE_CLAUSE", "TRY_STATEMENT", "CATCH_STATEMENT", "FINALLY_STATEMENT", "WITH_STATEMENT",
        "USING_STATEMENT", "SYNC_LOCK_STATEMENT", "CAST_EXPRESSION", "TYPE_OF_IS_EXPRESSION", "ADD_HANDLER_STATEMENT",
        "ADDRESS_OF_EXPRESSION", "RAISE_EVENT_STATEMENT", "ELSE_IF_STATEMENT", "NAMED_ARGUMENT", "GET_TYPE_EXPRESSION",
        "IF_PREPROCESSOR_DIRECTIVE", "ON_ERROR_STATEMENT", "ERASE_STATEMENT", "LABEL_STATEMENT", "RESUME_STATEMENT",
        "DICTIONARY_ACCESS_EXPRESSION", "GOTO_STATEMENT", "STOP_STATEMENT", "MODULE_DECLARATION", "CONSTRUCTOR_DECLARATION"})
        Assert.IsTrue(kinds.ContainsKey(kind), kind);
    }

    [Test]
    public void TreeAnswersThroughItsNodeInterfaces()
    {
      IVBFileNode file = (IVBFileNode) ParseFile(
        "Imports System, Col = System.Collections\n" +
        "<Assembly: CLSCompliant(True)>\n" +
        "Namespace A.B.C\n" +
        "  Class K\n" +
        "    Sub F()\n" +
        "      If x + 1 Then y()\n" +
        "    End Sub\n" +
        "    Sub G()\n" +
        "    End Sub\n" +
        "  End Class\n" +
        "End Namespace\n");
      // The "<Assembly: ...>" line becomes the file's single global attribute.
      Assert.AreEqual(1, file.GlobalAttributes.Length);
      IImportDirectiveNode imports = file.ImportsSection.ImportDirectives[0];
      // One Imports line with two clauses is one directive holding both clauses and the comma
      // between them.
      Assert.AreEqual(2, imports.ImportClauses.Length);
      Assert.AreEqual(1, imports.Comma.Length);
      INamespaceDeclarationNode ns = (INamespaceDeclarationNode) file.NamespacesAndTypesNode[0];
      // For "A.B.C" the qualification is everything before the last name, trailing dot included:
      // "A.B.".
      Assert.AreEqual("A.B.", ns.NamespaceQualification.GetText());
      Assert.AreEqual("End Namespace", ns.EndNamespace.GetText());
      IClassDeclarationNode klass = (IClassDeclarationNode) ns.NamespacesAndTypesNode[0];
      // The class holds Sub F and Sub G.
      Assert.AreEqual(2, klass.SubDeclarationsNode.Length);
      Assert.AreEqual("End Class", klass.EndClass.GetText());
      // The If statement is nested inside Sub F's body, so it is found by searching rather than by
      // walking fixed accessors.
      IIfStatementNode ifStatement = (IIfStatementNode) FindKind((TreeElement) klass, "IF_STATEMENT");
      // "If x + 1 Then y()" has the binary expression "x + 1" as its condition; its left operand
      // is x and its operator sign is "+".
      IVBBinaryExpressionNode condition = (IVBBinaryExpressionNode) ifStatement.ExpressionNode;
      Assert.AreEqual("x", ((ITreeNode) condition.LeftExprNode).GetText());
      Assert.AreEqual("+", condition.OpSign.GetText());
    }

    /// <summary>
    /// A pre-order search: the node itself is checked before its children, so the first match in
    /// document order is returned, or null if there is none.
    /// </summary>
    internal static TreeElement FindKind(TreeElement node, string kind)
    {
      if (node.type.ToString() == kind)
        return node;
      CompositeElement composite = node as CompositeElement;
      // A leaf has no children, so the loop starts at null and does not run.
      for (TreeElement child = composite == null ? null : composite.firstChild; child != null; child = child.nextSibling)
      {
        TreeElement found = FindKind(child, kind);
        if (found != null)
          return found;
      }
      return null;
    }

    /// <summary>
    /// Each case's expected tree shows binding order. '^' binds tighter than '*', which binds
    /// tighter than '+'. '+' binds tighter than '&amp;', and '&amp;' tighter than '='. Not applies
    /// to the whole comparison, and And, Or and Xor nest in that order. Unary minus binds tighter
    /// than '\', which binds tighter than Mod, and a shift binds tighter than '&lt;'. Punctuation
    /// leaves print as themselves, hence "ARGUMENT_LIST((, POSITIONAL_ARGUMENT(1), ))".
    /// </summary>
    [TestCase("a + b * c ^ 2", "ADDITIVE_EXPRESSION(a, +, MULTIPLICATIVE_EXPRESSION(b, *, EXPONENTIATION_EXPRESSION(c, ^, 2)))")]
    [TestCase("a & b + c = d", "RELATIONAL_EXPRESSION(CONCATENATION_EXPRESSION(a, &, ADDITIVE_EXPRESSION(b, +, c)), =, d)")]
    [TestCase("Not a = b And c Or d Xor e", "LOGICAL_XOR_EXPRESSION(LOGICAL_OR_EXPRESSION(LOGICAL_AND_EXPRESSION(LOGICAL_NOT_EXPRESSION(Not, RELATIONAL_EXPRESSION(a, =, b)), And, c), Or, d), Xor, e)")]
    [TestCase("-a \\ b Mod c", "MODULUS_EXPRESSION(INTEGER_DIVISION_EXPRESSION(UNARY_NEGATION_EXPRESSION(-, a), \\, b), Mod, c)")]
    [TestCase("a << 1 < b", "RELATIONAL_EXPRESSION(SHIFT_EXPRESSION(a, <<, 1), <, b)")]
    [TestCase("TypeOf o Is String OrElse o Is Nothing", "LOGICAL_OR_EXPRESSION(TYPE_OF_IS_EXPRESSION(TypeOf, o, Is, PREDEFINED_TYPE_USAGE(String)), OrElse, IS_EXPRESSION(o, Is, Nothing))")]
    [TestCase("f(1)(2).g!h", "DICTIONARY_ACCESS_EXPRESSION(REFERENCE_EXPRESSION(INDEX_EXPRESSION(INDEX_EXPRESSION(f, ARGUMENT_LIST((, POSITIONAL_ARGUMENT(1), ))), ARGUMENT_LIST((, POSITIONAL_ARGUMENT(2), ))), ., g), !, h)")]
    public void ExpressionsFollowVBPrecedence(string text, string tree)
    {
      // ParseExpression parses the bare text with no surrounding file.
      Assert.AreEqual(tree, Render((TreeElement) Parser(text).ParseExpression()));
    }

    /// <summary>
    /// Returns the trimmed text of each inactive branch in document order, joined by "|", or an
    /// empty string when every branch is active.
    /// </summary>
    private static string Inactive(string text)
    {
      ArrayList branches = new ArrayList();
      CollectInactive(ParseFile(text), branches);
      return string.Join("|", (string[]) branches.ToArray(typeof(string)));
    }

    private static void CollectInactive(TreeElement node, ArrayList branches)
    {
      // The walk also continues under an inactive branch node.
      if (node is IInactivePreprocessorBranchNode)
        branches.Add(node.GetText().Trim());
      CompositeElement composite = node as CompositeElement;
      for (TreeElement child = composite == null ? null : composite.firstChild; child != null; child = child.nextSibling)
        CollectInactive(child, branches);
    }

    /// <summary>
    /// In the second case V is 2, so the #If condition holds. The #ElseIf is then inactive even
    /// though V = 2 is also true, because only the first true branch is kept. In the third case an
    /// undefined constant makes #If false, and the string comparison makes #ElseIf true. In the
    /// fourth, the nested #If True inside a false branch is still inactive. In the fifth, a #Const
    /// inside a false branch defines nothing, so #If C is false and y is inactive.
    /// </summary>
    [TestCase("#If True Then\nClass A\nEnd Class\n#Else\nClass B\n#End If\n", "Class B")]
    [TestCase("#Const V = 2\n#If V > 1 And Not V = 3 Then\nClass A\nEnd Class\n#ElseIf V = 2\nx\n#Else\ny\n#End If\n", "x|y")]
    [TestCase("#If Undefined Then\nx\n#ElseIf \"a\" & \"b\" = \"ab\" Then\nClass A\nEnd Class\n#End If\n", "x")]
    [TestCase("#If False Then\n#If True Then\nx\n#End If\n#End If\n", "x")]
    [TestCase("#If False Then\n#Const C = True\n#End If\n#If C Then\ny\n#End If\n", "#Const C = True|y")]
    public void PreprocessorKeepsOnlyTheActiveBranches(string text, string inactive)
    {
      Assert.AreEqual(inactive, Inactive(text));
    }

    /// <summary>
    /// Each error element holds the parser's message at the place of the error, with what it
    /// skipped; the members after it parse.
    /// </summary>
    [Test]
    public void ErrorsStayLocalAndTheRestParses()
    {
      Hashtable kinds = new Hashtable();
      ArrayList errors = new ArrayList();
      // There are three faults: an assignment with no right side in F, a parameter with no name in
      // G, and an unknown directive at the end of the file.
      TreeElement file = ParseFile(
        "Class A\n" +
        "  Sub F()\n" +
        "    x = \n" +
        "    y = 1\n" +
        "  End Sub\n" +
        "  Sub G(ByVal As)\n" +
        "  End Sub\n" +
        "  Function H() As Integer\n" +
        "    Return 1\n" +
        "  End Function\n" +
        "End Class\n" +
        "#Bogus\n");
      Collect(file, kinds, errors);
      // Offsets are tree start offsets in the file text. The missing expression gives an empty
      // error element, the bad parameter's error holds the skipped "As)", and the unknown
      // directive is its own error element.
      Assert.AreEqual(new string[] {
        "25 Expression expected: ''", "61 Identifier expected: 'As)'", "139 Unexpected token: '#Bogus'" }, errors.ToArray(typeof(string)));
      // The count is 2 in a class declaring Sub F, Sub G and Function H, so G is still a member
      // despite its bad parameter; H is checked through the collected kinds instead.
      Assert.AreEqual(2, ((IClassDeclarationNode) ((IVBFileNode) file).NamespacesAndTypesNode[0]).SubDeclarationsNode.Length);
      Assert.IsTrue(kinds.ContainsKey("FUNCTION_DECLARATION"));
      Assert.IsTrue(kinds.ContainsKey("RETURN_STATEMENT"));
    }

    [Test]
    public void LanguageServiceParsesEachCapability()
    {
      // The capability names "Statement", "Expression" and "Member Declaration" choose what the
      // text is parsed as.
      Assert.AreEqual("ASSIGNMENT_STATEMENT(x, =, ADDITIVE_EXPRESSION(y, +, 1))",
        Render((TreeElement) ourService.ParseUsingCapability("x = y + 1", "Statement", null)));
      Assert.AreEqual("CAST_EXPRESSION(CType, (, a, ,, PREDEFINED_TYPE_USAGE(Long), ))",
        Render((TreeElement) ourService.ParseUsingCapability("CType(a, Long)", "Expression", null)));
      TreeElement member = (TreeElement) ourService.ParseUsingCapability("Private Sub F(ByVal a As Integer)\n  a = 1\nEnd Sub", "Member Declaration", null);
      Assert.AreEqual("SUB_DECLARATION", member.type.ToString());
      // A member parsed on its own has no parent node and keeps its text exactly.
      Assert.IsNull(member.parent);
      Assert.AreEqual("Private Sub F(ByVal a As Integer)\n  a = 1\nEnd Sub", member.GetText());
      // The core's ParserService picks the VB parser by LanguageType.VBASIC, the type Register
      // made known, and returns an IVBFile.
      IFileNode file = JetBrains.MelbeTra.Parsing.ParserService.ParseFile("Module M\nEnd Module\n".ToCharArray(), JetBrains.MelbeTra.ProjectModel.LanguageType.VBASIC);
      Assert.IsInstanceOf(typeof(IVBFile), file);
      Assert.AreEqual("Module M\nEnd Module\n", file.GetText());
      // ParseBlock accepts plain statements with no Sub or Module around them.
      IBlockNode block = Parser("a = 1\nb = 2\n").ParseBlock();
      Assert.AreEqual("a = 1\nb = 2\n", block.GetText());
    }
  }
}
