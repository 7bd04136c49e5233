/*
 * Tree node for an #End If preprocessor directive, holding a sharp token and the End If keyword
 * token. GetChildRole labels those two token types, and the Sharp and EndIf accessors fetch them
 * by role. Only the TreeNodeVisitor overload of Accept is provided.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.VB.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  internal class EndIfPreprocessorDirectiveStub : VBPreprocessorElementBase, IEndIfPreprocessorDirectiveNode
  {
    #region constants

    public const short SHARP = 101;
    public const short ENDIF_KEYWORD = 102;

    #endregion

    internal EndIfPreprocessorDirectiveStub() : base(ElementType.END_IF_PREPROCESSOR_DIRECTIVE)
    {
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitEndIfPreprocessorDirectiveNode(this);
    }

    /// <summary>
    /// Any other child type gets role 0, so neither accessor can reach it.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      if (child.type == TokenType.END_IF) return ENDIF_KEYWORD;
      if (child.type == TokenType.SHARP) return SHARP;
      return 0;
    }

    public ITokenNode EndIf
    {
      get
      {
        return (ITokenNode) FindChildByRole(ENDIF_KEYWORD);
      }
    }

    public ITokenNode Sharp
    {
      get
      {
        return (ITokenNode) FindChildByRole(SHARP);
      }
    }

    public override string ToString()
    {
      return "IEndIfPreprocessorDirective";
    }
  }
}
