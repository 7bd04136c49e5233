/*
 * A running template expansion. It holds its context and result context, executes, and moves to
 * the next or previous hotspot, exposing the current marker, field and lookup items. It gives the
 * result text for a variable and ends with a termination type. It raises events when closed and
 * when a hotspot is updated, and it is disposable.
 */
using System;
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.UI;


namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
	public interface ITemplateResult : IDisposable
	{
		/// <summary>
		/// Provides access to result context
		/// </summary>
		ITemplateResultContext TemplateResultContext { get; }

		/// <summary>
		/// Provides framework neutral access to expression evaluation results 
		/// </summary>
		string GetVariableResult(string variableName);

		ITemplateContext Context { get; }

		void Execute();

		void GoToNextHotspot();
		void GoToPrevHotspot();		
		IRangeMarker CurrentMarker { get; }

		event EventHandler Closed;
		event EventHandler HotspotUpdated;

		TemplateField CurrentField { get; }
		LookupItems CurrentLookupItems { get; }
		bool IsFinished { get; }
		void EndTemplate(TerminationType terminationType);
	}
}
