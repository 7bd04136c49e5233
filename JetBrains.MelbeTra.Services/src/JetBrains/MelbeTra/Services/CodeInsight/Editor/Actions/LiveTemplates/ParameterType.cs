/*
 * Kinds of macro parameter; Variable is an alias equal to VariableReference.
 */
namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
	public enum ParameterType
	{
		String, Type, VariableReference,
		Variable = VariableReference
	}
}
