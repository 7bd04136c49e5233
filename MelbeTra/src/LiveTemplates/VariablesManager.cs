/*
 * Tracks the template variables that appear in an editor's text, keeps a user-controlled display
 * order for them and marks one occurrence of each in the editor. Each scan of the text, on
 * SetTemplate and on every TextChanged, collects the distinct non-reserved names in order of first
 * appearance. It reuses or creates a TemplateField for each name in a name lookup, merges them
 * into a lasting order list and publishes the sorted result as Fields. Highlighting is then
 * recomputed inside a BeginHighlight/EndHighlight pair. MoveUp, MoveDown and text edits raise
 * VariablesChanged, but SetTemplate does not.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;

using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;
using JetBrains.MelbeTra.Util;

namespace MelbeTra.LiveTemplates {
  public class VariablesManager {
    private ITextEditor myTextEditor;
    
    /// <summary>
    /// Name-to-field lookup; a field stays here after its name leaves the text, so typing the name
    /// again brings back the same field.
    /// </summary>
    private Hashtable myAllFields = new Hashtable();
    /// <summary>
    /// Display order of every field registered so far, including ones no longer in the text; Fields
    /// is sorted by position in this list.
    /// </summary>
    private ArrayList myOrder = new ArrayList();

    private TemplateField[] myFields = new TemplateField[0];
    public TemplateField[] Fields {
      get { return myFields; }
    }
    
    /// <summary>
    /// Per-name occurrence counts from the last UpdateHighlightedVariables run.
    /// </summary>
    private Hashtable myOccurencesAmount = new Hashtable();

    public VariablesManager(ITextEditor textEditor) {
      myTextEditor = textEditor;
      myTextEditor.TextChanged += new EventHandler(OnTextChanged);
    }

    public int GetOccurencesAmount(string variableName) {
      object result = myOccurencesAmount[variableName];
      return result != null ? (int) result : 0;
    }

    public void SetTemplate(ITemplate template) {
      myAllFields.Clear();
      myOrder.Clear();

      foreach (TemplateField templateField in template.Fields) {
        // Works on the result of Clone rather than on the template's own field object.
        TemplateField field = (TemplateField) templateField.Clone();
        
        myAllFields[templateField.Name] = field;
        myOrder.Add(field);
      }

      // Evaluation must come before highlighting, which looks up every non-reserved name in
      // myAllFields.
      EvaluateVariables();

      myTextEditor.BeginHighlight();
      try {
        UpdateHighlightedVariables();
      } finally {
        myTextEditor.EndHighlight();
      }
    }

    /// <summary>
    /// Returns false as soon as any current field's macro call has a null parameter; fields with no
    /// expression or a non-macro expression pass.
    /// </summary>
    public bool CheckAllVariablesAreAssignedToMacros() {
      foreach (TemplateField field in myFields) 
        if (field.Expression != null) {
          MacroCallExpression macroCall = field.Expression as MacroCallExpression;
          if (macroCall != null)
            foreach (IMacroParameter parameter in macroCall.Parameters) 
              if (parameter == null) 
                return false;
        }

      return true;
    }

    public void MoveUp(TemplateField variable) {
      int index = myOrder.IndexOf(variable);

      // Walks back past ordered fields that are not in the current text and swaps with the nearest
      // one that is; if there is none, the order is unchanged and no event is raised.
      for (int lower = index; lower-- > 0;) {
        TemplateField lowerVariable = (TemplateField) myOrder[lower];

        foreach (TemplateField field in myFields) 
          if (field == lowerVariable) {
            myOrder[index] = field;
            myOrder[lower] = variable;

            ResortFields();
            InvokeVariablesChanged();
            return;
          }
      }
    }

    public void MoveDown(TemplateField variable) {
      int index = myOrder.IndexOf(variable);

      // Mirror of MoveUp: swaps with the nearest later field that is in the current text.
      for (int lower = index; ++lower < myOrder.Count;) {
        TemplateField lowerVariable = (TemplateField) myOrder[lower];

        foreach (TemplateField field in myFields) 
          if (field == lowerVariable) {
            myOrder[index] = field;
            myOrder[lower] = variable;

            ResortFields();
            InvokeVariablesChanged();
            return;
          }
      }
    }

    /// <summary>
    /// Inserts data[index] into myOrder just after the latest-placed field among those before it in
    /// data, or appends it if none of them is ordered. Example: with myOrder [a, b] and data [b,
    /// c], c goes in at position 2, after b; with data [c] alone, c is appended.
    /// </summary>
    private void RegisterVariable(ArrayList data, int index) {
      TemplateField field = (TemplateField) data[index];
      if (myOrder.Contains(field)) return;
      
      int mi = -1;

      for (int i = 0; i < index; i++) {
        TemplateField field1 = (TemplateField) data[i];
        int fi = myOrder.IndexOf(field1);
        if (fi > mi) mi = fi;
      }

      if (mi == -1) myOrder.Add(field);
      else myOrder.Insert(mi + 1, field);
    }

    public void UpdateHighlightedVariables() {
      string templateText = myTextEditor.GetText();
      MatchCollection occurences = TemplateTemplateResultContext.VARIABLE_REGEX.Matches(templateText);

      // Clears every flag first so an occurrence marked before the edit does not stay marked.
      myTextEditor.SetFlags(new TextRange(0, templateText.Length), false);
      myOccurencesAmount.Clear();

      foreach (Match occurence in occurences) {
        Group nameGroup = occurence.Groups["Variable"];
        string variableName = nameGroup.Value;

        if (IsReserved(variableName)) continue;

        if (myOccurencesAmount[variableName] == null) myOccurencesAmount[variableName] = 1;
        else myOccurencesAmount[variableName] = ((int) myOccurencesAmount[variableName]) + 1;

        // Zero-based index of this occurrence among matches of the same name; only the one equal
        // to the field's InitialRange is flagged, so InitialRange 1 marks the second occurrence.
        int occurenceIndex = (int) myOccurencesAmount[variableName] - 1;
        
        TemplateField field = (TemplateField) myAllFields[variableName];
        if (occurenceIndex == field.InitialRange)
          myTextEditor.SetFlags(new TextRange(occurence.Index, occurence.Index + occurence.Length), true);
      }
    }

    private bool IsReserved(string name) {
      foreach (string reservedName in TemplateTemplateResultContext.RESERVED_NAMES) 
        if (name == reservedName) 
          return true;

      return false;
    }

    private void OnTextChanged(object sender, EventArgs e) {
      EvaluateVariables();

      myTextEditor.BeginHighlight();
      try {
        UpdateHighlightedVariables();
      } finally {
        myTextEditor.EndHighlight();
      }

      InvokeVariablesChanged();
    }

    private void InvokeVariablesChanged() {
      if (VariablesChanged != null) VariablesChanged(this, EventArgs.Empty);
    }

    public void EvaluateVariables() {
      string templateText = myTextEditor.GetText();
      ArrayList data = new ArrayList();

      MatchCollection occurences = TemplateTemplateResultContext.VARIABLE_REGEX.Matches(templateText);
      foreach (Match occurence in occurences) {
        Group nameGroup = occurence.Groups["Variable"];
        string variableName = nameGroup.Value;
        bool find = true;
        
        if (IsReserved(variableName)) continue;

        // The duplicate check keeps only each name's first occurrence, so data follows
        // first-appearance order.
        foreach (TemplateField field in data)
          if (field.Name == variableName) {
            find = false;
            break;
          }
        
        if (find) {
          TemplateField field = (TemplateField) myAllFields[variableName];
          if (field == null) {
            // A name not seen before gets a new field, cached so later scans reuse it.
            field = new TemplateField(variableName, null, 0);
            myAllFields[variableName] = field;
          }

          data.Add(field);
        }
      }

      SortFields(data);
    }

    private void SortFields(ArrayList data) {
      for (int i = 0; i < data.Count; i++) 
        RegisterVariable(data, i);

      // Registration has to come first so the comparer finds every field of data in myOrder.
      data.Sort(new IndexComparer(myOrder));

      myFields = (TemplateField[]) data.ToArray(typeof (TemplateField));
    }

    private void ResortFields() {
      // Reorders the current fields by the updated myOrder without rescanning the text.
      ArrayList data = new ArrayList(myFields);

      SortFields(data);
    }

    public event EventHandler VariablesChanged;
  }
}
