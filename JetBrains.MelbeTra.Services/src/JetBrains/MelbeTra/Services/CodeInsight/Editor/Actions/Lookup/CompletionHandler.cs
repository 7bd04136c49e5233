using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup
{
	/// <summary>
	/// Delegate which is used to notify listeners that particlar item has been completed.
	/// </summary>
	/// <param name="lookupItem">Lookup item which has been completed.</param>
	/// <param name="suffix">Suffix char or string; when null or none, no suffix.</param>
	public delegate void CompletionHandler(object sender, ILookupItem lookupItem, string suffix, CompletionType completionType);
}
