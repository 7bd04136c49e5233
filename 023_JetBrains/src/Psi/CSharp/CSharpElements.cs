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
    void Accept(ElementVisitor visitor);
    IFile GetContainingFile();
    string GetText();
    /// <summary>
    /// The element's range in its file's text, as ITreeNode.GetRange.
    /// </summary>
    TextRange GetTreeTextRange();
    int GetTreeStartOffset();
    IProject GetProject();
  }

  public interface ICSharpFile : IFile
  {
    /// <summary>
    /// The project file the tree was parsed from; null for a file made apart from any project.
    /// </summary>
    new IProjectFile ProjectItem { get; }
  }

  public interface IClassMemberDeclaration : IElement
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
