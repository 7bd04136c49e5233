/*
 * Tests edits to method declarations. Each processor climbs from the given tree node through its
 * parents to the nearest parameter or method declaration, applies one change, and returns,
 * throwing TestFailureException if the climb runs past the root without a match. Parameters and
 * bodies to insert are not built by hand: they are parsed from small C# snippets with the C#
 * language service's lexer and parser, and the parsed pieces are then given to the target method.
 * Each test pairs one data file with one processor through DoTest.
 */
using JetBrains.MelbeTra.Util.Test;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;

using NUnit.Framework;

namespace JetBrains.MelbeTra.Psi.WriteInterface.Test
{
  [TestFixture]
  public class MethodDeclarationTest : BaseWriteInterfaceTest
  {
    protected override string LocalTestDataPath
    {
      get
      {
        return "psi\\writeInterface\\methodDeclaration";
      }
    }

    /// <summary>
    /// Removes the parameter declaration that encloses the node. Logger.Assert requires the member
    /// holding that parameter to be a method declaration; any other containing member, or none at
    /// all, fails the assertion.
    /// </summary>
    private void RemoveParameterProcessor(ITreeNode node)
    {
      while (node != null)
      {
        IElement element = node.ToElement();
        // The first parameter declaration met on the way up is the one removed. A node outside
        // every parameter climbs past the method and the file and ends in the throw below.
        if (element is IParameterDeclaration)
        {
          IMethodDeclaration methodDeclaration = element.GetContainingTypeMemberDeclaration() as IMethodDeclaration;
          Logger.Assert(methodDeclaration != null);
          methodDeclaration.RemoveParameterDeclaration((IParameterDeclaration) element);
          return;
        }
        node = node.Parent;
      }
      throw new TestFailureException("No parameter is found at the cursor position");
    }

    /// <summary>
    /// Inserts the parameter "int z" next to the node. If the node is inside a parameter, the new
    /// parameter goes after that one; if the climb reaches the method declaration first, the call
    /// gets a null anchor.
    /// </summary>
    private void AddParameterAfterProcessor(ITreeNode node)
    {
      // Parsed as a whole member only to obtain a ready-made parameter declaration;
      // ParameterDeclarations[0] below is the single parameter of this snippet, and the rest of
      // the parsed method is not used.
      string text = "void foo(int z);";

      LanguageService languageService = LanguageService.GetLanguageService(LanguageType.CSHARP);
      Lexing.ILexer lexer = languageService.CreateLexer(text.ToCharArray());
      Parsing.IParser parser = languageService.CreateParser(lexer);
      IMethodDeclaration parsedMethod = parser.ParseMemberDeclaration() as IMethodDeclaration;

      while (node != null)
      {
        IElement element = node.ToElement();
        // At each level the parameter check runs before the method check. A parameter lies inside
        // its method, so a node in a parameter list anchors on that parameter rather than on the
        // method.
        if (element is IParameterDeclaration)
        {
          IMethodDeclaration methodDeclaration = element.GetContainingTypeMemberDeclaration() as IMethodDeclaration;
          Logger.Assert(methodDeclaration != null);
          methodDeclaration.AddParameterDeclarationAfter(parsedMethod.ParameterDeclarations[0], (IParameterDeclaration) element);
          return;
        }
        if (element is IMethodDeclaration)
        {
          IMethodDeclaration methodDeclaration = (IMethodDeclaration) element;
          methodDeclaration.AddParameterDeclarationAfter(parsedMethod.ParameterDeclarations[0], null);
          return;
        }
        node = node.Parent;
      }
      throw new TestFailureException("No parameter is found at the cursor position");
    }

    /// <summary>
    /// Mirror of AddParameterAfterProcessor: inserts "char __a" before the enclosing parameter, or
    /// with a null anchor when the climb reaches the method declaration first.
    /// </summary>
    private void AddParameterBeforeProcessor(ITreeNode node)
    {
      string text = "void foo(char __a);";

      LanguageService languageService = LanguageService.GetLanguageService(LanguageType.CSHARP);
      Lexing.ILexer lexer = languageService.CreateLexer(text.ToCharArray());
      Parsing.IParser parser = languageService.CreateParser(lexer);
      IMethodDeclaration parsedMethod = parser.ParseMemberDeclaration() as IMethodDeclaration;

      while (node != null)
      {
        IElement element = node.ToElement();
        if (element is IParameterDeclaration)
        {
          IMethodDeclaration methodDeclaration = element.GetContainingTypeMemberDeclaration() as IMethodDeclaration;
          Logger.Assert(methodDeclaration != null);
          methodDeclaration.AddParameterDeclarationBefore(parsedMethod.ParameterDeclarations[0], (IParameterDeclaration) element);
          return;
        }
        if (element is IMethodDeclaration)
        {
          IMethodDeclaration methodDeclaration = (IMethodDeclaration) element;
          methodDeclaration.AddParameterDeclarationBefore(parsedMethod.ParameterDeclarations[0], null);
          return;
        }
        node = node.Parent;
      }
      throw new TestFailureException("No parameter is found at the cursor position");
    }

