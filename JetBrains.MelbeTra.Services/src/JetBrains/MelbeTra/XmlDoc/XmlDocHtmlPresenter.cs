/*
 * Turns one XML documentation member node into an HTML string. Run makes a fresh instance for each
 * call, so no two renderings share a buffer. It appends the sections in a set order: the signature
 * when asked, then summary, parameters, returns, value, remarks, exceptions, example and see also.
 * Inline content goes through Append, which maps documentation tags to HTML and recurses through
 * AppendChildren, and every text and attribute value passes through Escape. The static presenter
 * is built once and shared by every call.
 */
using System.Text;
using System.Xml;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;

namespace JetBrains.MelbeTra.XmlDoc
{
  /// <summary>
  /// Writes an element's XML documentation (its &lt;member name="ID"&gt; node) as an HTML page: the element's signature
  /// (when asked, the ID resolved in the module), the summary, parameters, return value, value, remarks, exceptions,
  /// example and "see also" parts. A cref becomes a link "cref://ID" that a browser hands back to its host.
  /// </summary>
  public sealed class XmlDocHtmlPresenter
  {
    /// <summary>
    /// Built once when the type loads and afterwards only used through Format, so every Run formats
    /// signatures with the same settings.
    /// </summary>
    private static readonly DeclaredElementPresenter ourPresenter = CreatePresenter();

    /// <summary>
    /// Output for one Run call; Run writes the html and body wrapper around everything the helpers
    /// append.
    /// </summary>
    private readonly StringBuilder myHtml = new StringBuilder();

    /// <summary>
    /// Private, so Run is the only way in, and each rendering gets its own buffer.
    /// </summary>
    private XmlDocHtmlPresenter()
    {
    }

    private static DeclaredElementPresenter CreatePresenter()
    {
      DeclaredElementPresenter presenter = new DeclaredElementPresenter();
      presenter.ShowEntityKind = EntityKindForm.NORMAL;
      presenter.ShowName = NameStyle.QUALIFIED;
      presenter.ShowType = TypeStyle.AFTER;
      presenter.ShowParameterTypes = true;
      presenter.ShowParameterNames = true;
      return presenter;
    }

    /// <summary>
    /// The node is the member element itself, and sections are found by relative XPath, so only its
    /// direct children named summary, param and so on are read. A missing section adds nothing; a
    /// node with no known children gives just the html and body tags.
    /// </summary>
    public static string Run(XmlNode node, IModule module, bool showSignature)
    {
      XmlDocHtmlPresenter presenter = new XmlDocHtmlPresenter();
      presenter.myHtml.Append("<html><body>");
      if (showSignature)
        presenter.AppendSignature(node, module);
      presenter.AppendSection(node, "summary", null);
      XmlNodeList parameters = node.SelectNodes("param");
      if (parameters.Count > 0)
      {
        presenter.myHtml.Append("<p><b>Parameters:</b>");
        foreach (XmlNode parameter in parameters)
        {
          // A param with no name attribute still gets an empty italic, because Escape turns null
          // into an empty string.
          presenter.myHtml.Append("<br><i>").Append(Escape(Attribute(parameter, "name"))).Append("</i> - ");
          presenter.AppendChildren(parameter);
        }
        presenter.myHtml.Append("</p>");
      }
      // The summary above is passed a null title, so it gets no bold heading; these sections get
      // one.
      presenter.AppendSection(node, "returns", "Returns");
      presenter.AppendSection(node, "value", "Value");
      presenter.AppendSection(node, "remarks", "Remarks");
      XmlNodeList exceptions = node.SelectNodes("exception");
      if (exceptions.Count > 0)
      {
        presenter.myHtml.Append("<p><b>Exceptions:</b>");
        foreach (XmlNode exception in exceptions)
        {
          presenter.myHtml.Append("<br>");
          // An exception without a cref is still listed: AppendLink writes nothing, which leaves
          // the line break, the dash and the description.
          presenter.AppendLink(Attribute(exception, "cref"), null);
          presenter.myHtml.Append(" - ");
          presenter.AppendChildren(exception);
        }
        presenter.myHtml.Append("</p>");
      }
      presenter.AppendSection(node, "example", "Example");
      // Each seealso here is a direct child of the member, and its inner text, if any, becomes the
      // link text; the links are separated by commas.
      XmlNodeList seeAlso = node.SelectNodes("seealso");
      if (seeAlso.Count > 0)
      {
        presenter.myHtml.Append("<p><b>See also:</b> ");
        for (int i = 0; i < seeAlso.Count; i++)
        {
          if (i > 0)
            presenter.myHtml.Append(", ");
          presenter.AppendLink(Attribute(seeAlso[i], "cref"), seeAlso[i].InnerText);
        }
        presenter.myHtml.Append("</p>");
      }
      presenter.myHtml.Append("</body></html>");
      return presenter.myHtml.ToString();
    }

