/*
 * Holds the string keys of the user-facing messages and turns a key into text through
 * ResourceLoader.GetString, filling placeholders with string.Format when arguments are given.
 * Callers pass one of the constants to GetMessage, and the key travels unchanged to the resource
 * manager that ResourceLoader sets up once in its static constructor. The lookup result comes back
 * as is, so anything the manager returns, including null, reaches the caller. All but two
 * constants carry their own name as value: IDS_CONSTRUCTOR and IDS_CACHES_LOAD_ERROR point at
 * other keys. The class keeps no state of its own.
 */
namespace JetBrains.MelbeTra.Resources
{
  /// <summary>
  /// Resource keys for user-facing messages; the text itself comes from the resources through
  /// ResourceLoader.
  /// </summary>
  public sealed class Messages
  {
    /// <summary>
    /// Each constant's value must match a key in the resource table exactly, or the lookup finds no
    /// text.
    /// </summary>
    public const string IDS_LOADING_SOLUTION = "IDS_LOADING_SOLUTION";
    /// <summary>
    /// Being const, each value is copied into every calling assembly at compile time, so a changed
    /// key takes effect in another assembly only after that assembly is rebuilt.
    /// </summary>
    public const string IDS_LOADING_LIBRARIES = "IDS_LOADING_LIBRARIES";
    public const string IDS_GATHERING_INFORMATION = "IDS_GATHERING_INFORMATION";
    public const string IDS_SCANNING_FILE = "IDS_SCANNING_FILE";
    /// <summary>
    /// The _OF key and the plain key below it are separate resource entries, so each needs its own
    /// text in the table.
    /// </summary>
    public const string IDS_SEARCHING_REFERENCES_OF = "IDS_SEARCHING_REFERENCES_OF";
    public const string IDS_SEARCHING_REFERENCES = "IDS_SEARCHING_REFERENCES";
    /// <summary>
    /// Like the references pair above, this one and IDS_SEARCHING_INHERITORS are two distinct keys.
    /// </summary>
    public const string IDS_SEARCHING_INHERITORS_OF = "IDS_SEARCHING_INHERITORS_OF";
    public const string IDS_SEARCHING_INHERITORS = "IDS_SEARCHING_INHERITORS";
    public const string IDS_SEARCHING_USAGES = "IDS_SEARCHING_USAGES";
    /// <summary>
    /// This key is separate from IDS_ACTION_INSERTTEMPLATE further down; the two resolve to their
    /// own entries.
    /// </summary>
    public const string IDS_ACTION_INSERTLIVETEMPLATE = "IDS_ACTION_INSERTLIVETEMPLATE";
    public const string IDS_ACTION_COMPLETION = "IDS_ACTION_COMPLETION";
    public const string IDS_ACTION_TYPENAMECOMPLETION = "IDS_ACTION_TYPENAMECOMPLETION";
    public const string IDS_ACTION_SMARTCOMPLETION = "IDS_ACTION_SMARTCOMPLETION";
    public const string IDS_ACTION_SURROUND = "IDS_ACTION_SURROUND";
    public const string IDS_ACTION_HIGHLIGHTING = "IDS_ACTION_HIGHLIGHTING";
    public const string IDS_ACTION_SELECT_EMBRACING_CONSTRUCT = "IDS_ACTION_SELECT_EMBRACING_CONSTRUCT";
    /// <summary>
    /// The IDS_ACTION_GOTO_ keys are distinct from the shorter IDS_GOTO_TYPE and IDS_GOTO_FILE
    /// further down, which are separate entries.
    /// </summary>
    public const string IDS_ACTION_GOTO_BASE = "IDS_ACTION_GOTO_BASE";
    public const string IDS_ACTION_GOTO_CLASS = "IDS_ACTION_GOTO_CLASS";
    public const string IDS_ACTION_GOTO_DECLARATION = "IDS_ACTION_GOTO_DECLARATION";
    public const string IDS_ACTION_GOTO_OVERLOADED_DECLARATION = "IDS_ACTION_GOTO_OVERLOADED_DECLARATION";
    public const string IDS_ACTION_GOTO_FILE = "IDS_ACTION_GOTO_FILE";
    public const string IDS_ACTION_GOTO_INHERITORS = "IDS_ACTION_GOTO_INHERITORS";
    public const string IDS_ACTION_GOTO_NEXT_METHOD = "IDS_ACTION_GOTO_NEXT_METHOD";
    public const string IDS_ACTION_GOTO_PREV_METHOD = "IDS_ACTION_GOTO_PREV_METHOD";
    public const string IDS_ACTION_GOTO_NEXT_ERROR = "IDS_ACTION_GOTO_NEXT_ERROR";
    public const string IDS_ACTION_GOTO_PREVIOUS_ERROR = "IDS_ACTION_GOTO_PREVIOUS_ERROR";
    public const string IDS_ACTION_GOTO_USAGE = "IDS_ACTION_GOTO_USAGE";
    public const string IDS_ACTION_GOTO_RECENTFILES = "IDS_ACTION_GOTO_RECENTFILES";
    public const string IDS_ACTION_NORECENTFILES = "IDS_ACTION_NORECENTFILES";
    public const string IDS_ACTION_FIND_USAGES = "IDS_ACTION_FIND_USAGES";
    public const string IDS_ACTION_INTRODUCE_VARIABLE = "IDS_ACTION_INTRODUCE_VARIABLE";
    public const string IDS_ACTION_CHANGE_SIGNATURE = "IDS_ACTION_CHANGE_SIGNATURE";
    /// <summary>
    /// This key and IDS_IMPLEMENTS further down are separate entries, so changing one text leaves
    /// the other as it is.
    /// </summary>
    public const string IDS_IMPLEMENTS_PROMPT = "IDS_IMPLEMENTS_PROMPT";
    public const string IDS_UNHANDLED_EXCEPTION = "IDS_UNHANDLED_EXCEPTION";
    public const string IDS_DETAILS = "IDS_DETAILS";
    public const string IDS_ACTION_PARAMETERINFO = "IDS_ACTION_PARAMETERINFO";
    public const string IDS_ACTION_INSERTTEMPLATE = "IDS_ACTION_INSERTTEMPLATE";
    public const string IDS_ACTION_GOTO_TYPE_DECLARATION = "IDS_ACTION_GOTO_TYPE_DECLARATION";
    public const string IDS_ACTION_SHOW_FIND_RESULTS = "IDS_ACTION_SHOW_FIND_RESULTS";
    public const string IDS_SETTINGS_CANNOT_SAVE = "IDS_SETTINGS_CANNOT_SAVE";
    public const string IDS_ACTION_HIGHLIGHT_USAGES = "IDS_ACTION_HIGHLIGHT_USAGES";
    /// <summary>
    /// IDS_ACTION_RENAME is its own key; each key below with a longer IDS_ACTION_RENAME_ prefix is
    /// a separate entry, not a lookup derived from this one.
    /// </summary>
    public const string IDS_ACTION_RENAME = "IDS_ACTION_RENAME";
    public const string IDS_ACTION_MOVE = "IDS_ACTION_MOVE";
    public const string IDS_ACTION_RENAME_CONSTRUCTOR = "IDS_ACTION_RENAME_CONSTRUCTOR";
    public const string IDS_ACTION_RENAME_LIBRARY = "IDS_ACTION_RENAME_LIBRARY";
    public const string IDS_ACTION_RENAME_INDEXER = "IDS_ACTION_RENAME_INDEXER";
    public const string IDS_ACTION_RENAME_OVERRIDEN_MULTY = "IDS_ACTION_RENAME_OVERRIDEN_MULTY";
    public const string IDS_ACTION_RENAME_OVERRIDEN = "IDS_ACTION_RENAME_OVERRIDEN";
    public const string IDS_ACTION_RENAME_OVERRIDES = "IDS_ACTION_RENAME_OVERRIDES";
    public const string IDS_ACTION_RENAME_IMPLEMENTS = "IDS_ACTION_RENAME_IMPLEMENTS";
    public const string IDS_ACTION_RENAME_RENAMEFILE = "IDS_ACTION_RENAME_RENAMEFILE";
    public const string IDS_ACTION_RENAME_NOTVALID = "IDS_ACTION_RENAME_NOTVALID";
    public const string IDS_ACTION_RENAME_NAMESPACE = "IDS_ACTION_RENAME_NAMESPACE";
    public const string IDS_ACTION_RENAME_UNDO = "IDS_ACTION_RENAME_UNDO";
    /// <summary>
    /// These change-signature keys are distinct from IDS_ACTION_CHANGE_SIGNATURE above and from
    /// IDS_CHANGE_SIGNATURE_ACTION and IDS_ACTION_CHANGE_SIGNATURE_TYPE_UNRESOLVED further down.
    /// </summary>
    public const string IDS_ACTION_CHANGE_SIGNATURE_TYPE_NOTVALID = "IDS_ACTION_CHANGE_SIGNATURE_TYPE_NOTVALID";
    public const string IDS_ACTION_CHANGE_SIGNATURE_MISSING_DEFAULT_VALUE = "IDS_ACTION_CHANGE_SIGNATURE_MISSING_DEFAULT_VALUE";
    public const string IDS_ACTION_CHANGE_SIGNATURE_PARAMETER_NAMES_SHOULD_BE_DIFFERENT = "IDS_ACTION_CHANGE_SIGNATURE_PARAMETER_NAMES_SHOULD_BE_DIFFERENT";
    /// <summary>
    /// With IDS_CONSTRUCTOR, whose value is "IDS_FORMATTER_CONSTRUCTOR", four keys in the table
    /// start with IDS_FORMATTER_; a search by constant name finds only these three.
    /// </summary>
    public const string IDS_FORMATTER_IN = "IDS_FORMATTER_IN";
    public const string IDS_FORMATTER_OF = "IDS_FORMATTER_OF";
    public const string IDS_FORMATTER_TYPE = "IDS_FORMATTER_TYPE";
    public const string IDS_USAGEVIEW_INVALID = "IDS_USAGEVIEW_INVALID";
    public const string IDS_PARAMETER_INFO_NO_PARAMETERS = "IDS_PARAMETER_INFO_NO_PARAMETERS";
    /// <summary>
    /// IDS_LOADING_PROJECT sits apart from IDS_LOADING_SOLUTION and IDS_LOADING_LIBRARIES at the
    /// top, but all are separate keys in one table.
    /// </summary>
    public const string IDS_LOADING_PROJECT = "IDS_LOADING_PROJECT";
    public const string IDS_LOADING_PERSISTENT_IMAGE = "IDS_LOADING_PERSISTENT_IMAGE";
    public const string IDS_STORING_PERSISTENT_IMAGE = "IDS_STORING_PERSISTENT_IMAGE";
    public const string IDS_SERIALIZING_LIBRARIES = "IDS_SERIALIZING_LIBRARIES";
    public const string IDS_CHOOSE_INHERITOR = "IDS_CHOOSE_INHERITOR";
    public const string IDS_CHOOSE_BASE = "IDS_CHOOSE_BASE";
    public const string IDS_CHOOSE_USAGE = "IDS_CHOOSE_USAGE";
    public const string IDS_GOTO_TYPE = "IDS_GOTO_TYPE";
    public const string IDS_GOTO_FILE = "IDS_GOTO_FILE";
    public const string IDS_INCLUDE_LIBRARIES = "IDS_INCLUDE_LIBRARIES";
    public const string IDS_ALL_FILES = "IDS_ALL_FILES";
    public const string IDS_IMPLEMENTS = "IDS_IMPLEMENTS";
    public const string IDS_OVERRIDES = "IDS_OVERRIDES";
    public const string IDS_IMPLEMENTING = "IDS_IMPLEMENTING";
    public const string IDS_OVERRIDING = "IDS_OVERRIDING";
    public const string IDS_CANNOT_CHANGE_DEFAULT_MAPPING = "IDS_CANNOT_CHANGE_DEFAULT_MAPPING";
    public const string IDS_ERROR_FAILED_READ_FILE = "IDS_ERROR_FAILED_READ_FILE";
    /// <summary>
    /// IDS_LICENSE_EXPIRED is a different key from IDS_LICENSE_EXPIRED_INFO and
    /// IDS_EXPIRED_LICENSES_FOUND further down.
    /// </summary>
    public const string IDS_LICENSE_EXPIRED = "IDS_LICENSE_EXPIRED";
    public const string IDS_ACTION_CODEREFORMAT = "IDS_ACTION_CODEREFORMAT";
    public const string IDS_ACTION_CODEREFORMAT_UNDO = "IDS_ACTION_CODEREFORMAT_UNDO";
    public const string IDS_ACTION_GENERATE = "IDS_ACTION_GENERATE";
    /// <summary>
    /// IDS_GETTER and IDS_SETTER are plain keys; the generate keys below that mention getters and
    /// setters have their own entries.
    /// </summary>
    public const string IDS_GETTER = "IDS_GETTER";
    public const string IDS_SETTER = "IDS_SETTER";
    /// <summary>
    /// The constant name and its key differ: IDS_CONSTRUCTOR looks up "IDS_FORMATTER_CONSTRUCTOR".
    /// </summary>
    public const string IDS_CONSTRUCTOR = "IDS_FORMATTER_CONSTRUCTOR";
    public const string IDS_ACTION_GENERATE_GETTERANDSETTER = "IDS_ACTION_GENERATE_GETTERANDSETTER";
    public const string IDS_ACTION_GENERATE_EQUALS_ETC = "IDS_ACTION_GENERATE_EQUALS_ETC";

