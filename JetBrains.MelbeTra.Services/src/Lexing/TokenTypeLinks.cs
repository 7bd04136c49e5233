/*
 * Code bounds: 0 precedes every C# code, and 161 sizes TokenUtil's separator table as 162 by 162.
 */
using JetBrains.MelbeTra.Util;


namespace JetBrains.MelbeTra.Lexing
{
	public abstract class TokenTypeLinks
	{
    public const short TOKEN_BEFORE_FIRST           = 0;
    public const short CSHARP_TOKEN_FIRST           = 1;
    public const short CSHARP_TOKEN_LAST            = 161;

    public const short TOKEN_LAST                   = 161;
	}
}
