/*
 * Orders lookup items by how often their type text was chosen before. The counts come from the
 * solution's CompletionStatisticsManager, which is read once per context when the policy is built.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra;

using NUnit.Framework;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion {
  public class StatisticalCompletionPolicy : IComparer {
    /// <summary>
    /// Maps TypeInName strings to usage counts stored as boxed ints. May be null, in which case
    /// every comparison returns 0.
    /// </summary>
    Hashtable myStatistics;
    public StatisticalCompletionPolicy(CodeCompletionContext context) {
      CompletionStatisticsManager statManager = (CompletionStatisticsManager) context.Editor.Document.ProjectItem.GetSolution().GetComponent(typeof (CompletionStatisticsManager));
      myStatistics = statManager.GetSuggestionsMap(context);
    }

    public int Compare(object x, object y) {
      if (myStatistics == null) {
        return 0;
      }

      LookupItemBase xItem = x as LookupItemBase;
      LookupItemBase yItem = y as LookupItemBase;
      // Items that are not LookupItemBase compare as equal to everything.
      if (xItem == null || yItem == null) {
        return 0;
      }

      // Unknown names count as -1. So x with 5 uses against an unknown y gives 5 - (-1) = 6, and x
      // sorts after y in ascending order.
      int xUsefulness = -1;
      int yUsefulness = -1;
      
      string xType = xItem.TypeInName;
      string yType = yItem.TypeInName;

      if (myStatistics.Contains(xType))
        xUsefulness = (int) myStatistics[xType];
      if (myStatistics.Contains(yType))
        yUsefulness = (int) myStatistics[yType];

      return xUsefulness - yUsefulness;
    }
  }
}
