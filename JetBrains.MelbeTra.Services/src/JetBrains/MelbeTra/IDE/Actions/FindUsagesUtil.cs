using System.Collections;

using JetBrains.MelbeTra.Psi.Search;

namespace JetBrains.MelbeTra.IDE.Actions
{
	/// <summary>
	/// Turns what a find-usages search collected into the result items the find results show.
	/// </summary>
	public sealed class FindUsagesUtil
	{
		private FindUsagesUtil()
		{}

		/// <summary>
		/// One result item per occurrence: a reference becomes a textual item, a declaration or a
		/// compiled element an element item. Occurrences of other kinds are left out.
		/// </summary>
		public static object[] GetResults(object[] occurrences)
		{
			ArrayList results = new ArrayList();
			foreach (object occurrence in occurrences)
			{
				object item = FindResultItemFactory.Instance.CreateFindResultItem(occurrence);
				if (item != null)
					results.Add(item);
			}
			return results.ToArray();
		}
	}
}
