namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
	/// <summary>
	/// Bit flags, so values can be combined with OR, for example Expression | Statement = 6.
	/// </summary>
	public enum TemplateExecutionContext
	{
		Everywhere = 1, 
		Expression = 2,
		Statement = 4,
		TypeMember = 8,
		TypeAndNamespace = 16,
		// The names the add-in's template dialogs use for the same places
		Any = Everywhere,
		Default = Everywhere,
		WhereExpressionAllowed = Expression,
		WhereStatementAllowed = Statement,
		Member = TypeMember,
		WhereMemberDeclarationAllowed = TypeMember,
		Namespace = TypeAndNamespace,
		WhereNamespaceDeclarationAllowed = TypeAndNamespace
	}
}
