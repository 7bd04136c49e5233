/*
 * Orders declared-element lookup items by LookupUtil.CompareVariables on their element info.
 */
using System.Collections;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion {
  public class VariablePreferencePolicy : IComparer {
    public VariablePreferencePolicy() {
    }

    public int Compare(object x, object y) {
      IDeclaredElementLookupItem itemX = x as IDeclaredElementLookupItem;
      IDeclaredElementLookupItem itemY = y as IDeclaredElementLookupItem;

      // Items without declared-element info compare as equal to everything.
      if (itemX == null || itemY == null) {
        return 0;
      }

      return LookupUtil.CompareVariables(itemX.ElementInfo, itemY.ElementInfo);
    }
  }
}
