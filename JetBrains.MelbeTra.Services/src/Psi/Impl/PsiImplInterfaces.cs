using System;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.Impl.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl
{
  /// <summary>
  /// The PSI of a referenced assembly.
  /// </summary>
  public interface ILibraryFile
  {
    ITypeElement[] Types { get; }
    ICompiledElement[] GetUsages();
    IDeclaredElement FindElementByQualifiedName(string qualifiedName);
    string Dump();
  }

  /// <summary>
  /// A syntax error found in a documentation comment.
  /// </summary>
  public interface IDocCommentError
  {
    DocCommentErrorType Type { get; }
    TextRange LocalRange { get; set; }
  }

  public enum DocCommentErrorType
  {
    SYNTAX
  }

  /// <summary>
  /// The implicit "value" parameter of a setter.
  /// </summary>
  public interface IValueVariable : IVariable
  {
  }
}

namespace JetBrains.MelbeTra.Psi.Impl.Resolve
{
  /// <summary>
  /// A reference that the PSI implementation resolves itself.
  /// </summary>
  public interface IInternalReference : IReference
  {
    void SetResolveError(ResolveErrorType error);
    IResolveResult ResolveWithoutCache();
    ISymbolTable AdaptedSymbolTable(ISymbolTable original);
  }
}

namespace JetBrains.MelbeTra.Psi.Resolve
{
  /// <summary>
  /// A reference that code completion can offer candidates for.
  /// </summary>
  public interface ICompleteableReference : IReference
  {
    ISymbolTable GetCompletionSymbolTable();
  }
}

namespace JetBrains.MelbeTra.Psi
{
  /// <summary>
  /// A node that brings declarations into scope for the names below it.
  /// </summary>
  public interface IScope
  {
    void AddGlobalDeclarations(IWritableSymbolTable table, Int32 level);
    void AddDeclarationsBeforeElement(IWritableSymbolTable table, IElement element, Int32 level);
    void AddDeclarationsAfterElement(IWritableSymbolTable table, IElement element, Int32 level);
  }
}
