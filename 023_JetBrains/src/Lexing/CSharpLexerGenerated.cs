using System.Collections;

namespace JetBrains.MelbeTra.Lexing
{
  public partial class CSharpLexerGenerated : ILexer
  {
    protected short currTokenType;
    /// <summary>
    /// Static and null at start, so every scanner instance shares one keyword table once it is
    /// filled.
    /// </summary>
    protected static Hashtable keywords = null;

    protected static string[] ourTokenTypeToText = null;

    private int yy_buffer_index;
    private int yy_buffer_start;
    private int yy_buffer_end;
    private char[] yy_buffer;

    private int yy_eof_pos;
    private bool yy_at_bol;
    private int yy_lexical_state;

    private const int YY_F = -1;
    private const int YY_NO_STATE = -1;
    private const int YY_NOT_ACCEPT = 0;
    private const int YY_START = 1;
    private const int YY_END = 2;
    private const int YY_NO_ANCHOR = 4;
    /// <summary>
    /// These sentinels take the top two values of the 16-bit char range, above every ordinary text
    /// character.
    /// </summary>
    private const int YY_BOL = 65534;
    private const int YY_EOF = 65535;

    /// <summary>
    /// Lexical state numbers are 0, 1 and 2, and must stay distinct from one another.
    /// </summary>
    protected const int PPSTATE = 2;
    protected const int YYINITIAL = 0;
    protected const int WAITNL = 1;

    private const int YY_E_INTERNAL = 0;
    private const int YY_E_MATCH = 1;

    static private int[] yy_state_dtrans;
    static private string[] yy_error_string;
    static private int[] yy_acpt;
    static private int[] yy_cmap;
    static private int[] yy_rmap;
    static private int[,] yy_nxt;
  }
}
