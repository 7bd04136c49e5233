/*
 * Supplies parser error texts through numbered static accessors, each of which builds its string
 * on first use and keeps it in a matching static field. Every text takes one of three shapes. The
 * first is an unexpected-token message with no arguments. The second is an expected message naming
 * one alternative, and the third is an expected message naming two. Each alternative is either a
 * localized phrase looked up by resource key or a token spelling from LexingService wrapped in
 * single quotes. No accessor calls another or depends on call order. Many accessors build
 * identical text but fill and keep their own fields independently.
 */
using System.Text;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.VB.Psi.Impl.Tree;


namespace JetBrains.MelbeTra.VB.Psi.Gen
{
  /// <summary>
  /// Holds one lazily built, localized parser error text per numbered accessor. Each accessor owns
  /// its own cache field, so accessors with identical bodies still build and cache their text
  /// separately.
  /// </summary>
  public sealed class ErrorMessages
  {
    /// <summary>
    /// The private constructor stops instances from being created; every member is static.
    /// </summary>
    private ErrorMessages()
    {
    }

    /// <summary>
    /// Builds the text on the first call and returns that same string on every later call. If the
    /// resource call returns null, the null check fails again, so the text is rebuilt on each call
    /// until a non-null value comes back.
    /// </summary>
    public static string GetErrorMessage0()
    {
      // The text comes from a resource key rather than a literal so that it follows the IDE's
      // localization.
      if (ourMessage_0 == null) ourMessage_0 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_ACCESS_MODIFIER"));
      // The field is returned rather than a local value, so after the first non-null build every
      // call hands back the same string reference without calling ParserResources again.
      return ourMessage_0; 
    }

    /// <summary>
    /// The unexpected-token text takes no argument, so every accessor built this way returns equal
    /// text, each from its own field.
    /// </summary>
    public static string GetErrorMessage1()
    {
      // No resource key or token is looked up here, so the first call makes a single
      // ParserResources call and none to LexingService.
      if (ourMessage_1 == null) ourMessage_1 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_1; 
    }

    /// <summary>
    /// Resolves the IDS_ACCESSOR_KEYWORD key through GetString first, then passes that localized
    /// phrase as the only alternative to GetExpectedMessage.
    /// </summary>
    public static string GetErrorMessage2()
    {
      if (ourMessage_2 == null) ourMessage_2 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_ACCESSOR_KEYWORD"));
      return ourMessage_2; 
    }

    /// <summary>
    /// Makes the same call as GetErrorMessage1 but caches in ourMessage_3, so calling one of these
    /// accessors leaves the other's field null until it is called itself.
    /// </summary>
    public static string GetErrorMessage3()
    {
      if (ourMessage_3 == null) ourMessage_3 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_3; 
    }

    public static string GetErrorMessage4()
    {
      // Token spellings are wrapped in single quotes so that a literal token, such as the one for
      // MINUS, reads differently from a descriptive resource phrase such as IDS_ARGUMENT. The
      // MINUS spelling is passed first and PLUS second, which sets their order in the message.
      if (ourMessage_4 == null) ourMessage_4 = ParserResources.GetExpectedMessage("'" + LexingService.GetTokenReprByTokenType(TokenType.MINUS) + "'", "'" + LexingService.GetTokenReprByTokenType(TokenType.PLUS) + "'");
      // Once the text is cached, both token lookups are skipped, so a later change to what
      // LexingService returns for MINUS or PLUS does not reach this text.
      return ourMessage_4; 
    }

    public static string GetErrorMessage5()
    {
      // Single-alternative form with a resource phrase. GetErrorMessage6 pairs the same
      // IDS_ARGUMENT phrase with a quoted token spelling instead.
      if (ourMessage_5 == null) ourMessage_5 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_ARGUMENT"));
      return ourMessage_5; 
    }

    public static string GetErrorMessage6()
    {
      // This mixes a quoted token spelling with a localized phrase. The RPARENTH spelling comes
      // first and the argument phrase second.
      if (ourMessage_6 == null) ourMessage_6 = ParserResources.GetExpectedMessage((("'" + LexingService.GetTokenReprByTokenType(TokenType.RPARENTH) + "'")), ParserResources.GetString("IDS_ARGUMENT"));
      // If GetExpectedMessage returned null, that null is returned as it is, because nothing here
      // supplies a fallback text.
      return ourMessage_6; 
    }

    public static string GetErrorMessage7()
    {
      // The same resource string is passed as both alternatives, so the message names the modifier
      // phrase twice.
      if (ourMessage_7 == null) ourMessage_7 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_MODIFIER"), ParserResources.GetString("IDS_MODIFIER"));
      // GetString runs twice on each build, once for each argument, instead of once with its
      // result reused.
      return ourMessage_7; 
    }

    /// <summary>
    /// Names the modifier phrase once, unlike the doubled form in GetErrorMessage7.
    /// GetErrorMessage20, 108 and 123 build this same text in their own fields.
    /// </summary>
    public static string GetErrorMessage8()
    {
      if (ourMessage_8 == null) ourMessage_8 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_MODIFIER"));
      return ourMessage_8; 
    }

    /// <summary>
    /// The assignment-operator alternative is a descriptive resource phrase, not a quoted token
    /// spelling, so this build makes no LexingService call.
    /// </summary>
    public static string GetErrorMessage9()
    {
      if (ourMessage_9 == null) ourMessage_9 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_ASSIGNMENT_OP_SIGN"));
      return ourMessage_9; 
    }

    /// <summary>
    /// Unexpected-token text. Like every accessor of this shape it takes no input, so the text
    /// cannot vary with where the parser stopped.
    /// </summary>
    public static string GetErrorMessage10()
    {
      if (ourMessage_10 == null) ourMessage_10 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_10; 
    }

    /// <summary>
    /// The attribute-target phrase is the only alternative. IDS_ATTRIBUTE_TARGET is used by this
    /// accessor alone, so a change to that resource entry affects only this text.
    /// </summary>
    public static string GetErrorMessage11()
    {
      if (ourMessage_11 == null) ourMessage_11 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_ATTRIBUTE_TARGET"));
      return ourMessage_11; 
    }

    /// <summary>
    /// Its content equals GetErrorMessage10 just above, but the two fields are never linked. A
    /// caller that wants one shared cache has to pick one accessor.
    /// </summary>
    public static string GetErrorMessage12()
    {
      if (ourMessage_12 == null) ourMessage_12 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_12; 
    }

    /// <summary>
    /// Names the built-in type-name phrase. The related keys in GetErrorMessage76, 93, 116 and 128
    /// are separate resource entries and give separate texts.
    /// </summary>
    public static string GetErrorMessage13()
    {
      if (ourMessage_13 == null) ourMessage_13 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_BUILT_IN_TYPE_NAME"));
      return ourMessage_13; 
    }

    public static string GetErrorMessage14()
    {
      // Names the case-clause phrase alone. GetErrorMessage15 puts the quoted Else spelling in
      // front of the same phrase, so the two texts differ.
      if (ourMessage_14 == null) ourMessage_14 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_CASE_CLAUSE"));
      return ourMessage_14; 
    }

