/*
 * Defines the numeric kinds of C# syntax-tree nodes, groups them into category bit sets, and
 * provides node classes for empty statements, enum base clauses, enum bodies and enum
 * declarations. ElementType holds short ids. ElementBitsets builds one BitArray per category in
 * its static constructor, indexed by those ids. Each node class passes a kind id to its base
 * constructor and tags its children with roles in GetChildRole, chosen by token or element kind.
 * Reads go through FindChildByRole and FindChildrenByRole. SetUnderlyingType edits children in
 * place while holding a write-lock cookie, and the enum member add and remove calls delegate to
 * ChildRoleUtil.
 */
#pragma warning disable 1591

using JetBrains.MelbeTra.Lexing;
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
using JetBrains.MelbeTra.Shell;
using System.Collections;
using System.IO;
using JetBrains.MelbeTra;
using JetBrains.MelbeTra.Psi;
using System.CodeDom.Compiler;
using JetBrains.MelbeTra.Util;


  /// <summary>
  /// Lookup table of node categories: each field is a set of ElementType ids, so testing whether a
  /// kind belongs to a category is one bit read at that id rather than a switch. The fields are
  /// public and not readonly, so reassigning one changes it for every reader.
  /// </summary>
  public sealed class ElementBitsets
  {
    /// <summary>
    /// Ids 171, 192, 200, 226 and 245 are ATTRIBUTE, CONSTRUCTOR_INITIALIZER,
    /// ELEMENT_ACCESS_EXPRESSION, INVOCATION_EXPRESSION and OBJECT_CREATION_EXPRESSION, the kinds
    /// that carry an argument list.
    /// </summary>
    public static BitArray ARGUMENTS_OWNER_BIT_SET;
    public static BitArray BINARY_EXPRESSION_BIT_SET;
    public static BitArray CATCH_CLAUSE_BIT_SET;
    public static BitArray CREATION_EXPRESSION_BIT_SET;
    public static BitArray DECLARATION_BIT_SET;
    public static BitArray DECLARATION_WITH_PARAMETERS_BIT_SET;
    public static BitArray EXPRESSION_BIT_SET;
    public static BitArray FUNCTION_DECLARATION_BIT_SET;
    public static BitArray MEMBER_OWNER_DECLARATION_BIT_SET;
    public static BitArray META_INFO_TARGET_DECLARATION_BIT_SET;
    public static BitArray MODIFIERS_OWNER_DECLARATION_BIT_SET;
    public static BitArray MULTIPLE_DECLARATION_BIT_SET;
    public static BitArray MULTIPLE_DECLARATION_MEMBER_BIT_SET;
    public static BitArray OPERATOR_DECLARATION_BIT_SET;
    public static BitArray PRIMARY_EXPRESSION_BIT_SET;
    public static BitArray STATEMENT_BIT_SET;
    public static BitArray TYPE_AND_NAMESPACE_HOLDER_BIT_SET;
    public static BitArray TYPE_CONSTRUCTOR_BIT_SET;
    public static BitArray TYPE_DECLARATION_BIT_SET;
    public static BitArray TYPE_MEMBER_DECLARATION_BIT_SET;
    public static BitArray UNARY_EXPRESSION_BIT_SET;
    public static BitArray USING_DIRECTIVE_BIT_SET;
    public static BitArray VARIABLE_DECLARATION_BIT_SET;
    public static BitArray VARIABLE_INITIALIZER_BIT_SET;

    /// <summary>
    /// The runtime runs this once, before any field is first used. Every set gets length
    /// LAST_CSHARP20_TYPE + 1, that is 292 + 1 = 293, so ids 0 to 292 are valid indexes, including
    /// ANONYMOUS_METHOD_EXPRESSION, the only listed id above LAST_TYPE. All other ids are written
    /// as literals, so renumbering ElementType means editing these lists by hand.
    /// </summary>
    static ElementBitsets()
    {
      // Each set is sized so it can be indexed by any id up to LAST_CSHARP20_TYPE.
      ARGUMENTS_OWNER_BIT_SET = BitArrayUtil.FromSet((short)(ElementType.LAST_CSHARP20_TYPE + 1), new short[] {
          (short)171,
          (short)192,
          (short)200,
          (short)226,
          (short)245});
      // Covers the two-operand operator kinds: additive, the three bitwise ones (176–178),
      // conditional and/or (187, 188), equality, multiplicative, relational and shift. Assignment
      // (170) and the ternary (189) are not in this set.
      BINARY_EXPRESSION_BIT_SET = BitArrayUtil.FromSet((short)(ElementType.LAST_CSHARP20_TYPE + 1), new short[] {
          (short)164,
          (short)176,
          (short)177,
          (short)178,
          (short)187,
          (short)188,
          (short)206,
          (short)242,
          (short)256,
          (short)258});
      // Ids 220 and 260 are GENERAL_CATCH_CLAUSE and SPECIFIC_CATCH_CLAUSE.
      CATCH_CLAUSE_BIT_SET = BitArrayUtil.FromSet((short)(ElementType.LAST_CSHARP20_TYPE + 1), new short[] {
          (short)220,
          (short)260});
      // Array creation (167) and object creation (245); 245 also appears in
      // ARGUMENTS_OWNER_BIT_SET, since object creation takes arguments.
      CREATION_EXPRESSION_BIT_SET = BitArrayUtil.FromSet((short)(ElementType.LAST_CSHARP20_TYPE + 1), new short[] {
          (short)167,
          (short)245});
      // The widest declaration set. Besides type and member declarations it includes accessors
      // (163), catch and foreach variables (182, 218), labels (228), local constants and variables
      // (232, 233), parameters (247) and fixed pointers (273).
      DECLARATION_BIT_SET = BitArrayUtil.FromSet((short)(ElementType.LAST_CSHARP20_TYPE + 1), new short[] {
          (short)163,
          (short)182,
          (short)186,
          (short)186,
          (short)190,
          (short)190,
          (short)190,
          (short)191,
          (short)191,
          (short)191,
          (short)191,
          (short)191,
          (short)194,
          (short)194,
          (short)194,
          (short)194,
          (short)194,
          (short)197,
          (short)197,
          (short)197,
          (short)197,
          (short)198,
          (short)198,
          (short)198,
          (short)204,
          (short)204,
          (short)205,
          (short)207,
          (short)207,
          (short)207,
          (short)211,
          (short)211,
          (short)211,
          (short)218,
          (short)224,
          (short)224,
          (short)224,
          (short)224,
          (short)225,
          (short)225,
          (short)228,
          (short)232,
          (short)233,
          (short)235,
          (short)235,
          (short)235,
          (short)235,
          (short)235,
          (short)247,
          (short)247,
          (short)252,
          (short)252,
          (short)252,
          (short)259,
          (short)259,
          (short)259,
          (short)259,
          (short)259,
          (short)261,
          (short)261,
          (short)273});
      // Constructors, conversion operators, delegates, indexers, methods and sign operators, the
      // declarations that own a FORMAL_PARAMETER_LIST.
      DECLARATION_WITH_PARAMETERS_BIT_SET = BitArrayUtil.FromSet((short)(ElementType.LAST_CSHARP20_TYPE + 1), new short[] {
          (short)191,
          (short)194,
          (short)197,
          (short)224,
          (short)235,
          (short)259});
      // Every expression kind used by the sets below. ANONYMOUS_METHOD_EXPRESSION is written by
      // name because it lies past LAST_TYPE.
      EXPRESSION_BIT_SET = BitArrayUtil.FromSet((short)(ElementType.LAST_CSHARP20_TYPE + 1), new short[] {
          (short)164,
          (short)167,
          (short)169,
          (short)170,
          (short)175,
          (short)176,
          (short)177,
          (short)178,
          (short)181,
          (short)183,
          (short)187,
          (short)188,
          (short)189,
          (short)200,
          (short)206,
          (short)226,
          (short)227,
          (short)231,
          (short)242,
          (short)245,
          (short)248,
          (short)249,
          (short)254,
          (short)256,
          (short)258,
          (short)264,
          (short)268,
          (short)269,
          (short)270,
          (short)272,
          (short)277,
          (short)278,
          (short)279,
          ElementType.ANONYMOUS_METHOD_EXPRESSION});
      // Unlike DECLARATION_WITH_PARAMETERS_BIT_SET, this set adds accessors (163) and destructors
      // (198) and leaves out delegates (197) and indexers (224).
      FUNCTION_DECLARATION_BIT_SET = BitArrayUtil.FromSet((short)(ElementType.LAST_CSHARP20_TYPE + 1), new short[] {
          (short)163,
          (short)191,
          (short)194,
          (short)198,
          (short)235,
          (short)259});
      // Class, enum, interface and struct (186, 204, 225, 261); TYPE_DECLARATION_BIT_SET is these
      // plus delegates (197).
      MEMBER_OWNER_DECLARATION_BIT_SET = BitArrayUtil.FromSet((short)(ElementType.LAST_CSHARP20_TYPE + 1), new short[] {
          (short)186,
          (short)204,
          (short)225,
          (short)261});
      // Type and member declarations plus enum members (205) and parameters (247); accessors (163)
      // are not included.
      META_INFO_TARGET_DECLARATION_BIT_SET = BitArrayUtil.FromSet((short)(ElementType.LAST_CSHARP20_TYPE + 1), new short[] {
          (short)186,
          (short)186,
          (short)190,
          (short)190,
          (short)191,
          (short)191,
          (short)191,
          (short)194,
          (short)194,
          (short)194,
          (short)197,
          (short)197,
          (short)197,
          (short)198,
          (short)198,
          (short)204,
          (short)204,
          (short)205,
          (short)207,
          (short)207,
          (short)211,
          (short)211,
          (short)224,
          (short)224,
          (short)224,
          (short)225,
          (short)225,
          (short)235,
          (short)235,
          (short)235,
          (short)247,
          (short)252,
          (short)252,
          (short)259,
          (short)259,
          (short)259,
          (short)261,
          (short)261});
      // Exactly TYPE_MEMBER_DECLARATION_BIT_SET without ENUM_MEMBER_DECLARATION (205), the one
      // type member here that takes no modifiers list.
      MODIFIERS_OWNER_DECLARATION_BIT_SET = BitArrayUtil.FromSet((short)(ElementType.LAST_CSHARP20_TYPE + 1), new short[] {
          (short)186,
          (short)190,
          (short)191,
          (short)191,
          (short)194,
          (short)194,
          (short)197,
          (short)197,
          (short)198,
          (short)204,
          (short)207,
          (short)211,
          (short)224,
          (short)224,
          (short)225,
          (short)235,
          (short)235,
          (short)252,
          (short)259,
          (short)259,
          (short)261});
      // The contiguous ids 237 to 241, the MULTIPLE_* wrappers for constants, events, fields,
      // local constants and local variables.
      MULTIPLE_DECLARATION_BIT_SET = BitArrayUtil.FromSet((short)(ElementType.LAST_CSHARP20_TYPE + 1), new short[] {
          (short)237,
          (short)238,
          (short)239,
          (short)240,
          (short)241});
      // The single declarations matching the wrappers in MULTIPLE_DECLARATION_BIT_SET: constant
      // 190, event 207, field 211, local constant 232, local variable 233.
      MULTIPLE_DECLARATION_MEMBER_BIT_SET = BitArrayUtil.FromSet((short)(ElementType.LAST_CSHARP20_TYPE + 1), new short[] {
          (short)190,
          (short)207,
          (short)211,
          (short)232,
          (short)233});
      // CONVERSION_OPERATOR_DECLARATION and SIGN_OPERATOR_DECLARATION.
      OPERATOR_DECLARATION_BIT_SET = BitArrayUtil.FromSet((short)(ElementType.LAST_CSHARP20_TYPE + 1), new short[] {
          (short)194,
          (short)259});
      // Each id here is also in EXPRESSION_BIT_SET; this set omits the operator forms such as
      // casts, binary operators and assignments.
      PRIMARY_EXPRESSION_BIT_SET = BitArrayUtil.FromSet((short)(ElementType.LAST_CSHARP20_TYPE + 1), new short[] {
          (short)167,
          (short)175,
          (short)183,
          (short)200,
          (short)226,
          (short)231,
          (short)245,
          (short)248,
          (short)249,
          (short)254,
          (short)264,
          (short)268,
          (short)270,
          (short)277,
          (short)279,
          ElementType.ANONYMOUS_METHOD_EXPRESSION});
      // Statement kinds from BLOCK (179) up to WHILE_STATEMENT (286), including EMPTY_STATEMENT
      // (201), the kind EmptyStatementStub passes to its base.
      STATEMENT_BIT_SET = BitArrayUtil.FromSet((short)(ElementType.LAST_CSHARP20_TYPE + 1), new short[] {
          (short)179,
          (short)180,
          (short)184,
          (short)193,
          (short)195,
          (short)199,
          (short)201,
          (short)209,
          (short)215,
          (short)217,
          (short)221,
          (short)222,
          (short)223,
          (short)230,
          (short)234,
          (short)257,
          (short)262,
          (short)263,
          (short)265,
          (short)266,
          (short)271,
          (short)275,
          (short)281,
          (short)285,
          (short)286});
      // FILE (212) and NAMESPACE_DECLARATION (244).
      TYPE_AND_NAMESPACE_HOLDER_BIT_SET = BitArrayUtil.FromSet((short)(ElementType.LAST_CSHARP20_TYPE + 1), new short[] {
          (short)212,
          (short)244});
      // RANK_SPECIFIER (253) and UNSAFE_CODE_POINTER (276), the suffixes that build a type from
      // another type.
      TYPE_CONSTRUCTOR_BIT_SET = BitArrayUtil.FromSet((short)(ElementType.LAST_CSHARP20_TYPE + 1), new short[] {
          (short)253,
          (short)276});
      // The class, delegate, enum, interface and struct declaration kinds.
      TYPE_DECLARATION_BIT_SET = BitArrayUtil.FromSet((short)(ElementType.LAST_CSHARP20_TYPE + 1), new short[] {
          (short)186,
          (short)197,
          (short)204,
          (short)225,
          (short)261});
      // Everything that can sit in a type body, nested types included; enum members (205) are
      // counted as type members here.
      TYPE_MEMBER_DECLARATION_BIT_SET = BitArrayUtil.FromSet((short)(ElementType.LAST_CSHARP20_TYPE + 1), new short[] {
          (short)186,
          (short)190,
          (short)191,
          (short)194,
          (short)197,
          (short)198,
          (short)204,
          (short)205,
          (short)207,
          (short)211,
          (short)224,
          (short)225,
          (short)235,
          (short)252,
          (short)259,
          (short)261});
      // Extends the primary-expression ids with cast (181), prefix/unary operator (269),
      // address-of (272) and pointer indirection (278).
      UNARY_EXPRESSION_BIT_SET = BitArrayUtil.FromSet((short)(ElementType.LAST_CSHARP20_TYPE + 1), new short[] {
          (short)167,
          (short)175,
          (short)181,
          (short)183,
          (short)200,
          (short)226,
          (short)231,
          (short)245,
          (short)248,
          (short)249,
          (short)254,
          (short)264,
          (short)268,
          (short)269,
          (short)270,
          (short)272,
          (short)277,
          (short)278,
          (short)279});
      // USING_ALIAS_DIRECTIVE and USING_NAMESPACE_DIRECTIVE; the USING_LIST container (283) is not
      // included.
      USING_DIRECTIVE_BIT_SET = BitArrayUtil.FromSet((short)(ElementType.LAST_CSHARP20_TYPE + 1), new short[] {
          (short)282,
          (short)284});
      // Declarations that introduce one named variable, from catch variables (182) to fixed
      // pointers (273).
      VARIABLE_DECLARATION_BIT_SET = BitArrayUtil.FromSet((short)(ElementType.LAST_CSHARP20_TYPE + 1), new short[] {
          (short)182,
          (short)190,
          (short)207,
          (short)211,
          (short)218,
          (short)232,
          (short)233,
          (short)247,
          (short)252,
          (short)273});
      // Array initializer (168), expression initializer (208), fixed pointer initializer (274) and
      // stackalloc initializer (280).
      VARIABLE_INITIALIZER_BIT_SET = BitArrayUtil.FromSet((short)(ElementType.LAST_CSHARP20_TYPE + 1), new short[] {
          (short)168,
          (short)208,
          (short)274,
          (short)280});
    }
  }
}

