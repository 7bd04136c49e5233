using System.Collections;
using System.Text.RegularExpressions;

using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;

namespace JetBrains.MelbeTra.IDE.Actions
{
	/// <summary>
	/// Lists the types of the current solution whose short names match a pattern, with or without
	/// the types of referenced libraries, and goes to the declaration of one of them.
	/// </summary>
	public class GotoTypeActionHandler
	{
		private bool myIncludeLibraries;

		public GotoTypeActionHandler(bool includeLibraries)
		{
			myIncludeLibraries = includeLibraries;
		}

		public void ReInitialize(bool includeLibraries)
		{
			myIncludeLibraries = includeLibraries;
		}

		private IDeclarationsCache GetCache()
		{
			ISolution solution = Shell.Shell.Instance.ProjectManager.GetCurrentSolution();
			if (solution == null)
				return null;
			return PsiManager.GetInstance(solution).GetDeclarationsCache(DeclarationsCacheScope.SolutionScope(solution, myIncludeLibraries));
		}

		/// <summary>
		/// The types whose short name the pattern matches, ordered by short and then qualified name.
		/// A negative limit means no limit; otherwise at most limit types are returned.
		/// </summary>
		public IDeclaredElementInfo[] GetClassElementInfos(Regex regex, int limit)
		{
			ArrayList result = new ArrayList();
			IDeclarationsCache cache = GetCache();
			if (cache != null)
			{
				foreach (string shortName in cache.GetAllShortNames())
				{
					if (!regex.IsMatch(shortName))
						continue;
					foreach (IDeclaredElementInfo info in cache.GetElementsByShortName(shortName))
					{
						if (info.IsTypeElement)
							result.Add(info);
					}
				}
			}
			result.Sort(new InfoComparer());
			if (limit >= 0 && result.Count > limit)
				result.RemoveRange(limit, result.Count - limit);
			return (IDeclaredElementInfo[])result.ToArray(typeof(IDeclaredElementInfo));
		}

		/// <summary>
		/// Opens the declaration of the type with the given qualified name; an unknown name does
		/// nothing.
		/// </summary>
		public void GotoClassDeclaration(string qualifiedName)
		{
			IDeclarationsCache cache = GetCache();
			if (cache == null)
				return;
			IDeclaredElementInfo info = cache[qualifiedName];
			if (info == null)
				return;
			IDeclaredElement element = info.GetDeclaredElement();
			if (element != null)
				global::IDE.NavigationUtil.NavigateToElement(element);
		}

		private class InfoComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				IDeclaredElementInfo infoX = (IDeclaredElementInfo)x;
				IDeclaredElementInfo infoY = (IDeclaredElementInfo)y;
				int result = string.CompareOrdinal(infoX.ShortName, infoY.ShortName);
				if (result != 0)
					return result;
				return string.CompareOrdinal(infoX.QualifiedName, infoY.QualifiedName);
			}
		}
	}
}
