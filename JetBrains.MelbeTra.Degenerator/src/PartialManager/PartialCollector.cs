/*
 * Groups partial class declarations by fully qualified name across all processed files, since the
 * FileProcessor singleton holds one collector.
 */
using System.Collections.Generic;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Degenerator.FileChanges;

namespace JetBrains.MelbeTra.Degenerator.PartialManager
{
  public class PartialCollector
  {
    private Dictionary<string, PartialDeclarationCreator> myPartialClasses = new Dictionary<string, PartialDeclarationCreator>();

    private void ApplyCreator(FileChangeManagerAdapter adapter, IClassLikeDeclaration declaration)
    {
      string fqName = PsiUtil.GetFQName(declaration);
      PartialDeclarationCreator creator;
      // The first part seen creates the creator from its file's adapter; each later part with the
      // same name is appended to that creator.
      if (!myPartialClasses.TryGetValue(fqName, out creator))
      {
        creator = new PartialDeclarationCreator(adapter, declaration);
        myPartialClasses[fqName] = creator;
      }
      else
      {
        creator.AppendPartialDeclaration(adapter, declaration);
      }
    }

    public void OnPartialClassFound(FileChangeManagerAdapter adapter, IClassLikeDeclaration declaration)
    {
      ApplyCreator(adapter, declaration);
    }
  }
}
