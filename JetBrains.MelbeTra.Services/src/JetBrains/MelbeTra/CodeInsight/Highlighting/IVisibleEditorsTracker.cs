/*
 * Lists the editors now visible and raises VisibleEditorsChanged, a plain sender and EventArgs
 * delegate, when that set changes.
 */
using System;

using JetBrains.MelbeTra.Editor;
namespace JetBrains.MelbeTra.CodeInsight.Highlighting
{
	public delegate void VisibleEditorsChangedHandler(object sender, EventArgs e);
	
	public interface IVisibleEditorsTracker
	{
		IEditor[] GetVisibleEditors();

		event VisibleEditorsChangedHandler VisibleEditorsChanged;
	}
}
