namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.Generate
{
	/// <summary>
	/// The kinds of code generation a user can choose.
	/// </summary>
	public enum GenerateChoice { CONSTRUCTOR, GETTER, SETTER, GETTER_AND_SETTER, OVERRIDE, IMPLEMENT, EQUALS, DELEGATE_MEMBERS }
}