#pragma warning restore 1591

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
using JetBrains.MelbeTra.Shell;
using System.Collections;
using System.IO;
using JetBrains.MelbeTra;
using JetBrains.MelbeTra.Psi;
using System.CodeDom.Compiler;
using JetBrains.MelbeTra.Util;


  /// <summary>
  /// Numeric kinds of tree nodes. Because these are const fields, their values are copied into
  /// calling code at compile time, so renumbering requires rebuilding every assembly that uses
  /// them.
  /// </summary>
  public abstract class ElementType
  {
    /// <summary>
    /// 162 sits just below FIRST_TYPE (163), so a range test from FIRST_TYPE to LAST_TYPE excludes
    /// error elements.
    /// </summary>
    public const short ERROR_ELEMENT = 162;
    /// <summary>
    /// Same value as FIRST_TYPE, the lowest kind in that range.
    /// </summary>
    public const short ACCESSOR_DECLARATION = 163;
    public const short ADDITIVE_EXPRESSION = 164;
    public const short ARGUMENT = 165;
    public const short ARGUMENT_LIST = 166;
    public const short ARRAY_CREATION_EXPRESSION = 167;
    public const short ARRAY_INITIALIZER = 168;
    public const short AS_EXPRESSION = 169;
    public const short ASSIGNMENT_EXPRESSION = 170;
    public const short ATTRIBUTE = 171;
    public const short ATTRIBUTE_LIST = 172;
    public const short ATTRIBUTE_SECTION = 173;
    public const short ATTRIBUTE_SECTION_LIST = 174;
    public const short BASE_EXPRESSION = 175;
    public const short BITWISE_AND_EXPRESSION = 176;
    public const short BITWISE_EXCLUSIVE_OR_EXPRESSION = 177;
    public const short BITWISE_INCLUSIVE_OR_EXPRESSION = 178;
    public const short BLOCK = 179;
    public const short BREAK_STATEMENT = 180;
    public const short CAST_EXPRESSION = 181;
    public const short CATCH_VARIABLE_DECLARATION = 182;
    public const short CHECKED_EXPRESSION = 183;
    public const short CHECKED_STATEMENT = 184;
    public const short CLASS_BODY = 185;
    public const short CLASS_DECLARATION = 186;
    public const short CONDITIONAL_AND_EXPRESSION = 187;
    public const short CONDITIONAL_OR_EXPRESSION = 188;
    public const short CONDITIONAL_TERNARY_EXPRESSION = 189;
    public const short CONSTANT_DECLARATION = 190;
    public const short CONSTRUCTOR_DECLARATION = 191;
    public const short CONSTRUCTOR_INITIALIZER = 192;
    public const short CONTINUE_STATEMENT = 193;
    public const short CONVERSION_OPERATOR_DECLARATION = 194;
    public const short DECLARATION_STATEMENT = 195;
    public const short DECLARED_TYPE_USAGE = 196;
    public const short DELEGATE_DECLARATION = 197;
    public const short DESTRUCTOR_DECLARATION = 198;
    public const short DO_STATEMENT = 199;
    public const short ELEMENT_ACCESS_EXPRESSION = 200;
    public const short EMPTY_STATEMENT = 201;
    public const short ENUM_BASE = 202;
    public const short ENUM_BODY = 203;
    public const short ENUM_DECLARATION = 204;
    public const short ENUM_MEMBER_DECLARATION = 205;
    public const short EQUALITY_EXPRESSION = 206;
    /// <summary>
    /// Holds the same 162 as ERROR_ELEMENT, so both names compare equal and cannot both be case
    /// labels in one switch.
    /// </summary>
    public const short _ERROR_ELEMENT = 162;
    public const short EVENT_DECLARATION = 207;
    /// <summary>
    /// Value 5, shared with _IDENTIFIER below, far under the 162–292 element range.
    /// </summary>
    public const short _EXPECT_IDENTIFIER = 5;
    public const short EXPRESSION_INITIALIZER = 208;
    public const short EXPRESSION_STATEMENT = 209;
    public const short EXTENDS_LIST = 210;
    public const short FIELD_DECLARATION = 211;
    public const short FILE = 212;
    public const short FOR_INITIALIZER = 213;
    public const short FOR_ITERATOR = 214;
    public const short FOR_STATEMENT = 215;
    public const short FOREACH_HEADER = 216;
    public const short FOREACH_STATEMENT = 217;
    public const short FOREACH_VARIABLE_DECLARATION = 218;
    public const short FORMAL_PARAMETER_LIST = 219;
    public const short GENERAL_CATCH_CLAUSE = 220;
    public const short GOTO_CASE_STATEMENT = 221;
    public const short GOTO_STATEMENT = 222;
    public const short _IDENTIFIER = 5;
    public const short IF_STATEMENT = 223;
    public const short INDEXER_DECLARATION = 224;
    public const short INTERFACE_DECLARATION = 225;
    public const short INVOCATION_EXPRESSION = 226;
    public const short IS_EXPRESSION = 227;
    public const short LABEL_DECLARATION = 228;
    public const short LABEL_REFERENCE_ELEMENT = 229;
    public const short LABEL_STATEMENT = 230;
    public const short LITERAL_EXPRESSION = 231;
    public const short LOCAL_CONSTANT_DECLARATION = 232;
    public const short LOCAL_VARIABLE_DECLARATION = 233;
    public const short LOCK_STATEMENT = 234;
    public const short METHOD_DECLARATION = 235;
    public const short MODIFIERS_LIST = 236;
    public const short MULTIPLE_CONSTANT_DECLARATION = 237;
    public const short MULTIPLE_EVENT_DECLARATION = 238;
    public const short MULTIPLE_FIELD_DECLARATION = 239;
    public const short MULTIPLE_LOCAL_CONSTANT_DECLARATION = 240;
    public const short MULTIPLE_LOCAL_VARIABLE_DECLARATION = 241;
    public const short MULTIPLICATIVE_EXPRESSION = 242;
    public const short NAMESPACE_BODY = 243;
    public const short NAMESPACE_DECLARATION = 244;
    public const short OBJECT_CREATION_EXPRESSION = 245;
    public const short OWNER_QUALIFICATION = 246;
    public const short PARAMETER_DECLARATION = 247;
    public const short PARENTHESIZED_EXPRESSION = 248;
    public const short POSTFIX_OPERATOR_EXPRESSION = 249;
    public const short PREDEFINED_TYPE_REFERENCE = 250;
    public const short PROPERTY_ASSIGNMENT = 251;
    public const short PROPERTY_DECLARATION = 252;
    public const short RANK_SPECIFIER = 253;
    public const short REFERENCE_EXPRESSION = 254;
    public const short REFERENCE_NAME = 255;
    public const short RELATIONAL_EXPRESSION = 256;
    public const short RETURN_STATEMENT = 257;
    public const short SHIFT_EXPRESSION = 258;
    public const short SIGN_OPERATOR_DECLARATION = 259;
    public const short SPECIFIC_CATCH_CLAUSE = 260;
    public const short STRUCT_DECLARATION = 261;
    public const short SWITCH_LABEL_STATEMENT = 262;
    public const short SWITCH_STATEMENT = 263;
    public const short THIS_EXPRESSION = 264;
    public const short THROW_STATEMENT = 265;
    public const short TRY_STATEMENT = 266;
    public const short TYPE_USAGE = 267;
    public const short TYPEOF_EXPRESSION = 268;
    public const short UNARY_OPERATOR_EXPRESSION = 269;
    public const short UNCHECKED_EXPRESSION = 270;
    public const short UNCHECKED_STATEMENT = 271;
    public const short UNSAFE_CODE_ADDRESS_OF_EXPRESSION = 272;
    public const short UNSAFE_CODE_FIXED_POINTER_DECLARATION = 273;
    public const short UNSAFE_CODE_FIXED_POINTER_INITIALIZER = 274;
    public const short UNSAFE_CODE_FIXED_STATEMENT = 275;
    public const short UNSAFE_CODE_POINTER = 276;
    public const short UNSAFE_CODE_POINTER_ACCESS_EXPRESSION = 277;
    public const short UNSAFE_CODE_POINTER_INDIRECTION_EXPRESSION = 278;
    public const short UNSAFE_CODE_SIZE_OF_EXPRESSION = 279;
    public const short UNSAFE_CODE_STACK_ALLOC_INITIALIZER = 280;
    public const short UNSAFE_CODE_UNSAFE_STATEMENT = 281;
    public const short USING_ALIAS_DIRECTIVE = 282;
    public const short USING_LIST = 283;
    public const short USING_NAMESPACE_DIRECTIVE = 284;
    public const short USING_STATEMENT = 285;
    /// <summary>
    /// Same value as LAST_TYPE; a kind added after this one would need LAST_TYPE moved with it.
    /// </summary>
    public const short WHILE_STATEMENT = 286;
    /// <summary>
    /// The C# 2.0 kinds: type arguments and type parameters of generics, their constraints, and
    /// anonymous methods.
    /// </summary>
    public const short TYPE_ARGUMENT_LIST = 288;
    /// <summary>
    /// The C# 2.0 ids run from 288 to 292 without gaps, after DUMMY_HOLDER at 287.
    /// </summary>
    public const short TYPE_PARAMETER_LIST = 289;
    public const short TYPE_PARAMETER_DECLARATION = 290;
    public const short TYPE_PARAMETER_CONSTRAINTS_CLAUSE = 291;
    public const short ANONYMOUS_METHOD_EXPRESSION = 292;
    /// <summary>
    /// With LAST_TYPE this bounds 163 to 286, which is 286 − 163 + 1 = 124 ids; ERROR_ELEMENT,
    /// DUMMY_HOLDER and the C# 2.0 kinds all fall outside it.
    /// </summary>
    public const short FIRST_TYPE = 163;
    /// <summary>
    /// LAST_TYPE is the last kind of C# 1.x; the C# 2.0 kinds follow DUMMY_HOLDER, up to
    /// LAST_CSHARP20_TYPE, which the bit sets of ElementBitsets hold.
    /// </summary>
    public const short LAST_TYPE = 286;
    /// <summary>
    /// Defined by reference, so it follows ANONYMOUS_METHOD_EXPRESSION if that is renumbered. A new
    /// kind above 292 needs this pointed at it, or ElementBitsets sizes its sets too short and
    /// indexing the new id throws ArgumentOutOfRangeException.
    /// </summary>
    public const short LAST_CSHARP20_TYPE = ANONYMOUS_METHOD_EXPRESSION;
    /// <summary>
    /// The holder of a node made apart from any file; it lies outside the parsed kinds.
    /// </summary>
    public const short DUMMY_HOLDER = 287;
    // The names ShiftExpressionStub gives the same kinds
    public const short ADD_EXPR = ADDITIVE_EXPRESSION;
    /// <summary>
    /// Each alias is the same number as its target, e.g. AND_EXPR is 176 like
    /// BITWISE_AND_EXPRESSION, so tests against either name match the same nodes.
    /// </summary>
    public const short AND_EXPR = BITWISE_AND_EXPRESSION;
    public const short ARRAY_CREATION_EXPR = ARRAY_CREATION_EXPRESSION;
    public const short ASSIGNMENT_EXPR = ASSIGNMENT_EXPRESSION;
    public const short AS_EXPR = AS_EXPRESSION;
    public const short BASE_ACCESS_EXPR = BASE_EXPRESSION;
    public const short CAST_EXPR = CAST_EXPRESSION;
    public const short CHECKED_EXPR = CHECKED_EXPRESSION;
    public const short CONDITIONAL_AND_EXPR = CONDITIONAL_AND_EXPRESSION;
    public const short CONDITIONAL_OR_EXPR = CONDITIONAL_OR_EXPRESSION;
    /// <summary>
    /// CONDITION_EXPR names the ternary, 189, not the conditional and/or kinds 187 and 188.
    /// </summary>
    public const short CONDITION_EXPR = CONDITIONAL_TERNARY_EXPRESSION;
    public const short ELEMENT_ACCESS_EXPR = ELEMENT_ACCESS_EXPRESSION;
    public const short EQUATION_EXPR = EQUALITY_EXPRESSION;
    public const short INVOCATION_EXPR = INVOCATION_EXPRESSION;
    public const short IS_EXPR = IS_EXPRESSION;
    public const short MULTIPLICATIVE_EXPR = MULTIPLICATIVE_EXPRESSION;
    public const short OBJECT_CREATION_EXPR = OBJECT_CREATION_EXPRESSION;
    public const short OR_EXPR = BITWISE_INCLUSIVE_OR_EXPRESSION;
    public const short PARENTHESIZED_EXPR = PARENTHESIZED_EXPRESSION;
    /// <summary>
    /// Maps to UNSAFE_CODE_POINTER_ACCESS_EXPRESSION, 277.
    /// </summary>
    public const short POINTER_MEMBER_ACCESS_EXPR = UNSAFE_CODE_POINTER_ACCESS_EXPRESSION;
    public const short POSTFIX_OPERATOR_EXPR = POSTFIX_OPERATOR_EXPRESSION;
    /// <summary>
    /// PREFIX_OPERATOR_EXPR and UNARY_EXPR below both equal 269, so a switch can use only one of
    /// them as a case label.
    /// </summary>
    public const short PREFIX_OPERATOR_EXPR = UNARY_OPERATOR_EXPRESSION;
    public const short REFERENCE_EXPR = REFERENCE_EXPRESSION;
    public const short RELATIONAL_EXPR = RELATIONAL_EXPRESSION;
    public const short SHIFT_EXPR = SHIFT_EXPRESSION;
    public const short SIZEOF_EXPR = UNSAFE_CODE_SIZE_OF_EXPRESSION;
    /// <summary>
    /// 280 is UNSAFE_CODE_STACK_ALLOC_INITIALIZER, which ElementBitsets puts in
    /// VARIABLE_INITIALIZER_BIT_SET and not in EXPRESSION_BIT_SET.
    /// </summary>
    public const short STACKALLOC_EXPR = UNSAFE_CODE_STACK_ALLOC_INITIALIZER;
    public const short THIS_ACCESS_EXPR = THIS_EXPRESSION;
    public const short TYPEOF_EXPR = TYPEOF_EXPRESSION;
    public const short UNARY_EXPR = UNARY_OPERATOR_EXPRESSION;
    public const short UNCHECKED_EXPR = UNCHECKED_EXPRESSION;
    public const short XOR_EXPR = BITWISE_EXCLUSIVE_OR_EXPRESSION;
  }
}

