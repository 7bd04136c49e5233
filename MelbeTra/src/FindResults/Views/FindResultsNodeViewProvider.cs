/*
 * Turns each find-results tree node into a NodeView, which is rich text plus an optional icon,
 * choosing the formatter by the node's runtime type. Occurrence lines are shown as one-based
 * "(line, column)" coordinates followed by the trimmed source line, with the matched range in bold
 * and a red invalid marker in front when the node is no longer valid. Declared elements go through
 * a DeclaredElementPresenter configured by the node's qualified and target flags, and each
 * formatted text is cached per node so it can still be shown after the element becomes invalid.
 * Grouping nodes get a usage count appended once their own text is built.
 */
namespace MelbeTra.FindResults.Views {
  using System;
  using System.IO;
  using System.Collections;
  using System.Drawing;
  using JetBrains.MelbeTra.IDE.Search.FindResults;
  using JetBrains.MelbeTra.ProjectModel;
  using JetBrains.MelbeTra.UI;
  using JetBrains.MelbeTra.Util;
  using JetBrains.MelbeTra.Shell;

  #region IMelbeTra.Core imports
  using JetBrains.MelbeTra.Resources;
  using JetBrains.UI.RichText;
  using Nodes;
  using JetBrains.MelbeTra.Editor;
  using JetBrains.MelbeTra.Psi;
  #endregion

  public partial class FindResultsNodeViewProvider : INodeViewProvider {
    private bool myShowFullTypeNames = false;
    private bool myShowFullFileNames = false;
    /// <summary>
    /// Prefix shown before occurrences and elements that are no longer valid; loaded once for the
    /// type.
    /// </summary>
    private static readonly string INVALID = Messages.GetMessage("IDS_USAGEVIEW_INVALID");
    
    /// <summary>
    /// Icons for plain occurrence nodes, picked by the node's access type in GetOccurenceImage.
    /// </summary>
    private Image myReadAccessNodeImage;
    private Image myWriteAccessNodeImage;
    private Image myReadWriteAccessNodeImage;
    private TextStyle myRootStyle;
    private TextStyle myFileNameStyle;
    private TextStyle mySummaryStyle;
    private TextStyle myStringStyle;
    private TextStyle myCoordinatesStyle;
    private TextStyle myInvalidMarkerStyle;

    /// <summary>
    /// Passed to every RichText this class creates.
    /// </summary>
    protected RichTextParameters myFormattingParameters;

    /// <summary>
    /// Keyed by SmartElementNode, holding the last text formatted for it; read back only when the
    /// element is missing or invalid.
    /// </summary>
    private Hashtable myTextCache = new Hashtable();

    public bool ShowFullTypeNames {
      set { myShowFullTypeNames = value; }
      get { return myShowFullTypeNames; }
    }

    public bool ShowFullFileNames {
      set { myShowFullFileNames = value; }
      get { return myShowFullFileNames; }
    }
    #region INodeManager Members

    /// <summary>
    /// Type tests run in this order and the first match wins, so ElementOccurenceNode is caught
    /// before the more general SmartElementNode branch. It is formatted as a smart element but gets
    /// its icon from GetOccurenceImage. A node matching none of the branches leaves view null.
    /// </summary>
    public NodeView GetNodeView(object node) {
      NodeView view = null;

      if (node is Nodes.RootNode) {
        view = new NodeView(FormatRootNode(((Nodes.RootNode)node)));
      }

      else if (node is Nodes.FileNode) {
        view = new NodeView(FormatFileNode((Nodes.FileNode)node),
          Shell.Instance.ModelIconsManager.GetFileImage(((Nodes.FileNode)node).File));
      }

      else if(node is Nodes.OccurenceNode) {
        view = new NodeView(FormatOccurenceNode((Nodes.OccurenceNode)node),
          GetOccurenceImage((IOccurenceNode)node));
      }

      else if (node is Nodes.LibraryUsageNode) {
        view = new NodeView(FormatLibraryUsageNode((Nodes.LibraryUsageNode) node),
                            GetOccurenceImage((IOccurenceNode) node));
      }

      else if(node is Nodes.ElementOccurenceNode) {
        view = new NodeView(FormatSmartElementNode((Nodes.SmartElementNode)node),
          GetOccurenceImage((IOccurenceNode)node));
      }
      
      else if(node is Nodes.CompositeOccurenceNode) {
        view = new NodeView(FormatCompositeNode((Nodes.CompositeOccurenceNode)node),
          GetOccurenceImage((IOccurenceNode)node));
      }

      else if(node is Nodes.SmartElementNode) {
        view = new NodeView(FormatSmartElementNode((Nodes.SmartElementNode)node),
          GetNodeImage((Nodes.SmartElementNode)node));
      }

      else if (node is Nodes.TextNode) {
        view = new NodeView(FormatTextNode((Nodes.TextNode)node));
      }

      else if (node is Nodes.DirectoryNode) {
        view = new NodeView(FormatDirectoryNode((Nodes.DirectoryNode)node),
          Shell.Instance.ModelIconsManager.GetImage(JetBrains.MelbeTra.UI.NodeType.GROUP));
      }
      
      // The count is appended after the text is built, so it always follows the node's own text.
      IGroupingNode nvNode = node as IGroupingNode;
      if(nvNode != null && nvNode.IsGrouping) {
        AddUsageCount(view, nvNode);
      }
      
      return view;
    }
    #endregion

