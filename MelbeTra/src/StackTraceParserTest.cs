/*
 * Golden-file tests for StackTraceParser. Each test parses <name>.in from the stackTraceParser
 * test data folder. It builds one summary line per frame, then the input text with every link span
 * wrapped in <link> tags, and compares the result with <name>.gold. When the gold file is missing
 * or differs, the actual output is written to <name>.out.
 */
using System;
using System.IO;

using NUnit.Framework;

using JetBrains.MelbeTra.Util;

namespace MelbeTra
{
	[TestFixture]
	public class StackTraceParserTest
	{
		private void DoTest(string fileName)
		{
			string testFilePath = Path.Combine(PathUtil.TestDataPath, @"stackTraceParser" );
			string inputFilePath = Path.Combine(testFilePath, fileName+".in");
			string goldFilePath = Path.Combine(testFilePath, fileName+".gold");

			StreamReader sr = new StreamReader(inputFilePath);
			string originalText = sr.ReadToEnd();
			sr.Close();

			StackTraceParser stackTraceParser = new StackTraceParser(originalText);
			StackLineInfo[] lines = stackTraceParser.Execute();
			System.Text.StringBuilder result = new System.Text.StringBuilder();
			foreach(StackLineInfo line in lines)
				result.AppendFormat("class name:{0} file:{1} line:{2} column:{3}\r\n", line.ClassName, line.FilePath, line.Line, line.Column );

			string resultText = originalText;
			// Tags are inserted from the last frame to the first so that earlier offsets remain
			// valid; this relies on spans being ascending and non-overlapping.
			for(int i=lines.Length-1; i >=0; --i)
			{
				StackLineInfo lineInfo = lines[i];
				resultText = resultText.Substring(0, lineInfo.LinkStartOffset) + "<link>" +
					resultText.Substring(lineInfo.LinkStartOffset, lineInfo.LinkEndOffset-lineInfo.LinkStartOffset) + "</link>" +
					resultText.Substring(lineInfo.LinkEndOffset);
			}
			result.Append("\r\n");
			result.Append(resultText);
			string resultString = result.ToString();
			string outputFilePath = Path.Combine(testFilePath, fileName+".out");

			// A missing gold file writes the actual output to .out and fails, so a new case can be
			// checked and then saved as its gold file.
			if (!File.Exists(goldFilePath))
			{
				StreamWriter sw = new StreamWriter(outputFilePath);
				sw.Write(resultString);
				sw.Close();

				Assert.Fail("Gold file does not exist");
				return;
			}
			
			sr = new StreamReader(goldFilePath);
			string goldName = sr.ReadToEnd();
			sr.Close();
			// .out is rewritten only on a mismatch, so an .out from an earlier run can remain
			// after the test passes.
			if (!goldName.Equals(resultString))
			{
				StreamWriter sw = new StreamWriter(outputFilePath);
				sw.Write(resultString);
				sw.Close();
				Assert.AreEqual(goldName, resultString);
			}
		}

		[Test]
		public void test1()
		{
			DoTest("1");
		}

		[Test]
		public void test2()
		{
			DoTest("2");
		}

		[Test]
		public void testLineBreaks()
		{
			DoTest("LineBreaks");
		}

		[Test]
		public void testRealTrace()
		{
			DoTest("RealTrace");
		}

		[Test]
		public void testBadLineBreaks()
		{
			DoTest("BadLineBreaks");
		}
	}
}
