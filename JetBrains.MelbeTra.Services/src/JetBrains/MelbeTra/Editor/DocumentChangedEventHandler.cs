using System;
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Editor
{
	/// <summary>
	/// Delegate that is used to notigy listeners that document has been changed in the editor.
	/// </summary>
	/// <param name="d">Document change information.</param>
	public delegate void DocumentChangedEventHandler(DocumentChangeEventArgs d);
}