#pragma warning restore 1591

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
using JetBrains.MelbeTra.Shell;
using System.Collections;
using System.IO;
using JetBrains.MelbeTra;
using JetBrains.MelbeTra.Psi;
using System.CodeDom.Compiler;
using JetBrains.MelbeTra.Util;

  // node -> statement
  internal class EmptyStatementStub : StatementBase, IEmptyStatementNode, IStatementNode, _IStatementNode, ITreeNode, IEmptyStatement, IStatement, _IStatement, IElement
  {
    /// <summary>
    /// Re-exposes the role under the stub's name so callers can write
    /// EmptyStatementStub.CSHARP_SEMICOLON.
    /// </summary>
    public const ChildRole CSHARP_SEMICOLON = ChildRole.CSHARP_SEMICOLON;
    
    /// <summary>
    /// Passes kind 201, a member of STATEMENT_BIT_SET; being internal, the constructor is callable
    /// only within this assembly.
    /// </summary>
    internal EmptyStatementStub() : base(ElementType.EMPTY_STATEMENT)
    {
    }
    
    /// <summary>
    /// Double dispatch for the ElementVisitor hierarchy; the overload below serves TreeNodeVisitor
    /// with its own Visit method.
    /// </summary>
    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitEmptyStatement(this);
    }
    
    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitEmptyStatementNode(this);
    }
    
    /// <summary>
    /// A child is classified by its type alone: the semicolon token gets CSHARP_SEMICOLON, and
    /// every other child gets NONE.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      short type = child.type;
      
      if (type == CSharpTokenType.SEMICOLON)
      {
        return ChildRole.CSHARP_SEMICOLON;
      }
      
      return ChildRole.NONE;
    }

    /// <summary>
    /// The cast goes through object; a null from FindChildByRole stays null, and a result that is
    /// not an ITokenNode throws InvalidCastException.
    /// </summary>
    public ITokenNode Semicolon
    {
      get
      {
        return (ITokenNode)((object)FindChildByRole(ChildRole.CSHARP_SEMICOLON));
      }
    }

    /// <summary>
    /// Returns a fixed label, the same for every empty statement regardless of its children.
    /// </summary>
    public override string ToString()
    {
      return "IEmptyStatement";
    }
  }
}

