using System;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;

namespace JetBrains.MelbeTra.Degenerator.PartialManager {
public partial class PartialDeclarationCreator {
  /// <summary>
  /// The base types of every part, as written, each once: the merged declaration extends them
  /// all.
  /// </summary>
  private void CollectSuperTypes(IClassLikeDeclaration declaration) {
    for (ITreeNode child = declaration.ToTreeNode().FirstChild; child != null; child = child.NextSibling) {
      IExtendsListNode extendsList = child as IExtendsListNode;
      if (extendsList == null)
        continue;
      foreach (IDeclaredTypeUsageNode typeUsage in extendsList.ExtendedInterfaces) {
        String baseType = typeUsage.GetText();
        if (!myBaseInterfaces.Contains(baseType))
          myBaseInterfaces.Add(baseType);
      }
    }
  }
}
}
