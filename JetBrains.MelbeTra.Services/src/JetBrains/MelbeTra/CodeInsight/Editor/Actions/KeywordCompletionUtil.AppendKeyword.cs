namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions {
  public abstract partial class KeywordCompletionUtil {
    private partial class KeywordCompletionLexer {
      /// <summary>
      /// Puts the keyword into the one slot after the context's tokens, replacing the keyword of
      /// the last parse; a negative type leaves the slot out, so the tokens end with the context.
      /// </summary>
      public void AppendKeyword (short type, string keyword) {
        int slot = myTokens.Length - 1;
        myTokens[slot] = new Token (type, myText.Length, myText.Length + keyword.Length);
        myBuffer = (myText + keyword).ToCharArray();
        myTokenCount = type < 0 ? slot : slot + 1;
      }
    }
  }
}
