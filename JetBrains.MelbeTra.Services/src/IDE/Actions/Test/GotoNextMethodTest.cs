/*
 * Checks that next-method and previous-method navigation are mirror images on a parsed file, with
 * no project or editor involved. It walks forward from the first token until GotoNextMethod
 * returns null, then walks backward from the last element reached until GotoPreviousMethod returns
 * null. It asserts that both walks visit the same node instances in the same order.
 */
using System;
using System.Collections;
using NUnit.Framework;
using JetBrains.MelbeTra.Actions;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Editor;


namespace IDE.Actions.Test
{
  [TestFixture]
  public class GotoNextMethodTest: BaseTest
  {
    protected override string LocalTestDataPath
    {
      get
      {
        return @"actions\gotoNextMethod";
      }
    }
    
    [Test]
    public void test1()
    {
      DoTestFile("test1");
    }

    public void DoTestFile(string testName)
    {
      IFileNode node = ParserService.ParseFile(GetFullTestName(testName) + ".cs");      
      ArrayList expectedNextMethodHeaders = new ArrayList ();
      ArrayList expectedPrevMethodHeaders = new ArrayList ();

      // The walk starts at the token found before offset 0. That token itself is never recorded,
      // because methodHeader is still null on the first pass.
      ITreeNode currentTokenNode = node.FindTokenBefore(0);

      //collecting list of method headers to find forward
      ITreeNode methodHeader = null;
      while(currentTokenNode != null)
      {
        // As a trace, the start token T0 leads to H1, H2, H3 and then null. The forward list
        // becomes [H1, H2, H3] and methodHeader ends as H3.
        if (methodHeader != null)
          expectedNextMethodHeaders.Add (currentTokenNode);
        methodHeader = currentTokenNode;

        GotoNextMethodActionHandler actionHandler = new GotoNextMethodActionHandler(currentTokenNode);
        currentTokenNode = actionHandler.GetNextElement();
      }

      //collecting list of method headers to find backward
      while(methodHeader != null)
      {
        GotoPreviousMethodActionHandler actionHandler = new GotoPreviousMethodActionHandler(methodHeader);
        expectedPrevMethodHeaders.Add(methodHeader);
        methodHeader = actionHandler.GetPreviousElement();
      }

      //comparing results
      expectedPrevMethodHeaders.Reverse();
      Assertion.Assert(expectedPrevMethodHeaders.Count == expectedNextMethodHeaders.Count);

      for (int i = 0; i < expectedPrevMethodHeaders.Count; i++)
      {
        // The elements are typed as object, so == compares references. Both walks must return the
        // very same node instances, not merely equal text.
        Assertion.Assert(expectedPrevMethodHeaders[i] == expectedNextMethodHeaders[i]);
      }
    }
  }
}