        public static string GetErrorMessage15()
        {
            // The ELSE spelling comes first and the case-clause phrase second, so the order of the
            // arguments sets the order of the alternatives in the message.
            if (ourMessage_15 == null)
                ourMessage_15 = ParserResources.GetExpectedMessage(
                    ("'" + LexingService.GetTokenReprByTokenType(TokenType.ELSE_KEYWORD) + "'"),
                    ParserResources.GetString("IDS_CASE_CLAUSE"));
      return ourMessage_15; 
    }

    /// <summary>
    /// Unexpected-token text, built with the same call GetErrorMessage1 uses.
    /// </summary>
    public static string GetErrorMessage16()
    {
      if (ourMessage_16 == null) ourMessage_16 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_16; 
    }

    /// <summary>
    /// Names the expression phrase alone. GetErrorMessage69, 92, 101, 115, 127 and 134 build this
    /// same text in their own fields.
    /// </summary>
    public static string GetErrorMessage17()
    {
      if (ourMessage_17 == null) ourMessage_17 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_EXPRESSION"));
      return ourMessage_17; 
    }

    /// <summary>
    /// The cast-target phrase is the single alternative, looked up by key on first use.
    /// </summary>
    public static string GetErrorMessage18()
    {
      if (ourMessage_18 == null) ourMessage_18 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_CAST_TARGET"));
      return ourMessage_18; 
    }

    /// <summary>
    /// Unexpected-token text with no arguments.
    /// </summary>
    public static string GetErrorMessage19()
    {
      if (ourMessage_19 == null) ourMessage_19 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_19; 
    }

    /// <summary>
    /// Names the modifier phrase once, the same text as GetErrorMessage8.
    /// </summary>
    public static string GetErrorMessage20()
    {
      if (ourMessage_20 == null) ourMessage_20 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_MODIFIER"));
      return ourMessage_20; 
    }

    /// <summary>
    /// Unexpected-token text, cached in ourMessage_21.
    /// </summary>
    public static string GetErrorMessage21()
    {
      if (ourMessage_21 == null) ourMessage_21 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_21; 
    }

    /// <summary>
    /// The comparison operators are named as one descriptive resource phrase rather than as a list
    /// of quoted operator tokens.
    /// </summary>
    public static string GetErrorMessage22()
    {
      if (ourMessage_22 == null) ourMessage_22 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_COMPARISON_OPERATOR"));
      return ourMessage_22; 
    }

    public static string GetErrorMessage23()
    {
      // The line-terminator spelling is quoted like any other token spelling. Its shown form
      // depends entirely on what the lexing service returns for LINE_TERMINATOR.
      if (ourMessage_23 == null) ourMessage_23 = ParserResources.GetExpectedMessage("'" + LexingService.GetTokenReprByTokenType(TokenType.LINE_TERMINATOR) + "'");
      // Returns the cached quoted line-terminator text. GetErrorMessage31, 33, 36, 37, 38, 40, 73,
      // 84, 100, 109, 114, 126, 136 and 162 make the same build.
      return ourMessage_23; 
    }

    public static string GetErrorMessage24()
    {
      if (ourMessage_24 == null) ourMessage_24 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_24; 
    }

    /// <summary>
    /// The continue-kind phrase is the only alternative.
    /// </summary>
    public static string GetErrorMessage25()
    {
      if (ourMessage_25 == null) ourMessage_25 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_CONTINUE_KIND"));
      return ourMessage_25; 
    }

    /// <summary>
    /// Unexpected-token text.
    /// </summary>
    public static string GetErrorMessage26()
    {
      if (ourMessage_26 == null) ourMessage_26 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_26; 
    }

    /// <summary>
    /// Declared-type-usage phrase. Its key differs from the type-usage key used in
    /// GetErrorMessage166 and 169.
    /// </summary>
    public static string GetErrorMessage27()
    {
      if (ourMessage_27 == null) ourMessage_27 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_DECLARED_TYPE_USAGE"));
      return ourMessage_27; 
    }

        public static string GetErrorMessage28()
        {
            // The Function spelling is passed before the Sub spelling, which sets their order in
            // the message.
            if (ourMessage_28 == null)
                ourMessage_28 = ParserResources.GetExpectedMessage("'" +
                                                                   LexingService.GetTokenReprByTokenType(
                                                                       TokenType.FUNCTION_KEYWORD) + "'",
                                                                   "'" +
                                                                   LexingService.GetTokenReprByTokenType(
                                                                       TokenType.SUB_KEYWORD) + "'");
      return ourMessage_28; 
    }

    /// <summary>
    /// This accessor and GetErrorMessage30 next to it return equal unexpected-token text from
    /// separate fields.
    /// </summary>
    public static string GetErrorMessage29()
    {
      if (ourMessage_29 == null) ourMessage_29 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_29; 
    }

    public static string GetErrorMessage30()
    {
      if (ourMessage_30 == null) ourMessage_30 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_30; 
    }

    /// <summary>
    /// The quoted line-terminator spelling is the only alternative, the same text as
    /// GetErrorMessage23.
    /// </summary>
    public static string GetErrorMessage31()
    {
      if (ourMessage_31 == null) ourMessage_31 = ParserResources.GetExpectedMessage("'" + LexingService.GetTokenReprByTokenType(TokenType.LINE_TERMINATOR) + "'");
      return ourMessage_31; 
    }

    public static string GetErrorMessage32()
    {
      if (ourMessage_32 == null) ourMessage_32 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_32; 
    }

    /// <summary>
    /// Quoted line-terminator text again. Each accessor that builds it makes its own LexingService
    /// call on its own first use.
    /// </summary>
    public static string GetErrorMessage33()
    {
      if (ourMessage_33 == null) ourMessage_33 = ParserResources.GetExpectedMessage("'" + LexingService.GetTokenReprByTokenType(TokenType.LINE_TERMINATOR) + "'");
      return ourMessage_33; 
    }

    public static string GetErrorMessage34()
    {
      if (ourMessage_34 == null) ourMessage_34 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_34; 
    }

    /// <summary>
    /// Names the end-accessor phrase alone, from the IDS_END_ACCESSOR key.
    /// </summary>
    public static string GetErrorMessage35()
    {
      if (ourMessage_35 == null) ourMessage_35 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_END_ACCESSOR"));
      return ourMessage_35; 
    }

    /// <summary>
    /// This accessor and GetErrorMessage37 and 38 all cache the quoted line-terminator text, each
    /// in its own field.
    /// </summary>
    public static string GetErrorMessage36()
    {
      if (ourMessage_36 == null) ourMessage_36 = ParserResources.GetExpectedMessage("'" + LexingService.GetTokenReprByTokenType(TokenType.LINE_TERMINATOR) + "'");
      return ourMessage_36; 
    }

    public static string GetErrorMessage37()
    {
      if (ourMessage_37 == null) ourMessage_37 = ParserResources.GetExpectedMessage("'" + LexingService.GetTokenReprByTokenType(TokenType.LINE_TERMINATOR) + "'");
      return ourMessage_37; 
    }

    public static string GetErrorMessage38()
    {
      if (ourMessage_38 == null) ourMessage_38 = ParserResources.GetExpectedMessage("'" + LexingService.GetTokenReprByTokenType(TokenType.LINE_TERMINATOR) + "'");
      return ourMessage_38; 
    }

    /// <summary>
    /// Unexpected-token text.
    /// </summary>
    public static string GetErrorMessage39()
    {
      if (ourMessage_39 == null) ourMessage_39 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_39; 
    }