    private RichText FormatRootNode(Nodes.RootNode node) {
      return FormatRootNode(node.Usages, node.Files);
    }

    private RichText FormatFileNode(Nodes.FileNode node) {
      return FormatFileNode(node.PresentablePath);
    }

    private RichText FormatDirectoryNode(Nodes.DirectoryNode node) {
      RichText text = new RichText(node.PresentablePath, myFormattingParameters);
      return text;
    }

    /// <summary>
    /// Unless full names are on, only the part after the last directory separator is kept, e.g.
    /// "src\Views\A.cs" becomes "A.cs" where the separator is a backslash. A null name makes
    /// LastIndexOf throw, which is caught and replaced by "&lt;solution&gt;". The whole result gets
    /// the file-name style.
    /// </summary>
    private RichText FormatFileNode(string fileName) {
      if (!myShowFullFileNames) {
        // cut out the file name 
        try {
          int separator = fileName.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
          if (separator >= 0) {
            fileName = fileName.Substring(separator + 1);
          }
        } catch(Exception) {
          fileName = "<solution>";
        }
      }

      RichText text = new RichText(fileName, myFormattingParameters);
      text.SetStyle(myFileNameStyle, 0, fileName.Length);
      return text;
    }

    /// <summary>
    /// Appends to the view's existing text in summary style, e.g. 1 gives " (1 usage)" and 3 gives
    /// " (3 usages)".
    /// </summary>
    private void AddUsageCount(NodeView nodeView, IGroupingNode groupingNode) {
      int nestedOccurences = groupingNode.NestedOccurences;
      string occurencesInfo = String.Format(" ({0} {1})", nestedOccurences,
        nestedOccurences == 1 ? "usage" : "usages");
      nodeView.Text.Append(occurencesInfo, mySummaryStyle);
    }
    
    /// <summary>
    /// For 5 usages in 1 file this yields "Found (5 usages in 1 file)", all in root style.
    /// </summary>
    private RichText FormatRootNode(int usages, int files) {
      string summaryInfo = string.Format("({0} {1} in {2} {3})",
      usages, usages == 1 ? "usage" : "usages", files, files == 1 ? "file" : "files");
      RichText result = new RichText("Found " + summaryInfo, myFormattingParameters);
      result.SetStyle(myRootStyle, 0, result.Text.Length);
      return result;
    }

    /// <summary>
    /// coordsTextLen covers the invalid prefix and the coordinates, so the bold range lands inside
    /// the line text.
    /// </summary>
    private RichText FormatOccurenceNode(Nodes.OccurenceNode node) {
      int coordsTextLen;
      RichText result = GetOccurenceTextWithoutHighlighting(node, out coordsTextLen);
      AddHighlighting(node, result, coordsTextLen);
      return result;
    }

    private RichText FormatLibraryOccurenceNode(IOccurenceNode node) {
      RichText result = new RichText(node.LineText, myFormattingParameters);
      return result;
    }

    /// <summary>
    /// Unlike occurrence nodes, the line is neither trimmed nor prefixed with coordinates, so the
    /// node's range is used unshifted.
    /// </summary>
    private RichText FormatLibraryUsageNode(Nodes.LibraryUsageNode node) {
      RichText result = new RichText(node.LineText, myFormattingParameters);
      TextRange range = node.Range(Nodes.LibraryUsageNode.Presenter);
      result.SetStyle(FontStyle.Bold, range.StartOffset, range.Length);
      return result;
    }
    
