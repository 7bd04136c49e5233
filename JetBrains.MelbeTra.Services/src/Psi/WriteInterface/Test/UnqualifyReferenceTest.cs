/*
 * Tests shortening qualified references. ReferenceProcessor climbs from the node until an
 * element's first bindable reference is qualifiable, and shortens that one reference.
 * RangeProcessor gives ReferenceUtil.ShortenReferences the file's document and the text range
 * between the first two carets.
 */
using System;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Resolve;

using NUnit.Framework;

namespace JetBrains.MelbeTra.Psi.WriteInterface.Test
{
  [TestFixture]
  public class UnqualifyReferenceTest : BaseWriteInterfaceTest
  {
    public UnqualifyReferenceTest()
    {
    }

    protected override string LocalTestDataPath
    {
      get
      {
        return "psi\\writeInterface\\unqualifyReference";
      }
    }

    private void ReferenceProcessor(ITreeNode node)
    {
      IQualifiableReference reference = null;
      // Only the first bindable reference at each level is checked; if it is not qualifiable, the
      // climb goes on to the parent. Reaching the root without finding one leaves the file
      // unchanged.
      do
      {
        IReference[] references = ReferenceUtil.ExtractBindableReferences(node.ToElement());
        if (references.Length > 0)
        {
          reference = references[0] as IQualifiableReference;
        }
        node = node.Parent;
      }
      while (reference == null && node != null);
      if (reference != null)
      {
        ReferenceUtil.ShortenReference(reference);
      }
    }

    private void RangeProcessor(ITreeNode node)
    {
      IFile currentFile = node.ToElement().GetContainingFile();
      CaretPosition[] caretPositions = GetCaretPositions();
      IProjectItem sourceFile = currentFile.ProjectItem;
      // The document is looked up through the shell's document manager from the file's project
      // item, since ShortenReferences takes a document and a range rather than a tree node.
      IDocument document = Shell.Shell.Instance.DocumentManager.GetDocument(sourceFile);
      // The carets are ordered, for example offsets 80 and 30 give the range 30 to 80; two caret
      // positions are required.
      ReferenceUtil.ShortenReferences(document, new TextRange(Math.Min(caretPositions[0].Offset, caretPositions[1].Offset), Math.Max(caretPositions[0].Offset, caretPositions[1].Offset)));
    }

    [Test]
    public void testRef01()
    {
      DoTest("ref01.cs", new TestProcessor(ReferenceProcessor));
    }

    [Test]
    public void testRef02()
    {
      DoTest("ref02.cs", new TestProcessor(ReferenceProcessor));
    }

    [Test]
    public void testRange01()
    {
      DoTest("range01.cs", new TestProcessor(RangeProcessor));
    }

    [Test]
    public void testRange02()
    {
      DoTest("range02.cs", new TestProcessor(RangeProcessor));
    }

    [Test]
    public void testRange03()
    {
      DoTest("range03.cs", new TestProcessor(RangeProcessor));
    }
  }
}