    /// <summary>
    /// Each generate action key pairs with a CHOOSE key below that has its own text, e.g.
    /// IDS_ACTION_GENERATE_GETTERS and IDS_ACTION_GENERATE_CHOOSE_GETTERS.
    /// </summary>
    public const string IDS_ACTION_GENERATE_CHOOSE_CONSTRUCTOR = "IDS_ACTION_GENERATE_CHOOSE_CONSTRUCTOR";
    public const string IDS_ACTION_GENERATE_CONSTRUCTOR = "IDS_ACTION_GENERATE_CONSTRUCTOR";
    public const string IDS_ACTION_GENERATE_GETTERS = "IDS_ACTION_GENERATE_GETTERS";
    public const string IDS_ACTION_GENERATE_SETTERS = "IDS_ACTION_GENERATE_SETTERS";
    public const string IDS_ACTION_GENERATE_GETTERS_AND_SETTERS = "IDS_ACTION_GENERATE_GETTERS_AND_SETTERS";
    public const string IDS_ACTION_GENERATE_OVERRIDE = "IDS_ACTION_GENERATE_OVERRIDE";
    public const string IDS_ACTION_GENERATE_IMPLEMENT = "IDS_ACTION_GENERATE_IMPLEMENT";

    /// <summary>
    /// The _LIST_CONTENTS keys here and below are separate entries from the action keys they sit
    /// next to.
    /// </summary>
    public const string IDS_ACTION_GENERATE_CHOOSE_BASE_CONSTRUCTOR_LIST_CONTENTS = "IDS_ACTION_GENERATE_CHOOSE_BASE_CONSTRUCTOR_LIST_CONTENTS";
    public const string IDS_ACTION_GENERATE_CHOOSE_GETTERS = "IDS_ACTION_GENERATE_CHOOSE_GETTERS";
    public const string IDS_ACTION_GENERATE_CHOOSE_SETTERS = "IDS_ACTION_GENERATE_CHOOSE_SETTERS";
    public const string IDS_ACTION_GENERATE_CHOOSE_GETTERS_AND_SETTERS = "IDS_ACTION_GENERATE_CHOOSE_GETTERS_AND_SETTERS";
    public const string IDS_ACTION_GENERATE_CHOOSE_OVERRIDE = "IDS_ACTION_GENERATE_CHOOSE_OVERRIDE";
    public const string IDS_ACTION_GENERATE_CHOOSE_IMPLEMENT = "IDS_ACTION_GENERATE_CHOOSE_IMPLEMENT";

