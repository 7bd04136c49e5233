/*
 * Supplies the parser's error texts through 152 static getters, numbered 0 to 151. Each getter
 * builds one message on first use and caches it in its own static field. A message is either the
 * generic unexpected-token text from ParserResources or an expected-items text from
 * ParserResources.GetExpectedMessage. The arguments to the expected-items call are token spellings
 * from LexingService, looked up by numeric token type and wrapped in single quotes, or construct
 * names read from ParserResources.GetString by key, or a mix of both. No getter reads another
 * getter's field, so they can be called in any order, and each one does its lookups only while its
 * own field is null.
 */
using JetBrains.MelbeTra.Lexing;

namespace JetBrains.MelbeTra.Parsing.Gen
{
  // The error message constants class.
  public sealed class ErrorMessages
  {
    /// <summary>
    /// The private constructor keeps this holder of static getters from being instantiated.
    /// </summary>
    private ErrorMessages()
    {
    }

    /// <summary>
    /// Each getter builds its text on the first call and returns the cached string afterwards. The
    /// index in the name is what callers refer to, so getters must not be renumbered or merged,
    /// even where two of them build identical text.
    /// </summary>
    public static string GetErrorMessage0()
    {
      // A null field means the text has not been built yet. If the resource call itself returns
      // null, the field stays null and the text is rebuilt on every call.
      if (ourMessage_0 == null)
      {
        // GetUnexpectedTokenMessage takes no arguments, so nothing in this text depends on the
        // lexer or on the token types used by the other getters.
        ourMessage_0 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_0;
    }

    /// <summary>
    /// This builds the same text as GetErrorMessage0, but it keeps its own field so its index stays
    /// stable for callers.
    /// </summary>
    public static string GetErrorMessage1()
    {
      // Message 1 checks only its own field, so building message 0 first does not fill this one,
      // and the resource call runs again on its first use.
      if (ourMessage_1 == null)
      {
        ourMessage_1 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_1;
    }

    /// <summary>
    /// Token types 106 and 105 are requested only here and in message 62, both times with 106
    /// first. Changing the order in one getter alone would make the two texts differ.
    /// </summary>
    public static string GetErrorMessage2()
    {
      if (ourMessage_2 == null)
      {
        // The token spelling is wrapped in single quotes so that it reads as literal source text.
        // A spelling S becomes 'S'. The two alternatives are passed in the order 106, then 105.
        ourMessage_2 = ParserResources.GetExpectedMessage("'" + 
          LexingService.GetTokenReprByTokenType(106) + "'", "'" + 
          LexingService.GetTokenReprByTokenType(105) + "'");
      }
      return ourMessage_2;
    }

    /// <summary>
    /// Message 3 names the argument construct on its own, while message 9 passes the same key as
    /// the first of two alternatives.
    /// </summary>
    public static string GetErrorMessage3()
    {
      if (ourMessage_3 == null)
      {
        // The construct name comes from the resource table rather than from the lexer, so it is
        // not quoted.
        ourMessage_3 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_ARGUMENT"));
      }
      return ourMessage_3;
    }

    /// <summary>
    /// Messages 4 and 5 make the same parameterless call as messages 0 and 1. Each still caches the
    /// result in its own field.
    /// </summary>
    public static string GetErrorMessage4()
    {
      if (ourMessage_4 == null)
      {
        ourMessage_4 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_4;
    }

    public static string GetErrorMessage5()
    {
      if (ourMessage_5 == null)
      {
        ourMessage_5 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_5;
    }

    /// <summary>
    /// Seven getters read this resource key: 6, 71, 72, 87, 101 and 132 pass it alone, and 135
    /// pairs it with the type declaration key. The key is not quoted, so whatever GetString returns
    /// is passed on unchanged.
    /// </summary>
    public static string GetErrorMessage6()
    {
      if (ourMessage_6 == null)
      {
        // The resource key is passed exactly as written. Whatever GetString returns for it becomes
        // the expected item.
        ourMessage_6 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("!?!?"));
      }
      return ourMessage_6;
    }

    /// <summary>
    /// Eight getters pass the expression key as their only item: 7, 8, 30, 66, 91, 107, 109 and
    /// 140. Message 9 also uses it, as its second alternative.
    /// </summary>
    public static string GetErrorMessage7()
    {
      if (ourMessage_7 == null)
      {
        ourMessage_7 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_EXPRESSION"));
      }
      return ourMessage_7;
    }

    /// <summary>
    /// Message 8 repeats message 7's call exactly. Editing one of them leaves the other's text as
    /// it was.
    /// </summary>
    public static string GetErrorMessage8()
    {
      if (ourMessage_8 == null)
      {
        ourMessage_8 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_EXPRESSION"));
      }
      return ourMessage_8;
    }

    /// <summary>
    /// Neither argument is quoted, because both come from the resource table. Swapping the two
    /// lookups changes the order in which the alternatives reach GetExpectedMessage.
    /// </summary>
    public static string GetErrorMessage9()
    {
      if (ourMessage_9 == null)
      {
        // Two resource-named constructs are passed as alternatives, argument first and then
        // expression.
        ourMessage_9 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_ARGUMENT"), 
          ParserResources.GetString("IDS_EXPRESSION"));
      }
      return ourMessage_9;
    }

    /// <summary>
    /// Messages 10 and 11 use the generic unexpected-token text and never consult the lexer.
    /// </summary>
    public static string GetErrorMessage10()
    {
      if (ourMessage_10 == null)
      {
        ourMessage_10 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_10;
    }

    public static string GetErrorMessage11()
    {
      if (ourMessage_11 == null)
      {
        ourMessage_11 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_11;
    }

    /// <summary>
    /// Token type 93 is requested alone here and again in message 80. No getter pairs it with
    /// another item. If the lexer spells type 93 as S, the only argument passed is 'S'.
    /// </summary>
    public static string GetErrorMessage12()
    {
      if (ourMessage_12 == null)
      {
        // A single quoted token spelling is the only expected item here.
        ourMessage_12 = ParserResources.GetExpectedMessage("'" + 
          LexingService.GetTokenReprByTokenType(93) + "'");
      }
      return ourMessage_12;
    }

    /// <summary>
    /// Messages 13 and 14 fall back to the generic unexpected-token text.
    /// </summary>
    public static string GetErrorMessage13()
    {
      if (ourMessage_13 == null)
      {
        ourMessage_13 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_13;
    }

    public static string GetErrorMessage14()
    {
      if (ourMessage_14 == null)
      {
        ourMessage_14 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_14;
    }

    /// <summary>
    /// Token type 90 appears in more getters than any other token type: twelve in all, eight of
    /// them with it as the only item. Here it is the first of two alternatives.
    /// </summary>
    public static string GetErrorMessage15()
    {
      if (ourMessage_15 == null)
      {
        // Token type 95 also appears in messages 27 and 126. Its spelling is looked up again each
        // time a message is built, not shared between messages.
        ourMessage_15 = ParserResources.GetExpectedMessage("'" + 
          LexingService.GetTokenReprByTokenType(90) + "'", "'" + 
          LexingService.GetTokenReprByTokenType(95) + "'");
      }
      return ourMessage_15;
    }

    /// <summary>
    /// Messages 16 through 20 form a run of five getters that all make the generic unexpected-token
    /// call, each with its own cache field.
    /// </summary>
    public static string GetErrorMessage16()
    {
      if (ourMessage_16 == null)
      {
        ourMessage_16 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_16;
    }

    public static string GetErrorMessage17()
    {
      if (ourMessage_17 == null)
      {
        ourMessage_17 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_17;
    }

    public static string GetErrorMessage18()
    {
      if (ourMessage_18 == null)
      {
        ourMessage_18 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_18;
    }

    public static string GetErrorMessage19()
    {
      if (ourMessage_19 == null)
      {
        ourMessage_19 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_19;
    }

    public static string GetErrorMessage20()
    {
      if (ourMessage_20 == null)
      {
        ourMessage_20 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_20;
    }

    /// <summary>
    /// Five getters pass the type member declaration key on its own: 21, 23, 119, 127 and 129.
    /// </summary>
    public static string GetErrorMessage21()
    {
      if (ourMessage_21 == null)
      {
        ourMessage_21 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_TYPE_MEMBER_DECLARATION"));
      }
      return ourMessage_21;
    }

    /// <summary>
    /// Message 22 sits between two type member declaration messages but uses the generic
    /// unexpected-token text instead.
    /// </summary>
    public static string GetErrorMessage22()
    {
      if (ourMessage_22 == null)
      {
        ourMessage_22 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_22;
    }

    /// <summary>
    /// Message 23 repeats message 21's call. Each keeps its own cache field, so the resource lookup
    /// can run once for each of them.
    /// </summary>
    public static string GetErrorMessage23()
    {
      if (ourMessage_23 == null)
      {
        ourMessage_23 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_TYPE_MEMBER_DECLARATION"));
      }
      return ourMessage_23;
    }

    /// <summary>
    /// Messages 24 and 25 both take the generic unexpected-token text.
    /// </summary>
    public static string GetErrorMessage24()
    {
      if (ourMessage_24 == null)
      {
        ourMessage_24 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_24;
    }

    public static string GetErrorMessage25()
    {
      if (ourMessage_25 == null)
      {
        ourMessage_25 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_25;
    }

    /// <summary>
    /// Token type 14 is requested by no other getter, so this is the only message whose text
    /// depends on that type's spelling.
    /// </summary>
    public static string GetErrorMessage26()
    {
      if (ourMessage_26 == null)
      {
        // Token type 74 appears here and again in message 128, where it is paired with a resource
        // name.
        ourMessage_26 = ParserResources.GetExpectedMessage("'" + 
          LexingService.GetTokenReprByTokenType(14) + "'", "'" + 
          LexingService.GetTokenReprByTokenType(74) + "'");
      }
      return ourMessage_26;
    }

    /// <summary>
    /// Token type 91 is passed first and 95 second. Message 45 also uses type 91, but there it is
    /// the second alternative.
    /// </summary>
    public static string GetErrorMessage27()
    {
      if (ourMessage_27 == null)
      {
        ourMessage_27 = ParserResources.GetExpectedMessage("'" + 
          LexingService.GetTokenReprByTokenType(91) + "'", "'" + 
          LexingService.GetTokenReprByTokenType(95) + "'");
      }
      return ourMessage_27;
    }

    /// <summary>
    /// Message 28 uses the generic unexpected-token text.
    /// </summary>
    public static string GetErrorMessage28()
    {
      if (ourMessage_28 == null)
      {
        ourMessage_28 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_28;
    }

    /// <summary>
    /// Token types 33 and 43 are requested only in this getter, with 33 passed first. A spelling A
    /// for 33 and B for 43 gives the arguments 'A' and 'B'.
    /// </summary>
    public static string GetErrorMessage29()
    {
      if (ourMessage_29 == null)
      {
        ourMessage_29 = ParserResources.GetExpectedMessage("'" + 
          LexingService.GetTokenReprByTokenType(33) + "'", "'" + 
          LexingService.GetTokenReprByTokenType(43) + "'");
      }
      return ourMessage_29;
    }

    /// <summary>
    /// Message 30 repeats the expression-only call made by messages 7 and 8.
    /// </summary>
    public static string GetErrorMessage30()
    {
      if (ourMessage_30 == null)
      {
        ourMessage_30 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_EXPRESSION"));
      }
      return ourMessage_30;
    }

    /// <summary>
    /// Eight getters pass the statement key as their only item: 31, 32, 38, 88, 89, 114, 117 and
    /// 121. Message 85 passes it twice.
    /// </summary>
    public static string GetErrorMessage31()
    {
      if (ourMessage_31 == null)
      {
        ourMessage_31 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_STATEMENT"));
      }
      return ourMessage_31;
    }

    /// <summary>
    /// Message 32 repeats message 31's call directly after it, each with its own field.
    /// </summary>
    public static string GetErrorMessage32()
    {
      if (ourMessage_32 == null)
      {
        ourMessage_32 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_STATEMENT"));
      }
      return ourMessage_32;
    }

    /// <summary>
    /// Message 33 uses the generic unexpected-token text.
    /// </summary>
    public static string GetErrorMessage33()
    {
      if (ourMessage_33 == null)
      {
        ourMessage_33 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_33;
    }

    /// <summary>
    /// The type usage key is passed alone here and in message 139, and nowhere else.
    /// </summary>
    public static string GetErrorMessage34()
    {
      if (ourMessage_34 == null)
      {
        ourMessage_34 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_TYPE_USAGE"));
      }
      return ourMessage_34;
    }

    /// <summary>
    /// Messages 35, 36 and 37 form a run of three generic unexpected-token getters.
    /// </summary>
    public static string GetErrorMessage35()
    {
      if (ourMessage_35 == null)
      {
        ourMessage_35 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_35;
    }

    public static string GetErrorMessage36()
    {
      if (ourMessage_36 == null)
      {
        ourMessage_36 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_36;
    }

    public static string GetErrorMessage37()
    {
      if (ourMessage_37 == null)
      {
        ourMessage_37 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_37;
    }

    /// <summary>
    /// Message 38 is the third of the getters that pass the statement key on its own.
    /// </summary>
    public static string GetErrorMessage38()
    {
      if (ourMessage_38 == null)
      {
        ourMessage_38 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_STATEMENT"));
      }
      return ourMessage_38;
    }

    /// <summary>
    /// Token type 91 alone is the expected item here and in message 69, quoted the same way in
    /// both.
    /// </summary>
    public static string GetErrorMessage39()
    {
      if (ourMessage_39 == null)
      {
        ourMessage_39 = ParserResources.GetExpectedMessage("'" + 
          LexingService.GetTokenReprByTokenType(91) + "'");
      }
      return ourMessage_39;
    }

    /// <summary>
    /// Token type 92 is requested by no other getter, so this is the only message whose text
    /// depends on its spelling. Type 96 is passed first.
    /// </summary>
    public static string GetErrorMessage40()
    {
      if (ourMessage_40 == null)
      {
        ourMessage_40 = ParserResources.GetExpectedMessage("'" + 
          LexingService.GetTokenReprByTokenType(96) + "'", "'" + 
          LexingService.GetTokenReprByTokenType(92) + "'");
      }
      return ourMessage_40;
    }

    /// <summary>
    /// Type 113 is passed before 116. The order matters, because it is the order in which
    /// GetExpectedMessage receives the alternatives.
    /// </summary>
    public static string GetErrorMessage41()
    {
      if (ourMessage_41 == null)
      {
        // Messages 41 and 56 build identical text from token types 113 and 116, but each keeps its
        // own cache.
        ourMessage_41 = ParserResources.GetExpectedMessage("'" + 
          LexingService.GetTokenReprByTokenType(113) + "'", "'" + 
          LexingService.GetTokenReprByTokenType(116) + "'");
      }
      return ourMessage_41;
    }

    /// <summary>
    /// Eight getters expect only token type 90: 42, 43, 44, 47, 74, 75, 96 and 112. Each one asks
    /// the lexer for the spelling again on its own first call.
    /// </summary>
    public static string GetErrorMessage42()
    {
      if (ourMessage_42 == null)
      {
        ourMessage_42 = ParserResources.GetExpectedMessage("'" + 
          LexingService.GetTokenReprByTokenType(90) + "'");
      }
      return ourMessage_42;
    }

    /// <summary>
    /// Message 43 repeats message 42's call and caches it separately.
    /// </summary>
    public static string GetErrorMessage43()
    {
      if (ourMessage_43 == null)
      {
        ourMessage_43 = ParserResources.GetExpectedMessage("'" + 
          LexingService.GetTokenReprByTokenType(90) + "'");
      }
      return ourMessage_43;
    }

    /// <summary>
    /// Message 44 is the third getter in a row that expects only type 90.
    /// </summary>
    public static string GetErrorMessage44()
    {
      if (ourMessage_44 == null)
      {
        ourMessage_44 = ParserResources.GetExpectedMessage("'" + 
          LexingService.GetTokenReprByTokenType(90) + "'");
      }
      return ourMessage_44;
    }

    /// <summary>
    /// Type 98 is passed first and 91 second. Type 98 is requested by no other getter.
    /// </summary>
    public static string GetErrorMessage45()
    {
      if (ourMessage_45 == null)
      {
        ourMessage_45 = ParserResources.GetExpectedMessage("'" + 
          LexingService.GetTokenReprByTokenType(98) + "'", "'" + 
          LexingService.GetTokenReprByTokenType(91) + "'");
      }
      return ourMessage_45;
    }

    /// <summary>
    /// The exception declaration key is used by this getter alone.
    /// </summary>
    public static string GetErrorMessage46()
    {
      if (ourMessage_46 == null)
      {
        ourMessage_46 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_EXCEPTION_DECLARATION"));
      }
      return ourMessage_46;
    }

    /// <summary>
    /// Message 47 goes back to the single type 90 item used by messages 42 to 44.
    /// </summary>
    public static string GetErrorMessage47()
    {
      if (ourMessage_47 == null)
      {
        ourMessage_47 = ParserResources.GetExpectedMessage("'" + 
          LexingService.GetTokenReprByTokenType(90) + "'");
      }
      return ourMessage_47;
    }

    /// <summary>
    /// Messages 48 through 55 form a run of eight generic unexpected-token getters. They differ
    /// only in the field that caches each result.
    /// </summary>
    public static string GetErrorMessage48()
    {
      if (ourMessage_48 == null)
      {
        ourMessage_48 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_48;
    }

    public static string GetErrorMessage49()
    {
      if (ourMessage_49 == null)
      {
        ourMessage_49 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_49;
    }

    public static string GetErrorMessage50()
    {
      if (ourMessage_50 == null)
      {
        ourMessage_50 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_50;
    }

    public static string GetErrorMessage51()
    {
      if (ourMessage_51 == null)
      {
        ourMessage_51 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_51;
    }

    public static string GetErrorMessage52()
    {
      if (ourMessage_52 == null)
      {
        ourMessage_52 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_52;
    }

    public static string GetErrorMessage53()
    {
      if (ourMessage_53 == null)
      {
        ourMessage_53 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_53;
    }

    public static string GetErrorMessage54()
    {
      if (ourMessage_54 == null)
      {
        ourMessage_54 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_54;
    }

    public static string GetErrorMessage55()
    {
      if (ourMessage_55 == null)
      {
        ourMessage_55 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_55;
    }

    /// <summary>
    /// Type 113 again goes first. Reordering the arguments here alone would make messages 41 and 56
    /// differ.
    /// </summary>
    public static string GetErrorMessage56()
    {
      if (ourMessage_56 == null)
      {
        ourMessage_56 = ParserResources.GetExpectedMessage("'" + 
          LexingService.GetTokenReprByTokenType(113) + "'", "'" + 
          LexingService.GetTokenReprByTokenType(116) + "'");
      }
      return ourMessage_56;
    }

    /// <summary>
    /// Messages 57, 58 and 59 use the generic unexpected-token text.
    /// </summary>
    public static string GetErrorMessage57()
    {
      if (ourMessage_57 == null)
      {
        ourMessage_57 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_57;
    }

    public static string GetErrorMessage58()
    {
      if (ourMessage_58 == null)
      {
        ourMessage_58 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_58;
    }

    public static string GetErrorMessage59()
    {
      if (ourMessage_59 == null)
      {
        ourMessage_59 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_59;
    }

    public static string GetErrorMessage60()
    {
      if (ourMessage_60 == null)
      {
        // Messages 60 and 115 build identical text from token types 122 and 121.
        ourMessage_60 = ParserResources.GetExpectedMessage("'" + 
          LexingService.GetTokenReprByTokenType(122) + "'", "'" + 
          LexingService.GetTokenReprByTokenType(121) + "'");
      }
      return ourMessage_60;
    }

    /// <summary>
    /// Message 61 uses the generic unexpected-token text.
    /// </summary>
    public static string GetErrorMessage61()
    {
      if (ourMessage_61 == null)
      {
        ourMessage_61 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_61;
    }

    public static string GetErrorMessage62()
    {
      if (ourMessage_62 == null)
      {
        // This builds the same text as message 2 from the same token types, in the same order.
        ourMessage_62 = ParserResources.GetExpectedMessage("'" + 
          LexingService.GetTokenReprByTokenType(106) + "'", "'" + 
          LexingService.GetTokenReprByTokenType(105) + "'");
      }
      return ourMessage_62;
    }

    /// <summary>
    /// Messages 63, 64 and 65 form a run of three generic unexpected-token getters.
    /// </summary>
    public static string GetErrorMessage63()
    {
      if (ourMessage_63 == null)
      {
        ourMessage_63 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_63;
    }

    public static string GetErrorMessage64()
    {
      if (ourMessage_64 == null)
      {
        ourMessage_64 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_64;
    }

    public static string GetErrorMessage65()
    {
      if (ourMessage_65 == null)
      {
        ourMessage_65 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_65;
    }

    /// <summary>
    /// Message 66 is another getter that passes the expression key on its own.
    /// </summary>
    public static string GetErrorMessage66()
    {
      if (ourMessage_66 == null)
      {
        ourMessage_66 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_EXPRESSION"));
      }
      return ourMessage_66;
    }

    /// <summary>
    /// Messages 67 and 68 use the generic unexpected-token text.
    /// </summary>
    public static string GetErrorMessage67()
    {
      if (ourMessage_67 == null)
      {
        ourMessage_67 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_67;
    }

    public static string GetErrorMessage68()
    {
      if (ourMessage_68 == null)
      {
        ourMessage_68 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_68;
    }

    /// <summary>
    /// Message 69 repeats message 39's single item, token type 91.
    /// </summary>
    public static string GetErrorMessage69()
    {
      if (ourMessage_69 == null)
      {
        ourMessage_69 = ParserResources.GetExpectedMessage("'" + 
          LexingService.GetTokenReprByTokenType(91) + "'");
      }
      return ourMessage_69;
    }

    /// <summary>
    /// Message 70 uses the generic unexpected-token text.
    /// </summary>
    public static string GetErrorMessage70()
    {
      if (ourMessage_70 == null)
      {
        ourMessage_70 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_70;
    }

    /// <summary>
    /// Messages 71 and 72 repeat message 6's resource-key call back to back, each caching into its
    /// own field.
    /// </summary>
    public static string GetErrorMessage71()
    {
      if (ourMessage_71 == null)
      {
        ourMessage_71 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("!?!?"));
      }
      return ourMessage_71;
    }

    public static string GetErrorMessage72()
    {
      if (ourMessage_72 == null)
      {
        ourMessage_72 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("!?!?"));
      }
      return ourMessage_72;
    }

    /// <summary>
    /// Message 73 uses the generic unexpected-token text.
    /// </summary>
    public static string GetErrorMessage73()
    {
      if (ourMessage_73 == null)
      {
        ourMessage_73 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_73;
    }

    /// <summary>
    /// Messages 74 and 75 both expect only token type 90.
    /// </summary>
    public static string GetErrorMessage74()
    {
      if (ourMessage_74 == null)
      {
        ourMessage_74 = ParserResources.GetExpectedMessage("'" + 
          LexingService.GetTokenReprByTokenType(90) + "'");
      }
      return ourMessage_74;
    }

    public static string GetErrorMessage75()
    {
      if (ourMessage_75 == null)
      {
        ourMessage_75 = ParserResources.GetExpectedMessage("'" + 
          LexingService.GetTokenReprByTokenType(90) + "'");
      }
      return ourMessage_75;
    }

    /// <summary>
    /// Message 76 uses the generic unexpected-token text.
    /// </summary>
    public static string GetErrorMessage76()
    {
      if (ourMessage_76 == null)
      {
        ourMessage_76 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_76;
    }

    /// <summary>
    /// Type 94 is passed first and 90 second. Type 94 is requested by no other getter.
    /// </summary>
    public static string GetErrorMessage77()
    {
      if (ourMessage_77 == null)
      {
        ourMessage_77 = ParserResources.GetExpectedMessage("'" + 
          LexingService.GetTokenReprByTokenType(94) + "'", "'" + 
          LexingService.GetTokenReprByTokenType(90) + "'");
      }
      return ourMessage_77;
    }

    /// <summary>
    /// The function body key is passed alone here. Message 126 passes the same key after a quoted
    /// token spelling.
    /// </summary>
    public static string GetErrorMessage78()
    {
      if (ourMessage_78 == null)
      {
        ourMessage_78 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_FUNCTION_BODY"));
      }
      return ourMessage_78;
    }

    /// <summary>
    /// Message 79 uses the generic unexpected-token text.
    /// </summary>
    public static string GetErrorMessage79()
    {
      if (ourMessage_79 == null)
      {
        ourMessage_79 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_79;
    }

    /// <summary>
    /// Message 80 repeats message 12's single item, token type 93.
    /// </summary>
    public static string GetErrorMessage80()
    {
      if (ourMessage_80 == null)
      {
        ourMessage_80 = ParserResources.GetExpectedMessage("'" + 
          LexingService.GetTokenReprByTokenType(93) + "'");
      }
      return ourMessage_80;
    }

    /// <summary>
    /// Message 81 uses the generic unexpected-token text.
    /// </summary>
    public static string GetErrorMessage81()
    {
      if (ourMessage_81 == null)
      {
        ourMessage_81 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_81;
    }

    /// <summary>
    /// Token types 18 and 26 are requested only here, with 18 passed first.
    /// </summary>
    public static string GetErrorMessage82()
    {
      if (ourMessage_82 == null)
      {
        ourMessage_82 = ParserResources.GetExpectedMessage("'" + 
          LexingService.GetTokenReprByTokenType(18) + "'", "'" + 
          LexingService.GetTokenReprByTokenType(26) + "'");
      }
      return ourMessage_82;
    }

    /// <summary>
    /// Messages 83 and 84 use the generic unexpected-token text.
    /// </summary>
    public static string GetErrorMessage83()
    {
      if (ourMessage_83 == null)
      {
        ourMessage_83 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_83;
    }

    public static string GetErrorMessage84()
    {
      if (ourMessage_84 == null)
      {
        ourMessage_84 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_84;
    }

    /// <summary>
    /// This is the only getter that passes one key for both alternatives.
    /// </summary>
    public static string GetErrorMessage85()
    {
      if (ourMessage_85 == null)
      {
        // The same resource string is passed twice, so the expected list names the same construct
        // twice.
        ourMessage_85 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_STATEMENT"), 
          ParserResources.GetString("IDS_STATEMENT"));
      }
      return ourMessage_85;
    }

    /// <summary>
    /// Message 86 uses the generic unexpected-token text.
    /// </summary>
    public static string GetErrorMessage86()
    {
      if (ourMessage_86 == null)
      {
        ourMessage_86 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_86;
    }

    /// <summary>
    /// Message 87 repeats the resource-key call of messages 6, 71 and 72.
    /// </summary>
    public static string GetErrorMessage87()
    {
      if (ourMessage_87 == null)
      {
        ourMessage_87 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("!?!?"));
      }
      return ourMessage_87;
    }

    /// <summary>
    /// Messages 88 and 89 both pass the statement key on its own.
    /// </summary>
    public static string GetErrorMessage88()
    {
      if (ourMessage_88 == null)
      {
        ourMessage_88 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_STATEMENT"));
      }
      return ourMessage_88;
    }

    public static string GetErrorMessage89()
    {
      if (ourMessage_89 == null)
      {
        ourMessage_89 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_STATEMENT"));
      }
      return ourMessage_89;
    }

    /// <summary>
    /// Message 90 uses the generic unexpected-token text.
    /// </summary>
    public static string GetErrorMessage90()
    {
      if (ourMessage_90 == null)
      {
        ourMessage_90 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_90;
    }

    /// <summary>
    /// Message 91 passes the expression key on its own.
    /// </summary>
    public static string GetErrorMessage91()
    {
      if (ourMessage_91 == null)
      {
        ourMessage_91 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_EXPRESSION"));
      }
      return ourMessage_91;
    }

    /// <summary>
    /// Message 92 uses the generic unexpected-token text.
    /// </summary>
    public static string GetErrorMessage92()
    {
      if (ourMessage_92 == null)
      {
        ourMessage_92 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_92;
    }

    /// <summary>
    /// The type declaration key is passed alone in messages 93, 133 and 136, and as the second
    /// alternative in message 135.
    /// </summary>
    public static string GetErrorMessage93()
    {
      if (ourMessage_93 == null)
      {
        ourMessage_93 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_TYPE_DECLARATION"));
      }
      return ourMessage_93;
    }

    /// <summary>
    /// Messages 94 and 95 use the generic unexpected-token text.
    /// </summary>
    public static string GetErrorMessage94()
    {
      if (ourMessage_94 == null)
      {
        ourMessage_94 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_94;
    }

    public static string GetErrorMessage95()
    {
      if (ourMessage_95 == null)
      {
        ourMessage_95 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_95;
    }

    /// <summary>
    /// Message 96 expects only token type 90, the same as message 75.
    /// </summary>
    public static string GetErrorMessage96()
    {
      if (ourMessage_96 == null)
      {
        ourMessage_96 = ParserResources.GetExpectedMessage("'" + 
          LexingService.GetTokenReprByTokenType(90) + "'");
      }
      return ourMessage_96;
    }

    /// <summary>
    /// Messages 97 and 98 use the generic unexpected-token text.
    /// </summary>
    public static string GetErrorMessage97()
    {
      if (ourMessage_97 == null)
      {
        ourMessage_97 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_97;
    }

    public static string GetErrorMessage98()
    {
      if (ourMessage_98 == null)
      {
        ourMessage_98 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_98;
    }

    /// <summary>
    /// The namespace member declaration key is used by this getter alone.
    /// </summary>
    public static string GetErrorMessage99()
    {
      if (ourMessage_99 == null)
      {
        ourMessage_99 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_NAMESPACE_MEMBER_DECLARATION"));
      }
      return ourMessage_99;
    }

    /// <summary>
    /// Message 100 uses the generic unexpected-token text.
    /// </summary>
    public static string GetErrorMessage100()
    {
      if (ourMessage_100 == null)
      {
        ourMessage_100 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_100;
    }

    /// <summary>
    /// Message 101 reads the same resource key again, alone, as messages 6, 71, 72 and 87 do.
    /// </summary>
    public static string GetErrorMessage101()
    {
      if (ourMessage_101 == null)
      {
        ourMessage_101 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("!?!?"));
      }
      return ourMessage_101;
    }

    /// <summary>
    /// Token types 56 and 63 are requested only here, with 56 passed first.
    /// </summary>
    public static string GetErrorMessage102()
    {
      if (ourMessage_102 == null)
      {
        ourMessage_102 = ParserResources.GetExpectedMessage("'" + 
          LexingService.GetTokenReprByTokenType(56) + "'", "'" + 
          LexingService.GetTokenReprByTokenType(63) + "'");
      }
      return ourMessage_102;
    }

    /// <summary>
    /// Messages 103 and 104 use the generic unexpected-token text.
    /// </summary>
    public static string GetErrorMessage103()
    {
      if (ourMessage_103 == null)
      {
        ourMessage_103 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_103;
    }

    public static string GetErrorMessage104()
    {
      if (ourMessage_104 == null)
      {
        ourMessage_104 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_104;
    }

    /// <summary>
    /// Token types 120 and 119 are requested only here, passed with the higher number first.
    /// </summary>
    public static string GetErrorMessage105()
    {
      if (ourMessage_105 == null)
      {
        ourMessage_105 = ParserResources.GetExpectedMessage("'" + 
          LexingService.GetTokenReprByTokenType(120) + "'", "'" + 
          LexingService.GetTokenReprByTokenType(119) + "'");
      }
      return ourMessage_105;
    }

    /// <summary>
    /// The predefined type reference key is passed alone here. Message 138 passes it before the
    /// identifier key.
    /// </summary>
    public static string GetErrorMessage106()
    {
      if (ourMessage_106 == null)
      {
        ourMessage_106 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_PREDEFINED_TYPE_REFERENCE"));
      }
      return ourMessage_106;
    }

    /// <summary>
    /// Messages 107 and 109 both pass the expression key alone, one on each side of message 108.
    /// </summary>
    public static string GetErrorMessage107()
    {
      if (ourMessage_107 == null)
      {
        ourMessage_107 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_EXPRESSION"));
      }
      return ourMessage_107;
    }

    public static string GetErrorMessage108()
    {
      if (ourMessage_108 == null)
      {
        ourMessage_108 = ParserResources.GetExpectedMessage("'" + 
          LexingService.GetTokenReprByTokenType(96) + "'", "'" + 
          LexingService.GetTokenReprByTokenType(90) + "'");
      }
      return ourMessage_108;
    }

    /// <summary>
    /// Message 109 is an expression-only getter, the same as message 107.
    /// </summary>
    public static string GetErrorMessage109()
    {
      if (ourMessage_109 == null)
      {
        ourMessage_109 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_EXPRESSION"));
      }
      return ourMessage_109;
    }

    /// <summary>
    /// Message 110 uses the generic unexpected-token text.
    /// </summary>
    public static string GetErrorMessage110()
    {
      if (ourMessage_110 == null)
      {
        ourMessage_110 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_110;
    }

    /// <summary>
    /// The resource acquisition key is used by this getter alone.
    /// </summary>
    public static string GetErrorMessage111()
    {
      if (ourMessage_111 == null)
      {
        ourMessage_111 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_RESOURCE_ACQUISITION"));
      }
      return ourMessage_111;
    }

    /// <summary>
    /// Message 112 is the last of the eight getters that expect only token type 90.
    /// </summary>
    public static string GetErrorMessage112()
    {
      if (ourMessage_112 == null)
      {
        ourMessage_112 = ParserResources.GetExpectedMessage("'" + 
          LexingService.GetTokenReprByTokenType(90) + "'");
      }
      return ourMessage_112;
    }

    /// <summary>
    /// Message 113 uses the generic unexpected-token text.
    /// </summary>
    public static string GetErrorMessage113()
    {
      if (ourMessage_113 == null)
      {
        ourMessage_113 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_113;
    }

    /// <summary>
    /// Message 114 passes the statement key on its own.
    /// </summary>
    public static string GetErrorMessage114()
    {
      if (ourMessage_114 == null)
      {
        ourMessage_114 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_STATEMENT"));
      }
      return ourMessage_114;
    }

    public static string GetErrorMessage115()
    {
      if (ourMessage_115 == null)
      {
        ourMessage_115 = ParserResources.GetExpectedMessage("'" + 
          LexingService.GetTokenReprByTokenType(122) + "'", "'" + 
          LexingService.GetTokenReprByTokenType(121) + "'");
      }
      return ourMessage_115;
    }

    /// <summary>
    /// This resource key is used by this getter alone and is passed to GetString exactly as
    /// written.
    /// </summary>
    public static string GetErrorMessage116()
    {
      if (ourMessage_116 == null)
      {
        ourMessage_116 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_SIGN_OPERATOR_SIGN"));
      }
      return ourMessage_116;
    }

    /// <summary>
    /// Message 117 passes the statement key on its own.
    /// </summary>
    public static string GetErrorMessage117()
    {
      if (ourMessage_117 == null)
      {
        ourMessage_117 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_STATEMENT"));
      }
      return ourMessage_117;
    }

    /// <summary>
    /// Message 118 uses the generic unexpected-token text.
    /// </summary>
    public static string GetErrorMessage118()
    {
      if (ourMessage_118 == null)
      {
        ourMessage_118 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_118;
    }

    /// <summary>
    /// Message 119 passes the type member declaration key on its own.
    /// </summary>
    public static string GetErrorMessage119()
    {
      if (ourMessage_119 == null)
      {
        ourMessage_119 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_TYPE_MEMBER_DECLARATION"));
      }
      return ourMessage_119;
    }

    /// <summary>
    /// Message 120 uses the generic unexpected-token text.
    /// </summary>
    public static string GetErrorMessage120()
    {
      if (ourMessage_120 == null)
      {
        ourMessage_120 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_120;
    }

    /// <summary>
    /// Message 121 is the last getter that passes the statement key on its own.
    /// </summary>
    public static string GetErrorMessage121()
    {
      if (ourMessage_121 == null)
      {
        ourMessage_121 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_STATEMENT"));
      }
      return ourMessage_121;
    }

    /// <summary>
    /// Messages 122 through 125 form a run of four generic unexpected-token getters.
    /// </summary>
    public static string GetErrorMessage122()
    {
      if (ourMessage_122 == null)
      {
        ourMessage_122 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_122;
    }

    public static string GetErrorMessage123()
    {
      if (ourMessage_123 == null)
      {
        ourMessage_123 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_123;
    }

    public static string GetErrorMessage124()
    {
      if (ourMessage_124 == null)
      {
        ourMessage_124 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_124;
    }

    public static string GetErrorMessage125()
    {
      if (ourMessage_125 == null)
      {
        ourMessage_125 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_125;
    }

    /// <summary>
    /// Token type 95 is passed first and the function body name second.
    /// </summary>
    public static string GetErrorMessage126()
    {
      if (ourMessage_126 == null)
      {
        // A quoted token and an unquoted resource name are mixed in one list. Only the token
        // spelling gets quotes.
        ourMessage_126 = ParserResources.GetExpectedMessage("'" + 
          LexingService.GetTokenReprByTokenType(95) + "'", 
          ParserResources.GetString("IDS_FUNCTION_BODY"));
      }
      return ourMessage_126;
    }

    /// <summary>
    /// Messages 127 and 129 both pass the type member declaration key alone, one on each side of
    /// message 128.
    /// </summary>
    public static string GetErrorMessage127()
    {
      if (ourMessage_127 == null)
      {
        ourMessage_127 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_TYPE_MEMBER_DECLARATION"));
      }
      return ourMessage_127;
    }

    /// <summary>
    /// The identifier key is also used by message 138, where it is the second alternative.
    /// </summary>
    public static string GetErrorMessage128()
    {
      if (ourMessage_128 == null)
      {
        // The token spelling is quoted, while the identifier name comes unquoted from resources.
        ourMessage_128 = ParserResources.GetExpectedMessage("'" + 
          LexingService.GetTokenReprByTokenType(74) + "'", 
          ParserResources.GetString("IDS__IDENTIFIER"));
      }
      return ourMessage_128;
    }

    public static string GetErrorMessage129()
    {
      if (ourMessage_129 == null)
      {
        ourMessage_129 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_TYPE_MEMBER_DECLARATION"));
      }
      return ourMessage_129;
    }

    /// <summary>
    /// Messages 130 and 131 use the generic unexpected-token text.
    /// </summary>
    public static string GetErrorMessage130()
    {
      if (ourMessage_130 == null)
      {
        ourMessage_130 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_130;
    }

    public static string GetErrorMessage131()
    {
      if (ourMessage_131 == null)
      {
        ourMessage_131 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_131;
    }

    /// <summary>
    /// Message 132 is the sixth getter to pass this resource key on its own.
    /// </summary>
    public static string GetErrorMessage132()
    {
      if (ourMessage_132 == null)
      {
        ourMessage_132 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("!?!?"));
      }
      return ourMessage_132;
    }

    /// <summary>
    /// Message 133 passes the type declaration key on its own.
    /// </summary>
    public static string GetErrorMessage133()
    {
      if (ourMessage_133 == null)
      {
        ourMessage_133 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_TYPE_DECLARATION"));
      }
      return ourMessage_133;
    }

    /// <summary>
    /// Message 134 uses the generic unexpected-token text.
    /// </summary>
    public static string GetErrorMessage134()
    {
      if (ourMessage_134 == null)
      {
        ourMessage_134 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_134;
    }

    /// <summary>
    /// This is the only getter that pairs that resource key with another item.
    /// </summary>
    public static string GetErrorMessage135()
    {
      if (ourMessage_135 == null)
      {
        // The first alternative uses the same resource key as messages 6, 71, 72, 87, 101 and 132.
        ourMessage_135 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("!?!?"), 
          ParserResources.GetString("IDS_TYPE_DECLARATION"));
      }
      return ourMessage_135;
    }

    /// <summary>
    /// Message 136 repeats message 133's call and caches it separately.
    /// </summary>
    public static string GetErrorMessage136()
    {
      if (ourMessage_136 == null)
      {
        ourMessage_136 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_TYPE_DECLARATION"));
      }
      return ourMessage_136;
    }

    /// <summary>
    /// Message 137 uses the generic unexpected-token text.
    /// </summary>
    public static string GetErrorMessage137()
    {
      if (ourMessage_137 == null)
      {
        ourMessage_137 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_137;
    }

    public static string GetErrorMessage138()
    {
      if (ourMessage_138 == null)
      {
        // Two resource-named alternatives are passed, the predefined type reference first.
        ourMessage_138 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_PREDEFINED_TYPE_REFERENCE"), 
          ParserResources.GetString("IDS__IDENTIFIER"));
      }
      return ourMessage_138;
    }

    /// <summary>
    /// Message 139 repeats message 34's type usage call.
    /// </summary>
    public static string GetErrorMessage139()
    {
      if (ourMessage_139 == null)
      {
        ourMessage_139 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_TYPE_USAGE"));
      }
      return ourMessage_139;
    }

    /// <summary>
    /// Message 140 is the last getter that passes the expression key on its own.
    /// </summary>
    public static string GetErrorMessage140()
    {
      if (ourMessage_140 == null)
      {
        ourMessage_140 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_EXPRESSION"));
      }
      return ourMessage_140;
    }

    /// <summary>
    /// Messages 141 and 142 use the generic unexpected-token text.
    /// </summary>
    public static string GetErrorMessage141()
    {
      if (ourMessage_141 == null)
      {
        ourMessage_141 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_141;
    }

    public static string GetErrorMessage142()
    {
      if (ourMessage_142 == null)
      {
        ourMessage_142 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_142;
    }

    public static string GetErrorMessage143()
    {
      if (ourMessage_143 == null)
      {
        // Messages 108 and 143 build identical text from token types 96 and 90. Message 40 uses 96
        // with 92 instead.
        ourMessage_143 = ParserResources.GetExpectedMessage("'" + 
          LexingService.GetTokenReprByTokenType(96) + "'", "'" + 
          LexingService.GetTokenReprByTokenType(90) + "'");
      }
      return ourMessage_143;
    }

    /// <summary>
    /// Messages 144 through 149 form a run of six generic unexpected-token getters.
    /// </summary>
    public static string GetErrorMessage144()
    {
      if (ourMessage_144 == null)
      {
        ourMessage_144 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_144;
    }

    public static string GetErrorMessage145()
    {
      if (ourMessage_145 == null)
      {
        ourMessage_145 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_145;
    }

    public static string GetErrorMessage146()
    {
      if (ourMessage_146 == null)
      {
        ourMessage_146 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_146;
    }

    public static string GetErrorMessage147()
    {
      if (ourMessage_147 == null)
      {
        ourMessage_147 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_147;
    }

    public static string GetErrorMessage148()
    {
      if (ourMessage_148 == null)
      {
        ourMessage_148 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_148;
    }

    public static string GetErrorMessage149()
    {
      if (ourMessage_149 == null)
      {
        ourMessage_149 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_149;
    }

    /// <summary>
    /// The variable initializer key is used by this getter alone.
    /// </summary>
    public static string GetErrorMessage150()
    {
      if (ourMessage_150 == null)
      {
        ourMessage_150 = ParserResources.GetExpectedMessage(
          ParserResources.GetString("IDS_VARIABLE_INITIALIZER"));
      }
      return ourMessage_150;
    }

    /// <summary>
    /// Message 151 has the highest index, so this getter and ourMessage_151 are the last matching
    /// pair.
    /// </summary>
    public static string GetErrorMessage151()
    {
      if (ourMessage_151 == null)
      {
        ourMessage_151 = ParserResources.GetUnexpectedTokenMessage();
      }
      return ourMessage_151;
    }

    /// <summary>
    /// Every cache field starts as null, which marks its message as not yet built. Each field is
    /// written only by the getter with the same index.
    /// </summary>
    private static string ourMessage_0 = null;
    /// <summary>
    /// The fields are declared after the getters, but each is set to null by its initializer before
    /// any static member runs, so the first call to any getter finds its field unset.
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
    /// <summary>
    /// Nothing but the shared number links a getter to its field. Adding a message therefore needs
    /// both a new field here and a getter that names that field directly.
    /// </summary>
    private static string ourMessage_151 = null;
  }
}
