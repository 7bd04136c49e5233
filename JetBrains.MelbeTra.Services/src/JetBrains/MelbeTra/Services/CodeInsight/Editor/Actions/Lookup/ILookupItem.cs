using System.Drawing;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup
{
	/// <summary>
	/// Entry in a completion lookup that is able to insert itself.
	/// </summary>
	public interface ILookupItem : IDataProvider
	{
		Image Image { get; }
		RichText DisplayName { get; }
		RichText DisplayTypeName { get; }

		/// <summary>
		/// Invokes shrink - calback
		/// </summary>
		/// <returns>true if shrinking done</returns>
		bool Shrink();
		/// <summary>
		/// Undoes a shrink that was started.
		/// </summary>
		void CancelShrink(); 

		/// <summary>
		/// Name used when the item is typed in.
		/// </summary>
		string TypeInName { get; }

		/// <summary>
		/// Makes actual insertion of item at the current position,
		/// and nameRange value
		/// </summary>
		/// <param name="nameRange">Symbol being completed</param>
		void Complete(IEditor editor, TextRange nameRange, CompletionType completionType, string suffix);

		/// <summary>
		/// Gets real replace range of item for given name range
		/// </summary>
		TextRange GetVisualReplaceRange(IEditor editor, TextRange nameRange);
	}
}
