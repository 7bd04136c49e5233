/*
 * Warning categories for highlighting; NONE is zero, the default for an unset value.
 */
namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
	public enum WarningHighlightingKind 
	{ NONE, REDUNDANT_CAST, UNREACHABLE_CODE, UNUSED_VARIABLE, UNUSED_PRIVATE_MEMBER, NEVER_ASSIGNED_PRIVATE_FIELD, DOC_COMMENT, REDUNDANT_USING_DIRECTIVE }
}
