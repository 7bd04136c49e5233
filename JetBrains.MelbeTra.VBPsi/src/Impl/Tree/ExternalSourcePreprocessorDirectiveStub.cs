/*
 * Represents a preprocessor directive node whose children are a sharp token, an identifier,
 * parentheses, a comma, a string literal and an integer literal. GetChildRole gives each child a
 * role number based only on its token type. Each property reads its token back by passing that
 * same role number to FindChildByRole, so the constants link the two halves. The node only reads
 * its children and offers no setters.
 */
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Psi.ExtensionsAPI;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  internal class ExternalSourcePreprocessorDirectiveStub : VBPreprocessorElementBase, IExternalSourcePreprocessorDirectiveNode
  {
    /// <summary>
    /// Role numbers that GetChildRole hands out and the properties look up. Each token type has its
    /// own value, and a child of any other type gets role 0.
    /// </summary>
    public const short SHARP = 101;
    public const short EXTERNALSOURCE = 102;
    public const short VB_LPARENTH = 7;
    public const short SOURCE = 104;
    public const short VB_COMMA = 5;
    public const short LINE = 106;
    public const short VB_RPARENTH = 8;

    internal ExternalSourcePreprocessorDirectiveStub() : base(ElementType.EXTERNAL_SOURCE_PREPROCESSOR_DIRECTIVE)
    {
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitExternalSourcePreprocessorDirectiveNode(this);
    }

    /// <summary>
    /// Classifies a child by token type alone. For example, an INTEGER_LITERAL child gets LINE
    /// (106), and any IDENTIFIER child gets EXTERNALSOURCE (102) whatever its text. Each type
    /// matches at most one branch, so the order of the checks does not change the result.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      if (ReferenceEquals(child.type, TokenType.RPARENTH))
      {
        return VB_RPARENTH;
      }
      else
      {
        if (ReferenceEquals(child.type, TokenType.COMMA))
        {
          return VB_COMMA;
        }
        else
        {
          if (ReferenceEquals(child.type, TokenType.LPARENTH))
          {
            return VB_LPARENTH;
          }
          else
          {
            if (ReferenceEquals(child.type, TokenType.STRING_LITERAL))
            {
              return SOURCE;
            }
            else
            {
              if (ReferenceEquals(child.type, TokenType.INTEGER_LITERAL))
              {
                return LINE;
              }
              else
              {
                if (ReferenceEquals(child.type, TokenType.IDENTIFIER))
                {
                  return EXTERNALSOURCE;
                }
                else
                {
                  if (ReferenceEquals(child.type, TokenType.SHARP))
                  {
                    return SHARP;
                  }
                }
              }
            }
          }
        }
      }

      // Children of any other type fall through to role 0, which none of the properties asks for.
      return 0;
    }

    public ITokenNode Source
    {
      // The cast relies on the SOURCE role being assigned only to a STRING_LITERAL child.
      get { return (ITokenNode) FindChildByRole(SOURCE); }
    }

    public ITokenNode Sharp
    {
      get { return (ITokenNode) FindChildByRole(SHARP); }
    }

    public ITokenNode ExternalSourceWord
    {
      get
      {
        return (ITokenNode) FindChildByRole(EXTERNALSOURCE);
      }
    }

    public ITokenNode LPar
    {
      get { return (ITokenNode) FindChildByRole(VB_LPARENTH); }
    }

    public ITokenNode Comma
    {
      get { return (ITokenNode) FindChildByRole(VB_COMMA); }
    }

    public ITokenNode Line
    {
      get { return (ITokenNode) FindChildByRole(LINE); }
    }

    public ITokenNode RPar
    {
      get { return (ITokenNode) FindChildByRole(VB_RPARENTH); }
    }

    public override string ToString()
    {
      // Returns a fixed label rather than the directive's source text.
      return "IExternalSourcePreprocessorDirective";
    }
  }
}