    /// <summary>
    /// The quoted line-terminator spelling is the one alternative.
    /// </summary>
    public static string GetErrorMessage40()
    {
      if (ourMessage_40 == null) ourMessage_40 = ParserResources.GetExpectedMessage("'" + LexingService.GetTokenReprByTokenType(TokenType.LINE_TERMINATOR) + "'");
      return ourMessage_40; 
    }

    /// <summary>
    /// GetErrorMessage41, 42 and 43 in a row return equal unexpected-token text.
    /// </summary>
    public static string GetErrorMessage41()
    {
      if (ourMessage_41 == null) ourMessage_41 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_41; 
    }

    public static string GetErrorMessage42()
    {
      if (ourMessage_42 == null) ourMessage_42 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_42; 
    }

    public static string GetErrorMessage43()
    {
      if (ourMessage_43 == null) ourMessage_43 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_43; 
    }

    public static string GetErrorMessage44()
    {
      // The As spelling comes first and the parameter-list phrase second.
      if (ourMessage_44 == null) ourMessage_44 = ParserResources.GetExpectedMessage("'" + LexingService.GetTokenReprByTokenType(TokenType.AS_KEYWORD) + "'", ParserResources.GetString("IDS_PARAMETER_LIST"));
      return ourMessage_44; 
    }

    /// <summary>
    /// Unexpected-token text, cached in ourMessage_45.
    /// </summary>
    public static string GetErrorMessage45()
    {
      if (ourMessage_45 == null) ourMessage_45 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_45; 
    }

    public static string GetErrorMessage46()
    {
      // The MyBase spelling comes first and the identifier phrase second.
      if (ourMessage_46 == null) ourMessage_46 = ParserResources.GetExpectedMessage("'" + LexingService.GetTokenReprByTokenType(TokenType.MYBASE_KEYWORD) + "'", ParserResources.GetString("IDS_IDENTIFIER"));
      return ourMessage_46; 
    }

    /// <summary>
    /// Names the exit-kind phrase alone, built the same way as the continue-kind phrase in
    /// GetErrorMessage25.
    /// </summary>
    public static string GetErrorMessage47()
    {
      if (ourMessage_47 == null) ourMessage_47 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_EXIT_KIND"));
      return ourMessage_47; 
    }

    /// <summary>
    /// GetErrorMessage48, 49 and 50 return equal unexpected-token text from three fields.
    /// </summary>
    public static string GetErrorMessage48()
    {
      if (ourMessage_48 == null) ourMessage_48 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_48; 
    }

    public static string GetErrorMessage49()
    {
      if (ourMessage_49 == null) ourMessage_49 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_49; 
    }

    public static string GetErrorMessage50()
    {
      if (ourMessage_50 == null) ourMessage_50 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_50; 
    }

        public static string GetErrorMessage51()
        {
            // The OrElse spelling is listed before Or. The same pair in the same order is built
            // separately in GetErrorMessage104.
            if (ourMessage_51 == null)
                ourMessage_51 = ParserResources.GetExpectedMessage("'" +
                                                                   LexingService.GetTokenReprByTokenType(
                                                                       TokenType.ORELSE_KEYWORD) + "'",
                                                                   "'" +
                                                                   LexingService.GetTokenReprByTokenType(
                                                                       TokenType.OR_KEYWORD) + "'");
      return ourMessage_51; 
    }

    /// <summary>
    /// Unexpected-token text, which sits between the two keyword-pair messages.
    /// </summary>
    public static string GetErrorMessage52()
    {
      if (ourMessage_52 == null) ourMessage_52 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_52; 
    }

        public static string GetErrorMessage53()
        {
            // The AndAlso spelling is listed before And. The same pair is built separately in
            // GetErrorMessage103.
            if (ourMessage_53 == null)
                ourMessage_53 = ParserResources.GetExpectedMessage("'" +
                                                                   LexingService.GetTokenReprByTokenType(
                                                                       TokenType.ANDALSO_KEYWORD) + "'",
                                                                   "'" +
                                                                   LexingService.GetTokenReprByTokenType(
                                                                       TokenType.AND_KEYWORD) + "'");
      return ourMessage_53; 
    }

    /// <summary>
    /// GetErrorMessage54 through 57 all return the unexpected-token text.
    /// </summary>
    public static string GetErrorMessage54()
    {
      if (ourMessage_54 == null) ourMessage_54 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_54; 
    }

    public static string GetErrorMessage55()
    {
      if (ourMessage_55 == null) ourMessage_55 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_55; 
    }

    public static string GetErrorMessage56()
    {
      if (ourMessage_56 == null) ourMessage_56 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_56; 
    }

    public static string GetErrorMessage57()
    {
      if (ourMessage_57 == null) ourMessage_57 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_57; 
    }

        public static string GetErrorMessage58()
        {
            // The GTGT spelling comes before LTLT. The same pair is built again in
            // GetErrorMessage145.
            if (ourMessage_58 == null)
                ourMessage_58 = ParserResources.GetExpectedMessage("'" +
                                                                   LexingService.GetTokenReprByTokenType(TokenType.GTGT) +
                                                                   "'",
                                                                   "'" +
                                                                   LexingService.GetTokenReprByTokenType(TokenType.LTLT) +
                                                                   "'");
      return ourMessage_58; 
    }

    /// <summary>
    /// Unexpected-token text.
    /// </summary>
    public static string GetErrorMessage59()
    {
      if (ourMessage_59 == null) ourMessage_59 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_59; 
    }

    public static string GetErrorMessage60()
    {
      if (ourMessage_60 == null) ourMessage_60 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_60; 
    }

    /// <summary>
    /// The quoted MINUS and PLUS spellings, in that order. GetErrorMessage4 and 167 build the same
    /// pair.
    /// </summary>
    public static string GetErrorMessage61()
    {
      if (ourMessage_61 == null) ourMessage_61 = ParserResources.GetExpectedMessage("'" + LexingService.GetTokenReprByTokenType(TokenType.MINUS) + "'", "'" + LexingService.GetTokenReprByTokenType(TokenType.PLUS) + "'");
      return ourMessage_61; 
    }

    /// <summary>
    /// GetErrorMessage62, 63 and 64 all build the unexpected-token text.
    /// </summary>
    public static string GetErrorMessage62()
    {
      if (ourMessage_62 == null) ourMessage_62 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_62; 
    }

    public static string GetErrorMessage63()
    {
      if (ourMessage_63 == null) ourMessage_63 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_63; 
    }

    public static string GetErrorMessage64()
    {
      if (ourMessage_64 == null) ourMessage_64 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_64; 
    }

        public static string GetErrorMessage65()
        {
            // The ASTERISK spelling comes before DIV. This matches GetErrorMessage113, which has
            // its own cache field.
            if (ourMessage_65 == null)
                ourMessage_65 = ParserResources.GetExpectedMessage("'" +
                                                                   LexingService.GetTokenReprByTokenType(
                                                                       TokenType.ASTERISK) + "'", "'" +
                                                                                                  LexingService.
                                                                                                      GetTokenReprByTokenType
                                                                                                      (TokenType.DIV) +
                                                                                                  "'");
      return ourMessage_65; 
    }

    /// <summary>
    /// GetErrorMessage66, 67 and 68 all build the unexpected-token text.
    /// </summary>
    public static string GetErrorMessage66()
    {
      if (ourMessage_66 == null) ourMessage_66 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_66; 
    }

