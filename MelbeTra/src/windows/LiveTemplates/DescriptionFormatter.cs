/*
 * Turns a macro call's description into rich text, with text ranges and a lookup from range index
 * to parameter. The constructor formats at once, and setting FormatActive formats again, so
 * RichText, Ranges and the parameter lookup follow the current flag.
 */
using System.Text.RegularExpressions;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;
using JetBrains.MelbeTra.Util;
using JetBrains.UI.RichText;

namespace MelbeTra.windows.LiveTemplates
{
  /// <summary>
  /// Read-only holder for a parameter index, set once by the constructor.
  /// </summary>
  public class ParameterReference
  {
    private int myParameterIndex;

    public int ParameterIndex
    {
      get
      {
        return myParameterIndex;
      }
    }

    public ParameterReference(int parameterIndex)
    {
      myParameterIndex = parameterIndex;
    }  
  }

  /// <summary>
  /// Helper class for formatting description strings of macros 
  /// according to template RichText Format.
  /// </summary>
  public partial class DescriptionFormatter
  {
    /// <summary>
    /// Matches placeholders such as {#2:name}: the digits become group number and everything up to
    /// the next closing brace becomes group text, so text cannot contain a brace.
    /// </summary>
    private static readonly Regex VARIABLE_REGEX = new Regex(@"{\#(?<number>[0-9]+):(?<text>[^}]+)}", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.ExplicitCapture | RegexOptions.IgnorePatternWhitespace | RegexOptions.Compiled);

    private MacroCallExpression myMacroCallExpression;

    private JetBrains.UI.RichText.RichText myRichText;

    private JetBrains.MelbeTra.Util.TextRange[] myRanges;

    private int[] myParameters;

    private bool myFormatActive;
    public bool FormatActive
    {
      get
      {
        return myFormatActive;
      }

      // Setting reruns Format even when the value is unchanged.
      set
      {
        myFormatActive = value;
        Format();
      }
    }


    public JetBrains.UI.RichText.RichText RichText
    {
      get
      {
        return myRichText;
      }
    }

    public JetBrains.MelbeTra.Util.TextRange[] Ranges
    {
      get
      {
        return myRanges;
      }
    }

    public string DescriptionString
    {
      get
      {
        return myMacroCallExpression.Macro.Description;
      }
    }

    public JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates.MacroCallExpression MacroCallExpression
    {
      get
      {
        return myMacroCallExpression;
      }
    }

    public DescriptionFormatter(MacroCallExpression macroCallExpression)
    {
      myMacroCallExpression = macroCallExpression;
      Format();
    }

    /// <summary>
    /// range is an array index, not a TextRange; an index outside myParameters throws
    /// IndexOutOfRangeException.
    /// </summary>
    public int GetParameterByRange(int range)
    {
      return myParameters[range];
    }
  }
}