    public const string IDS_ACTION_FILE_STRUCTURE_POPUP_LIST_CONTENTS = "IDS_ACTION_FILE_STRUCTURE_POPUP_LIST_CONTENTS";

    public const string IDS_ACTION_GENERATE_LIST_CONTENTS = "IDS_ACTION_GENERATE_LIST_CONTENTS";
    public const string IDS_ACTION_IMPORT_TYPE = "IDS_ACTION_IMPORT_TYPE";
    public const string IDS_ACTION_CAST = "IDS_ACTION_CAST";
    
    /// <summary>
    /// IDS_PARSING_ASSEMBLY and IDS_LOADING_ASSEMBLY are two keys, so each needs its own text in
    /// the resource table.
    /// </summary>
    public const string IDS_PARSING_ASSEMBLY = "IDS_PARSING_ASSEMBLY";
    public const string IDS_LOADING_ASSEMBLY = "IDS_LOADING_ASSEMBLY";

    public const string IDS_CACHES_STORE_FAILURE = "IDS_CACHES_STORE_FAILURE";
    public const string IDS_CACHES_LOAD_FAILURE = "IDS_CACHES_LOAD_FAILURE";
    /// <summary>
    /// Editing this entry's text also changes what is shown through IDS_CACHES_LOAD_ERROR, since
    /// that constant uses the same key.
    /// </summary>
    public const string IDS_CACHES_STORE_ERROR = "IDS_CACHES_STORE_ERROR";
    /// <summary>
    /// IDS_CACHES_LOAD_ERROR has the same key as IDS_CACHES_STORE_ERROR, so both show the same
    /// text.
    /// </summary>
    public const string IDS_CACHES_LOAD_ERROR = "IDS_CACHES_STORE_ERROR";
    public const string IDS_CACHES_FAULT_DETECTED = "IDS_CACHES_FAULT_DETECTED";
    public const string IDS_CACHES_CLEANUP_FAILURE = "IDS_CACHES_CLEANUP_FAILURE";

