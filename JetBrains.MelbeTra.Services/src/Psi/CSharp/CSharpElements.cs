using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.CSharp
{
  /// <summary>
  /// The names the newer code gives the one C# engine's elements. The engine is C# only, so its
  /// IElement is the C# element: IElement derives from ICSharpElement, IFile is the C# file, a
  /// type member declaration is a class member declaration, and the class, struct and interface
  /// declarations are the class-like ones.
  /// </summary>
  public interface ICSharpElement
  {
    IElement GetContainingElement(System.Type t, bool returnThis);
    bool IsValid();
    /// <summary>
    /// The element's range in its file's document; invalid for an element of no document.
    /// </summary>
    DocumentRange GetDocumentRange();
    void Accept(ElementVisitor visitor);
    IFile GetContainingFile();
    string GetText();
    /// <summary>
    /// The element's range in its file's text, as ITreeNode.GetRange.
    /// </summary>
    TextRange GetTreeTextRange();
    int GetTreeStartOffset();
    IProject GetProject();
    /// <summary>
    /// The token of the element's tree at an offset of its text (ITreeNode.FindTokenAt).
    /// </summary>
    ITokenNode FindTokenAt(int offset);
  }

  public interface ICSharpFile : IFile
  {
    /// <summary>
    /// The project file the tree was parsed from; null for a file made apart from any project.
    /// </summary>
    new IProjectFile ProjectItem { get; }

    /// <summary>
    /// The range in the file's document of a range of the tree's text (the same offsets: the tree
    /// holds the document's whole text); invalid for a file of no document.
    /// </summary>
    new DocumentRange GetDocumentRange(TextRange treeRange);

    /// <summary>
    /// The range in the tree's text of a range of the file's document; invalid for another
    /// document's range.
    /// </summary>
    TextRange Translate(DocumentRange documentRange);

    ITokenNode FindTokenAt(int offset);

    /// <summary>
    /// The innermost element that holds the range.
    /// </summary>
    IElement FindElementAt(TextRange range);
  }

  public interface IClassMemberDeclaration : IModifiersOwnerDeclaration
  {
  }

  /// <summary>
  /// A parameter of a method, constructor, indexer, operator or delegate.
  /// </summary>
  public interface IRegularParameterDeclaration : IVariableDeclaration
  {
  }

  public interface IClassLikeDeclaration : IMemberOwnerDeclaration, ITypeMemberDeclaration
  {
    /// <summary>
    /// Declared with the "partial" modifier (C# 2.0), one of several parts.
    /// </summary>
    bool IsPartial { get; }

    /// <summary>
    /// With no anchor the member goes first in the body.
    /// </summary>
    IClassMemberDeclaration AddClassMemberDeclarationAfter(IClassMemberDeclaration param, IClassMemberDeclaration anchor);
  }

  public interface IClassLikeDeclarationNode : IMemberOwnerDeclarationNode
  {
    IIdentifierNode NameIdentifier { get; }
  }

  public interface ICSharpParser : IParser
  {
  }

  public interface ICSharpElementFactory : IElementFactory
  {
  }
}
