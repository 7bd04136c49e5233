using System;
using System.Xml;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.VB.Psi.CodeStyle
{
  /// <summary>
  /// The VB formatter's settings: blank lines, spaces, line breaks and wrapping. The fields are
  /// read and written by name (ReflectionUtil's simple XML), as the core's C# FormatSettings.
  /// </summary>
  public class VBFormatSettings : IXmlExternalizable, ICloneable
  {
    // Blank lines
    public int BLANK_LINES_AFTER_OPTIONS = 1;
    public int BLANK_LINES_AFTER_IMPORTS = 1;
    public int BLANK_LINES_AROUND_GLOBAL_ATTRIBUTE = 1;
    public int BLANK_LINES_AROUND_NAMESPACE = 1;
    public int BLANK_LINES_AROUND_TYPE = 1;
    public int BLANK_LINES_AROUND_INVOCABLE = 1;
    public int BLANK_LINES_AROUND_SINGLE_LINE_INVOCABLE = 0;
    public int BLANK_LINES_AROUND_FIELD = 0;
    public int BLANK_LINES_AROUND_SINGLE_LINE_FIELD = 0;
    public int BLANK_LINES_AROUND_REGION = 1;
    public int BLANK_LINES_INSIDE_REGION = 1;
    public int KEEP_BLANK_LINES_IN_DECLARATIONS = 2;
    public int KEEP_BLANK_LINES_IN_CODE = 2;

    // Line breaks and wrapping
    public bool KEEP_USER_LINEBREAKS = true;
    public bool PLACE_TYPE_ATTRIBUTE_ON_SAME_LINE = false;
    public bool PLACE_METHOD_ATTRIBUTE_ON_SAME_LINE = false;
    public bool PLACE_PROPERTY_ATTRIBUTE_ON_SAME_LINE = false;
    public bool PLACE_EVENT_ATTRIBUTE_ON_SAME_LINE = false;
    public bool PLACE_FIELD_ATTRIBUTE_ON_SAME_LINE = true;
    public WrapStyle WRAP_ARGUMENTS_STYLE = WrapStyle.WRAP_IF_LONG;
    public WrapStyle WRAP_PARAMETERS_STYLE = WrapStyle.WRAP_IF_LONG;
    public WrapStyle WRAP_EXTENDS_LIST_STYLE = WrapStyle.WRAP_IF_LONG;
    public WrapStyle WRAP_MULTIPLE_DECLARATION_STYLE = WrapStyle.WRAP_IF_LONG;

    // Spaces
    public bool SPACE_AFTER_COMMA = true;
    public bool SPACE_BEFORE_COMMA = false;
    public bool SPACE_AROUND_ASSIGNMENT_OP = true;
    public bool SPACE_AROUND_ADDITIVE_OP = true;
    public bool SPACE_AROUND_MULTIPLICATIVE_OP = true;
    public bool SPACE_AROUND_RELATIONAL_OP = true;
    public bool SPACE_AROUND_SHIFT_OP = true;
    public bool SPACE_AROUND_DOT = false;
    public bool SPACE_AROUND_STMT_COLON = true;
    public bool SPACE_BEFORE_LABEL_COLON = false;
    public bool SPACE_BEFORE_ATTRIBUTE_TARGET_COLON = false;
    public bool SPACE_AFTER_ATTRIBUTE_TARGET_COLON = true;
    public bool SPACE_BEFORE_METHOD_PARENTHESES = false;
    public bool SPACE_BEFORE_EMPTY_METHOD_PARENTHESES = false;
    public bool SPACE_BEFORE_INVOCATION_PARENTHESES = false;
    public bool SPACE_BEFORE_EMPTY_INVOCATION_PARENTHESES = false;
    public bool SPACE_BEFORE_TYPE_PARAMETER_PARENTHESES = false;
    public bool SPACE_BEFORE_ARRAY_RANK_PARENTHESES = false;
    public bool SPACE_WITHIN_METHOD_PARENTHESES = false;
    public bool SPACE_WITHIN_EMPTY_METHOD_PARENTHESES = false;
    public bool SPACE_WITHIN_INVOCATION_PARENTHESES = false;
    public bool SPACE_WITHIN_EMPTY_INVOCATION_PARENTHESES = false;
    public bool SPACE_WITHIN_TYPE_PARAMETER_PARENTHESES = false;
    public bool SPACE_WITHIN_EXPRESSION_PARENTHESES = false;
    public bool SPACE_WITHIN_ARRAY_RANK_PARENTHESES = false;
    public bool SPACE_WITHIN_ARRAY_RANK_EMPTY_PARENTHESES = false;
    public bool SPACE_WITHIN_ARRAY_INITIALIZATION_BRACES = false;
    public bool SPACE_WITHIN_ATTRIBUTE_ANGLES = false;

    // Other
    public int INDENT_SIZE = 4;
    public string NEW_LINE = "\r\n";

    public void ReadFromXml(XmlElement element)
    {
      if (element != null)
        ReflectionUtil.ReadSimpleXml(element, this);
    }

    public bool WriteToXml(XmlElement element)
    {
      ReflectionUtil.WriteSimpleXml(element.OwnerDocument, element, this);
      return element.HasChildNodes || element.Attributes.Count > 0;
    }

    public object Clone()
    {
      return MemberwiseClone();
    }
  }

  /// <summary>
  /// The VB part of the code style (the core's CodeStyleSettings.Get gives it): its format settings.
  /// </summary>
  public class VBCodeStyleSettings : ICloneable
  {
    private VBFormatSettings myFormatSettings = new VBFormatSettings();

    public VBFormatSettings FormatSettings
    {
      get { return myFormatSettings; }
      set { myFormatSettings = value; }
    }

    /// <summary>
    /// With a copy of the format settings.
    /// </summary>
    public object Clone()
    {
      VBCodeStyleSettings clone = (VBCodeStyleSettings) MemberwiseClone();
      clone.myFormatSettings = (VBFormatSettings) myFormatSettings.Clone();
      return clone;
    }
  }

  /// <summary>
  /// A formatting run of the VB formatter: the core's profile (its options: FORMAT or only indent,
  /// whether line breaks the user wrote are dropped) with the VB settings.
  /// </summary>
  public class VBFormatProfile : CodeFormatter.FormatProfile
  {
    /// <summary>
    /// The core's profile options, under the name the VB callers give them.
    /// </summary>
    public abstract class ProfileOptions
    {
      public const CodeFormatter.ProfileOptions NONE = CodeFormatter.ProfileOptions.NONE;
      public const CodeFormatter.ProfileOptions FORMAT = CodeFormatter.ProfileOptions.FORMAT;
      public const CodeFormatter.ProfileOptions DECORATE_MODIFIERS = CodeFormatter.ProfileOptions.DECORATE_MODIFIERS;
    }

    private readonly VBFormatSettings mySettings;

    public VBFormatProfile(VBFormatSettings settings, CodeFormatter.ProfileOptions options) : base(null, options)
    {
      mySettings = settings;
    }

    public new VBFormatSettings Settings
    {
      get { return mySettings; }
    }
  }
}