    public static string GetErrorMessage67()
    {
      if (ourMessage_67 == null) ourMessage_67 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_67; 
    }

    public static string GetErrorMessage68()
    {
      if (ourMessage_68 == null) ourMessage_68 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_68; 
    }

    /// <summary>
    /// Names the expression phrase alone, as GetErrorMessage17 does.
    /// </summary>
    public static string GetErrorMessage69()
    {
      if (ourMessage_69 == null) ourMessage_69 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_EXPRESSION"));
      return ourMessage_69; 
    }

    /// <summary>
    /// Unexpected-token text.
    /// </summary>
    public static string GetErrorMessage70()
    {
      if (ourMessage_70 == null) ourMessage_70 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_70; 
    }

    public static string GetErrorMessage71()
    {
      if (ourMessage_71 == null) ourMessage_71 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_71; 
    }

    public static string GetErrorMessage72()
    {
      // The declaration phrase is passed as both alternatives.
      if (ourMessage_72 == null) ourMessage_72 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_DECLARATION"), ParserResources.GetString("IDS_DECLARATION"));
      // If either GetString call returns a different phrase after the first build, the cached text
      // still holds the phrases read at build time.
      return ourMessage_72; 
    }

    /// <summary>
    /// The quoted line-terminator spelling is the one alternative.
    /// </summary>
    public static string GetErrorMessage73()
    {
      if (ourMessage_73 == null) ourMessage_73 = ParserResources.GetExpectedMessage("'" + LexingService.GetTokenReprByTokenType(TokenType.LINE_TERMINATOR) + "'");
      return ourMessage_73; 
    }

    /// <summary>
    /// GetErrorMessage74 and 75 return equal unexpected-token text.
    /// </summary>
    public static string GetErrorMessage74()
    {
      if (ourMessage_74 == null) ourMessage_74 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_74; 
    }

    public static string GetErrorMessage75()
    {
      if (ourMessage_75 == null) ourMessage_75 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_75; 
    }

    /// <summary>
    /// Names the floating-point type-name phrase alone.
    /// </summary>
    public static string GetErrorMessage76()
    {
      if (ourMessage_76 == null) ourMessage_76 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_FLOATING_POINT_TYPE_NAME"));
      return ourMessage_76; 
    }

    /// <summary>
    /// GetErrorMessage77 through 82 all return the unexpected-token text.
    /// </summary>
    public static string GetErrorMessage77()
    {
      if (ourMessage_77 == null) ourMessage_77 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_77; 
    }

    public static string GetErrorMessage78()
    {
      if (ourMessage_78 == null) ourMessage_78 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_78; 
    }

    public static string GetErrorMessage79()
    {
      if (ourMessage_79 == null) ourMessage_79 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_79; 
    }

    public static string GetErrorMessage80()
    {
      if (ourMessage_80 == null) ourMessage_80 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_80; 
    }

    public static string GetErrorMessage81()
    {
      if (ourMessage_81 == null) ourMessage_81 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_81; 
    }

    public static string GetErrorMessage82()
    {
      if (ourMessage_82 == null) ourMessage_82 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_82; 
    }

    /// <summary>
    /// Handles-or-implements is one resource phrase passed as a single alternative. It is not split
    /// into two alternatives the way the keyword pairs are.
    /// </summary>
    public static string GetErrorMessage83()
    {
      if (ourMessage_83 == null) ourMessage_83 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_HANDLES_OR_IMPLEMENTS_CLAUSE"));
      return ourMessage_83; 
    }

    /// <summary>
    /// The quoted line-terminator spelling is the one alternative.
    /// </summary>
    public static string GetErrorMessage84()
    {
      if (ourMessage_84 == null) ourMessage_84 = ParserResources.GetExpectedMessage("'" + LexingService.GetTokenReprByTokenType(TokenType.LINE_TERMINATOR) + "'");
      return ourMessage_84; 
    }

    /// <summary>
    /// GetErrorMessage85, 86 and 87 return the unexpected-token text.
    /// </summary>
    public static string GetErrorMessage85()
    {
      if (ourMessage_85 == null) ourMessage_85 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_85; 
    }

    public static string GetErrorMessage86()
    {
      if (ourMessage_86 == null) ourMessage_86 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_86; 
    }

    public static string GetErrorMessage87()
    {
      if (ourMessage_87 == null) ourMessage_87 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_87; 
    }

    public static string GetErrorMessage88()
    {
      if (ourMessage_88 == null) ourMessage_88 = ParserResources.GetExpectedMessage("'" + LexingService.GetTokenReprByTokenType(TokenType.COLON) + "'");
      // Both this accessor and the next one build the same colon-expected text, each with its own
      // cached copy.
      return ourMessage_88; 
    }

    /// <summary>
    /// The quoted colon spelling is the only alternative. GetErrorMessage98 names the colon too,
    /// but pairs it with the line terminator.
    /// </summary>
    public static string GetErrorMessage89()
    {
      if (ourMessage_89 == null) ourMessage_89 = ParserResources.GetExpectedMessage("'" + LexingService.GetTokenReprByTokenType(TokenType.COLON) + "'");
      return ourMessage_89; 
    }

    /// <summary>
    /// The import-clause phrase is the one alternative.
    /// </summary>
    public static string GetErrorMessage90()
    {
      if (ourMessage_90 == null) ourMessage_90 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_IMPORT_CLAUSE"));
      return ourMessage_90; 
    }

    /// <summary>
    /// Unexpected-token text.
    /// </summary>
    public static string GetErrorMessage91()
    {
      if (ourMessage_91 == null) ourMessage_91 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_91; 
    }

    /// <summary>
    /// Names the expression phrase alone.
    /// </summary>
    public static string GetErrorMessage92()
    {
      if (ourMessage_92 == null) ourMessage_92 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_EXPRESSION"));
      return ourMessage_92; 
    }

    /// <summary>
    /// Names the integral type-name phrase alone.
    /// </summary>
    public static string GetErrorMessage93()
    {
      if (ourMessage_93 == null) ourMessage_93 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_INTEGRAL_TYPE_NAME"));
      return ourMessage_93; 
    }

    /// <summary>
    /// GetErrorMessage94 and 95 return equal unexpected-token text.
    /// </summary>
    public static string GetErrorMessage94()
    {
      if (ourMessage_94 == null) ourMessage_94 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_94; 
    }

    public static string GetErrorMessage95()
    {
      if (ourMessage_95 == null) ourMessage_95 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_95; 
    }

    /// <summary>
    /// Names the label-name phrase alone. GetErrorMessage141 puts the quoted Next spelling in front
    /// of it.
    /// </summary>
    public static string GetErrorMessage96()
    {
      if (ourMessage_96 == null) ourMessage_96 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_LABEL_NAME"));
      return ourMessage_96; 
    }

    /// <summary>
    /// Names the statement phrase once, the same text as GetErrorMessage107 and 146, as opposed to
    /// the doubled form in 106, 110 and 158.
    /// </summary>
    public static string GetErrorMessage97()
    {
      if (ourMessage_97 == null) ourMessage_97 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_STATEMENT"));
      return ourMessage_97; 
    }

