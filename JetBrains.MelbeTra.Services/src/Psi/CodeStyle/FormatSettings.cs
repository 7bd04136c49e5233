/*
 * Holds every choice the code formatter makes as a public field or property with its default, so a
 * freshly built instance is the default style. ReadFromXml and WriteToXml pass the whole object to
 * ReflectionUtil's simple XML reader and writer, and the settings object is the only state they
 * touch. Clone gives an independent copy, which matters because the object is mutable and
 * MODIFIERS_ORDER is an array.
 */
using System;
using System.Xml;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.CodeStyle
{
  /// <summary>
  /// The code formatter's settings: spaces, blank lines, brace placement, forced braces and the
  /// indent and line break it writes. Each setting is written to and read from XML under its own name.
  /// </summary>
  public class FormatSettings : IXmlExternalizable, ICloneable
  {
    /// <summary>
    /// Every setting below carries the Externalizable mark and is stored under its field name.
    /// Renaming a field therefore changes its XML name, and values saved under the old name no
    /// longer reach it.
    /// </summary>
    [ReflectionUtil.Externalizable]
    public int BLANK_LINES_AROUND_FIELD = 1;
    [ReflectionUtil.Externalizable]
    public int BLANK_LINES_AROUND_INVOCABLE = 1;
    [ReflectionUtil.Externalizable]
    public int BLANK_LINES_AROUND_NAMESPACE = 1;
    [ReflectionUtil.Externalizable]
    public int BLANK_LINES_AROUND_REGION = 1;
    /// <summary>
    /// The single-line variants are the only blank-line counts with their own defaults: single-line
    /// fields get 0 while fields in general get 1, but single-line invocables keep the same 1 as
    /// invocables in general.
    /// </summary>
    [ReflectionUtil.Externalizable]
    public int BLANK_LINES_AROUND_SINGLE_LINE_FIELD = 0;
    [ReflectionUtil.Externalizable]
    public int BLANK_LINES_AROUND_SINGLE_LINE_INVOCABLE = 1;
    [ReflectionUtil.Externalizable]
    public int BLANK_LINES_AROUND_TYPE = 1;
    [ReflectionUtil.Externalizable]
    public int BLANK_LINES_BETWEEN_USING_GROUPS = 0;
    [ReflectionUtil.Externalizable]
    public int BLANK_LINES_INSIDE_REGION = 1;
    [ReflectionUtil.Externalizable]
    public bool EXPLICIT_INTERNAL_MODIFIER = true;
    [ReflectionUtil.Externalizable]
    public bool EXPLICIT_PRIVATE_MODIFIER = true;
    /// <summary>
    /// DO_NOT_TOUCH is the zero value of both force enums and equals their DO_NOT_CHANGE alias, so
    /// these defaults leave braces and attribute sections as the user wrote them.
    /// </summary>
    [ReflectionUtil.Externalizable]
    public ForceAttributeStyle FORCE_ATTRIBUTE_STYLE = ForceAttributeStyle.DO_NOT_TOUCH;
    [ReflectionUtil.Externalizable]
    public ForceBraceStyle FORCE_FIXED_BRACES_STYLE = ForceBraceStyle.DO_NOT_TOUCH;
    [ReflectionUtil.Externalizable]
    public ForceBraceStyle FORCE_FOREACH_BRACES_STYLE = ForceBraceStyle.DO_NOT_TOUCH;
    [ReflectionUtil.Externalizable]
    public ForceBraceStyle FORCE_FOR_BRACES_STYLE = ForceBraceStyle.DO_NOT_TOUCH;
    [ReflectionUtil.Externalizable]
    public ForceBraceStyle FORCE_IFELSE_BRACES_STYLE = ForceBraceStyle.DO_NOT_TOUCH;
    [ReflectionUtil.Externalizable]
    public ForceBraceStyle FORCE_USING_BRACES_STYLE = ForceBraceStyle.DO_NOT_TOUCH;
    [ReflectionUtil.Externalizable]
    public ForceBraceStyle FORCE_WHILE_BRACES_STYLE = ForceBraceStyle.DO_NOT_TOUCH;
    [ReflectionUtil.Externalizable]
    public bool INDENT_CASE_FROM_SWITCH = true;
    [ReflectionUtil.Externalizable]
    public bool INDENT_FIRST_COLUMN_COMMENT = true;
    [ReflectionUtil.Externalizable]
    public bool INDENT_NESTED_USINGS_STMT = false;
    /// <summary>
    /// There are three brace placements: one for method-like declarations, one for types and
    /// OTHER_BRACES for everything else. All default to NEXT_LINE, and each accepts any
    /// BraceFormatStyle, including INLINE.
    /// </summary>
    [ReflectionUtil.Externalizable]
    public BraceFormatStyle INVOCABLE_DECLARATION_BRACES = BraceFormatStyle.NEXT_LINE;
    /// <summary>
    /// These are the number of consecutive blank lines of the user's own that are kept, in code and
    /// among declarations, with 2 for each by default.
    /// </summary>
    [ReflectionUtil.Externalizable]
    public int KEEP_BLANK_LINES_IN_CODE = 2;
    [ReflectionUtil.Externalizable]
    public int KEEP_BLANK_LINES_IN_DECLARATIONS = 2;
    [ReflectionUtil.Externalizable]
    public bool KEEP_USER_LINEBREAKS = true;
    /// <summary>
    /// The modifiers are listed in the order the formatter writes them, public first. This is the
    /// one reference-type setting a shallow copy would share, which is why Clone copies it;
    /// replacing the array or its entries on a clone leaves this object alone.
    /// </summary>
    [ReflectionUtil.Externalizable]
    public string[] MODIFIERS_ORDER = new string[] {"public", "protected", "internal", "private", "new", "abstract", "virtual", "override", "sealed", "static", "readonly", "extern", "unsafe", "volatile"};
    [ReflectionUtil.Externalizable]
    public BraceFormatStyle OTHER_BRACES = BraceFormatStyle.NEXT_LINE;
    [ReflectionUtil.Externalizable]
    public bool PLACE_ABSTRACT_ACCESSORHOLDER_ON_SINGLE_LINE = true;
    [ReflectionUtil.Externalizable]
    public bool PLACE_ACCESSORHOLDER_ATTRIBUTE_ON_SAME_LINE = false;
    [ReflectionUtil.Externalizable]
    public bool PLACE_CATCH_ON_NEW_LINE = true;
    [ReflectionUtil.Externalizable]
    public bool PLACE_CONSTRUCTOR_INITIALIZER_ON_SAME_LINE = true;
    [ReflectionUtil.Externalizable]
    public bool PLACE_ELSE_ON_NEW_LINE = true;
    [ReflectionUtil.Externalizable]
    public bool PLACE_EMPTY_BRACES_TOGETHER = true;
    [ReflectionUtil.Externalizable]
    public bool PLACE_FIELD_ATTRIBUTE_ON_SAME_LINE = false;
    [ReflectionUtil.Externalizable]
    public bool PLACE_FINALLY_ON_NEW_LINE = true;
    [ReflectionUtil.Externalizable]
    public bool PLACE_METHOD_ATTRIBUTE_ON_SAME_LINE = false;
    [ReflectionUtil.Externalizable]
    public bool PLACE_SIMPLE_ACCESSORHOLDER_ON_SINGLE_LINE = false;
    [ReflectionUtil.Externalizable]
    public bool PLACE_SIMPLE_ACCESSOR_ON_SINGLE_LINE = true;
    [ReflectionUtil.Externalizable]
    public bool PLACE_TYPE_ATTRIBUTE_ON_SAME_LINE = false;
    [ReflectionUtil.Externalizable]
    public bool PLACE_WHILE_ON_NEW_LINE = true;
    /// <summary>
    /// For the spacing settings, true asks for a space at that spot. The defaults put spaces around
    /// binary operators and after commas, but not around dots, before call parentheses or inside
    /// parentheses.
    /// </summary>
    [ReflectionUtil.Externalizable]
    public bool SPACE_AFTER_AMPERSAND_OP = false;
    [ReflectionUtil.Externalizable]
    public bool SPACE_AFTER_ASTERIK_OP = false;
    [ReflectionUtil.Externalizable]
    public bool SPACE_AFTER_ATTRIBUTE_COLON = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_AFTER_COMMA = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_AFTER_EXTENDS_COLON = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_AFTER_FOR_SEMICOLON = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_AFTER_TERNARY_COLON = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_AFTER_TERNARY_QUEST = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_AFTER_TYPECAST_PARENTHESES = false;
    [ReflectionUtil.Externalizable]
    public bool SPACE_AROUND_ADDITIVE_OP = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_AROUND_ARROW_OP = false;
    [ReflectionUtil.Externalizable]
    public bool SPACE_AROUND_ASSIGNMENT_OP = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_AROUND_BITWISE_OP = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_AROUND_DOT = false;
    [ReflectionUtil.Externalizable]
    public bool SPACE_AROUND_EQUALITY_OP = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_AROUND_LOGICAL_OP = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_AROUND_MULTIPLICATIVE_OP = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_AROUND_RELATIONAL_OP = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_AROUND_SHIFT_OP = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_ARRAY_CREATION_BRACE = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_ARRAY_RANK_BRACKETS = false;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_ATTRIBUTE_COLON = false;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_CATCH_LEFT_BRACE = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_CATCH_PARENTHESES = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_COMMA = false;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_DO_LEFT_BRACE = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_EMPTY_METHOD_CALL_PARENTHESES = false;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_EMPTY_METHOD_PARENTHESES = false;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_EXTENDS_COLON = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_FINALLY_LEFT_BRACE = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_FIXED_LEFT_BRACE = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_FIXED_PARENTHESES = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_FOREACH_LEFT_BRACE = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_FOREACH_PARENTHESES = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_FOR_LEFT_BRACE = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_FOR_PARENTHESES = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_FOR_SEMICOLON = false;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_IFELSE_LEFT_BRACE = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_IF_PARENTHESES = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_LOCK_LEFT_BRACE = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_LOCK_PARENTHESES = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_METHOD_CALL_PARENTHESES = false;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_METHOD_PARENTHESES = false;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_POINTER_ASTERIK_DECLARATION = false;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_SEMICOLON = false;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_SIZEOF_PARENTHESES = false;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_SWITCH_LEFT_BRACE = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_SWITCH_PARENTHESES = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_TERNARY_COLON = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_TERNARY_QUEST = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_TRY_LEFT_BRACE = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_TYPEOF_PARENTHESES = false;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_UNSAFE_LEFT_BRACE = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_USING_LEFT_BRACE = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_USING_PARENTHESES = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_WHILE_LEFT_BRACE = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_BEFORE_WHILE_PARENTHESES = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_IN_SINGLELINE_ACCESSOR = true;
    [ReflectionUtil.Externalizable]
    public bool SPACE_WITHIN_ARRAY_RANK_BRACKETS = false;
    [ReflectionUtil.Externalizable]
    public bool SPACE_WITHIN_ATTRIBUTE_BRACKETS = false;
    [ReflectionUtil.Externalizable]
    public bool SPACE_WITHIN_CATCH_PARENTHESES = false;
    [ReflectionUtil.Externalizable]
    public bool SPACE_WITHIN_EMPTY_METHOD_CALL_PARENTHESES = false;
    [ReflectionUtil.Externalizable]
    public bool SPACE_WITHIN_EMPTY_METHOD_PARENTHESES = false;
    [ReflectionUtil.Externalizable]
    public bool SPACE_WITHIN_FIXED_PARENTHESES = false;
    [ReflectionUtil.Externalizable]
    public bool SPACE_WITHIN_FOREACH_PARENTHESES = false;
    [ReflectionUtil.Externalizable]
    public bool SPACE_WITHIN_FOR_PARENTHESES = false;
    [ReflectionUtil.Externalizable]
    public bool SPACE_WITHIN_IF_PARENTHESES = false;
    [ReflectionUtil.Externalizable]
    public bool SPACE_WITHIN_LOCK_PARENTHESES = false;
    [ReflectionUtil.Externalizable]
    public bool SPACE_WITHIN_METHOD_CALL_PARENTHESES = false;
    [ReflectionUtil.Externalizable]
    public bool SPACE_WITHIN_METHOD_PARENTHESES = false;
    [ReflectionUtil.Externalizable]
    public bool SPACE_WITHIN_PARENTHESES = false;
    [ReflectionUtil.Externalizable]
    public bool SPACE_WITHIN_SIZEOF_PARENTHESES = false;
    [ReflectionUtil.Externalizable]
    public bool SPACE_WITHIN_SWITCH_PARENTHESES = false;
    [ReflectionUtil.Externalizable]
    public bool SPACE_WITHIN_TYPECAST_PARENTHESES = false;
    [ReflectionUtil.Externalizable]
    public bool SPACE_WITHIN_TYPEOF_PARENTHESES = false;
    [ReflectionUtil.Externalizable]
    public bool SPACE_WITHIN_USING_PARENTHESES = false;
    [ReflectionUtil.Externalizable]
    public bool SPACE_WITHIN_WHILE_PARENTHESES = false;
    [ReflectionUtil.Externalizable]
    public bool SPECIAL_ELSE_IF_TREATMENT = true;
    [ReflectionUtil.Externalizable]
    public BraceFormatStyle TYPE_DECLARATION_BRACES = BraceFormatStyle.NEXT_LINE;

    /// <summary>
    /// This is the text written for one indent level, four spaces by default. It is a plain string,
    /// so tabs or any width can be set through IndentStr.
    /// </summary>
    private string myIndentStr = "    ";
    /// <summary>
    /// This is the line break written between lines, CR LF by default.
    /// </summary>
    private string myNewLine = "\r\n";

    /// <summary>
    /// The property passes the value straight through with no check, so null or an empty string is
    /// stored as given.
    /// </summary>
    [ReflectionUtil.Externalizable]
    public string IndentStr
    {
      get { return myIndentStr; }
      set { myIndentStr = value; }
    }

    /// <summary>
    /// Like IndentStr, any string is accepted unchecked, for example "\n" for Unix-style line
    /// breaks.
    /// </summary>
    [ReflectionUtil.Externalizable]
    public string NewLine
    {
      get { return myNewLine; }
      set { myNewLine = value; }
    }

    /// <summary>
    /// The settings are set in place on this instance rather than replaced, so clone first if the
    /// current values must survive the read.
    /// </summary>
    public void ReadFromXml(XmlElement element)
    {
      ReflectionUtil.ReadSimpleXml(element, this);
    }

    /// <summary>
    /// The write goes into the element through its owner document, since new nodes must be created
    /// from it. The method returns true when the element then has any child node or attribute; that
    /// count includes nodes it already had before the call, so only an element left empty reports
    /// false.
    /// </summary>
    public bool WriteToXml(System.Xml.XmlElement element)
    {
      WriteToXml(element.OwnerDocument, element);
      return element.HasChildNodes || element.Attributes.Count > 0;
    }

    /// <summary>
    /// Nodes the writer creates come from document, and System.Xml refuses to append a node of one
    /// document to another, so element should belong to that document.
    /// </summary>
    public void WriteToXml(XmlDocument document, XmlElement element)
    {
      ReflectionUtil.WriteSimpleXml(document, element, this);
    }

    /// <summary>
    /// A copy that can be changed without touching these settings; the modifier order is copied too.
    /// </summary>
    public object Clone()
    {
      // MemberwiseClone copies every field. The ints, bools and enums, and the immutable indent
      // and line-break strings, need nothing more.
      FormatSettings clone = (FormatSettings) MemberwiseClone();
      // Without this line the array would be shared: setting clone.MODIFIERS_ORDER[0] = "private"
      // would also reorder this object's modifiers. The copy is shallow, which suffices because
      // its entries are strings.
      clone.MODIFIERS_ORDER = (string[]) MODIFIERS_ORDER.Clone();
      return clone;
    }
  }
}