#pragma warning restore 1591

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
using JetBrains.MelbeTra.Shell;
using System.Collections;
using System.IO;
using JetBrains.MelbeTra;
using JetBrains.MelbeTra.Psi;
using System.CodeDom.Compiler;
using JetBrains.MelbeTra.Util;

  /// <summary>
  /// Node for an enum's base clause, kind 202, which appears in none of the ElementBitsets sets;
  /// only the TreeNodeVisitor Accept is overridden here.
  /// </summary>
  internal class EnumBaseStub : CompositeElement, IEnumBaseNode, ITreeNode
  {
    public const ChildRole CSHARP_COLON = ChildRole.CSHARP_COLON;
    public const ChildRole CSHARP_TYPE = ChildRole.CSHARP_TYPE;
    
    internal EnumBaseStub() : base(ElementType.ENUM_BASE)
    {
    }
    
    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitEnumBaseNode(this);
    }
    
    /// <summary>
    /// A COLON token maps to CSHARP_COLON and a DECLARED_TYPE_USAGE element to CSHARP_TYPE; a plain
    /// TYPE_USAGE (267) or ERROR_ELEMENT child gets NONE.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      short type = child.type;
      
      if (type == CSharpTokenType.COLON)
      {
        return ChildRole.CSHARP_COLON;
      }
      
      if (type == ElementType.DECLARED_TYPE_USAGE)
      {
        return ChildRole.CSHARP_TYPE;
      }
      
      return ChildRole.NONE;
    }

    public ITokenNode Colon
    {
      get
      {
        return (ITokenNode)((object)FindChildByRole(ChildRole.CSHARP_COLON));
      }
    }

    /// <summary>
    /// Null-preserving cast as in Colon; a child with role CSHARP_TYPE is always a
    /// DECLARED_TYPE_USAGE by GetChildRole, which fits this interface.
    /// </summary>
    public IDeclaredTypeUsageNode UnderlyingType
    {
      get
      {
        return (IDeclaredTypeUsageNode)((object)this.FindChildByRole(ChildRole.CSHARP_TYPE));
      }
    }

    /// <summary>
    /// Walks the filtered children from the front, and the first must be the colon. After it, an
    /// existing type usage is replaced with param or deleted when param is null, param is appended
    /// when nothing follows, and param is inserted before any other following child. The result is
    /// the node ModifyUtil reports as added or replaced, and null whenever nothing was added or
    /// replaced.
    /// </summary>
    public virtual IDeclaredTypeUsageNode SetUnderlyingType(IDeclaredTypeUsageNode param)
    {
      // The cookie from WriteLockCookie.Create, given IsPhysical(), lives for the whole edit, and
      // the using block disposes it on every return, the early ones included.
      using (WriteLockCookie.Create(IsPhysical()))
      {
        // prev starts as null and then holds the last child examined, serving as the cursor passed
        // to GetNextFilteredChild.
        TreeElement prev = null;
        TreeElement result = null;
        
        TreeElement next = GetNextFilteredChild(prev);
        // Without a leading colon there is no place for the type, so nothing is changed and null
        // is returned.
        if (next == null || next.type != CSharpTokenType.COLON)
          return (IDeclaredTypeUsageNode)result;
        else
          prev = next;
        
        next = GetNextFilteredChild(prev);
        if (next != null && next.type == ElementType.DECLARED_TYPE_USAGE)
        {
          // prev has not moved since the check above, so this lookup returns the same
          // DECLARED_TYPE_USAGE child, and the replace-or-delete branch below is the one taken.
          next = GetNextFilteredChild(prev);
          if (next == null)
          {
            result = prev = (TreeElement)ModifyUtil.AddChildAfter(this, prev, param);
          }
          else if (next.type == ElementType.DECLARED_TYPE_USAGE)
          {
            if (param != null)
            {
              result = prev = (TreeElement)ModifyUtil.ReplaceChild(next, param);
            }
            else
            {
              // The cursor steps past the old type usage before DeleteChild runs, so prev never
              // points at a removed node.
              prev = GetNextFilteredChild(next);
              ModifyUtil.DeleteChild(next);
            }
          }
          else
          {
            // Another child follows the colon, so param goes ahead of it and the cursor moves onto
            // that child.
            result = (TreeElement)ModifyUtil.AddChildBefore(next, param);
            prev = next;
          }
        }
        else
        {
          // An error element right after the colon takes the place the type usage would occupy.
          if (next != null && next.type == ElementType.ERROR_ELEMENT)
          {
            next = GetNextFilteredChild(prev);
            if (next == null)
            {
              result = prev = (TreeElement)ModifyUtil.AddChildAfter(this, prev, TreeElementFactory.CreateTreeElement(ElementType.ERROR_ELEMENT));
            }
            else if (next.type == ElementType.ERROR_ELEMENT)
            {
              if (param != null)
              {
                prev = next;
              }
              else
              {
                // As in the type-usage branch, the cursor moves on before the error element is
                // deleted.
                prev = GetNextFilteredChild(next);
                ModifyUtil.DeleteChild(next);
              }
            }
            else
            {
              return (IDeclaredTypeUsageNode)result;
            }
          }
          else
          {
            // Reached when the child after the colon is absent or is neither a type usage nor an
            // error element.
            next = GetNextFilteredChild(prev);
            if (next == null)
            {
              // The colon is the last filtered child, so param is appended right after it.
              result = prev = (TreeElement)ModifyUtil.AddChildAfter(this, prev, param);
            }
            else if (next.type == ElementType.DECLARED_TYPE_USAGE)
            {
              if (param != null)
              {
                result = prev = (TreeElement)ModifyUtil.ReplaceChild(next, param);
              }
              else
              {
                prev = GetNextFilteredChild(next);
                ModifyUtil.DeleteChild(next);
              }
            }
            else
            {
              // param is inserted ahead of the unrelated child, which stays in place after it.
              result = (TreeElement)ModifyUtil.AddChildBefore(next, param);
              prev = next;
            }
          }
        }
        return (IDeclaredTypeUsageNode)result;
      }
    }

    public override string ToString()
    {
      return "IEnumBase";
    }
  }
}

