/*
 * Kinds of highlighting an editor range can carry: errors and warnings, symbol kinds, read and
 * write usages, dead code, brackets, hotspots, inheritance marks, and NONE. Read, Write and
 * TemporaryTemplateHotspot share values with earlier members, so they compare equal to them.
 */
namespace JetBrains.MelbeTra.Editor
{
	public enum HighlightInfoType
	{
		ERROR,
		ERROR_UNDERLINED,
		WARNING,
		STRICT_WARNING,
		CONSTANT,
		USAGE,
		WRITE_USAGE,
		EVENT,
		FIELD,
		LOCAL_VARIABLE,
		METHOD,
		OPERATOR,
		TYPE,
		NAMESPACE,
		PARAMETER,
		DEADCODE,
		MATCHED_BRACKET,
		MATCHED_BRACKET_OUTLINE,
		UNMATCHED_BRACKET,
		HOTSPOT,
		COMPLETION_REPLACE_RANGE,
		IMPLEMENTS,
		OVERRIDES,
		IMPLEMENTS_AND_OVERRIDES,
		HIDES,
		IMPLEMENTS_AND_HIDES,
		NONE,
		// The names the add-in's find results and templates use
		Read = USAGE,
		Write = WRITE_USAGE,
		TemporaryTemplateHotspot = HOTSPOT
	}
}