    /// <summary>
    /// The element the member's ID names, as the presenter writes it; the ID without its kind where it does not resolve
    /// (ids are resolved in projects only).
    /// </summary>
    private void AppendSignature(XmlNode node, IModule module)
    {
      // When the module is not a project or the ID does not resolve, the raw ID without its kind
      // prefix is shown, so "M:A.B.C(System.Int32)" becomes "A.B.C(System.Int32)".
      string id = Attribute(node, "name");
      IDeclaredElement element = module is IProject ? XMLDocUtil.ResolveID(id, module) : null;
      string text = element != null ? ourPresenter.Format(element) : WithoutKind(id);
      myHtml.Append("<p><b>").Append(Escape(text)).Append("</b></p>");
    }

    private void AppendSection(XmlNode node, string name, string title)
    {
      // Only the first child with this name is used; any further ones are ignored.
      XmlNode section = node.SelectSingleNode(name);
      if (section == null)
        return;
      myHtml.Append("<p>");
      if (title != null)
        myHtml.Append("<b>").Append(title).Append(":</b><br>");
      AppendChildren(section);
      myHtml.Append("</p>");
    }

    private void AppendChildren(XmlNode node)
    {
      foreach (XmlNode child in node.ChildNodes)
        Append(child);
    }

    private void Append(XmlNode node)
    {
      // Text and CDATA are escaped. Every other node that is not an element, such as a comment,
      // falls to the check below and is dropped.
      if (node.NodeType == XmlNodeType.Text || node.NodeType == XmlNodeType.CDATA)
      {
        myHtml.Append(Escape(node.Value));
        return;
      }
      if (node.NodeType != XmlNodeType.Element)
        return;
      // A tag that is not listed loses its own markup but keeps its content, through the default
      // case.
      switch (node.Name)
      {
        case "see":
        case "seealso":
          // A cref wins over a langword. A see that has neither writes nothing, not even its inner
          // text.
          if (Attribute(node, "cref") != null)
            AppendLink(Attribute(node, "cref"), node.InnerText);
          else if (Attribute(node, "langword") != null)
            myHtml.Append("<b>").Append(Escape(Attribute(node, "langword"))).Append("</b>");
          break;
        // The term is bold and followed by a space, so <term>x</term><description>y</description>
        // reads "x y", with the description passing through the default case.
        case "term":
          myHtml.Append("<b>");
          AppendChildren(node);
          myHtml.Append("</b> ");
          break;
        case "paramref":
        case "typeparamref":
          myHtml.Append("<i>").Append(Escape(Attribute(node, "name"))).Append("</i>");
          break;
        case "c":
          // c and code take InnerText, so tags nested inside them are flattened to their text and
          // escaped.
          myHtml.Append("<code>").Append(Escape(node.InnerText)).Append("</code>");
          break;
        case "code":
          myHtml.Append("<pre>").Append(Escape(node.InnerText)).Append("</pre>");
          break;
        case "para":
          myHtml.Append("<p>");
          AppendChildren(node);
          myHtml.Append("</p>");
          break;
        case "list":
          // Only type="number" gives an ordered list; any other type, or none, gives an unordered
          // one. Only item children are rendered, so a listheader is skipped.
          myHtml.Append(Attribute(node, "type") == "number" ? "<ol>" : "<ul>");
          foreach (XmlNode item in node.SelectNodes("item"))
          {
            myHtml.Append("<li>");
            AppendChildren(item);
            myHtml.Append("</li>");
          }
          myHtml.Append(Attribute(node, "type") == "number" ? "</ol>" : "</ul>");
          break;
        default:
          AppendChildren(node);
          break;
      }
    }

    /// <summary>
    /// A link to the cref's element, showing the text given or else the cref without its kind.
    /// </summary>
    private void AppendLink(string cref, string text)
    {
      if (cref == null)
        return;
      // Blank link text, empty or only whitespace, falls back to the cref without its kind: <see
      // cref="T:System.String"/> shows System.String.
      if (text == null || text.Trim().Length == 0)
        text = WithoutKind(cref);
      // The href keeps the cref's kind prefix so the host can resolve it as an ID. Escaping covers
      // the double quote because the cref sits inside an attribute.
      myHtml.Append("<a href=\"cref://").Append(Escape(cref)).Append("\">").Append(Escape(text)).Append("</a>");
    }

    private static string WithoutKind(string id)
    {
      if (id == null)
        return string.Empty;
      // The kind is the single letter and colon in front, so "T:Foo" gives "Foo". An ID of two
      // characters or fewer, or one whose second character is not a colon, is returned unchanged.
      return id.Length > 2 && id[1] == ':' ? id.Substring(2) : id;
    }

    private static string Attribute(XmlNode node, string name)
    {
      // Text and CDATA nodes have no attribute collection, so it is checked before indexing. A
      // missing attribute gives null, which the callers use to tell absent from empty.
      XmlAttribute attribute = node.Attributes == null ? null : node.Attributes[name];
      return attribute == null ? null : attribute.Value;
    }

    private static string Escape(string text)
    {
      if (text == null)
        return string.Empty;
      // & is replaced first so that the entities added by the later replacements are not escaped
      // again: "a<b&c" becomes "a&lt;b&amp;c".
      return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
    }
  }
}
