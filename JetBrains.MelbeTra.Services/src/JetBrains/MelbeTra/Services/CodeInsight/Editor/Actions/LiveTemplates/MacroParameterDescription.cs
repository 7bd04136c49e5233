/*
 * Holds the ParameterType of one macro parameter, fixed at construction, for macros to list in
 * ParameterDescriptions.
 */
namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  public class MacroParameterDescription
  {
    private ParameterType myParameterType;

    public ParameterType ParameterType
    {
      get { return myParameterType; }
    }

    public MacroParameterDescription( ParameterType parameterType )
    {
      myParameterType = parameterType;
    }
  }
}
