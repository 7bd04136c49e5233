using System;

using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.IDE.Search;

namespace JetBrains.MelbeTra.IDE.Search.FindResults
{
	/// <summary>
	/// Tells plain usages apart from reads and writes.
	/// </summary>
	public enum NodeType 
	{ General, ReadAccess, WriteAccess }

	/// <summary>
	/// One found occurrence; it is disposable, so owners must dispose it.
	/// </summary>
	public interface IOccurenceNode : IDisposable {
		string LineText 
		{
			get  ;
		}
		string Location 
		{
			get  ;
		}
		string PresentableLocation 
		{
			get  ;
		}

		NodeType Type 
		{
			get  ;
		}

		DocumentCoords Coords 
		{
			get  ;
		}
	
		/// <summary>
		/// Ordering between two occurrences, used to sort results.
		/// </summary>
		int Compare(IOccurenceNode node);
	}
}
