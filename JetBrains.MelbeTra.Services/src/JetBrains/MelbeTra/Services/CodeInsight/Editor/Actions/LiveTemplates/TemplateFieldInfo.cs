/*
 * Links a template field to the text ranges where it occurs in the document, along with a
 * KeepExistingText flag that is false unless set.
 */
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.Util;

using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  public class TemplateFieldInfo
  {
    private TemplateField myTemplateField;
    private TextRange[] myTextRanges;

    public TemplateField TemplateField
    {
      get { return myTemplateField; }
    }

    public TextRange[] Ranges
    {
      get { return myTextRanges; }
    }

    public int MasterRangeIndex
    {
      // Read from the field on every access, so changing the field's InitialRange later changes
      // this index; nothing here checks that it lies within Ranges.
      get { return myTemplateField.InitialRange; }
    }

    public bool KeepExistingText
    {
      get { return myKeepExistingText; }
      set { myKeepExistingText = value; }
    }
    private bool myKeepExistingText = false;

    public TemplateFieldInfo( TemplateField templateField, TextRange[] textRanges )
    {
      myTemplateField = templateField;
      myTextRanges = textRanges;
    }
  }
}