#pragma warning restore 1591

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
using JetBrains.MelbeTra.Shell;
using System.Collections;
using System.IO;
using JetBrains.MelbeTra;
using JetBrains.MelbeTra.Psi;
using System.CodeDom.Compiler;
using JetBrains.MelbeTra.Util;

  // node -> enumMemberDeclaration
  internal abstract class EnumBodyStub : CompositeElement, IEnumBodyNode, ITreeNode
  {
    public const ChildRole CSHARP_LBRACE = ChildRole.CSHARP_LBRACE;
    /// <summary>
    /// ENUM_MEMBER under a shorter name; the add methods pass it to ChildRoleUtil to identify
    /// member children.
    /// </summary>
    public const ChildRole MEMBER = ChildRole.ENUM_MEMBER;
    public const ChildRole CSHARP_COMMA = ChildRole.CSHARP_COMMA;
    public const ChildRole CSHARP_RBRACE = ChildRole.CSHARP_RBRACE;

    /// <summary>
    /// The class is abstract, so this public constructor runs only from a derived class, which
    /// always gets kind ENUM_BODY (203).
    /// </summary>
    public EnumBodyStub() : base(ElementType.ENUM_BODY)
    {
    }
    
    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitEnumBodyNode(this);
    }

    /// <summary>
    /// Braces, commas and member declarations get roles; any other child gets NONE and is invisible
    /// to the role lookups below.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      switch (child.type)
      {
        case CSharpTokenType.RBRACE:
          return ChildRole.CSHARP_RBRACE;
        case CSharpTokenType.LBRACE:
          return ChildRole.CSHARP_LBRACE;
        case CSharpTokenType.COMMA:
          return ChildRole.CSHARP_COMMA;
        case ElementType.ENUM_MEMBER_DECLARATION:
          return ChildRole.ENUM_MEMBER;
      }
      
      return ChildRole.NONE;
    }

    /// <summary>
    /// Collects the comma children through FindChildrenByRole, passing the empty ITokenNode array
    /// as the second argument before the array cast.
    /// </summary>
    public ITokenNode[] Comma
    {
      get
      {
        return (ITokenNode[])((object)FindChildrenByRole(ChildRole.CSHARP_COMMA, EmptyArrays.EMPTY_ITokenNode));
      }
    }

    public ITokenNode LBrace
    {
      get
      {
        return (ITokenNode)((object)FindChildByRole(ChildRole.CSHARP_LBRACE));
      }
    }

    /// <summary>
    /// Same lookup as Comma, with the member role and the empty member-declaration array.
    /// </summary>
    public IEnumMemberDeclarationNode[] Members
    {
      get
      {
        return (IEnumMemberDeclarationNode[])((object)FindChildrenByRole(ChildRole.ENUM_MEMBER, EmptyArrays.EMPTY_IEnumMemberDeclarationNode));
      }
    }

    public ITokenNode RBrace
    {
      get
      {
        return (ITokenNode)((object)FindChildByRole(ChildRole.CSHARP_RBRACE));
      }
    }

    /// <summary>
    /// Looks up exactly one level. The parent must be an EnumDeclarationStub that assigns this body
    /// the CSHARP_BLOCK role, and any other parent, or any other role, yields null.
    /// </summary>
    public IEnumDeclarationNode Owner
    {
      get
      {
        ITreeNode result = this;
        {
          CompositeElement parent = ((CompositeElement)result).parent;
          if (parent is EnumDeclarationStub)
          {
            // A body that is a child of an enum declaration but not in its block role is still not
            // treated as owned by it.
            if (parent.GetChildRole((CompositeElement)result) != ChildRole.CSHARP_BLOCK) return null;
            result = parent;
          }
          else
            return null;
        }
        return (IEnumDeclarationNode)result;
      }
    }

    public override string ToString()
    {
      return "IEnumBody";
    }

    public IEnumMemberDeclarationNode AddMemberBefore(IEnumMemberDeclarationNode param, IEnumMemberDeclarationNode anchor)
    {
      // ChildRoleUtil receives the member role, the comma token type and the right-brace role;
      // where the member and its comma land is decided inside that helper.
      return (IEnumMemberDeclarationNode) ChildRoleUtil.AddItemBefore(this, param, anchor, MEMBER, CSharpTokenType.COMMA, CSHARP_RBRACE);
    }

    public IEnumMemberDeclarationNode AddMemberAfter(IEnumMemberDeclarationNode param, IEnumMemberDeclarationNode anchor)
    {
      // Same arguments as AddMemberBefore; only the side of anchor differs.
      return (IEnumMemberDeclarationNode) ChildRoleUtil.AddItemAfter(this, param, anchor, MEMBER, CSharpTokenType.COMMA, CSHARP_RBRACE);
    }

    public void RemoveMember(IEnumMemberDeclarationNode param)
    {
      // Unlike the add methods, removal passes only the comma token type, with no member or brace
      // role.
      ChildRoleUtil.RemoveItem(this, param, CSharpTokenType.COMMA);
    }
  }
}

#pragma warning restore 1591

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
using JetBrains.MelbeTra.Shell;
using System.Collections;
using System.IO;
using JetBrains.MelbeTra;
using JetBrains.MelbeTra.Psi;
using System.CodeDom.Compiler;
using JetBrains.MelbeTra.Util;

  // node -> memberDeclaration
  internal abstract class EnumDeclarationBase : MemberOwnerDeclarationBase
  {
    
    /// <summary>
    /// Unlike the stubs above, the kind is not fixed here but comes from the subclass, which passes
    /// it through to MemberOwnerDeclarationBase.
    /// </summary>
    internal EnumDeclarationBase(short type) : base(type)
    {
    }
    
    /// <summary>
    /// Ignores the node's children entirely and returns EmptyArray.TYPE_DECLARATION on every call.
    /// </summary>
    public ITypeDeclaration[] NestedTypeDeclarations
    {
      get
      {
        // enum can't contain declarations
        return EmptyArray.TYPE_DECLARATION;
      }
    }
  }
}

#pragma warning restore 1591
