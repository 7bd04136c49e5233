using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.IDE.Search.FindResults
{
	/// <summary>
	/// What kind of search filled a results window.
	/// </summary>
	public enum SearchType
	{ Usages, Inheritors, RefactoringPreview,
		// The names the add-in's find results panel uses: its one window kind shows usages
		FindUsages = Usages, Search = Usages }

	public interface ISearch
	{
		TaskWithProgress Task  
		{
			get  ;
		}
	
		/// <summary>
		/// The elements the search was run for, held through element pointers.
		/// </summary>
		IElementPointer[] SearchTargets 
		{
			get  ;
		}
		
		string Title 
		{
			get  ;
		}
	
		ISolution Solution 
		{
			get  ;
		}

	}
}
