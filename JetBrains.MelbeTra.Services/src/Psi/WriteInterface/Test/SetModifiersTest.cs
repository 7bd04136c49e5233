/*
 * Tests changing a type member's modifiers and access rights. The processor finds the type member
 * declaration that contains the node and reads the comment token at offset 0 of the file. It
 * treats that comment as a list of switches: "+name" turns a modifier on, "-name" turns it off,
 * and a bare access word picks the access rights. Every data file must therefore begin with a
 * comment token naming the changes its test expects.
 */
using System;

using JetBrains.MelbeTra.Psi;

using NUnit.Framework;

namespace JetBrains.MelbeTra.Psi.WriteInterface.Test
{
  [TestFixture]
  public class SetModifiersTest : BaseWriteInterfaceTest
  {
    protected override string LocalTestDataPath
    {
      get
      {
        return "psi\\writeInterface\\setModifiers";
      }
    }

    private void SetModifiersProcessor(ITreeNode node)
    {
      // Logger.Assert below requires the node to sit inside a type member declaration.
      ITypeMemberDeclaration typeMemberDeclaration = (ITypeMemberDeclaration) node.ToElement().GetContainingElement(typeof(ITypeMemberDeclaration), true);
      JetBrains.MelbeTra.Util.Logger.Assert(typeMemberDeclaration!=null);
      IFileNode fileNode = (IFileNode) node.ToElement().GetContainingFile().ToTreeNode();
      // The cast throws InvalidCastException when the token at offset 0 is not a comment, so the
      // data file must start with its comment.
      ICommentNode comment = (ICommentNode) fileNode.FindTokenAt(0);
      JetBrains.MelbeTra.Util.Logger.Assert(comment != null);

      // Each check is a plain substring search, and the checks run in this order. For example, a
      // comment holding both "+abstract" and "-abstract" calls SetAbstract(true) and then
      // SetAbstract(false).
      if (comment.CommentText.IndexOf("+abstract") >= 0) typeMemberDeclaration.SetAbstract(true);
      if (comment.CommentText.IndexOf("-abstract") >= 0) typeMemberDeclaration.SetAbstract(false);
      if (comment.CommentText.IndexOf("+extern") >= 0) typeMemberDeclaration.SetExtern(true);
      if (comment.CommentText.IndexOf("-extern") >= 0) typeMemberDeclaration.SetExtern(false);
      if (comment.CommentText.IndexOf("+override") >= 0) typeMemberDeclaration.SetOverride(true);
      if (comment.CommentText.IndexOf("-override") >= 0) typeMemberDeclaration.SetOverride(false);
      if (comment.CommentText.IndexOf("+readonly") >= 0) typeMemberDeclaration.SetReadonly(true);
      if (comment.CommentText.IndexOf("-readonly") >= 0) typeMemberDeclaration.SetReadonly(false);
      if (comment.CommentText.IndexOf("+static") >= 0) typeMemberDeclaration.SetStatic(true);
      if (comment.CommentText.IndexOf("-static") >= 0) typeMemberDeclaration.SetStatic(false);
      if (comment.CommentText.IndexOf("+virtual") >= 0) typeMemberDeclaration.SetVirtual(true);
      if (comment.CommentText.IndexOf("-virtual") >= 0) typeMemberDeclaration.SetVirtual(false);
      if (comment.CommentText.IndexOf("+volatile") >= 0) typeMemberDeclaration.SetVolatile(true);
      if (comment.CommentText.IndexOf("-volatile") >= 0) typeMemberDeclaration.SetVolatile(false);
      if (comment.CommentText.IndexOf("+sealed") >= 0) typeMemberDeclaration.SetSealed(true);
      if (comment.CommentText.IndexOf("-sealed") >= 0) typeMemberDeclaration.SetSealed(false);
      // Access words are matched without a sign, and each match calls SetAccessRights, so with
      // "public" and "private" both present the calls run public and then private. The combined
      // level is spelled "protint", which contains none of the other four access words as a
      // substring.
      if (comment.CommentText.IndexOf("public") >= 0) typeMemberDeclaration.SetAccessRights(AccessRights.PUBLIC);
      if (comment.CommentText.IndexOf("private") >= 0) typeMemberDeclaration.SetAccessRights(AccessRights.PRIVATE);
      if (comment.CommentText.IndexOf("protected") >= 0) typeMemberDeclaration.SetAccessRights(AccessRights.PROTECTED);
      if (comment.CommentText.IndexOf("internal") >= 0) typeMemberDeclaration.SetAccessRights(AccessRights.INTERNAL);
      if (comment.CommentText.IndexOf("protint") >= 0) typeMemberDeclaration.SetAccessRights(AccessRights.PROTECTED_INTERNAL);
    }
    
    [Test]
    public void test01()
    {
      DoTest("test01.cs", new TestProcessor(SetModifiersProcessor));
    }
    
    [Test]
    public void test02()
    {
      DoTest("test02.cs", new TestProcessor(SetModifiersProcessor));
    }

    [Test]
    public void test03()
    {
      DoTest("test03.cs", new TestProcessor(SetModifiersProcessor));
    }

    [Test]
    public void test04()
    {
      DoTest("test04.cs", new TestProcessor(SetModifiersProcessor));
    }

    [Test]
    public void test05()
    {
      DoTest("test05.cs", new TestProcessor(SetModifiersProcessor));
    }
  }
}
