/*
 * Pairs a changed text range with a new character buffer; the shared Empty instance holds range
 * (-1, -1) and a null buffer.
 */
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Lexing
{
	public class TextChangeInfo
	{
    public static TextChangeInfo Empty = new TextChangeInfo(new TextRange(-1, -1) ,null);
    
		public readonly TextRange changedRange;
		public readonly char[] newBuffer;
		
		public TextChangeInfo(TextRange changedRange, char[] newBuffer)
		{
			this.changedRange = changedRange;
			this.newBuffer = newBuffer;
		}

    public override string ToString()
    {
      return "(changedRange:" + changedRange.ToString() + ")";
    }
  }
}
