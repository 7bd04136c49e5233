/*
 * Declares a tree builder for find-usages results that takes one found item per AddOccurence call
 * and can be emptied with Clear.
 */
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.UI;
using MelbeTra.FindResults.Views.Nodes;
using TextRange=JetBrains.MelbeTra.Util.TextRange;

namespace MelbeTra.FindResults.Views
{
  public interface IFindUsagesTreeBuilder : ITreeBuilder
  {
    void AddOccurence(object findResultItem);

    void Clear();
  }
}