    /// <summary>
    /// Repeats the trim adjustment made when the text was built, then shifts the range by offset.
    /// Composite nodes call this once per occurrence on the same text.
    /// </summary>
    private void AddHighlighting(Nodes.OccurenceNode node, RichText text, int offset) {
      TextRange highlightRange = node.HighlightRange;
      TrimAndMoveRange(node.LineText, ref highlightRange);
      highlightRange = new TextRange(highlightRange.StartOffset + offset, highlightRange.EndOffset + offset);
      text.SetStyle(FontStyle.Bold, highlightRange.StartOffset, highlightRange.Length);
    }

    /// <summary>
    /// The line without its leading and trailing white space; the range is moved left by what was
    /// cut at the start and kept within the trimmed text.
    /// </summary>
    private static string TrimAndMoveRange(string lineText, ref TextRange range) {
      // Example: "  foo(bar) " with range 6..9 ("bar") gives shift 2 and trimmed "foo(bar)" of
      // length 8, so the range becomes 4..7. Ranges inside cut whitespace clamp to the trimmed
      // bounds, and end never falls below start.
      string trimmed = lineText.TrimStart();
      int shift = lineText.Length - trimmed.Length;
      trimmed = trimmed.TrimEnd();
      int start = Math.Max(0, Math.Min(range.StartOffset - shift, trimmed.Length));
      int end = Math.Max(start, Math.Min(range.EndOffset - shift, trimmed.Length));
      range = new TextRange(start, end);
      return trimmed;
    }

    private RichText GetOccurenceTextWithoutHighlighting(Nodes.OccurenceNode node, out int offset) {
      offset = 0;
      DocumentCoords coords = node.Coords;
      string lineText = node.LineText;
      string coordsText = GetCoordsText(coords);

      TextRange highlightRange = node.HighlightRange;
      lineText = TrimAndMoveRange(lineText, ref highlightRange);

      string fullText = coordsText + lineText;
      if (!node.IsValid) {
        string invalidString = INVALID + " ";
        fullText = invalidString + fullText;
        offset += invalidString.Length;
      }
      RichText result = new RichText(fullText, myFormattingParameters);
      result.SetStyle(myCoordinatesStyle, offset, coordsText.Length);
      result.SetStyle(myStringStyle, offset + coordsText.Length, lineText.Length);
      if (!node.IsValid) {
        result.SetStyle(myInvalidMarkerStyle, 0, offset);
      } 
      // Adding the coordinates here makes offset point at the first character of the line text.
      offset += coordsText.Length;
      return result;
    }
    
    private string GetCoordsText(DocumentCoords coords) {
      // Coordinates are zero-based, so one is added to each; the trailing spaces separate them
      // from the line.
      return string.Format("({0}, {1})   ", coords.Line + 1, coords.Column + 1);
    }
    
    /// <summary>
    /// The first occurrence supplies the text and offset, and it is expected to be an
    /// OccurenceNode. All occurrences share that line, so each one that is an OccurenceNode adds
    /// its bold range at the same offset; other kinds get no highlight.
    /// </summary>
    private RichText FormatCompositeNode(CompositeOccurenceNode node) {
      ArrayList list = new ArrayList(node.Occurences);
      int offset;
      RichText result = GetOccurenceTextWithoutHighlighting((OccurenceNode)list[0], out offset);
      foreach (IOccurenceNode occurence in node.Occurences) {
        if (occurence is OccurenceNode) {
          AddHighlighting((OccurenceNode)occurence, result, offset);
        }
      }
      return result;
    }

