/*
 * Two NUnit fixtures check the C# parser against stored expected results. CSharpParserTest parses
 * each input and reduces the outcome to one word: SUCCESS when a tree came back with no error
 * elements, FAILURE otherwise. Its gold files therefore record only whether parsing went cleanly.
 * CSharpParserPsiTest instead dumps the whole parsed tree as text, so any change in tree shape,
 * including how incomplete code is recovered, shows up as a mismatch. Both build full paths
 * through GetFullTestName from their own data folder, and every test method just calls the base
 * class's DoNamedTest.
 */
using System.IO;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Impl;
using JetBrains.MelbeTra.ProjectModel.Test;
using NUnit.Framework;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Parsing.Test
{
	[TestFixture]
	public class CSharpParserTest : BaseTest
	{
		/// <summary>
		/// Subfolder of the test data that GetFullTestName resolves this fixture's files against.
		/// </summary>
		protected override string LocalTestDataPath
		{
			get
			{
				return @"parsing\csharp";
			}
		}

		/// <summary>
		/// The argument is a base name without extension: name.cs is parsed and the verdict goes to
		/// name.tmp, so test3 reads test3.cs and writes test3.tmp.
		/// </summary>
		protected override void DoOneTest(string filename)
		{
			string inputFile = filename + ".cs";
			string outputFile = filename + ".tmp";

			IFileNode psi = ParserService.ParseFile(GetFullTestName(inputFile));

			StreamWriter stream = new StreamWriter(GetFullTestName(outputFile));
			// A null tree and a tree holding error elements both count as FAILURE.
			if (psi != null && !ValidityChecker.HasErrorElements(psi))
				stream.WriteLine("SUCCESS");
			else
				stream.WriteLine("FAILURE");
			// Closing the writer puts the whole verdict on disk before Check is called.
			stream.Close();

			// Called with the base name and a message only; unlike the PSI fixture, no text is
			// passed in here.
			Check(filename, @"Syntax error");
		}

		/// <summary>
		/// Each test delegates to the base class's DoNamedTest; the data file it uses is chosen
		/// there.
		/// </summary>
		[Test] public void test1() { DoNamedTest(); }
		[Test] public void test2() { DoNamedTest(); }
		[Test] public void test3() { DoNamedTest(); }
		[Test] public void test4() { DoNamedTest(); }
		[Test] public void test5() { DoNamedTest(); }
		[Test] public void test6() { DoNamedTest(); }
		[Test] public void test7() { DoNamedTest(); }
		[Test] public void test8() { DoNamedTest(); }
		[Test] public void test9() { DoNamedTest(); }
		[Test] public void test10() { DoNamedTest(); }
		[Test] public void test11() { DoNamedTest(); }
		[Test] public void test12() { DoNamedTest(); }
		[Test] public void test13() { DoNamedTest(); }
    [Test] public void test14() { DoNamedTest(); }
    [Test] public void test15() { DoNamedTest(); }
  }

  [TestFixture]
	public class CSharpParserPsiTest : BaseTest
	{
		protected override string LocalTestDataPath
		{
			get
			{
				// A deeper folder than CSharpParserTest's, so the two fixtures keep separate gold
				// files.
				return @"parsing\csharp\test2";
			}
		}


		/// <summary>
		/// The dump passed to Check is the text of the whole tree, so gold files follow any change
		/// in tree printing or error recovery.
		/// </summary>
		protected override void DoOneTest(string testName)
		{
			// No validity check happens here; the dump alone decides the result.
			ITreeNode psi = ParserService.ParseFile(GetFullTestName(testName) + ".cs");
			string psiDump = DebugUtil.PsiToString(psi);
			Check(testName, @"Psi dump mismatch", psiDump);
		}

    [Test] public void test1()                            { DoNamedTest(); }
    [Test] public void testIncompleteNamespace()          { DoNamedTest(); }
    [Test] public void testRealLiteral()                  { DoNamedTest(); }
    [Test] public void testLabel()                        { DoNamedTest(); }
    [Test] public void testStringEmpty()                  { DoNamedTest(); }
    [Test] public void testEvent()                        { DoNamedTest(); }
    [Test] public void testByNameParam()                  { DoNamedTest(); }
    [Test] public void testUnsafeClass()                  { DoNamedTest(); }
    [Test] public void testAssemblyAttrs()                { DoNamedTest(); }
    [Test] public void testIncompleteLiteral()            { DoNamedTest(); }
    [Test] public void testAssignOrTernary()              { DoNamedTest(); }
    [Test] public void testIncompleteNew()                { DoNamedTest(); }
    [Test] public void testIncompleteMember()             { DoNamedTest(); }
    [Test] public void testIncompleteUsing()              { DoNamedTest(); }
    [Test] public void testIndexer()                      { DoNamedTest(); }
    [Test] public void testCreationExpression()           { DoNamedTest(); }
    [Test] public void testPreprocessor1()                { DoNamedTest(); }
    [Test] public void testPreprocessor2()                { DoNamedTest(); }
    [Test] public void testIncompleteForeach()            { DoNamedTest(); }
    [Test] public void testIncompletePrimary()            { DoNamedTest(); }
    [Test] public void testIncomplete328()                { DoNamedTest(); }
    [Test] public void testIncompleteCharLiteral()        { DoNamedTest(); }
    [Test] public void testErrorRecoveryCases()           { DoNamedTest(); }
    [Test] public void testIncompleteMember2()            { DoNamedTest(); }
    [Test] public void testAccessors1()                   { DoNamedTest(); }
    [Test] public void testAccessors2()                   { DoNamedTest(); }
    [Test] public void testIncompleteUsing2()             { DoNamedTest(); }
    [Test] public void testIncompleteEnumBase()           { DoNamedTest(); }
    [Test] public void testIncompleteEnumMember()         { DoNamedTest(); }
    [Test] public void testParameters()                   { DoNamedTest(); }
    [Test] public void testArguments()                    { DoNamedTest(); }
    [Test] public void testBadSwitch()                    { DoNamedTest(); }
    [Test] public void testXmlDoc()                       { DoNamedTest(); }
    [Test] public void testIsDeclarationHeuristics()      { DoNamedTest(); }
    [Test] public void testIsDeclarationHeuristics2()     { DoNamedTest(); }
    [Test] public void testUnexpectedEof()                { DoNamedTest(); }
    [Test] public void testDistinguishCast()              { DoNamedTest(); }
    [Test] public void testIncompleteRealLiteral()        { DoNamedTest(); }
    [Test] public void testParams()                       { DoNamedTest(); }
    [Test] public void testBadDirective()                 { DoNamedTest(); }
	}
}
