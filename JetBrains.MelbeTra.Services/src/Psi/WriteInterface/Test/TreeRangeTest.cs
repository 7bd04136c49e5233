/*
 * Tests moving ranges of declarations and removing ranges of statements, selected between two
 * caret positions. Each processor builds a text range from the first two carets, ordered so that
 * either caret may come first, and finds what that range covers. It then either adds the covered
 * declarations after the declaration that contains the node, or removes the covered statements
 * from the node's block. When the range yields no declarations or statements range, the processor
 * changes nothing.
 */
using System;

using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

using NUnit.Framework;

namespace JetBrains.MelbeTra.Psi.WriteInterface.Test
{
  [TestFixture]
  public class TreeRangeTest : BaseWriteInterfaceTest
  {
    protected override string LocalTestDataPath
    {
      get
      {
        return "psi\\writeInterface\\treeRange";
      }
    }

    private void TypeAndNamespaceHolderProcessor(ITreeNode node)
    {
      // The target is the namespace declaration containing the node, or the file when the node is
      // not inside a namespace.
      ITypeAndNamespaceHolder typeAndNamespaceHolder = node.ToElement().GetContainingNamespaceDeclaration();
      if (typeAndNamespaceHolder == null)
      {
        typeAndNamespaceHolder = node.ToElement().GetContainingFile();
      }

      // Get the cursor positions.
      CaretPosition[] caretPositions = GetCaretPositions();
      // Orders the two carets, for example offsets 120 and 45 give the range 45 to 120; at least
      // two caret positions are required.
      TextRange range = new TextRange(Math.Min(caretPositions[0].Offset, caretPositions[1].Offset),
                                      Math.Max(caretPositions[0].Offset, caretPositions[1].Offset));

      IFileNode fileNode = (IFileNode) node.ToElement().GetContainingFile().ToTreeNode();
      // The source holder comes from the node found at the range, not from the node passed in, so
      // the selection may sit in a different namespace from the target.
      ITreeNode statementNode = fileNode.FindNodeAt(range);
      ITypeAndNamespaceHolder typeAndNamespaceHolder2 = statementNode.ToElement().GetContainingNamespaceDeclaration();
      if (typeAndNamespaceHolder2 == null)
      {
        typeAndNamespaceHolder2 = statementNode.ToElement().GetContainingFile();
      }
      ITopLevelDeclarationsRange treeRange = typeAndNamespaceHolder2.GetDeclarationsRange(range);
      if (treeRange != null)
      {
        // The declarations go into the target holder, after the type declaration that contains the
        // node.
        typeAndNamespaceHolder.AddDeclarationsRangeAfter(treeRange, node.ToElement().GetContainingTypeDeclaration());
      }
    }

    /// <summary>
    /// Same flow as TypeAndNamespaceHolderProcessor one level down. The range's declarations come
    /// from the type declaration around the selected node and are added after the member containing
    /// the node, inside the type containing the node. The casts require both type declarations to
    /// be member owners.
    /// </summary>
    private void MemberOwnerProcessor(ITreeNode node)
    {
      IMemberOwnerDeclaration memberOwnerDeclaration = (IMemberOwnerDeclaration) node.ToElement().GetContainingTypeDeclaration();

      // Get the cursor positions.
      CaretPosition[] caretPositions = GetCaretPositions();
      TextRange range = new TextRange(Math.Min(caretPositions[0].Offset, caretPositions[1].Offset),
                                      Math.Max(caretPositions[0].Offset, caretPositions[1].Offset));

      IFileNode fileNode = (IFileNode) node.ToElement().GetContainingFile().ToTreeNode();
      ITreeNode statementNode = fileNode.FindNodeAt(range);
      IMemberOwnerDeclaration memberOwnerDeclaration2 = (IMemberOwnerDeclaration) statementNode.ToElement().GetContainingTypeDeclaration();
      ITopLevelDeclarationsRange treeRange = memberOwnerDeclaration2.GetDeclarationsRange(range);
      if (treeRange != null)
      {
        memberOwnerDeclaration.AddDeclarationsRangeAfter(treeRange, node.ToElement().GetContainingTypeMemberDeclaration());
      }
    }

    private void StatementProcessor(ITreeNode node)
    {
      // This one block is used both to collect the statements range and to remove it, so the
      // selection must lie in the block that holds the node.
      IBlock block = (IBlock) node.ToElement().GetContainingElement(typeof(IBlock), true);

      // Get the cursor positions.
      CaretPosition[] caretPositions = GetCaretPositions();
      TextRange range = new TextRange(Math.Min(caretPositions[0].Offset, caretPositions[1].Offset),
                                      Math.Max(caretPositions[0].Offset, caretPositions[1].Offset));

      IStatementsRange treeRange = block.GetStatementsRange(range);
      if (treeRange != null)
      {
        block.RemoveStatementsRange(treeRange);
      }
    }

    [Test]
    public void testFile01()
    {
      DoTest("testFile01.cs", new TestProcessor(TypeAndNamespaceHolderProcessor));
    }

    [Test]
    public void testFile02()
    {
      DoTest("testFile02.cs", new TestProcessor(TypeAndNamespaceHolderProcessor));
    }

    [Test]
    public void testFile03()
    {
      DoTest("testFile03.cs", new TestProcessor(TypeAndNamespaceHolderProcessor));
    }

    [Test]
    public void testFile04()
    {
      DoTest("testFile04.cs", new TestProcessor(TypeAndNamespaceHolderProcessor));
    }

    [Test]
    public void testMemberOwner01()
    {
      DoTest("testMemberOwner01.cs", new TestProcessor(MemberOwnerProcessor));
    }

    [Test]
    public void testStatement01()
    {
      DoTest("testStatement01.cs", new TestProcessor(StatementProcessor));
    }

    [Test]
    public void testStatement02()
    {
      DoTest("testStatement02.cs", new TestProcessor(StatementProcessor));
    }
  }
}
