namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.Generate
{
	/// <summary>
	/// The kinds of code generation a user can choose.
	/// </summary>
	public enum GenerateChoice { CONSTRUCTOR, GETTER, SETTER, GETTER_AND_SETTER, OVERRIDE, IMPLEMENT, EQUALS, DELEGATE_MEMBERS,
		// The names the add-in's Generate action uses for the same choices
		Constructor = CONSTRUCTOR, Getter = GETTER, Setter = SETTER, GetterAndSetter = GETTER_AND_SETTER, Override = OVERRIDE, Implement = IMPLEMENT, Equals = EQUALS, Delegation = DELEGATE_MEMBERS }
}
