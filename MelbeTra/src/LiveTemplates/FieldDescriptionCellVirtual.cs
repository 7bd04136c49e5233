/*
 * Shows one template field's macro call as rich text in a grid cell, followed by a blue underlined
 * "Change macro..." line, and lets the user edit it by clicking. GetText builds the displayed
 * block, and GetRange and PointsOnChange hit-test it to tell whether the pointer is over a
 * parameter range or over the change line. A click on a parameter range opens that parameter's
 * value dialog through ParameterValueSetManager. A click on the change line opens ChooseMacroForm
 * and replaces the field's expression. Either edit writes into the shared VariablesManager,
 * invalidates the cell, re-sizes the row and raises Changed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using SourceGrid2.Cells;
using SourceGrid2.Cells.Virtual;
using SourceGrid2.DataModels;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.UI.Fonts;
using MelbeTra.windows.LiveTemplates;

namespace MelbeTra.LiveTemplates
{
  /// <summary>
  /// Cell virtual for displaying description of a variable in a live template dialog.
  /// </summary>
  public class FieldDescriptionCellVirtual : CellVirtual, IRichTextProvider
  {
    /// <summary>
    /// Shared sentinel stored as user data on every character of the "Change macro..." line.
    /// PointsOnChange recognises a hit on that line by finding this exact object among the markers
    /// under the pointer, so the check depends on reference identity.
    /// </summary>
    private static readonly object ourChangeMarker = new object();
    private VariablesManager myVariablesManager;

    /// <summary>
    /// Raised only after a click has actually changed the field's expression or a parameter value,
    /// and after the cell has been invalidated and its row re-sized.
    /// </summary>
    public event EventHandler Changed;

    private void InvokeChanged()
    {
      if (Changed != null)
        Changed(this, EventArgs.Empty);
    }

    public FieldDescriptionCellVirtual(VariablesManager variablesManager)
    { 
      myVariablesManager = variablesManager;
      // The cell passes itself as the IRichTextProvider, so the visual model draws and measures
      // whatever GetText builds for each position.
      VisualModel = new RichTextVisualModel(this);
    }

    /// <summary>
    /// The content comes from GetText through the visual model, not from a grid value, so this
    /// returns null and SetValue ignores its input.
    /// </summary>
    public override Object GetValue(SourceGrid2.Position p_Position)
    { 
      return null;
    }

    public override void SetValue(SourceGrid2.Position p_Position, Object p_Value)
    {
    }

    public override void OnMouseMove(SourceGrid2.PositionMouseEventArgs e)
    {
      Point point = new Point(e.MouseEventArgs.X, e.MouseEventArgs.Y);

      // Shows the hand cursor over a parameter range or over the change line, and the arrow
      // everywhere else. The cell is invalidated on every move, so the drawing is refreshed as the
      // pointer travels.
      if (GetRange(e.Position, point) != -1 || PointsOnChange(e, point))
        Grid.Cursor = Cursors.Hand;
      else
        Grid.Cursor = Cursors.Arrow;

      Invalidate(e.Position);
    }

    public override void OnMouseLeave(SourceGrid2.PositionEventArgs e)
    {
      Grid.Cursor = Cursors.Arrow;
      Invalidate(e.Position);
    }

    /// <summary>
    /// Moves the point into cell-local coordinates by subtracting the cell's display origin. For
    /// example, (130, 45) in a cell at (100, 40) becomes (30, 5). The text block then reports the
    /// line and offset at that spot, and a negative line index means the point is over no line.
    /// </summary>
    private bool PointsOnChange(SourceGrid2.PositionEventArgs e, Point point)
    {
      Rectangle rect = Grid.PositionToDisplayRect(e.Position);
      point = new Point(point.X - rect.X, point.Y - rect.Y);

      Graphics graphics = Grid.CreateGraphics();
      IntPtr hdc = graphics.GetHdc();
      try
      {
        JetBrains.UI.RichText.RichTextBlock format = GetText(e.Position);

        int lineIdx = format.GetLine(point, hdc);
        if (lineIdx >= 0)
        {
          int offsetInLine = format.GetOffset(point, hdc);

          // Reads the user data stored at the single offset under the point. Only the change line
          // carries ourChangeMarker.
          ArrayList markers = new ArrayList(format.Lines[lineIdx].GetUserData(offsetInLine, offsetInLine));
          return markers.Contains(ourChangeMarker);
        }
        else
          return false;
      }
      finally
      {
        // The HDC is released before the Graphics is disposed, and both happen in finally, so a
        // throwing layout call cannot leave the device context held.
        graphics.ReleaseHdc(hdc);
        graphics.Dispose();
      }
    }

    public override void OnClick(SourceGrid2.PositionEventArgs e)
    {
			// The pointer position is read from the screen cursor and converted to grid client
			// coordinates, matching what OnMouseMove passes as a grid-relative point.
			Point point = Grid.PointToClient(Cursor.Position);

      // Parameter ranges are tested before the change line, so a point that matched both would
      // edit the parameter.
      int parameterIndex = GetRange(e.Position, point);
      if (parameterIndex > -1)
      {
        DescriptionFormatter descriptionFormatter = GetDescriptionFormatter(e.Position);
        // Maps the range index found by GetRange to the macro's parameter index. That index
        // chooses both the slot and the dialog in ParameterValueSetManager.
        int parameter = descriptionFormatter.GetParameterByRange(parameterIndex);
        ParameterValueSetManager.SetValueForParameter(
          myVariablesManager, GetMacroCallExpression(e.Position), parameter);
        Invalidate(e.Position);
        // The edited text can change the cell's height, so the row is re-measured.
        Grid.AutoSizeRow(e.Position.Row, 10);

        InvokeChanged();
      }
      else if (PointsOnChange(e, point))
      {
        ChooseMacroForm form = new ChooseMacroForm();
        MacroCallExpression callExpression = GetMacroCallExpression(e.Position);
        // Preselects the field's current macro, or none when the field has no macro call.
        form.Macro = callExpression == null ? null : callExpression.Macro;
        if (form.ShowDialog(UIManager.Instance.GetMainWindow()) == DialogResult.OK)
        {
          IMacro macro = form.Macro;

          if (macro != null)
          {
            // Adds one empty slot for each declared parameter, so the new call has as many
            // parameters as the macro describes. The user fills them later by clicking the
            // parameter ranges.
            MacroCallExpression macroCallExpression = new MacroCallExpression(macro);
            foreach (MacroParameterDescription parameterDescription in macro.ParameterDescriptions)
              macroCallExpression.AddParameter(null);

            // Grid row N holds Fields[N - 1], the same mapping GetMacroCallExpression uses.
            myVariablesManager.Fields[e.Position.Row - 1].Expression = macroCallExpression;
          }
          else
          {
            // OK with no macro chosen clears the expression, and GetText then shows "Not
            // specified".
            myVariablesManager.Fields[e.Position.Row - 1].Expression = null;
          }


          Invalidate(e.Position);
          Grid.AutoSizeRow(e.Position.Row, 10);

          InvokeChanged();
        }
      }

      base.OnClick(e);
    }

    /// <summary>
    /// Returns the index in formatter.Ranges of the first range that contains the character under
    /// the point. It returns -1 when the field has no macro call or when no range contains that
    /// character. For example, if only Ranges[1] contains character 14, a point over that character
    /// returns 1.
    /// </summary>
    private int GetRange(SourceGrid2.Position position, Point point)
    {
      JetBrains.UI.RichText.RichText richText = GetRichText(position);
      if (richText != null)
      {
        Graphics graphics = Grid.CreateGraphics();
        IntPtr hdc = graphics.GetHdc();
        try
        {
          Rectangle rect = Grid.PositionToDisplayRect(position);

          int charIndex = richText.GetCharByOffset(new Point(point.X - rect.X, point.Y - rect.Y), hdc);

          // calculate range over the char
          DescriptionFormatter formatter = GetDescriptionFormatter(position);

          for (int i = 0; i < formatter.Ranges.Length; i++)
          {
            TextRange range = formatter.Ranges[i];
            if (range.ContainsChar(charIndex))
              return i;
          }
        }
        finally
        {
          graphics.ReleaseHdc(hdc);
          graphics.Dispose();
        }
      }

      return -1;
    }

    private MacroCallExpression GetMacroCallExpression(SourceGrid2.Position position)
    {
      // The as cast yields null both for a missing expression and for an expression of another
      // kind, and callers treat both cases as "no macro".
      return myVariablesManager.Fields[position.Row - 1].Expression as MacroCallExpression;
    }

    private DescriptionFormatter GetDescriptionFormatter(SourceGrid2.Position position)
    {
      MacroCallExpression callExpression = GetMacroCallExpression(position);
      if (callExpression != null)
      {
        // A new formatter is built from the current expression on every call, so every hit test
        // and every redraw reflects the latest edit. FormatActive is switched on here.
        DescriptionFormatter formatter = new DescriptionFormatter(callExpression);
        formatter.FormatActive = true;

        return formatter;
      }
      else
        return null;
    }
    
    private JetBrains.UI.RichText.RichText GetRichText(SourceGrid2.Position position)
    {
      DescriptionFormatter formatter = GetDescriptionFormatter(position);
      if (formatter == null)
        return null;

      return formatter.RichText;
    }
    
			#region IRichTextProvider Members

			public JetBrains.UI.RichText.RichTextBlock GetText(SourceGrid2.Position position)
			{
				// Always produces two lines: first the macro description or "Not specified", then
				// the change line. The change line carries the marker over its whole length, which
				// makes PointsOnChange match anywhere on it.
				JetBrains.UI.RichText.RichTextBlock format = new JetBrains.UI.RichText.RichTextBlock(new JetBrains.UI.RichText.RichTextBlockParameters(0));

				DescriptionFormatter descriptionFormatter = GetDescriptionFormatter(position);
				if (descriptionFormatter != null)
				{
					JetBrains.UI.RichText.RichText richText = descriptionFormatter.RichText;

					Point point = Grid.PointToClient(Cursor.Position);
					GetRange(position, point);

					format.AddLine(richText);
				}
				else
				{
					JetBrains.UI.RichText.RichText richText = new JetBrains.UI.RichText.RichText(
						"Not specified", new JetBrains.UI.RichText.RichTextParameters(FontsManager.Instance.TipFont, JetBrains.UI.RichText.TextStyle.DefaultStyle));
					format.AddLine(richText);
				}

				JetBrains.UI.RichText.RichText richText2 = new JetBrains.UI.RichText.RichText(
					"Change macro...", new JetBrains.UI.RichText.RichTextParameters(FontsManager.Instance.TipFont, JetBrains.UI.RichText.TextStyle.DefaultStyle));
				richText2.PutUserData(0, richText2.Length, ourChangeMarker);
				richText2.SetColors(Color.Blue, Color.Transparent, 0, richText2.Length);
				richText2.SetStyle(JetBrains.UI.RichText.TextStyle.EffectStyle.Underline, Color.Blue, 0, richText2.Length);
				format.AddLine(richText2);

				return format;
			}

			#endregion
		}
}