    /// <summary>
    /// The IDS_QFIX_ keys are looked up the same way as all others; the prefix has no meaning to
    /// GetMessage or ResourceLoader.
    /// </summary>
    public const string IDS_QFIX_CAST_IN_ASSIGNMENT = "IDS_QFIX_CAST_IN_ASSIGNMENT";
    public const string IDS_QFIX_SAFE_CAST_IN_ASSIGNMENT = "IDS_QFIX_SAFE_CAST_IN_ASSIGNMENT";
    public const string IDS_QFIX_CHANGE_TYPE = "IDS_QFIX_CHANGE_TYPE";
    public const string IDS_QFIX_CHANGE_MODIFIER = "IDS_QFIX_CHANGE_MODIFIER";
    public const string IDS_QFIX_MAKE_WRITABLE = "IDS_QFIX_MAKE_WRITABLE";

    public const string IDS_QFIX_CORRECT_STATIC_ACCESS = "IDS_QFIX_CORRECT_STATIC_ACCESS";

    public const string IDS_QFIX_RENAME_UNKNOWN_REFERENCE = "IDS_QFIX_RENAME_UNKNOWN_REFERENCE";
    public const string IDS_QFIX_RENAME_UNKNOWN_REFERENCE_LOCAL = "IDS_QFIX_RENAME_UNKNOWN_REFERENCE_LOCAL";
    public const string IDS_QFIX_CREATE_FROM_USAGE = "IDS_QFIX_CREATE_FROM_USAGE";