        public static string GetErrorMessage98()
        {
            // The colon spelling comes before the line-terminator spelling. GetErrorMessage99, 148
            // and 149 build the same text.
            if (ourMessage_98 == null)
                ourMessage_98 = ParserResources.GetExpectedMessage("'" +
                                                                   LexingService.GetTokenReprByTokenType(
                                                                       TokenType.COLON) + "'", "'" +
                                                                                               LexingService.
                                                                                                   GetTokenReprByTokenType
                                                                                                   (TokenType.
                                                                                                        LINE_TERMINATOR)
                                                                                               + "'");
      return ourMessage_98; 
    }

        public static string GetErrorMessage99()
        {
            // Same build as GetErrorMessage98, stored in ourMessage_99.
            if (ourMessage_99 == null)
                ourMessage_99 = ParserResources.GetExpectedMessage("'" +
                                                                   LexingService.GetTokenReprByTokenType(
                                                                       TokenType.COLON) + "'", "'" +
                                                                                               LexingService.
                                                                                                   GetTokenReprByTokenType
                                                                                                   (TokenType.
                                                                                                        LINE_TERMINATOR)
                                                                                               + "'");
      return ourMessage_99; 
    }

    /// <summary>
    /// The quoted line terminator stands alone here, without the colon alternative of the two
    /// accessors above.
    /// </summary>
    public static string GetErrorMessage100()
    {
      if (ourMessage_100 == null) ourMessage_100 = ParserResources.GetExpectedMessage("'" + LexingService.GetTokenReprByTokenType(TokenType.LINE_TERMINATOR) + "'");
      return ourMessage_100; 
    }

    /// <summary>
    /// Names the expression phrase alone.
    /// </summary>
    public static string GetErrorMessage101()
    {
      if (ourMessage_101 == null) ourMessage_101 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_EXPRESSION"));
      return ourMessage_101; 
    }

    /// <summary>
    /// Unexpected-token text.
    /// </summary>
    public static string GetErrorMessage102()
    {
      if (ourMessage_102 == null) ourMessage_102 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_102; 
    }

        public static string GetErrorMessage103()
        {
            // Makes two LexingService lookups on first use, ANDALSO_KEYWORD before AND_KEYWORD.
            // Later calls skip both.
            if (ourMessage_103 == null)
                ourMessage_103 = ParserResources.GetExpectedMessage("'" +
                                                                    LexingService.GetTokenReprByTokenType(
                                                                        TokenType.ANDALSO_KEYWORD) + "'",
                                                                    "'" +
                                                                    LexingService.GetTokenReprByTokenType(
                                                                        TokenType.AND_KEYWORD) + "'");
      return ourMessage_103; 
    }

        public static string GetErrorMessage104()
        {
            // Makes two lookups on first use, ORELSE_KEYWORD before OR_KEYWORD, in the same order
            // as GetErrorMessage51.
            if (ourMessage_104 == null)
                ourMessage_104 = ParserResources.GetExpectedMessage("'" +
                                                                    LexingService.GetTokenReprByTokenType(
                                                                        TokenType.ORELSE_KEYWORD) + "'",
                                                                    "'" +
                                                                    LexingService.GetTokenReprByTokenType(
                                                                        TokenType.OR_KEYWORD) + "'");
      return ourMessage_104; 
    }

    /// <summary>
    /// Names the loop-control-variable phrase alone.
    /// </summary>
    public static string GetErrorMessage105()
    {
      if (ourMessage_105 == null) ourMessage_105 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_LOOP_CONTROL_VARIABLE"));
      return ourMessage_105; 
    }

    public static string GetErrorMessage106()
    {
      // The statement phrase is passed as both alternatives, as it is in GetErrorMessage110 and
      // 158.
      if (ourMessage_106 == null) ourMessage_106 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_STATEMENT"), ParserResources.GetString("IDS_STATEMENT"));
      return ourMessage_106; 
    }

    /// <summary>
    /// Names the statement phrase once.
    /// </summary>
    public static string GetErrorMessage107()
    {
      if (ourMessage_107 == null) ourMessage_107 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_STATEMENT"));
      return ourMessage_107; 
    }

    /// <summary>
    /// Names the modifier phrase once, the same text as GetErrorMessage8 and 20.
    /// </summary>
    public static string GetErrorMessage108()
    {
      if (ourMessage_108 == null) ourMessage_108 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_MODIFIER"));
      return ourMessage_108; 
    }

    /// <summary>
    /// The quoted line-terminator spelling is the one alternative.
    /// </summary>
    public static string GetErrorMessage109()
    {
      if (ourMessage_109 == null) ourMessage_109 = ParserResources.GetExpectedMessage("'" + LexingService.GetTokenReprByTokenType(TokenType.LINE_TERMINATOR) + "'");
      return ourMessage_109; 
    }

    /// <summary>
    /// Doubled statement phrase, the same build as GetErrorMessage106.
    /// </summary>
    public static string GetErrorMessage110()
    {
      if (ourMessage_110 == null) ourMessage_110 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_STATEMENT"), ParserResources.GetString("IDS_STATEMENT"));
      return ourMessage_110; 
    }

    /// <summary>
    /// GetErrorMessage111 and 112 return equal unexpected-token text.
    /// </summary>
    public static string GetErrorMessage111()
    {
      if (ourMessage_111 == null) ourMessage_111 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_111; 
    }

    public static string GetErrorMessage112()
    {
      if (ourMessage_112 == null) ourMessage_112 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_112; 
    }

    /// <summary>
    /// ASTERISK before DIV, the same quoted pair as GetErrorMessage65, written here on one line.
    /// </summary>
    public static string GetErrorMessage113()
    {
      if (ourMessage_113 == null) ourMessage_113 = ParserResources.GetExpectedMessage("'" + LexingService.GetTokenReprByTokenType(TokenType.ASTERISK) + "'", "'" + LexingService.GetTokenReprByTokenType(TokenType.DIV) + "'");
      return ourMessage_113; 
    }

    /// <summary>
    /// The quoted line-terminator spelling is the one alternative.
    /// </summary>
    public static string GetErrorMessage114()
    {
      if (ourMessage_114 == null) ourMessage_114 = ParserResources.GetExpectedMessage("'" + LexingService.GetTokenReprByTokenType(TokenType.LINE_TERMINATOR) + "'");
      return ourMessage_114; 
    }

    /// <summary>
    /// Names the expression phrase alone.
    /// </summary>
    public static string GetErrorMessage115()
    {
      if (ourMessage_115 == null) ourMessage_115 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_EXPRESSION"));
      return ourMessage_115; 
    }

    /// <summary>
    /// Names the numeric type-name phrase alone. Its key is separate from the integral and
    /// floating-point type-name keys in GetErrorMessage93 and 76.
    /// </summary>
    public static string GetErrorMessage116()
    {
      if (ourMessage_116 == null) ourMessage_116 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_NUMERIC_TYPE_NAME"));
      return ourMessage_116; 
    }

    public static string GetErrorMessage117()
    {
      // The GoTo spelling comes before the Resume spelling.
      if (ourMessage_117 == null) ourMessage_117 = ParserResources.GetExpectedMessage("'" + LexingService.GetTokenReprByTokenType(TokenType.GOTO_KEYWORD) + "'", "'" + LexingService.GetTokenReprByTokenType(TokenType.RESUME_KEYWORD) + "'");
      return ourMessage_117; 
    }

    /// <summary>
    /// GetErrorMessage118, 119 and 120 return the unexpected-token text.
    /// </summary>
    public static string GetErrorMessage118()
    {
      if (ourMessage_118 == null) ourMessage_118 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_118; 
    }

