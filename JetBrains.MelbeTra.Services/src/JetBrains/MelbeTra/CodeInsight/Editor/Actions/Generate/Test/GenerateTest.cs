/*
 * Runs code generation actions against test data files and saves each result for comparison. For
 * each case, the token at the caret must be followed by a short marker comment. The marker selects
 * the kind of generation, and the matching generator runs on the class or struct that encloses the
 * caret. For equality generation, each candidate field is chosen by letters in a comment after its
 * equals sign. The other generators receive a filter that accepts every offered member. The edited
 * document is written as a .tmp file beside the test data, and then Check runs.
 */
using System;
using System.IO;
using NUnit.Framework;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.Editor.Impl;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Actions;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.Generate.Test
{
  [TestFixture]
  public class GenerateTest : BaseTestWithEditor
  {
    protected override string LocalTestDataPath
    {
      get 
      {
        return "actions\\generate";
      }
    }

    /// <summary>
    /// Turns a test name into a test data file name by decapitalizing it and appending ".cs", then
    /// runs it from this fixture's data folder.
    /// </summary>
    protected override void DoOneTest(string testName)
    {
      string testFileName = StringUtil.Decapitalize(testName) + ".cs";

      DoTest(LocalTestDataPath, GetFullTestName(testFileName));
    }
    
    [Test] public void testConstructor01() { DoNamedTest2(); }
    [Test] public void testConstructor02() { DoNamedTest2(); }
    [Test] public void testConstructor03() { DoNamedTest2(); }
    [Test] public void testConstructorStatic() { DoNamedTest2(); }
    [Test] public void testConstructor04() { DoNamedTest2(); }
    [Test] public void testConstructor05() { DoNamedTest2(); }
    [Test] public void testConstructor06() { DoNamedTest2(); }
    [Test] public void testConstructor07() { DoNamedTest2(); }
    [Test] public void testConstructor08() { DoNamedTest2(); }
    [Test] public void testConstructor09() { DoNamedTest2(); }
    [Test] public void testConstructor10() { DoNamedTest2(); }
    [Test] public void testConstructor11() { DoNamedTest2(); }

    [Test] public void testConstructorBase01() { DoNamedTest2(); }
    [Test] public void testConstructorBase02() { DoNamedTest2(); }
    [Test] public void testConstructorBase03() { DoNamedTest2(); }

    [Test] public void testGetter01() { DoNamedTest2(); }
    [Test] public void testGetter02() { DoNamedTest2(); }
    [Test] public void testGetter03() { DoNamedTest2(); }
    [Test] public void testGetter04() { DoNamedTest2(); }
    [Test] public void testGetter05() { DoNamedTest2(); }
    [Test] public void testGetterStatic() { DoNamedTest2(); }
    [Test] public void testGetterReadonly() { DoNamedTest2(); }

    [Test] public void testSetter01() { DoNamedTest2(); }
    [Test] public void testSetter02() { DoNamedTest2(); }
    [Test] public void testSetterValue() { DoNamedTest2(); }
    [Test] public void testSetterReadonly() { DoNamedTest2(); }

    [Test] public void testGetterSetter01() { DoNamedTest2(); }
    [Test] public void testGetterSetter02() { DoNamedTest2(); }

    [Test] public void testEquals01() { DoNamedTest2(); }
    [Test] public void testEquals02() { DoNamedTest2(); }

    [Test] public void testOverride01() { DoNamedTest2(); }
    [Test] public void testOverride02() { DoNamedTest2(); }
    [Test] public void testOverride03() { DoNamedTest2(); }
    [Test] public void testOverride04() { DoNamedTest2(); }
    [Test] public void testOverride05() { DoNamedTest2(); }
    [Test] public void testOverride06() { DoNamedTest2(); }
    [Test] public void testOverride07() { DoNamedTest2(); }
    [Test] public void testOverride08() { DoNamedTest2(); }
    [Test] public void testOverride09() { DoNamedTest2(); }

    [Test] public void testImplement01() { DoNamedTest2(); }
    [Test] public void testImplement02() { DoNamedTest2(); }
    [Test] public void testImplement03() { DoNamedTest2(); }
    [Test] public void testImplement04() { DoNamedTest2(); }
    [Test] public void testImplement05() { DoNamedTest2(); }
    [Test] public void testImplement06() { DoNamedTest2(); }
    [Test] public void testImplement07() { DoNamedTest2(); }

    [Test] public void testDelegateMembers01() { DoNamedTest2(); }
    [Test] public void testDelegateMembers02() { DoNamedTest2(); }
    [Test] public void testDelegateMembers03() { DoNamedTest2(); }
    [Test] public void testDelegateMembers04() { DoNamedTest2(); }
    [Test] public void testDelegateMembers05() { DoNamedTest2(); }
    [Test] public void testDelegateMembers06() { DoNamedTest2(); }
    [Test] public void testDelegateMembers07() { DoNamedTest2(); }
    [Test] public void testDelegateMembers08() { DoNamedTest2(); }
    [Test] public void testDelegateMembers09() { DoNamedTest2(); }
    [Test] public void testDelegateMembers10() { DoNamedTest2(); }

    /// <summary>
    /// Reads the marker comment that follows a token. The very next token has to be a comment, or
    /// the "Bad test comment" assertion fails.
    /// </summary>
    private string TextFromToken(ITokenNode node)
    {
      ICommentNode commentNode = node.GetNextToken() as ICommentNode;

       Assertion.Assert("Bad test comment", commentNode != null);

      return commentNode.CommentText;
    }

    /// <summary>
    /// Matches the whole marker text exactly, so "sg" selects getter and setter while "gs" or "c "
    /// fails the assertion.
    /// </summary>
    private GenerateChoice GetChoice(ITokenNode anchor)
    {
      string text = TextFromToken(anchor);

      switch (text)
      {
        case "c": return GenerateChoice.CONSTRUCTOR;
        case "g": return GenerateChoice.GETTER;
        case "s": return GenerateChoice.SETTER;
        case "sg": return GenerateChoice.GETTER_AND_SETTER;
        case "eg": return GenerateChoice.EQUALS;
        case "o": return GenerateChoice.OVERRIDE;
        case "i": return GenerateChoice.IMPLEMENT;
        case "dm": return GenerateChoice.DELEGATE_MEMBERS;
      }

      Assertion.Assert(false);
      return GenerateChoice.CONSTRUCTOR; // don't get there
    }

    /// <summary>
    /// Answers the user choice callback by selecting every member, returning indices 0 to n-1 in
    /// order (an empty array for no members), with "public" as data. It leaves cancelled untouched.
    /// </summary>
    private int[] PlainFilter(
      IDeclaredElement[] members,
      out string data,
      ref bool cancelled
      )
    {
      data = "public";

      int[] indices = new int[members.Length];

      for (int i = 0; i < indices.Length; i++)
      {
        indices[i] = i;
      }

      return indices;
    }

    /// <summary>
    /// Selects fields by marker text. A field is kept when the comment after the equals sign of its
    /// first declaration contains the given letter. A field marked "eg" is picked for both Equals
    /// and GetHashCode. The returned indices follow the candidate order.
    /// </summary>
    private int[] SelectIndices(IField[] fields, string test)
    {
      var list = new System.Collections.ArrayList();

      for (int i = 0; i < fields.Length; i++)
      {
        // Every candidate field needs an equals sign in its first declaration followed directly by
        // a comment, since both the cast and the comment lookup depend on it.
        ITokenNode anchor = ((IFieldDeclarationNode) fields[i].GetDeclarations()[0].ToTreeNode()).EquivalenceSign;
        string text = TextFromToken(anchor);

        if (text.IndexOf(test) >= 0)
          list.Add(i);
      }

      return (int[]) list.ToArray(typeof(int));
    }

    /// <summary>
    /// Uses the caret token both to read the marker and to find the enclosing type, so the caret
    /// must sit on the token just before the marker comment.
    /// </summary>
    protected override void DoTest(TestProject project)
    {
      CaretPosition pos = GetCaretPosition();
      TestEditor editor = OpenEditor(project, pos);

      ITokenNode anchor = DataContextUtil.GetSourceTokenFromEditor(editor);

      Assertion.Assert("Bad test data", anchor != null);

      GenerateChoice choice = GetChoice(anchor);

      IMemberOwnerDeclaration typeDeclaration = Generator.GetClassOrStructDeclaration(anchor);

      Assertion.Assert("Bad test data", typeDeclaration != null);

      Generator gen; 

      // The constructor and delegate-members generators also take the filter when they are
      // created, so all of their offered members are chosen without a prompt.
      if (choice != GenerateChoice.CONSTRUCTOR && choice != GenerateChoice.DELEGATE_MEMBERS)
        gen = GeneratorFactory.GetGenerator(choice, typeDeclaration, editor);
      else 
        gen = GeneratorFactory.GetGenerator(choice, typeDeclaration, editor, new UserChoiceHandler(PlainFilter));

      if (choice == GenerateChoice.EQUALS)
      {
        // The cast relies on the factory returning an EqualsGenerator for the EQUALS choice.
        var equalsGen = (EqualsGenerator) gen; 
        var ctx = new EqualsGenerationContext(equalsGen);

        // by fields
        ctx.SetEqualsIndices(SelectIndices(ctx.GetEqualsCandidates(), "e"));
        ctx.SetGetHashCodeIndices(SelectIndices(ctx.GetGetHashCodeCandidates(), "g"));
        ctx.SetNonNullIndices(SelectIndices(ctx.GetNotNullCandidates(), "n"));

        // Generation happens at the caret offset, using the three field sets chosen above instead
        // of the filter.
        equalsGen.Generate(pos.Offset, ctx, null);
      } else 

        gen.Generate(
          pos.Offset,
          new UserChoiceHandler(PlainFilter),
          null);

      // save new doc
      string testDataDirectoryPath = Path.Combine(Path.Combine(PathUtil.TestDataPath, LocalTestDataPath), editor.Document.ProjectItem.Name);

      ((DocumentImpl) editor.Document).SaveAs(testDataDirectoryPath + ".tmp");

      // Check gets just the file name of the saved document, and the .tmp copy was written beside
      // the test data under that name.
      Check(Path.GetFileName(testDataDirectoryPath), "text mismatch");
    }
  }
}
