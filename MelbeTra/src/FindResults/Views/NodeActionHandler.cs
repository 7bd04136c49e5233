/*
 * Responds to user actions on result-tree nodes. Activation (double-click or Ctrl+Enter) goes
 * through ProcessNode, which navigates to a declared element, a navigable location or a file,
 * depending on the node's type. Selection (plain Enter, or tree selection while AutoscrollToSource
 * is on) goes through SelectNode. SelectNode shows or opens the editor for each occurrence, moves
 * the caret to the first one, and adds read or write highlighters. Highlighters are tracked in
 * mySelectionMarkers, with their editor in mySelectionEditor, so CancellAllSelections can remove
 * them before the next selection or navigation.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using JetBrains.MelbeTra.IDE.Search.FindResults;
using JetBrains.MelbeTra.Editor;
using MelbeTra.FindResults.Views.Nodes;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;

namespace MelbeTra.FindResults.Views
{
  public class NodeActionHandler : INodeActionHandler
  {
    /// <summary>
    /// The control that ReturnFocus focuses again after an editor has been shown.
    /// </summary>
    private Control myForm;
    private bool myAutoscrollToSource = false;

    public bool AutoscrollToSource
    {
      get
      {
        return myAutoscrollToSource;
      }
      set
      {
        myAutoscrollToSource = value;
      }
    }

    /// <summary>
    /// The editor that received the most recent highlighter; CancellAllSelections removes every
    /// recorded marker through this editor's highlight model.
    /// </summary>
    private IEditor mySelectionEditor = null;
    private ArrayList mySelectionMarkers = new ArrayList();

    /// <summary>
    /// Cleared on the first key-up of any key, so that first event never selects a node even when
    /// it is Enter.
    /// </summary>
    private bool myIsFirstEnter = true;
    public NodeActionHandler(Control form)
    {
      myForm = form;
    }

    #region INodeActionHandler Members

    public void OnClick(object node, object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Plain Enter selects the node, except on the first key-up received; Ctrl+Enter navigates
    /// through ProcessNode and marks the key as handled.
    /// </summary>
    public void OnKeyUp(object node, object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Enter)
      {
        if (!e.Control)
        {
          if (!myIsFirstEnter)
          {
            SelectNode(node);
          }
        }
        else
        {
          ProcessNode(node, true);
          e.Handled = true;
        }           
      }
      myIsFirstEnter = false;

    }

    public void OnKeyDown(object node, object sender, KeyEventArgs e)
    {

    }

    public void OnDoubleClick(object node, object sender, EventArgs e)
    {
      ProcessNode(node, false);
    }

    public void OnKeyPress(object node, object sender, KeyPressEventArgs e)
    {
    }
    #endregion

    public void OnSelected(object node, object sender, TreeViewEventArgs e)
    {
      if (myAutoscrollToSource)
      {
        SelectNode(node);
      }
    }

    /// <summary>
    /// When no editor is recorded, the marker list is cleared without removing anything.
    /// </summary>
    public void CancellAllSelections()
    {
      if (mySelectionEditor != null) 
      {
        foreach(IRangeHighlighter range in mySelectionMarkers)
        {
          mySelectionEditor.HighlightModel.RemoveHighlighter(range);
        }
      }

      mySelectionMarkers.Clear();
      mySelectionEditor = null;
    }

    private void GoToNavigable(INavigable navigable)
    {
      NavigationUtil.GotoNavigable(navigable);
    }

    /// <summary>
    /// Only the first occurrence moves the caret and scrolls; later ones are only highlighted.
    /// Focus returns to the results once, after all occurrences are done.
    /// </summary>
    private void SelectComposite(CompositeOccurenceNode compositeOccurenceNode)
    {
      CancellAllSelections();

      bool moveTo = true;

      foreach(OccurenceNode occurenceNode in compositeOccurenceNode.Occurences)
      {
        SelectNavigable(occurenceNode, moveTo);

        moveTo = false;
      }

      ReturnFocus();
    }

    private void ReturnFocus()
    {
      UIManager.Instance.FindResultsToolWindow.Activate();
      myForm.Focus();
    }

    /// <summary>
    /// Prefers an editor already open on the node's project item and shows it; otherwise opens one
    /// by the item's location. The editor is still shown or opened when the range is invalid, but
    /// no highlight is added. The highlight kind is Write when the node's type has the Write flag
    /// set, else Read.
    /// </summary>
    private void SelectNavigable(INavigable navigable, bool moveTo)
    {
      IProjectItem projectItem = navigable.ProjectItem;
      if (projectItem == null)
        return;

      IEditor editor = null;

      foreach (IEditor curEditor in JetBrains.MelbeTra.Shell.Shell.Instance.EditorManager.GetAllEditors())
      {
        if (curEditor.Document.ProjectItem == projectItem)
        {
          editor = curEditor;
          editor.Show();
          break;
        }
      }

      if (editor == null)
        editor = JetBrains.MelbeTra.Shell.Shell.Instance.EditorManager.OpenEditor(projectItem.Location);

      var range = navigable.NavigationRange;
      if (range == TextRange.InvalidRange)
        return;

      var write = false;
      var occurenceNode = navigable as IOccurenceNode;

      if (occurenceNode != null && (occurenceNode.Type & JetBrains.MelbeTra.IDE.Search.FindResults.NodeType.Write) != 0)
        write = true;

      SelectInEditor(editor, range, write, moveTo);
    }

    /// <summary>
    /// Existing highlights are removed first. The first matching type wins, so a node that matches
    /// several types takes the earlier branch. Element-backed nodes go through IDE navigation,
    /// other navigable nodes through NavigationUtil.GotoNavigable, and file nodes open an editor on
    /// the file path.
    /// </summary>
    public void ProcessNode(object node, bool processGroups)
    {
      CancellAllSelections();

      SmartElementNode smartElementNode = node as SmartElementNode;
      if (smartElementNode != null)
      {
        IDeclaredElement element = smartElementNode.Element.DeclaredElement;
        if (element != null)
          IDE.NavigationUtil.NavigateIntoElement(element);
      }
      else if (node is ElementOccurenceNode)
      {
        IDeclaredElement element = ((ElementOccurenceNode) node).DeclaredElement;
        if (element != null)
          IDE.NavigationUtil.NavigateIntoElement(element);
      }
      else if (node is LibraryUsageNode)
      {
        IDeclaredElement element = ((LibraryUsageNode) node).PresentedElement;
        if (element == null) return;
        IDE.NavigationUtil.NavigateIntoElement(element);
      }
      else if (node is INavigable)
      {
        GoToNavigable((INavigable) node);
      }
      else if (node is FileNode)
      {
        string file = ((FileNode) node).File;
        JetBrains.MelbeTra.Shell.Shell.Instance.EditorManager.OpenEditor(file);
      }
    }

    /// <summary>
    /// A library usage node navigates into its element and then still falls through to the checks
    /// below. Grouping smart-element nodes are ignored. Composite nodes highlight every occurrence,
    /// and other navigable nodes highlight one and return focus to the results.
    /// </summary>
    public void SelectNode(object node)
    {
      if (node is LibraryUsageNode)
      {
        IDeclaredElement declaredElement = ((LibraryUsageNode) node).PresentedElement;
        if (declaredElement != null)
          IDE.NavigationUtil.NavigateIntoElement(declaredElement);
      }
      if (node is SmartElementNode && ((SmartElementNode) node).IsGrouping)
        return;
      if (node is CompositeOccurenceNode)
      {
        CancellAllSelections();
        SelectComposite((CompositeOccurenceNode) node);
      }
      else if (node is INavigable)
      {
        CancellAllSelections();
        SelectNavigable((INavigable) node, true);
        ReturnFocus();
      }
    }

    /// <summary>
    /// The new highlighter is recorded so the next CancellAllSelections can remove it.
    /// </summary>
    private void SelectInEditor(IEditor editor, TextRange range, bool write, bool moveTo)
    {
      if (moveTo)
      {
        editor.CaretModel.MoveToOffset(range.StartOffset);
        editor.ScrollToCaret(ScrollType.Center);
      }

      mySelectionEditor = editor;
      mySelectionMarkers.Add(mySelectionEditor.HighlightModel.AddHighlighter(range, write ? HighlightInfoType.Write : HighlightInfoType.Read));
    }
  }
}