    public static string GetErrorMessage119()
    {
      if (ourMessage_119 == null) ourMessage_119 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_119; 
    }

    public static string GetErrorMessage120()
    {
      if (ourMessage_120 == null) ourMessage_120 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_120; 
    }

    /// <summary>
    /// The overload-operator-sign phrase is one descriptive resource phrase rather than a set of
    /// quoted operator tokens.
    /// </summary>
    public static string GetErrorMessage121()
    {
      if (ourMessage_121 == null) ourMessage_121 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_OVERLOAD_OPERATOR_SIGN"));
      return ourMessage_121; 
    }

    /// <summary>
    /// Unexpected-token text.
    /// </summary>
    public static string GetErrorMessage122()
    {
      if (ourMessage_122 == null) ourMessage_122 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_122; 
    }

    /// <summary>
    /// Names the modifier phrase once, as GetErrorMessage8 does.
    /// </summary>
    public static string GetErrorMessage123()
    {
      if (ourMessage_123 == null) ourMessage_123 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_MODIFIER"));
      return ourMessage_123; 
    }

    public static string GetErrorMessage124()
    {
      // The preprocessor phrase is passed as both alternatives.
      if (ourMessage_124 == null) ourMessage_124 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_PREPROCESSOR"), ParserResources.GetString("IDS_PREPROCESSOR"));
      return ourMessage_124; 
    }

    /// <summary>
    /// Unexpected-token text.
    /// </summary>
    public static string GetErrorMessage125()
    {
      if (ourMessage_125 == null) ourMessage_125 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_125; 
    }

    /// <summary>
    /// The quoted line-terminator spelling is the one alternative.
    /// </summary>
    public static string GetErrorMessage126()
    {
      if (ourMessage_126 == null) ourMessage_126 = ParserResources.GetExpectedMessage("'" + LexingService.GetTokenReprByTokenType(TokenType.LINE_TERMINATOR) + "'");
      return ourMessage_126; 
    }

    /// <summary>
    /// Names the expression phrase alone.
    /// </summary>
    public static string GetErrorMessage127()
    {
      if (ourMessage_127 == null) ourMessage_127 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_EXPRESSION"));
      return ourMessage_127; 
    }

    /// <summary>
    /// Names the primitive type-name phrase alone.
    /// </summary>
    public static string GetErrorMessage128()
    {
      if (ourMessage_128 == null) ourMessage_128 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_PRIMITIVE_TYPE_NAME"));
      return ourMessage_128; 
    }

    /// <summary>
    /// GetErrorMessage129 through 133 each return the unexpected-token text.
    /// </summary>
    public static string GetErrorMessage129()
    {
      if (ourMessage_129 == null) ourMessage_129 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_129; 
    }

    public static string GetErrorMessage130()
    {
      if (ourMessage_130 == null) ourMessage_130 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_130; 
    }

    public static string GetErrorMessage131()
    {
      if (ourMessage_131 == null) ourMessage_131 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_131; 
    }

    public static string GetErrorMessage132()
    {
      if (ourMessage_132 == null) ourMessage_132 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_132; 
    }

    public static string GetErrorMessage133()
    {
      if (ourMessage_133 == null) ourMessage_133 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_133; 
    }

    /// <summary>
    /// Names the expression phrase alone. This is the last accessor that builds it.
    /// </summary>
    public static string GetErrorMessage134()
    {
      if (ourMessage_134 == null) ourMessage_134 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_EXPRESSION"));
      return ourMessage_134; 
    }

    /// <summary>
    /// Unexpected-token text.
    /// </summary>
    public static string GetErrorMessage135()
    {
      if (ourMessage_135 == null) ourMessage_135 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_135; 
    }

    /// <summary>
    /// The quoted line-terminator spelling is the one alternative.
    /// </summary>
    public static string GetErrorMessage136()
    {
      if (ourMessage_136 == null) ourMessage_136 = ParserResources.GetExpectedMessage("'" + LexingService.GetTokenReprByTokenType(TokenType.LINE_TERMINATOR) + "'");
      return ourMessage_136; 
    }

    /// <summary>
    /// GetErrorMessage137 through 140 each return the unexpected-token text.
    /// </summary>
    public static string GetErrorMessage137()
    {
      if (ourMessage_137 == null) ourMessage_137 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_137; 
    }

    public static string GetErrorMessage138()
    {
      if (ourMessage_138 == null) ourMessage_138 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_138; 
    }

    public static string GetErrorMessage139()
    {
      if (ourMessage_139 == null) ourMessage_139 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_139; 
    }

    public static string GetErrorMessage140()
    {
      if (ourMessage_140 == null) ourMessage_140 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_140; 
    }

    public static string GetErrorMessage141()
    {
      // The Next spelling comes first and the label-name phrase second.
      if (ourMessage_141 == null) ourMessage_141 = ParserResources.GetExpectedMessage("'" + LexingService.GetTokenReprByTokenType(TokenType.NEXT_KEYWORD) + "'", ParserResources.GetString("IDS_LABEL_NAME"));
      return ourMessage_141; 
    }

    /// <summary>
    /// GetErrorMessage142, 143 and 144 each return the unexpected-token text.
    /// </summary>
    public static string GetErrorMessage142()
    {
      if (ourMessage_142 == null) ourMessage_142 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_142; 
    }

    public static string GetErrorMessage143()
    {
      if (ourMessage_143 == null) ourMessage_143 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_143; 
    }

    public static string GetErrorMessage144()
    {
      if (ourMessage_144 == null) ourMessage_144 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_144; 
    }

        public static string GetErrorMessage145()
        {
            // GTGT spelling before LTLT, the same pair and order as GetErrorMessage58.
            if (ourMessage_145 == null)
                ourMessage_145 = ParserResources.GetExpectedMessage("'" +
                                                                    LexingService.GetTokenReprByTokenType(
                                                                        TokenType.GTGT) + "'",
                                                                    "'" +
                                                                    LexingService.GetTokenReprByTokenType(
                                                                        TokenType.LTLT) + "'");
      return ourMessage_145; 
    }

    /// <summary>
    /// Names the statement phrase once.
    /// </summary>
    public static string GetErrorMessage146()
    {
      if (ourMessage_146 == null) ourMessage_146 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_STATEMENT"));
      return ourMessage_146; 
    }

    /// <summary>
    /// Unexpected-token text.
    /// </summary>
    public static string GetErrorMessage147()
    {
      if (ourMessage_147 == null) ourMessage_147 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_147; 
    }

        public static string GetErrorMessage148()
        {
            // Colon then line terminator, the same build as GetErrorMessage98 and 99.
            if (ourMessage_148 == null)
                ourMessage_148 = ParserResources.GetExpectedMessage("'" +
                                                                    LexingService.GetTokenReprByTokenType(
                                                                        TokenType.COLON) + "'", "'" +
                                                                                                LexingService.
                                                                                                    GetTokenReprByTokenType
                                                                                                    (TokenType.
                                                                                                         LINE_TERMINATOR)
                                                                                                + "'");
      return ourMessage_148; 
    }

