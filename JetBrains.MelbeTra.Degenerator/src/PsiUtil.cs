/*
 * Builds a dotted fully qualified name by climbing from a type through its enclosing types and
 * then its namespaces.
 */
using System;
using System.Collections.Generic;
using System.Text;

using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Degenerator {
public class PsiUtil {
  public static string GetFQName(ITypeDeclaration decl) {
    List<String> result = new List<string>();
    result.Add(decl.DeclaredName);
    ITypeDeclaration enclosing;
    while ((enclosing = decl.GetContainingTypeDeclaration()) != null) {
      result.Add(enclosing.DeclaredName);
      decl = enclosing;
    }
    
    INamespaceDeclaration namespaceDecl = decl.GetContainingNamespaceDeclaration();
    while (namespaceDecl != null) {
      result.Add(namespaceDecl.DeclaredName);
      namespaceDecl = namespaceDecl.GetContainingNamespaceDeclaration();
    }

    StringBuilder name = new StringBuilder();
    // Names were gathered innermost first, so they are joined in reverse: [Inner, Outer, Ns] gives
    // "Ns.Outer.Inner".
    for (int i=result.Count-1; i>0; i--) {
      name.Append(result[i]);
      name.Append('.');
    }
    name.Append(result[0]);
    return name.ToString();
  }
}
}