    /// <summary>
    /// The singular and plural status text keys are separate entries, and
    /// IDS_ACTION_HIGHLIGHT_USAGES above is another key again.
    /// </summary>
    public const string IDS_ACTION_HIGHLIGHT_USAGE_STATUS_TEXT = "IDS_ACTION_HIGHLIGHT_USAGE_STATUS_TEXT";
    public const string IDS_ACTION_HIGHLIGHT_NO_USAGES_STATUS_TEXT = "IDS_ACTION_HIGHLIGHT_NO_USAGES_STATUS_TEXT";
    public const string IDS_ACTION_HIGHLIGHT_USAGES_STATUS_TEXT = "IDS_ACTION_HIGHLIGHT_USAGES_STATUS_TEXT";
    public const string IDS_ACTION_HIGHLIGHT_USAGES_REMOVE_HINT = "IDS_ACTION_HIGHLIGHT_USAGES_REMOVE_HINT";

    public const string IDS_ACTION_CHANGE_SIGNATURE_TYPE_UNRESOLVED = "IDS_ACTION_CHANGE_SIGNATURE_TYPE_UNRESOLVED";

    /// <summary>
    /// The IDS_QFIX_IMPORT_TYPE keys are distinct from IDS_ACTION_IMPORT_TYPE above, so the
    /// quick-fix text and the action text can differ.
    /// </summary>
    public const string IDS_QFIX_IMPORT_TYPE = "IDS_QFIX_IMPORT_TYPE";
    public const string IDS_QFIX_IMPORT_TYPE_ALTERNATIVES = "IDS_QFIX_IMPORT_TYPE_ALTERNATIVES";

