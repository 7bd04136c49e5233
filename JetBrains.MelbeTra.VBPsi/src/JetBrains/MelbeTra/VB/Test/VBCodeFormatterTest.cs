/*
 * Formatter tests. Each test sets myIsFormatting and runs the solution test for one .vb file,
 * which calls DoTest. DoTest loads the file's .xml format settings, formats the parsed file with
 * the VB formatter, writes the result to a .tmp file and compares it against the expected data
 * with Check.
 */
using System;
using System.IO;
using System.Xml;

using NUnit.Framework;

using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Util;

using JetBrains.MelbeTra.VB.Psi;
using JetBrains.MelbeTra.VB.Psi.CodeStyle;

using ILexer = JetBrains.MelbeTra.Lexing.ILexer;
using JetBrains.MelbeTra.VB.Lexing;

namespace JetBrains.MelbeTra.VB.Test
{
    [TestFixture]
    public class VBCodeFormatterTest : BaseTestWithSingleProject
    {
	
	/// <summary>
	/// Chosen by DoFormatTest or DoIndentTest before DoTestSolution runs, and read later in
	/// GetFormatProfile. Calling DoTestSolution directly leaves whatever value the previous test
	/// set.
	/// </summary>
	protected bool myIsFormatting;
	
        protected override string RelativeTestDataPath
        {
            get { return @"codeInsight\CodeFormatter\VB"; }
        }

	protected override void DoTest(IProject project)
	{
	    // The first sub-item of the project is the file under test. Its name keys both the
	    // settings file (name + ".xml") and the output file (name + ".tmp").
	    string file = Path.GetFileName(project.GetSubItems()[0].Location); 
	    XmlDocument doc = new XmlDocument();
	    doc.LoadXml(new TextStreamReader(GetTestDataFilePath(file+".xml")).ReadToEnd());
	    // Picks the top-level FormatSettings element; the cast yields null if the document has no
	    // such element.
	    XmlElement formatSettings = (XmlElement)doc.SelectSingleNode("FormatSettings");

	    
	    PsiManager manager = PsiManager.GetInstance(project.GetSolution());
	    IFile fileNode = manager.GetPsiFile((IProjectFile)project.GetSubItems()[0]);
	    
	    {
		ICodeFormatter formatter = 
		    CodeFormatterProvider.GetInstance(
		    Solution).GetFormatter(LanguageType.VBASIC);
		formatter.FormatFile(fileNode, 0, GetFormatProfile(formatSettings));
	    }

	    // The formatted text goes to a .tmp file, because Check compares files by name rather than
	    // taking a string here.
	    StreamWriter w = new StreamWriter(GetTestDataFilePath (file + ".tmp"));
	    w.Write(fileNode.GetText());
	    w.Close();
	    Check (file,"text mismatch");
	}
	
	private CodeFormatProfile GetFormatProfile(XmlElement element)
	{
	    VBFormatSettings settings = new VBFormatSettings();
	    settings.ReadFromXml(element);
	    
	    // FORMAT combined with DECORATE_MODIFIERS is used for format tests, and NONE for indent
	    // tests.
	    if(myIsFormatting)
		return new VBFormatProfile(settings
					   ,VBFormatProfile.ProfileOptions.FORMAT
					   |VBFormatProfile.ProfileOptions.DECORATE_MODIFIERS
					   );
	    else
		return new VBFormatProfile(settings,VBFormatProfile.ProfileOptions.NONE);
	    
	}
	
	protected void DoFormatTest(string testDataFile)
	{
	    myIsFormatting = true;
	    DoTestSolution(new String[] { GetTestDataFilePath(testDataFile) });
	}
	
	protected void DoIndentTest(string testDataFile)
	{
	    myIsFormatting = false;
	    DoTestSolution(new String[] { GetTestDataFilePath(testDataFile) });
	}

	[Test]
	public void test01()
	{
	    DoFormatTest("test01.vb");
	}	
	
	[Test]
	public void test02()
	{
	    DoFormatTest("test02.vb");  
	}	

	[Test]
	public void testAlign01()
	{
	    DoFormatTest("testAlign01.vb");  
	}	
	
	[Test]
	public void testAlign02()
	{
	    DoFormatTest("testAlign02.vb");  
	}	
	
	[Test]
	public void testWrap01()
	{
	    DoFormatTest("testWrap01.vb");  
	}	
	
	[Test]
	public void testWrap02()
	{
	    DoFormatTest("testWrap02.vb");  
	}	
	
	[Test]
	public void testWrap03()
	{
	    DoFormatTest("testWrap03.vb");  
	}
    }
}
