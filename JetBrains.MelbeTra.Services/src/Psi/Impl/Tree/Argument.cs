/*
 * Tree node for a call argument. It exposes the argument's ref/out mode token as a ParameterKind,
 * and changes that mode or replaces the whole argument by editing the tree under a write lock.
 */
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Shell;

using JetBrains.MelbeTra.Lexing;
namespace JetBrains.MelbeTra.Psi.Impl.Tree {
  internal class Argument : ArgumentStub, IArgument, IArgumentNode{
    //---------- IElement implementation
    public override void Accept(ElementVisitor visitor) {
      visitor.VisitArgument(this);
    }

    //---------- TreeNode implementation
    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitArgumentNode(this);
    }

    // IArgument
    public ParameterKind Kind {
      get {
        // With no mode token the argument is passed by value; an unrecognised token asserts and
        // also falls back to VALUE.
        if (Mode == null)
          return ParameterKind.VALUE;
        string text = Mode.GetText();
        if (text == "ref") return ParameterKind.REFERENCE;
        if (text == "out") return ParameterKind.OUTPUT;
        Logger.Assert(false, "Unknown parameter mode: " + text);
        return ParameterKind.VALUE;
      }
    }

    public void SetKind(ParameterKind parameterKind) {
      using (WriteLockCookie.Create(this.IsPhysical())) {
        ITokenNode kind = null;
        // Only REFERENCE and OUTPUT build a keyword token; any other kind leaves kind null, which
        // below means removing an existing token.
        switch (parameterKind) {
          case ParameterKind.REFERENCE:
            kind = (ITokenNode)TreeElementFactory.CreateLeafElement(CSharpTokenType.REF_KEYWORD);
            break;
          case ParameterKind.OUTPUT:
            kind = (ITokenNode)TreeElementFactory.CreateLeafElement(CSharpTokenType.OUT_KEYWORD);
            break;
        }
        ITokenNode modeNode = Mode;
        // Adds a missing token, replaces an existing one, or deletes it when the new kind has no
        // keyword; with neither a token nor a keyword nothing changes.
        if (modeNode == null) {
          if (kind != null)
            ModifyUtil.AddChildAfter(this.ToTreeNode(), null, kind);
        }
        else {
          if (kind != null)
            ModifyUtil.ReplaceChild(modeNode, kind);
          else
            ModifyUtil.DeleteChild(modeNode);
        }
      }
    }

    public IArgument ReplaceBy(IArgument argument) {
      using (WriteLockCookie.Create(this.IsPhysical())) {
        // Returns the element for the node ModifyUtil reports as inserted.
        return (IArgument)ModifyUtil.ReplaceChild(this.ToTreeNode(), argument.ToTreeNode()).ToElement();
      }
    }
  }
}
