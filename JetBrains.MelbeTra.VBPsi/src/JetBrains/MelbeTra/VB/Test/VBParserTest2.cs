/*
 * Parses every .vb file in the test2 data folder and fails if any resulting tree contains an error
 * element. No expected dumps are involved.
 */
using System;
using System.IO;

using NUnit.Framework;

using JetBrains.MelbeTra.Daemon.Impl;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.Shell.Test;
using JetBrains.MelbeTra.Util;



namespace JetBrains.MelbeTra.VB.Test
{
	[TestFixture]
	public class VBParserTest2 : BaseTest
	{
	    protected override string RelativeTestDataPath
	    {
		get{ return @"parsing\vb\test2";}

	    }
	    
	    /// <summary>
	    /// Depth-first search that returns on the first IErrorElementNode found, checking the node
	    /// itself before walking its children through FirstChild and NextSibling.
	    /// </summary>
	    private static bool HasErrorElements(ITreeNode node)
	    {
		if (node is IErrorElementNode)
		    return true;
		for (ITreeNode child = node.FirstChild; child != null; child = child.NextSibling)
		    if (HasErrorElements(child))
			return true;
		return false;
	    }

	    [Test]
	    public void testAllFiles()
	    {
		string[] files = Directory.GetFiles(GetTestDataFilePath(""),"*.vb");
		// An empty folder throws instead of passing with nothing checked. The first file whose
		// tree has an error ends the test, and the exception names that file.
		if ( files.Length==0 )
		    throw new Exception("no test data");
		foreach (string file in files )
		{
		    ITreeNode tn = ParserService.ParseFile(file);
		    if ( HasErrorElements(tn) )
			throw new Exception(new FileSystemPath(file).Name+" parsing failed");
		}
	    }
	}
}
