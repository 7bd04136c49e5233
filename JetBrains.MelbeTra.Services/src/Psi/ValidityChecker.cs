/*
 * Static checks that a string is a C# identifier, a namespace-or-type name, a declared type or a
 * type usage. Each parse-based check needs the parser to return a tree containing no error node.
 */
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Lexing;

namespace JetBrains.MelbeTra.Psi {

public sealed class ValidityChecker {
  /// <summary>
  /// The private constructor prevents instances from outside the class.
  /// </summary>
  private ValidityChecker() {}

  public static bool IsValidIdentifier(string identifier) {
    return LexingService.IsCSharpIdentifier(identifier); 
  }
  public static bool IsValidNamespaceOrTypeName(string qualifiedName) {
    IReferenceNameNode node = CSharpParserUtil.NamespaceOrTypeName(qualifiedName, null);
    return node != null && !HasErrorElements(node);
  }
  public static bool IsValidDeclaredType(string declaredTypeUsage) {
    IDeclaredTypeUsageNode node = CSharpParserUtil.DeclaredTypeUsage(declaredTypeUsage, (PsiManager) null);
    return node != null && !HasErrorElements(node);
  }
  public static bool IsValidType(string typeUsage) {
    ITypeUsageNode node = CSharpParserUtil.TypeUsage(typeUsage, (PsiManager) null);
    return node != null && !HasErrorElements(node); 
  }

  /// <summary>
  /// Walks the node and all its descendants depth-first through FirstChild and NextSibling, and
  /// stops at the first IErrorElementNode found.
  /// </summary>
  internal static bool HasErrorElements(ITreeNode element) {
    if (element is IErrorElementNode) {
      return true;
    }
    for(ITreeNode child = element.FirstChild; child != null; child = child.NextSibling) {
      if (HasErrorElements(child))
        return true;
    }
    return false;
  }
}
}