        public static string GetErrorMessage149()
        {
            // Colon then line terminator again. This accessor and GetErrorMessage148 sit next to
            // each other yet fill separate fields.
            if (ourMessage_149 == null)
                ourMessage_149 = ParserResources.GetExpectedMessage("'" +
                                                                    LexingService.GetTokenReprByTokenType(
                                                                        TokenType.COLON) + "'", "'" +
                                                                                                LexingService.
                                                                                                    GetTokenReprByTokenType
                                                                                                    (TokenType.
                                                                                                         LINE_TERMINATOR)
                                                                                                + "'");
      return ourMessage_149; 
    }

    /// <summary>
    /// GetErrorMessage150 and 151 return the unexpected-token text.
    /// </summary>
    public static string GetErrorMessage150()
    {
      if (ourMessage_150 == null) ourMessage_150 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_150; 
    }

    public static string GetErrorMessage151()
    {
      if (ourMessage_151 == null) ourMessage_151 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_151; 
    }

    /// <summary>
    /// Doubled declaration phrase, the same build as GetErrorMessage72.
    /// </summary>
    public static string GetErrorMessage152()
    {
      if (ourMessage_152 == null) ourMessage_152 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_DECLARATION"), ParserResources.GetString("IDS_DECLARATION"));
      return ourMessage_152; 
    }

    /// <summary>
    /// GetErrorMessage153 through 157 each return the unexpected-token text.
    /// </summary>
    public static string GetErrorMessage153()
    {
      if (ourMessage_153 == null) ourMessage_153 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_153; 
    }

    public static string GetErrorMessage154()
    {
      if (ourMessage_154 == null) ourMessage_154 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_154; 
    }

    public static string GetErrorMessage155()
    {
      if (ourMessage_155 == null) ourMessage_155 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_155; 
    }

    public static string GetErrorMessage156()
    {
      if (ourMessage_156 == null) ourMessage_156 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_156; 
    }

    public static string GetErrorMessage157()
    {
      if (ourMessage_157 == null) ourMessage_157 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_157; 
    }

    /// <summary>
    /// Doubled statement phrase, as in GetErrorMessage106 and 110.
    /// </summary>
    public static string GetErrorMessage158()
    {
      if (ourMessage_158 == null) ourMessage_158 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_STATEMENT"), ParserResources.GetString("IDS_STATEMENT"));
      return ourMessage_158; 
    }

    /// <summary>
    /// GetErrorMessage159 and 160 return the unexpected-token text.
    /// </summary>
    public static string GetErrorMessage159()
    {
      if (ourMessage_159 == null) ourMessage_159 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_159; 
    }

    public static string GetErrorMessage160()
    {
      if (ourMessage_160 == null) ourMessage_160 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_160; 
    }

    /// <summary>
    /// Names the type-character phrase alone.
    /// </summary>
    public static string GetErrorMessage161()
    {
      if (ourMessage_161 == null) ourMessage_161 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_TYPE_CHAR"));
      return ourMessage_161; 
    }

    /// <summary>
    /// Quoted line-terminator text. This is the last accessor that builds it.
    /// </summary>
    public static string GetErrorMessage162()
    {
      if (ourMessage_162 == null) ourMessage_162 = ParserResources.GetExpectedMessage("'" + LexingService.GetTokenReprByTokenType(TokenType.LINE_TERMINATOR) + "'");
      return ourMessage_162; 
    }

    /// <summary>
    /// Names the type-parameter-constraint phrase alone. GetErrorMessage164 puts the quoted LBRACE
    /// spelling before the same phrase.
    /// </summary>
    public static string GetErrorMessage163()
    {
      if (ourMessage_163 == null) ourMessage_163 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_TYPE_PARAMETER_CONSTRAINT"));
      return ourMessage_163; 
    }

        public static string GetErrorMessage164()
        {
            // The LBRACE spelling comes first and the type-parameter-constraint phrase second.
            if (ourMessage_164 == null)
                ourMessage_164 = ParserResources.GetExpectedMessage("'" +
                                                                    LexingService.GetTokenReprByTokenType(
                                                                        TokenType.LBRACE) + "'",
                                                                    ParserResources.
                                                                        GetString("IDS_TYPE_PARAMETER_CONSTRAINT"));
      return ourMessage_164; 
    }

    /// <summary>
    /// Unexpected-token text.
    /// </summary>
    public static string GetErrorMessage165()
    {
      if (ourMessage_165 == null) ourMessage_165 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_165; 
    }

    /// <summary>
    /// Names the type-usage phrase alone. GetErrorMessage169 puts the quoted New spelling before
    /// it.
    /// </summary>
    public static string GetErrorMessage166()
    {
      if (ourMessage_166 == null) ourMessage_166 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_TYPE_USAGE"));
      return ourMessage_166; 
    }

        public static string GetErrorMessage167()
        {
            // MINUS before PLUS, the same quoted pair as GetErrorMessage4 and 61.
            if (ourMessage_167 == null)
                ourMessage_167 = ParserResources.GetExpectedMessage("'" +
                                                                    LexingService.GetTokenReprByTokenType(
                                                                        TokenType.MINUS) + "'", "'" +
                                                                                                LexingService.
                                                                                                    GetTokenReprByTokenType
                                                                                                    (TokenType.PLUS) +
                                                                                                "'");
      return ourMessage_167; 
    }

    /// <summary>
    /// Unexpected-token text.
    /// </summary>
    public static string GetErrorMessage168()
    {
      if (ourMessage_168 == null) ourMessage_168 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_168; 
    }

        public static string GetErrorMessage169()
        {
            // The New spelling comes first and the type-usage phrase second.
            if (ourMessage_169 == null)
                ourMessage_169 = ParserResources.GetExpectedMessage("'" +
                                                                    LexingService.GetTokenReprByTokenType(
                                                                        TokenType.NEW_KEYWORD) + "'",
                                                                    ParserResources.GetString("IDS_TYPE_USAGE"));
      return ourMessage_169; 
    }

    /// <summary>
    /// Names the variable-initializer phrase alone.
    /// </summary>
    public static string GetErrorMessage170()
    {
      if (ourMessage_170 == null) ourMessage_170 = ParserResources.GetExpectedMessage(ParserResources.GetString("IDS_VARIABLE_INITIALIZER"));
      return ourMessage_170; 
    }

    /// <summary>
    /// Unexpected-token text.
    /// </summary>
    public static string GetErrorMessage171()
    {
      if (ourMessage_171 == null) ourMessage_171 = ParserResources.GetUnexpectedTokenMessage();
      return ourMessage_171; 
    }

        public static string GetErrorMessage172()
        {
            // The Until spelling comes before the While spelling.
            if (ourMessage_172 == null)
                ourMessage_172 = ParserResources.GetExpectedMessage("'" +
                                                                    LexingService.GetTokenReprByTokenType(
                                                                        TokenType.UNTIL_KEYWORD) + "'",
                                                                    "'" +
                                                                    LexingService.GetTokenReprByTokenType(
                                                                        TokenType.WHILE_KEYWORD) + "'");
      return ourMessage_172; 
    }

