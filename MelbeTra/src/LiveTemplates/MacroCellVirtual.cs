/*
 * Grid cell that lists macros in a macro group window, one per row, drawn as rich text by a
 * borderless RichTextVisualModel. For each row, GetText shows the macro's formatted description
 * with all parameters empty, or "No value" when the row's macro is null.
 */
using SourceGrid2;
using SourceGrid2.Cells;
using SourceGrid2.Cells.Virtual;
using JetBrains.MelbeTra.UI.Fonts;
using System;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;
using MelbeTra.windows.LiveTemplates;

namespace MelbeTra.LiveTemplates
{
	/// <summary>
	/// Cell virtual for displaying description of a macro in a macro group window.
	/// </summary>
	public class MacroCellVirtual : CellVirtual, IRichTextProvider
	{
		/// <summary>
		/// Indexed directly by grid row, with no offset, unlike the field cells that read
		/// Fields[Row - 1].
		/// </summary>
		IMacro[] myMacros;

		public MacroCellVirtual(IMacro[] macros)	
		{
			myMacros = macros;
			
			RichTextVisualModel visualModel = new RichTextVisualModel(this);
			// With no border, the visual model fills selected cells with the highlight colour
			// instead of outlining them.
			visualModel.UseBorder = false;
			VisualModel = visualModel;
		}

		public override Object GetValue(SourceGrid2.Position p_Position)
		{ 
			return null;
		}

		public override void SetValue(SourceGrid2.Position p_Position, Object p_Value)
		{
		}

		#region IRichTextProvider Members

		public JetBrains.UI.RichText.RichTextBlock GetText(SourceGrid2.Position position)
		{
			JetBrains.UI.RichText.RichTextBlock format = new JetBrains.UI.RichText.RichTextBlock(new JetBrains.UI.RichText.RichTextBlockParameters(0));
			
			IMacro macro = myMacros[position.Row];
			if (macro != null)
			{
				// Builds a throwaway call with one null parameter per described parameter, so the
				// formatter can show the macro's full signature without real values.
				MacroCallExpression macroCallExpression = new MacroCallExpression(macro);
				foreach (MacroParameterDescription parameterDescription in macro.ParameterDescriptions)
					macroCallExpression.AddParameter(null);
				DescriptionFormatter formatter = new DescriptionFormatter(macroCallExpression);
				format.AddLine(formatter.RichText);
			}
			else
			{
				JetBrains.UI.RichText.RichText richText = new JetBrains.UI.RichText.RichText(
					"No value", new JetBrains.UI.RichText.RichTextParameters(FontsManager.Instance.TipFont, JetBrains.UI.RichText.TextStyle.DefaultStyle));

				format.AddLine(richText);
			}

			return format;
		}

		#endregion
	}
}
