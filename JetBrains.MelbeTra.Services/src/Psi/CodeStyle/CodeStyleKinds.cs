namespace JetBrains.MelbeTra.Psi.CodeStyle
{
  /// <summary>
  /// What a suggested name is for; it picks the prefix, suffix and word case.
  /// </summary>
  public enum NamingEntityKind
  {
    Unknown,
    LocalVariable,
    Parameter,
    Field,
    StaticField,
    Property,
    Constant,
    // The names the add-in's dialogs use for the same kinds
    LOCAL_VARIABLE = LocalVariable,
    PARAMETER = Parameter,
    FIELD = Field,
    NON_STATIC_FIELD = Field,
    STATIC_FIELD = StaticField,
    CONTSTANT = Constant,
    METHOD = Constant + 1
  }

  /// <summary>
  /// Where an opening brace goes: on the line of the construct, on the next line, on the next line
  /// indented (SHIFTED: the block inside at the brace's indent, SHIFTED_2: indented once more), or
  /// with the whole block on one line.
  /// </summary>
  public enum BraceFormatStyle
  {
    END_OF_LINE,
    NEXT_LINE,
    NEXT_LINE_SHIFTED,
    NEXT_LINE_SHIFTED_2,
    INLINE
  }

  /// <summary>
  /// Whether the formatter adds or removes braces around a single embedded statement.
  /// </summary>
  public enum ForceBraceStyle
  {
    DO_NOT_TOUCH,
    ALWAYS_ADD,
    ALWAYS_REMOVE,
    ONLY_FOR_MULTILINE,
    // The name SmartBracketInsert gives it
    DO_NOT_CHANGE = DO_NOT_TOUCH
  }

  /// <summary>
  /// Whether the formatter joins attributes into one section or puts each in its own.
  /// </summary>
  public enum ForceAttributeStyle
  {
    DO_NOT_TOUCH,
    JOIN,
    SEPARATE,
    // The name SmartBracketInsert gives it
    DO_NOT_CHANGE = DO_NOT_TOUCH
  }

  /// <summary>
  /// Case of a word of a name: "name", "Name" or "NAME".
  /// </summary>
  public enum WordCase
  {
    LowerCase,
    CamelCase,
    UpperCase
  }
}
