using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// Builds tree elements from type codes: leaves from token codes (identifiers, comments, doc
  /// comments and plain tokens), composites from element codes and the error element. The kinds of
  /// the other languages make their own leaves and composites.
  /// </summary>
  public class TreeElementFactory
  {
    private TreeElementFactory()
    {
    }

    /// <summary>
    /// The leaf shares the given buffer; endOffset is exclusive.
    /// </summary>
    public static LeafElement CreateLeafElement(short type, char[] buffer, int startOffset, int endOffset)
    {
      TokenNodeType nodeType = type;
      if (nodeType != null && nodeType.LanguageType != LanguageType.CSHARP)
        return nodeType.Create(buffer, startOffset, endOffset);
      switch (type)
      {
        case CSharpTokenType.IDENTIFIER:
          return new Identifier(buffer, startOffset, endOffset);
        case CSharpTokenType.END_OF_LINE_COMMENT:
          if (endOffset - startOffset >= 3 && buffer[startOffset] == '/' && buffer[startOffset + 1] == '/' && buffer[startOffset + 2] == '/')
            return new DocComment(type, buffer, startOffset, endOffset);
          return new Comment(type, buffer, startOffset, endOffset);
        case CSharpTokenType.C_STYLE_COMMENT:
          return new Comment(type, buffer, startOffset, endOffset);
        case CSharpTokenType.WHITE_SPACE:
        case CSharpTokenType.NEW_LINE:
          return new Whitespace(type, buffer, startOffset, endOffset);
        default:
          return new Token(type, buffer, startOffset, endOffset);
      }
    }

    /// <summary>
    /// A leaf of a token whose text is fixed (keyword, operator or punctuation).
    /// </summary>
    public static LeafElement CreateLeafElement(short type)
    {
      string text = LexingService.GetTokenReprByTokenType(type);
      if (text == null)
        text = "";
      char[] buffer = text.ToCharArray();
      return CreateLeafElement(type, buffer, 0, buffer.Length);
    }

    public static CompositeElement CreateCompositeElement(short type)
    {
      if (type == ElementType.ERROR_ELEMENT)
        return createErrorElement("");
      return Factory.createCompositeElement(type);
    }

    /// <summary>
    /// A leaf for token codes, a composite for element codes.
    /// </summary>
    public static TreeElement CreateTreeElement(short type)
    {
      if (type <= ElementTypeLinks.CSHARP_TOKEN_LAST)
        return CreateLeafElement(type);
      return CreateCompositeElement(type);
    }

    public static CompositeElement createErrorElement(string description)
    {
      return new ErrorElement(description);
    }

    public static CompositeElement CreateErrorElement(string description)
    {
      return new ErrorElement(description);
    }

    public static LeafElement CreateLeafElement(TokenNodeType type, char[] buffer, int startOffset, int endOffset)
    {
      return type.Create(buffer, startOffset, endOffset);
    }

    /// <summary>
    /// A leaf of a token whose text is fixed, as its language service writes it.
    /// </summary>
    public static LeafElement CreateLeafElement(TokenNodeType type)
    {
      if (type.LanguageType == LanguageType.CSHARP)
        return CreateLeafElement(type.Index);
      char[] buffer = LanguageServiceManager.Instance.GetLanguageService(type.LanguageType).GetTokenReprByTokenType(type).ToCharArray();
      return type.Create(buffer, 0, buffer.Length);
    }

    public static CompositeElement CreateCompositeElement(CompositeNodeType type)
    {
      return type.Create();
    }
  }
}
