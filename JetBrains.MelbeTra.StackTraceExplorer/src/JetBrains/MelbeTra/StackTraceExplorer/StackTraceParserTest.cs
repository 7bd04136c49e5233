/*
 * Golden-file tests for StackTraceParser: each test reads a named .in file, parses its whole text
 * into StackLineInfo entries, and renders them as a summary table followed by the input text with
 * each link span wrapped in <link> tags. That rendering is compared with the matching .gold file.
 * When the gold file is missing or differs, the actual output is written to a .out file beside it
 * for inspection.
 */
using System;
using System.IO;
using System.Text;
using JetBrains.MelbeTra.Util.Test;
using MelbeTra;
using NUnit.Framework;

namespace JetBrains.MelbeTra.StackTraceExplorer {
  [TestFixture]
  public class StackTraceParserTest {
    private void DoTest(string fileName) {
      string testBasePath = Path.Combine(TestUtil.BaseTestDataPath, "stackTraceParser");
      string inputPath = Path.Combine(testBasePath, fileName + ".in");
      string goldPath = Path.Combine(testBasePath, fileName + ".gold");

      StreamReader reader = new StreamReader(inputPath);
      string line = reader.ReadToEnd();
      reader.Close();

      StackTraceParser parser = new StackTraceParser(line);
      StackLineInfo[] lineInfos = parser.Execute();

      StringBuilder builder = new StringBuilder();
      // The summary rows end in \r\n and the comparison is exact, so gold files must use the same
      // line endings.
      foreach(StackLineInfo lineInfo in lineInfos)
        builder.AppendFormat("class name:{0} file:{1} line:{2} column:{3}\r\n", lineInfo.ClassName, lineInfo.FilePath, lineInfo.Line, lineInfo.Column);

      string outputLine = line;
      // Walking backwards keeps earlier offsets valid, because each insertion only shifts text
      // after it. For links at 5–10 and 20–25, wrapping 20–25 first leaves 5–10 unchanged. This
      // relies on the entries being ascending and non-overlapping.
      for(int i = lineInfos.Length - 1; i >= 0; i--) {
        StackLineInfo info = lineInfos[i];

        outputLine =
          outputLine.Substring(0, info.LinkStartOffset) +
          "<link>" +
          outputLine.Substring(info.LinkStartOffset, info.LinkEndOffset - info.LinkStartOffset) +
          "</link>" +
          outputLine.Substring(info.LinkEndOffset);
      }

      builder.Append("\r\n");
      builder.Append(outputLine);

      string outputResult = builder.ToString();

      string outputPath = Path.Combine(testBasePath, fileName + ".out");
      // With no gold file, the .out file is written first and the test then fails, so a new case
      // fails until its output is saved as gold.
      if(!File.Exists(goldPath)) {
        StreamWriter writer = new StreamWriter(outputPath);
        writer.Write(outputResult);
        writer.Close();

        Assert.Fail("Gold file does not exist");
        return;
      }

      reader = new StreamReader(goldPath);
      string goldFile = reader.ReadToEnd();
      reader.Close();

      // The .out file is written only on a mismatch, before the assertion reports the difference.
      if(!goldFile.Equals(outputResult)) {
        StreamWriter writer = new StreamWriter(outputPath);
        writer.Write(outputResult);
        writer.Close();

        Assert.AreEqual(goldFile, outputResult);
      }
    }

    [Test] public void test1() {
      DoTest("1");
    }

    [Test] public void test2() {
      DoTest("2");
    }

    [Test] public void testLineBreaks() {
      DoTest("LineBreaks");
    }

    [Test] public void testRealTrace() {
      DoTest("RealTrace");
    }

    [Test] public void testBadLineBreaks() {
      DoTest("BadLineBreaks");
    }

    [Test] public void testOverflow() {
      DoTest("Overflow");
    }

    [Test] public void testGerman() {
      DoTest("German");
    }
  }
}