    /// <summary>
    /// Strips the body from the nearest enclosing method declaration by setting it to null.
    /// </summary>
    private void RemoveBodyProcessor(ITreeNode node)
    {
      while (node != null)
      {
        IElement element = node.ToElement();
        if (element is IMethodDeclaration)
        {
          IMethodDeclaration methodDeclaration = (IMethodDeclaration) element;
          methodDeclaration.SetBody(null);
          return;
        }
        node = node.Parent;
      }
      throw new TestFailureException("No method is found at the cursor position");
    }

    /// <summary>
    /// Gives the nearest enclosing method declaration an empty body, parsed from "{}" as a block
    /// before the climb starts.
    /// </summary>
    private void AddBodyProcessor(ITreeNode node)
    {
      string text = "{}";

      LanguageService languageService = LanguageService.GetLanguageService(LanguageType.CSHARP);
      Lexing.ILexer lexer = languageService.CreateLexer(text.ToCharArray());
      Parsing.IParser parser = languageService.CreateParser(lexer);
      IBlock parsedBody = parser.ParseBlock() as IBlock;

      while (node != null)
      {
        IElement element = node.ToElement();
        if (element is IMethodDeclaration)
        {
          IMethodDeclaration methodDeclaration = (IMethodDeclaration) element;
          methodDeclaration.SetBody(parsedBody);
          return;
        }
        node = node.Parent;
      }
      throw new TestFailureException("No method is found at the cursor position");
    }

    /// <summary>
    /// Each test below names its data file and the processor to run; the file name prefix matches
    /// the processor, so for example the "removeParam" files use RemoveParameterProcessor.
    /// </summary>
    [Test]
    public void testRemoveParam01()
    {
      DoTest("removeParam01.cs", new TestProcessor(RemoveParameterProcessor));
    }

    [Test]
    public void testRemoveParam02()
    {
      DoTest("removeParam02.cs", new TestProcessor(RemoveParameterProcessor));
    }

    [Test]
    public void testRemoveParam03()
    {
      DoTest("removeParam03.cs", new TestProcessor(RemoveParameterProcessor));
    }

    [Test]
    public void testRemoveParam04()
    {
      DoTest("removeParam04.cs", new TestProcessor(RemoveParameterProcessor));
    }

    [Test]
    public void testAddParamAfter01()
    {
      DoTest("addParamAfter01.cs", new TestProcessor(AddParameterAfterProcessor));
    }

    [Test]
    public void testAddParamAfter02()
    {
      DoTest("addParamAfter02.cs", new TestProcessor(AddParameterAfterProcessor));
    }

    [Test]
    public void testAddParamAfter03()
    {
      DoTest("addParamAfter03.cs", new TestProcessor(AddParameterAfterProcessor));
    }

    [Test]
    public void testAddParamAfter04()
    {
      DoTest("addParamAfter04.cs", new TestProcessor(AddParameterAfterProcessor));
    }

    [Test]
    public void testAddParamBefore01()
    {
      DoTest("addParamBefore01.cs", new TestProcessor(AddParameterBeforeProcessor));
    }

    [Test]
    public void testAddParamBefore02()
    {
      DoTest("addParamBefore02.cs", new TestProcessor(AddParameterBeforeProcessor));
    }

    [Test]
    public void testAddParamBefore03()
    {
      DoTest("addParamBefore03.cs", new TestProcessor(AddParameterBeforeProcessor));
    }

    [Test]
    public void testAddParamBefore04()
    {
      DoTest("addParamBefore04.cs", new TestProcessor(AddParameterBeforeProcessor));
    }

    [Test]
    public void testRemoveBody01()
    {
      DoTest("removeBody01.cs", new TestProcessor(RemoveBodyProcessor));
    }

    [Test]
    public void testRemoveBody02()
    {
      DoTest("removeBody02.cs", new TestProcessor(RemoveBodyProcessor));
    }

    [Test]
    public void testRemoveBody03()
    {
      DoTest("removeBody03.cs", new TestProcessor(RemoveBodyProcessor));
    }

    [Test]
    public void testAddBody01()
    {
      DoTest("addBody01.cs", new TestProcessor(AddBodyProcessor));
    }

    [Test]
    public void testAddBody02()
    {
      DoTest("addBody02.cs", new TestProcessor(AddBodyProcessor));
    }
  }
}
