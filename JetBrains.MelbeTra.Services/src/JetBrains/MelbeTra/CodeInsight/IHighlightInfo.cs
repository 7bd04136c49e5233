using System;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.CodeInsight
{
	/// <summary>
	/// Represents highlighted range of text (description, tip, etc.)
	/// </summary>
	public interface IHighlightInfo
	{
		/// <summary>
		/// Start offset of highlight after resolve algorithm was performed 
		/// </summary>
		TextRange OriginalRange
		{
			// The range covered by the highlight.
			get  ;
		}
	
		HighlightInfoType Type
		{
			get  ;
		}
	
		IRangeMarkerTipProvider ToolTipProvider
		{
			get  ;
		}

	}
	
}
