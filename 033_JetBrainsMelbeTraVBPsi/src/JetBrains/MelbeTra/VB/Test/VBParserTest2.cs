using System;
using System.IO;

using NUnit.Framework;

using JetBrains.MelbeTra.Daemon.Impl;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Shell.Test;
using JetBrains.MelbeTra.Util;



namespace JetBrains.MelbeTra.VB.Test
{
	/// <summary>
	/// Parses every .vb file in its folder and fails on the first one whose tree has error
	/// elements; no expected files are compared.
	/// </summary>
	[TestFixture]
	public class VBParserTest2 : BaseTest
	{
	    protected override string RelativeTestDataPath
	    {
		get{ return @"parsing\vb\test2";}

	    }
	    
	    [Test]
	    public void testAllFiles()
	    {
		string[] files = Directory.GetFiles(TestDataPath,"*.vb");
		// An empty folder would otherwise pass with nothing checked.
		if ( files.Length==0 )
		    throw new Exception("no test data");
		foreach (string file in files )
		{
		    ITreeNode tn = ParserService.ParseFileDebug(file);
		    if ( DebugUtil.HasErrorElements(tn) )
			throw new Exception(new FileSystemPath(file).Name+" parsing failed");
		}
	    }
	}
}
