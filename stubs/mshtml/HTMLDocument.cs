// Stand-in for the interfaces of Internet Explorer's HTML document object model (Microsoft.mshtml.dll) that the
// common controls' browser calls: the document it writes, its body and style, its window and its selection.
// The stand-in browser (stubs/AxSHDocVw) implements them over the text it shows.

namespace mshtml
{
  public interface IHTMLDocument2
  {
    IHTMLElement body { get; }
    IHTMLWindow2 parentWindow { get; }
    IHTMLSelectionObject selection { get; }
    object open(string url, object name, object features, object replace);
    void write(params object[] psarray);
    void close();
  }

  public interface IHTMLElement
  {
    IHTMLStyle style { get; }
  }

  public interface IHTMLElement2
  {
    int scrollWidth { get; }
    int scrollHeight { get; }
  }

  public interface IHTMLStyle
  {
    object backgroundColor { get; set; }
  }

  public interface IHTMLWindow2
  {
    void scrollTo(int x, int y);
  }

  public interface IHTMLSelectionObject
  {
    object createRange();
  }

  public interface IHTMLTxtRange
  {
    string text { get; set; }
  }
}
