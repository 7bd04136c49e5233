/*
 * Tests setting or clearing a class's base class. The processor finds the class declaration around
 * the node, then takes the class around the first caret position as the new base class. It clears
 * the base class when there is no caret or no class encloses it.
 */
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.TestFramework;

using NUnit.Framework;

namespace JetBrains.MelbeTra.Psi.WriteInterface.Test
{
  [TestFixture]
  public class SetSuperClassTest : BaseWriteInterfaceTest
  {
    protected override string LocalTestDataPath
    {
      get
      {
        return "psi\\writeInterface\\setSuperClass";
      }
    }
    
    private void SetSuperClassProcessor(ITreeNode node)
    {
      IFile file = node.ToElement().GetContainingFile();
      IFileNode fileNode = (IFileNode) file.ToTreeNode();
      IClassDeclaration classDeclaration;

      // Starts at the node itself and climbs until a class declaration is found; there is no null
      // stop, so the node must lie within a class.
      do
      {
        classDeclaration = node as IClassDeclaration;
        node = node.Parent;
      }
      while (classDeclaration == null);

      CaretPosition[] caretPositions = GetCaretPositions();
      // With no caret positions, node becomes null, the loop below does not run, and the base
      // class is cleared.
      node = caretPositions.Length == 0 ? null : fileNode.FindTokenBefore(caretPositions[0].Offset); 

      IClassDeclaration superClass = null;
      // Climbs from the token just before the first caret to its nearest enclosing class
      // declaration, if there is one.
      while (node != null && superClass == null)
      {
        superClass = node as IClassDeclaration;
        node = node.Parent;
      }

      if (superClass == null)
      {
        classDeclaration.SetSuperClass(null);
      }
      else
      {
        // The declared element of that declaration is cast to IClass and becomes the base class.
        classDeclaration.SetSuperClass((IClass) superClass.DeclaredElement);
      }
    }

    [Test]
    public void test01()
    {
      DoTest("test01.cs", new TestProcessor(SetSuperClassProcessor));
    }

    [Test]
    public void test02()
    {
      DoTest("test02.cs", new TestProcessor(SetSuperClassProcessor));
    }
    
    [Test]
    public void test03()
    {
      DoTest("test03.cs", new TestProcessor(SetSuperClassProcessor));
    }

    [Test]
    public void test04()
    {
      DoTest("test04.cs", new TestProcessor(SetSuperClassProcessor));
    }
    
    [Test]
    public void test05()
    {
      DoTest("test05.cs", new TestProcessor(SetSuperClassProcessor));
    }

    [Test]
    public void test06()
    {
      DoTest("test06.cs", new TestProcessor(SetSuperClassProcessor));
    }
  }
}
