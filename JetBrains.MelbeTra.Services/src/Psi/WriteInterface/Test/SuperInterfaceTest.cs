/*
 * Tests adding and removing a class's super interfaces. Each processor climbs from the node to the
 * enclosing class declaration, then uses caret positions in the data file to pick interfaces.
 * FindInterfaceDeclaration finds the interface declaration around a caret, and its declared
 * element is passed to the class. For the add processors, one caret names the interface to add,
 * while two carets name an existing anchor (first caret) and the interface to add (second caret);
 * removal reads only the first caret.
 */
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.TestFramework;

using NUnit.Framework;

namespace JetBrains.MelbeTra.Psi.WriteInterface.Test
{
  [TestFixture]
  public class SuperInterfaceTest : BaseWriteInterfaceTest
  {
    protected override string LocalTestDataPath
    {
      get
      {
        return "psi\\writeInterface\\superInterface";
      }
    }

    /// <summary>
    /// Returns the nearest interface declaration enclosing the token just before the caret offset,
    /// or null when no ancestor of that token is one.
    /// </summary>
    private IInterfaceDeclaration FindInterfaceDeclaration(IFileNode fileNode, CaretPosition caretPosition)
    {
      ITreeNode node = fileNode.FindTokenBefore(caretPosition.Offset);
      IInterfaceDeclaration interfaceDeclaration = null;
      while (node != null && interfaceDeclaration == null)
      {
        interfaceDeclaration = node as IInterfaceDeclaration;
        node = node.Parent;
      }
      return interfaceDeclaration;
    }

    private void AddSuperInterfaceBeforeProcessor(ITreeNode node)
    {
      IFile file = node.ToElement().GetContainingFile();
      IFileNode fileNode = (IFileNode) file.ToTreeNode();
      IClassDeclaration classDeclaration;

      // Starts at the node itself with no null stop, so the node must lie inside a class
      // declaration.
      do
      {
        classDeclaration = node as IClassDeclaration;
        node = node.Parent;
      }
      while (classDeclaration == null);

      CaretPosition[] caretPositions = GetCaretPositions();
      IInterfaceDeclaration newSuperInterface = null;
      IInterfaceDeclaration oldSuperInterface = null;

      // With one caret the anchor stays null. With more than one, only the first two are read: the
      // second marks the interface to add and the first marks the existing interface it goes
      // before.
      if (caretPositions.Length == 1)
      {
        newSuperInterface = FindInterfaceDeclaration(fileNode, caretPositions[0]);
      }
      else
      {
        newSuperInterface = FindInterfaceDeclaration(fileNode, caretPositions[1]);
        oldSuperInterface = FindInterfaceDeclaration(fileNode, caretPositions[0]);
      }

      // The anchor's declared element is passed only when an anchor was found, otherwise null. The
      // new interface has to be found, since its DeclaredElement is read whether or not it is
      // null.
      classDeclaration.AddSuperInterfaceBefore((IInterface) newSuperInterface.DeclaredElement, (IInterface) (oldSuperInterface == null? null : oldSuperInterface.DeclaredElement));
    }

    /// <summary>
    /// Same caret handling as AddSuperInterfaceBeforeProcessor, but the new interface is placed
    /// after the anchor.
    /// </summary>
    private void AddSuperInterfaceAfterProcessor(ITreeNode node)
    {
      IFile file = node.ToElement().GetContainingFile();
      IFileNode fileNode = (IFileNode) file.ToTreeNode();
      IClassDeclaration classDeclaration;

      do
      {
        classDeclaration = node as IClassDeclaration;
        node = node.Parent;
      }
      while (classDeclaration == null);

      CaretPosition[] caretPositions = GetCaretPositions();
      IInterfaceDeclaration newSuperInterface = null;
      IInterfaceDeclaration oldSuperInterface = null;

      if (caretPositions.Length == 1)
      {
        newSuperInterface = FindInterfaceDeclaration(fileNode, caretPositions[0]);
      }
      else
      {
        newSuperInterface = FindInterfaceDeclaration(fileNode, caretPositions[1]);
        oldSuperInterface = FindInterfaceDeclaration(fileNode, caretPositions[0]);
      }

      classDeclaration.AddSuperInterfaceAfter((IInterface) newSuperInterface.DeclaredElement, (IInterface) (oldSuperInterface == null? null : oldSuperInterface.DeclaredElement));
    }

    /// <summary>
    /// Removes from the enclosing class the interface whose declaration surrounds the first caret;
    /// at least one caret is needed.
    /// </summary>
    private void RemoveSuperInterfaceProcessor(ITreeNode node)
    {
      IFile file = node.ToElement().GetContainingFile();
      IFileNode fileNode = (IFileNode) file.ToTreeNode();
      IClassDeclaration classDeclaration;

      do
      {
        classDeclaration = node as IClassDeclaration;
        node = node.Parent;
      }
      while (classDeclaration == null);

      CaretPosition[] caretPositions = GetCaretPositions();
      IInterfaceDeclaration superInterface = FindInterfaceDeclaration(fileNode, caretPositions[0]);

      classDeclaration.RemoveSuperInterface((IInterface) superInterface.DeclaredElement);
    }

    /// <summary>
    /// testClass01 to testClass03 run the insert-before processor, testClass04 to testClass06 the
    /// insert-after processor, and testClass07 and testClass08 the removal processor.
    /// </summary>
    [Test]
    public void testClass01()
    {
      DoTest("testClass01.cs", new TestProcessor(AddSuperInterfaceBeforeProcessor));
    }

    [Test]
    public void testClass02()
    {
      DoTest("testClass02.cs", new TestProcessor(AddSuperInterfaceBeforeProcessor));
    }

    [Test]
    public void testClass03()
    {
      DoTest("testClass03.cs", new TestProcessor(AddSuperInterfaceBeforeProcessor));
    }

    [Test]
    public void testClass04()
    {
      DoTest("testClass04.cs", new TestProcessor(AddSuperInterfaceAfterProcessor));
    }

    [Test]
    public void testClass05()
    {
      DoTest("testClass05.cs", new TestProcessor(AddSuperInterfaceAfterProcessor));
    }

    [Test]
    public void testClass06()
    {
      DoTest("testClass06.cs", new TestProcessor(AddSuperInterfaceAfterProcessor));
    }

    [Test]
    public void testClass07()
    {
      DoTest("testClass07.cs", new TestProcessor(RemoveSuperInterfaceProcessor));
    }

    [Test]
    public void testClass08()
    {
      DoTest("testClass08.cs", new TestProcessor(RemoveSuperInterfaceProcessor));
    }
  }
}