    /// <summary>
    /// Every cache field starts as null, which marks its text as not built yet. Each field is
    /// written only by the accessor with the same number.
    /// </summary>
    private static string ourMessage_0 = null;
    /// <summary>
    /// These fields are static, so a built text stays for as long as the type is loaded. It is
    /// built again only while its field still holds null.
    /// </summary>
    private static string ourMessage_1 = null;
    private static string ourMessage_2 = null;
    private static string ourMessage_3 = null;
    private static string ourMessage_4 = null;
    private static string ourMessage_5 = null;
    private static string ourMessage_6 = null;
    private static string ourMessage_7 = null;
    private static string ourMessage_8 = null;
    private static string ourMessage_9 = null;
    private static string ourMessage_10 = null;
    private static string ourMessage_11 = null;
    private static string ourMessage_12 = null;
    private static string ourMessage_13 = null;
    private static string ourMessage_14 = null;
    /// <summary>
    /// ourMessage_15 caches the Else-or-case-clause text. The case-clause phrase on its own lives
    /// in ourMessage_14.
    /// </summary>
    private static string ourMessage_15 = null;
    private static string ourMessage_16 = null;
    private static string ourMessage_17 = null;
    private static string ourMessage_18 = null;
    private static string ourMessage_19 = null;
    private static string ourMessage_20 = null;
    private static string ourMessage_21 = null;
    private static string ourMessage_22 = null;
    private static string ourMessage_23 = null;
    private static string ourMessage_24 = null;
    private static string ourMessage_25 = null;
    private static string ourMessage_26 = null;
    private static string ourMessage_27 = null;
    private static string ourMessage_28 = null;
    private static string ourMessage_29 = null;
    private static string ourMessage_30 = null;
    private static string ourMessage_31 = null;
    private static string ourMessage_32 = null;
    private static string ourMessage_33 = null;
    private static string ourMessage_34 = null;
    private static string ourMessage_35 = null;
    private static string ourMessage_36 = null;
    private static string ourMessage_37 = null;
    private static string ourMessage_38 = null;
    private static string ourMessage_39 = null;
    private static string ourMessage_40 = null;
    private static string ourMessage_41 = null;
    private static string ourMessage_42 = null;
    private static string ourMessage_43 = null;
    private static string ourMessage_44 = null;
    private static string ourMessage_45 = null;
    private static string ourMessage_46 = null;
    private static string ourMessage_47 = null;
    private static string ourMessage_48 = null;
    private static string ourMessage_49 = null;
    private static string ourMessage_50 = null;
    private static string ourMessage_51 = null;
    private static string ourMessage_52 = null;
    private static string ourMessage_53 = null;
    private static string ourMessage_54 = null;
    private static string ourMessage_55 = null;
    private static string ourMessage_56 = null;
    private static string ourMessage_57 = null;
    private static string ourMessage_58 = null;
    private static string ourMessage_59 = null;
    private static string ourMessage_60 = null;
    private static string ourMessage_61 = null;
    private static string ourMessage_62 = null;
    private static string ourMessage_63 = null;
    private static string ourMessage_64 = null;
    private static string ourMessage_65 = null;
    private static string ourMessage_66 = null;
    private static string ourMessage_67 = null;
    private static string ourMessage_68 = null;
    private static string ourMessage_69 = null;
    private static string ourMessage_70 = null;
    private static string ourMessage_71 = null;
    private static string ourMessage_72 = null;
    private static string ourMessage_73 = null;
    private static string ourMessage_74 = null;
    private static string ourMessage_75 = null;
    private static string ourMessage_76 = null;
    private static string ourMessage_77 = null;
    private static string ourMessage_78 = null;
    private static string ourMessage_79 = null;
    private static string ourMessage_80 = null;
    private static string ourMessage_81 = null;
    private static string ourMessage_82 = null;
    private static string ourMessage_83 = null;
    private static string ourMessage_84 = null;
    private static string ourMessage_85 = null;
    private static string ourMessage_86 = null;
    private static string ourMessage_87 = null;
    /// <summary>
    /// ourMessage_88 and ourMessage_89 end up holding equal colon text, but neither accessor reads
    /// the other's field.
    /// </summary>
    private static string ourMessage_88 = null;
    private static string ourMessage_89 = null;
    private static string ourMessage_90 = null;
    private static string ourMessage_91 = null;
    private static string ourMessage_92 = null;
    private static string ourMessage_93 = null;
    private static string ourMessage_94 = null;
    private static string ourMessage_95 = null;
    private static string ourMessage_96 = null;
    private static string ourMessage_97 = null;
    /// <summary>
    /// ourMessage_98, 99, 148 and 149 hold equal colon-or-line-terminator text in four separate
    /// fields.
    /// </summary>
    private static string ourMessage_98 = null;
    private static string ourMessage_99 = null;
    private static string ourMessage_100 = null;
    private static string ourMessage_101 = null;
    private static string ourMessage_102 = null;
    private static string ourMessage_103 = null;
    private static string ourMessage_104 = null;
    private static string ourMessage_105 = null;
    private static string ourMessage_106 = null;
    private static string ourMessage_107 = null;
    private static string ourMessage_108 = null;
    private static string ourMessage_109 = null;
    private static string ourMessage_110 = null;
    private static string ourMessage_111 = null;
    private static string ourMessage_112 = null;
    private static string ourMessage_113 = null;
    private static string ourMessage_114 = null;
    private static string ourMessage_115 = null;
    private static string ourMessage_116 = null;
    private static string ourMessage_117 = null;
    private static string ourMessage_118 = null;
    private static string ourMessage_119 = null;
    private static string ourMessage_120 = null;
    private static string ourMessage_121 = null;
    private static string ourMessage_122 = null;
    private static string ourMessage_123 = null;
    private static string ourMessage_124 = null;
    private static string ourMessage_125 = null;
    private static string ourMessage_126 = null;
    private static string ourMessage_127 = null;
    private static string ourMessage_128 = null;
    private static string ourMessage_129 = null;
    private static string ourMessage_130 = null;
    private static string ourMessage_131 = null;
    private static string ourMessage_132 = null;
    private static string ourMessage_133 = null;
    private static string ourMessage_134 = null;
    private static string ourMessage_135 = null;
    private static string ourMessage_136 = null;
    private static string ourMessage_137 = null;
    private static string ourMessage_138 = null;
    private static string ourMessage_139 = null;
    private static string ourMessage_140 = null;
    private static string ourMessage_141 = null;
    private static string ourMessage_142 = null;
    private static string ourMessage_143 = null;
    private static string ourMessage_144 = null;
    private static string ourMessage_145 = null;
    private static string ourMessage_146 = null;
    private static string ourMessage_147 = null;
    private static string ourMessage_148 = null;
    private static string ourMessage_149 = null;
    private static string ourMessage_150 = null;
    private static string ourMessage_151 = null;
    private static string ourMessage_152 = null;
    private static string ourMessage_153 = null;
    private static string ourMessage_154 = null;
    private static string ourMessage_155 = null;
    private static string ourMessage_156 = null;
    private static string ourMessage_157 = null;
    private static string ourMessage_158 = null;
    private static string ourMessage_159 = null;
    private static string ourMessage_160 = null;
    private static string ourMessage_161 = null;
    private static string ourMessage_162 = null;
    private static string ourMessage_163 = null;
    private static string ourMessage_164 = null;
    private static string ourMessage_165 = null;
    private static string ourMessage_166 = null;
    private static string ourMessage_167 = null;
    private static string ourMessage_168 = null;
    private static string ourMessage_169 = null;
    private static string ourMessage_170 = null;
    private static string ourMessage_171 = null;
    /// <summary>
    /// Last field, paired with GetErrorMessage172. An added accessor needs its own new field,
    /// because reusing an existing one would make two accessors share a cache.
    /// </summary>
    private static string ourMessage_172 = null;
  }
}
