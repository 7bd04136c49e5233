/*
 * Describes one warning placed on a reference to a class or method that the framework difference
 * reports as missing; the daemon process creates one for each offending reference range.
 */
using System.Drawing;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.Editor.RangeMarkers.Impl;
// The engine's names: a highlighting is a highlight info, its severity a highlight type, and the
// file's tree offsets are the document's.
using IHighlighting = JetBrains.MelbeTra.CodeInsight.IHighlightInfo;
using Severity = JetBrains.MelbeTra.Editor.HighlightInfoType;
using DocumentRange = JetBrains.MelbeTra.Util.TextRange;

namespace JetBrains.MelbeTra.FrameworkInfo.Highlighting
{
  internal class FrameworkUsageHighlighting : IHighlighting
  {
    private DocumentRange myRange;
    private bool myIsClass;

    public FrameworkUsageHighlighting( DocumentRange range, bool isClass)
    {
      myRange = range;
      myIsClass = isClass;
    }

    public DocumentRange Range
    {
      get { return myRange; }
    }

    public string AttributeId
    {
      get { return "MelbeTra Underlined Error Highlighting"; }
    }

    public OverlapResolvePolicy OverlapResolvePolicy
    {
      get { return OverlapResolvePolicy.LOW; }
    }

    public Severity Severity
    {
      get { return Severity.WARNING; }
    }

    public string ToolTip
    {
      get
      {
        // The wording depends only on the flag given at construction, so a class reference reads
        // "Class does not exist in .NET Framework 1.1".
        return (myIsClass ? "Class" : "Method") + " does not exist in .NET Framework 1.1";
      }
    }

    public Color ColorOnStripe
    {
      get { return Color.Red; }
    }

    public int NavigationOffsetPatch
    {
      get { return 0; }
    }

    /// <summary>
    /// This is the same range as Range, because no separate original range is kept.
    /// </summary>
    public TextRange OriginalRange
    {
      get { return myRange; }
    }

    public Severity Type
    {
      get { return Severity; }
    }

    public IRangeMarkerTipProvider ToolTipProvider
    {
      // A new provider is built on each access from the current tooltip text.
      get { return new SimpleTipProvider(ToolTip); }
    }
  }
}
