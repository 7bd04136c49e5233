/*
 * Parser tests. Each one parses a .vb data file, compares a text dump of the resulting tree with
 * the stored expected dump, and then checks that the tree's text equals the source character for
 * character.
 */
using System.IO;

using NUnit.Framework;

using JetBrains.MelbeTra.Daemon.Impl;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.Shell.Test;



namespace JetBrains.MelbeTra.VB.Test
{
	[TestFixture]
	public class VBParserTest : BaseTest
	{
	    protected override string RelativeTestDataPath
	    {
		get{ return @"parsing\vb";}
	    }
	    
	    private void DoTest(string testName)
	    {
		// ParserService builds the tree straight from the file path, and DebugUtil turns it into
		// the textual dump that Check compares against the stored expectation.
		ITreeNode d = ParserService.ParseFile(GetTestDataFilePath(testName));
		string dump = DebugUtil.PsiToString(d);
		Check (testName, dump, "Psi dump mismatch");
		
		// The round trip requires the tree to keep every character of the source. The check
		// applies to every test here, including the testBad ones.
		string s = new StreamReader(GetTestDataFilePath(testName)).ReadToEnd();
		Assert.AreEqual (s,d.GetText(),"Reconstructed text mismatch");
		
	    }
	    
	    /// <summary>
	    /// File-level constructs: options, imports and assembly-level attributes.
	    /// </summary>
	    [Test]
	    public void testOptionsAndImport()
	    {
		DoTest("testOptionsAndImport.vb");    
	    }

	    [Test]
	    public void testGlobalAttribute01()
	    {
		DoTest("testGlobalAttribute01.vb");    
	    }
	    
	    [Test]
	    public void testGlobalAttribute02()
	    {
		DoTest("testGlobalAttribute02.vb");    
	    }
    
	    /// <summary>
	    /// Type members, numbered by data file; each compares against its own expected dump.
	    /// </summary>
	    [Test]
	    public void testTypeMember01()
	    {
		DoTest("testTypeMember01.vb");    
	    }
	    
	    [Test]
	    public void testTypeMember02()
	    {
		DoTest("testTypeMember02.vb");    
	    }
	    
	    [Test]
	    public void testTypeMember03()
	    {
		DoTest("testTypeMember03.vb");    
	    }
	    
	    [Test]
	    public void testTypeMember04()
	    {
		DoTest("testTypeMember04.vb");    
	    }
	    
	    [Test]
	    public void testTypeMember05()
	    {
		DoTest("testTypeMember05.vb");    
	    }
	    
	    [Test]
	    public void testTypeMember06()
	    {
		DoTest("testTypeMember06.vb");    
	    }
	    
	    [Test]
	    public void testTypeMember07()
	    {
		DoTest("testTypeMember07.vb");    
	    }
	    
	    [Test]
	    public void testTypeMember08()
	    {
		DoTest("testTypeMember08.vb");    
	    }

	    [Test]
	    public void testTypeMember09()
	    {
		DoTest("testTypeMember09.vb");    
	    }
	    
 	   [Test]
	    public void testArray()
	    {
		DoTest("testArray.vb");    
	    }
	   
	   /// <summary>
	   /// Generic syntax, checked the same way as the other files.
	   /// </summary>
	   [Test]
	       public void testGenerics()
	       {
		   DoTest("testGenerics.vb");    
	       }
	   
	   /// <summary>
	   /// Preprocessor directive files, one per numbered case.
	   /// </summary>
	   [Test]
	   public void testPreprocessor01()
	   {
	       DoTest("testPreprocessor01.vb");
	   }
	   [Test]
	   public void testPreprocessor02()
	   {
	       DoTest("testPreprocessor02.vb");
	   }
	   [Test]
	   public void testPreprocessor03()
	   {
	       DoTest("testPreprocessor03.vb");
	   }
	   [Test]
	   public void testPreprocessor04()
	   {
	       DoTest("testPreprocessor04.vb");
	   }
	   [Test]
	   public void testPreprocessor05()
	       {
		   DoTest("testPreprocessor05.vb");
	       }
	    
	    /// <summary>
	    /// One data file per statement kind, from array statements through With; each needs both a
	    /// matching dump and an exact text round trip.
	    /// </summary>
	    [Test]
	    public void testArrayStmt()
	    {
		DoTest("testArrayStmt.vb");
	    }
	    
	    [Test]
	    public void testAssignStmt()
	    {
		DoTest("testAssignStmt.vb");
	    }

	    [Test]
	    public void testCallStmt()
	    {
		DoTest("testCallStmt.vb");
	    }

	    [Test]
	    public void testErrorStmt()
	    {
		DoTest("testErrorStmt.vb");
	    }
	    
	    [Test]
	    public void testEventStmt()
	    {
		DoTest("testEventStmt.vb");
	    }

	    [Test]
	    public void testForEachStmt()
	    {
		DoTest("testForEachStmt.vb");
	    }
	    
	    [Test]
	    public void testForStmt()
	    {
		DoTest("testForStmt.vb");
	    }

	    [Test]
	    public void testIfStmt()
	    {
		DoTest("testIfStmt.vb");
	    }
	    
	    [Test]
	    public void testLocalDeclarations()
	    {
		DoTest("testLocalDeclarations.vb");
	    }
	    
	    [Test]
	    public void testLoopStmt()
	    {
		DoTest("testLoopStmt.vb");
	    }
	    
	    [Test]
	    public void testSelectStmt01()
	    {
		DoTest("testSelectStmt01.vb");
	    }
	    
	    [Test]
	    public void testSelectStmt02()
	    {
		DoTest("testSelectStmt02.vb");
	    }
	    
	    [Test]
	    public void testSyncLockStmt()
	    {
		DoTest("testSyncLockStmt.vb");
	    }

	    [Test]
	    public void testTryStmt()
	    {
		DoTest("testTryStmt.vb");
	    }
	    
	    [Test]
	    public void testUsingStmt()
	    {
		DoTest("testUsingStmt.vb");
	    }
	    
	    [Test]
	    public void testWithStmt()
	    {
		DoTest("testWithStmt.vb");
	    }
	    
	    /// <summary>
	    /// Optional parameters in declarations.
	    /// </summary>
	    [Test]
	    public void testOptionalParameter()
	    {
		DoTest("testOptionalParameter.vb");
	    }	

	    /// <summary>
	    /// testBad files use the same two checks. Whatever tree the parser builds for them must
	    /// match the stored dump and still reproduce the source text exactly.
	    /// </summary>
	    [Test]
	    public void testBad01()
	    {
		DoTest("testBad01.vb");
	    }

	    [Test]
	    public void testBad02()
	    {
		DoTest("testBad02.vb");
	    }
	    
	    [Test]
	    public void testBad03()
	    {
		DoTest("testBad03.vb");
	    }
	   
	    [Test]
	    public void testBad04()
	    {
		DoTest("testBad04.vb");
	    }
	    
	    [Test]
	    public void testBad05()
	    {
		DoTest("testBad05.vb");
	    }
	    
	    [Test]
	    public void testBad06()
	    {
		DoTest("testBad06.vb");
	    }
	    
	    [Test]
	    public void testBad07()
	    {
		DoTest("testBad07.vb");
	    }
	   
	    
	    
	}
}
