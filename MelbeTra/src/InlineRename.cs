/*
 * Starts an in-place rename of a variable as a live template. It collects the name range of the
 * variable's first declaration and the range of every reference found in the variable's
 * accessibility domain. It puts them all into one template field, marks the range under the caret
 * as the one selected, and offers a lookup list of suggested names with duplicates removed.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;
using JetBrains.MelbeTra.Util;
using Psi = JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Services.Refactoring;

namespace MelbeTra
{
  internal class InlineRename
  {
    private readonly IEditor myEditor;
    private readonly Psi.IVariable myVariable;

    public InlineRename(IEditor editor, Psi.IVariable variable)
    {
      myEditor = editor;
      myVariable = variable;
    }

    public void Execute()
    {
      ArrayList fields = new ArrayList();
      // The caret offset decides which range the template field starts on.
      int editorOffset = myEditor.CaretModel.GetOffset();
      int editorOffsetSelectedIndex = 0;
      Psi.IDeclaration[] declarations = myVariable.GetDeclarations();
      // Only the first declaration is used; this assumes at least one declaration exists and that
      // its tree node is a variable declaration node.
      Psi.IVariableDeclarationNode variableDeclaration = (Psi.IVariableDeclarationNode)((Psi.IElement)declarations[0]).ToTreeNode();
      TextRange declarationNameRange = variableDeclaration.GetNameRange();
      // The declaration takes index 0, so references start at index 1 and the default selection is
      // the declaration.
      fields.Add(declarationNameRange);
      Psi.Search.IFinder finder = myVariable.GetManager().Finder;
      Psi.IReference[] references = finder.FindReferences(myVariable, myVariable.GetAccessibilityDomain(), NullProgressIndicator.INSTANCE);

      foreach (Psi.IReference reference in references)
      {
        TextRange textRange = reference.GetRange();
        // Both ends are inclusive: for a reference spanning 10 to 15, a caret at 15 still selects
        // it. If several ranges contain the caret, the last one wins.
        if (textRange.StartOffset <= editorOffset
          && editorOffset <= textRange.EndOffset)
        {
          editorOffsetSelectedIndex = fields.Count;
        }
        fields.Add(textRange);
      }

      // This always holds, because the index starts at 0 and is only ever set to a list count.
      Logger.Assert(editorOffsetSelectedIndex >= 0);

      // Compute proposed variable names
      HashSet suggestions = new HashSet();
      {
        NamingEntityKind namingEntityKind = NamingUtil.GetNamingEntityKind(myVariable);
        Name[] suggestedNames = NamingUtil.SuggestVariableNames(myVariable.Type, namingEntityKind, "");
        String[] uniqueNames = RenameRefactoring.SuggestNames(myEditor, myVariable);

        foreach (Name name in suggestedNames)
        {
          suggestions.Add(name.ToString());
        }

        suggestions.AddAll(uniqueNames);
      }

      NameSuggestionsExpression nameSuggestionsExpression =
          new NameSuggestionsExpression((string[])suggestions.ToArray(typeof (string)), myVariable.ShortName);
      // The third argument is the index of the range under the caret, or 0 for the declaration.
      TemplateField templateField = new TemplateField("name", nameSuggestionsExpression, editorOffsetSelectedIndex);
      TextRange[] textRanges = (TextRange[])fields.ToArray(typeof(TextRange));
      TemplateFieldInfo templateFieldInfo =
          new TemplateFieldInfo(templateField, textRanges);
      templateFieldInfo.KeepExistingText = true;
      // An invalid range is passed as the template's own range; the edited locations come only
      // from the field info's text ranges.
      LiveTemplatesController.Instance.ExecuteTemplateOver(myEditor, TextRange.InvalidRange, new TemplateFieldInfo[] { templateFieldInfo });
    }

    /// <summary>
    /// Supplies the template's lookup list only. Serialize, EvaluateQuickResult and Clone all
    /// return null.
    /// </summary>
    private class NameSuggestionsExpression : ITemplateExpression, ICloneable
    {
      private readonly string[] myNames;
      private readonly string myOldName;

      public string Serialize()
      {
        return null;
      }

      public NameSuggestionsExpression(string[] names, string oldName)
      {
        myNames = names;
        myOldName = oldName;
      }

      public LookupItems GetLookupItems(IExpressionContext context)
      {
        // Builds one text lookup item per suggested name, in the order of the array taken from the
        // set.
        ILookupItem[] result = new ILookupItem[myNames.Length];
        for (int i = 0; i < myNames.Length; i++)
          result[i] = new TextLookupItem(myNames[i]);

        return new LookupItems(result, null);
      }

      public string EvaluateQuickResult(IExpressionContext context)
      {
        return null;
      }

      public object Clone()
      {
        return null;
      }
    }

  }
}