    private RichText FormatSmartElementNode(Nodes.SmartElementNode node) {
      RichText result = new RichText("", myFormattingParameters);

      #region IMelbeTra.Core method FormatSmartElementNode

      IDeclaredElement element = node.Element.DeclaredElement;
      // A missing or invalid element shows a red INVALID followed by the text cached from its last
      // valid formatting, if any.
      if (element == null || !element.IsValid()) {
        result.Append(INVALID, new TextStyle(FontStyle.Regular, Color.Red, Color.Transparent));
        if (myTextCache[node] != null) {
          result.Append((string)myTextCache[node]);
        }
      } else {
        DeclaredElementPresenter presenter = new DeclaredElementPresenter();
        // Qualified nodes show namespaces by their qualified name without a namespace container.
        // Other elements show name with container plus qualified namespace and member containers.
        if (node.IsQualified) {
          presenter.ShowName = element is INamespace ? NameStyle.QUALIFIED : NameStyle.NAMECONTAINER;
          presenter.ShowParameterTypes = true;
          presenter.ShowParameterNames = true;
          presenter.ShowTypeContainer = TypeContainerStyle.QUALIFIED;
          presenter.ShowNamespaceContainer = (element is INamespace)
                                               ? NamespaceContainerStyle.NONE
                                               : NamespaceContainerStyle.QUALIFIED;
          presenter.ShowMemberContainer = MemberContainerStyle.NAMECONTAINER;
        } else {
          presenter.ShowName = NameStyle.NAMECONTAINER;
          presenter.ShowParameterTypes = true;
          presenter.ShowParameterNames = true;
          presenter.ShowTypeContainer = TypeContainerStyle.NONE;
          presenter.ShowMemberContainer = MemberContainerStyle.NONE;
        }

        // Target nodes override several of the settings above with fully qualified, kind-labelled
        // output.
        if (node.IsTarget) {
          presenter.ShowName = NameStyle.QUALIFIED_EVERYWHERE;
          presenter.ShowTypesQualified = true;
          presenter.ShowMemberContainer = MemberContainerStyle.QUALIFIED;
          presenter.ShowEntityKind = EntityKindForm.FULL;
          presenter.ShowParameterTypes = true;
          presenter.MemberContainerQualified = true;
          presenter.ShowParameterContainer = ParameterContainerStyle.STANDALONE_PARENTHESES;
        }

        DeclaredElementPresenterMarking marking;
        string text = presenter.Format(element, out marking);
        // When the name range does not start at offset 0, other text precedes the name, and the
        // whole text goes through StringUtil.Capitalize.
        if (marking.NameRange.StartOffset > 0) text = StringUtil.Capitalize(text);
        myTextCache[node] = text;
        // result is empty here, so offset is 0; it still anchors the presenter's container range
        // to result.
        int offset = result.Length;
        result.Append(text);

        // Only qualified nodes have their container part grayed.
        if (node.IsQualified) {
          result.SetColors(Color.Gray, Color.Transparent,
            offset + marking.ContainerRange.StartOffset,
            offset + marking.ContainerRange.EndOffset);
        }
      }
      #endregion
      return result;
    }

    private RichText FormatTextNode(Nodes.TextNode node) {
      RichText result = new RichText(node.Text, myFormattingParameters);
      result.SetStyle(myRootStyle, 0, result.Length);
      return result;
    }


    /// <summary>
    /// Returns null when the node has no declared element.
    /// </summary>
    private Image GetNodeImage(Nodes.SmartElementNode node) {
      IDeclaredElement element = node.Element.DeclaredElement;
      if (element == null) return null;
      return Shell.Instance.ModelIconsManager.GetImage(element, true);
    }

    /// <summary>
    /// Element occurrences use their element's icon, or null without one. Library usages use the
    /// icon of their presented element. All other nodes fall back to the access-type icons, with
    /// null for any other type.
    /// </summary>
    private Image GetOccurenceImage(IOccurenceNode node) {
      ElementOccurenceNode elementOccurenceNode = node as ElementOccurenceNode;
      if (elementOccurenceNode != null) {
        IDeclaredElement declaredElement = elementOccurenceNode.DeclaredElement;
        return (declaredElement != null) ? Shell.Instance.ModelIconsManager.GetImage(declaredElement, true) : null;
      }
      LibraryUsageNode libraryUsageNode = node as LibraryUsageNode;
      if (libraryUsageNode != null) {
        return Shell.Instance.ModelIconsManager.GetImage(libraryUsageNode.PresentedElement, true);
      }

      switch (node.Type) {
        case JetBrains.MelbeTra.IDE.Search.FindResults.NodeType.WRITE_ACCESS:
          return myWriteAccessNodeImage;
        case JetBrains.MelbeTra.IDE.Search.FindResults.NodeType.READ_ACCESS:
          return myReadAccessNodeImage;
        case JetBrains.MelbeTra.IDE.Search.FindResults.NodeType.READ_WRITE_ACCESS:
          return myReadWriteAccessNodeImage;
        default:
          return null;
      }
    }
    
  }
}
