/*
 * Implements interface members of an abstract type as abstract declarations. It is offered only
 * when the target declaration is abstract and the member's containing type is an interface. Its
 * generator marks each generated member abstract, strips any function body and requests no body.
 */
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.Generate;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  internal class ImplementMemberAbstractFix : ImplementMemberFix
  {
    public ImplementMemberAbstractFix(ITypeMember member, ITypeDeclaration typeDeclaration)
      : base(member, typeDeclaration)
    {
    }

    public override string Text
    {
      get
      {
        return Resources.ResourcesMessages.GetQFixImplementMemberAbstract();
      }
    }

    protected override bool IsAvailableEx()
    {
      return base.IsAvailableEx() && myTypeDeclaration.IsAbstract && myMember.GetContainingType() is IInterface;
    }

    protected override Generator CreateGenerator(IEditor editor)
    {
      return new OurGenerator(myTypeDeclaration, editor);
    }

    private class OurGenerator : ImplementsGenerator
    {
      public OurGenerator(IMemberOwnerDeclaration typeDeclaration, IEditor editor) : base(typeDeclaration, editor)
      {
      }

      protected override void Decorate(ITypeMemberDeclaration declaration, IOverridableMember member)
      {
        base.Decorate(declaration, member);
        declaration.SetAbstract(true);
        IFunctionDeclaration node = declaration as IFunctionDeclaration;
        if (node != null)
        {
          node.SetBody(null);
        }
      }

      /// <summary>
      /// Zero members gives an empty selection and one member gives the array {0}, choosing that
      /// member without asking; only two or more reach the base dialog.
      /// </summary>
      protected override int[] UserChoice(UserChoiceHandler userChoice, IDeclaredElement[] members, ref bool canceled)
      {
        int length = members.Length;
        if (length == 0)
        {
          return new int[0];
        }
        if (length == 1)
        {
          return new int[1];
        }
        return base.UserChoice(userChoice, members, ref canceled);
      }
      protected override bool SetBody
      {
        get
        {
          return false;
        }
      }
    }
  }
}
