/*
 * A disposable found occurrence with line text, location strings, access type, document
 * coordinates and an ordering against another node.
 */
using System;

using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.IDE.Search;

namespace JetBrains.MelbeTra.IDE.Search.FindResults
{
	public enum NodeType 
	{ General, ReadAccess, WriteAccess,
		// The names the add-in's find results use; Read | Write is READ_WRITE_ACCESS
		Default = General, Read = ReadAccess, Write = WriteAccess, READ_ACCESS = ReadAccess, WRITE_ACCESS = WriteAccess,
		/// <summary>
		/// ReadAccess is 1 and WriteAccess is 2, so READ_WRITE_ACCESS is 3. Every other name is an
		/// alias of 0, 1 or 2, and ToString on an aliased value may return any of its names.
		/// </summary>
		WRITE = WriteAccess, READ_WRITE_ACCESS = ReadAccess | WriteAccess }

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
	
		int Compare(IOccurenceNode node);
	}
}