    public const string IDS_QFIX_POPUP_IMPORT_TYPE = "IDS_QFIX_POPUP_IMPORT_TYPE";
    public const string IDS_QFIX_BULB_FORM_TOOLTIP = "IDS_QFIX_BULB_FORM_TOOLTIP";
    public const string IDS_QFIX_DO_NOT_SHOW = "IDS_QFIX_DO_NOT_SHOW";

    public const string IDS_CAPTION_ERROR = "IDS_CAPTION_ERROR";
    public const string IDS_NEGATION_PREFIX = "IDS_NEGATION_PREFIX";

    public const string IDS_EXPIRED_LICENSES_FOUND = "IDS_EXPIRED_LICENSES_FOUND";
    public const string IDS_NO_LICENSE_FOUND = "IDS_NO_LICENSE_FOUND";
    public const string IDS_LICENSE_EXPIRED_INFO = "IDS_LICENSE_EXPIRED_INFO";

    /// <summary>
    /// IDS_INTRODUCE_VARIABLE_INVALID_NAME, IDS_INVALID_NAME and IDS_ACTION_RENAME_NOTVALID are
    /// three separate keys, each with its own text.
    /// </summary>
    public const string IDS_INTRODUCE_VARIABLE_INVALID_NAME = "IDS_INTRODUCE_VARIABLE_INVALID_NAME";
    public const string IDS_INTRODUCE_VARIABLE_EXPRESSION_NOT_FOUND = "IDS_INTRODUCE_VARIABLE_EXPRESSION_NOT_FOUND";

    public const string IDS_NO_USAGES_FOUND = "IDS_NO_USAGES_FOUND";
    public const string IDS_NO_INHERITORS_FOUND = "IDS_NO_INHERITORS_FOUND";

    /// <summary>
    /// IDS_INVALID_NAME and IDS_INVALID_TYPE_NAME are separate entries, so changing one leaves the
    /// other unchanged.
    /// </summary>
    public const string IDS_INVALID_NAME = "IDS_INVALID_NAME";
    public const string IDS_INVALID_TYPE_NAME = "IDS_INVALID_TYPE_NAME";
    /// <summary>
    /// This key differs from IDS_ACTION_CHANGE_SIGNATURE near the top, even though both name the
    /// change-signature action.
    /// </summary>
    public const string IDS_CHANGE_SIGNATURE_ACTION = "IDS_CHANGE_SIGNATURE_ACTION";

    public const string IDS_LINE = "IDS_LINE";
    public const string IDS_COLUMN = "IDS_COLUMN";

    /// <summary>
    /// Only constants and static helpers; the private constructor keeps the class from being
    /// created.
    /// </summary>
    private Messages()
    {
    }

    /// <summary>
    /// Returns the text from ResourceLoader; if the resource manager failed to load, this is the
    /// fixed "No resources loaded" text.
    /// </summary>
    public static string GetMessage(string id)
    {
      // ResourceManager.GetString looks the id up in the current UI culture and falls back through
      // parent cultures; an id missing from all of them comes back as null, and this overload
      // hands that null to the caller.
      return ResourceLoader.GetString(id);
    }
  
    /// <summary>
    /// Fills the placeholders with args through string.Format; a count of args smaller than the
    /// placeholders in the text throws FormatException. Example: text "Line {0}" with args 12 gives
    /// "Line 12".
    /// </summary>
    public static string GetMessage(string id, params object[] args)
    {
      return string.Format(ResourceLoader.GetString(id), args);
    }

  }
}
