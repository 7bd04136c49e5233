/*
 * Wraps a fixed string as a result whose Text returns it unchanged.
 */
namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
	public class TextResult : IResult
	{
		private string myText;

	  public TextResult(string text)
	  {
	    myText = text;
	  }

		public string Text
		{
			get { return myText; }
		}
	}
}
