/*
 * Tests changing the declared type of variable-like declarations: constants, events, fields,
 * parameters, catch and foreach variables, local constants, locals and properties. The processor
 * climbs from the node to the nearest variable declaration node. It then builds a type from the
 * text of the comment at offset 0 of the file and sets that type on the declaration.
 */
using NUnit.Framework;

namespace JetBrains.MelbeTra.Psi.WriteInterface.Test
{
  [TestFixture]
  public class SetVariableTypeTest : BaseWriteInterfaceTest
  {
    protected override string LocalTestDataPath
    {
      get
      {
        return "psi\\writeInterface\\setVariableType";
      }
    }

    private void SetTypeProcessor(ITreeNode node)
    {
      IFile file = node.ToElement().GetContainingFile();
      IFileNode fileNode = (IFileNode) file.ToTreeNode();

      // Stops at the first IVariableDeclarationNode on the way up; the node must lie inside one,
      // otherwise node ends as null.
      while (node != null)
      {
        if (node is IVariableDeclarationNode)
        {
          break;
        }
        node = node.Parent;
      }

      // As in the modifier tests, the data file has to open with a comment token or this cast
      // throws.
      ICommentNode comment = (ICommentNode) fileNode.FindTokenAt(0);
      // The whole comment text is taken as the type text, with the declaration node passed as the
      // context for creating the type.
      IType type = TypeFactory.CreateType(comment.CommentText, node);
      IVariableDeclaration variableDeclaration = (IVariableDeclaration) node.ToElement();
      variableDeclaration.SetType(type);
    }

    [Test]
    public void testConstant()
    {
      DoTest("constant.cs", new TestProcessor(SetTypeProcessor));
    }

    [Test]
    public void testEvent()
    {
      DoTest("event.cs", new TestProcessor(SetTypeProcessor));
    }

    [Test]
    public void testField()
    {
      DoTest("field.cs", new TestProcessor(SetTypeProcessor));
    }

    [Test]
    public void testParameter()
    {
      DoTest("parameter.cs", new TestProcessor(SetTypeProcessor));
    }

    [Test]
    public void testCatchVariable()
    {
      DoTest("catchVariable.cs", new TestProcessor(SetTypeProcessor));
    }

    [Test]
    public void testForeachVariable()
    {
      DoTest("foreachVariable.cs", new TestProcessor(SetTypeProcessor));
    }

    [Test]
    public void testLocalConstant()
    {
      DoTest("localConstant.cs", new TestProcessor(SetTypeProcessor));
    }

    [Test]
    public void testLocalVariable()
    {
      DoTest("localVariable.cs", new TestProcessor(SetTypeProcessor));
    }

    [Test]
    public void testProperty()
    {
      DoTest("property.cs", new TestProcessor(SetTypeProcessor));
    }
  }
}
