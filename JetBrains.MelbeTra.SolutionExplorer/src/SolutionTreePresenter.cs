/*
 * Draws each tree node from its TreeNodeData. It clears the node, adds the item's image, sets the
 * name as rich text colored by version-control status, and then lets every registered add-on
 * decorate the node according to the node's context type. The solution explorer component supplies
 * both the node contexts and the list of add-ons. Disposing a node only clears what was drawn on
 * it.
 */
using System;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.UI.RichText;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Vcs.SCI;

namespace JetBrains.MelbeTra.SolutionExplorer
{
  public class SolutionTreePresenter : ITreeStructurePresenter
  {
    private readonly SolutionExplorer mySolutionExplorerComponent;
    
    public SolutionTreePresenter(SolutionExplorer solutionExplorerComponent)
    {
      mySolutionExplorerComponent = solutionExplorerComponent;
    }

    #region ITreeStructurePresenter Members

    public void UpdateNode(IAbstractTreeNode node, Object item)
    {
      IPresentableTreeNode presentable = (IPresentableTreeNode) node;

      // Clearing first makes repeated updates replace the old image and text instead of adding to
      // them; a null item leaves the node blank.
      presentable.ClearAll();
      if (item != null)
      {
        TreeNodeData itemData = (TreeNodeData) item;
        System.Drawing.Image image = itemData.Image;
        if (image != null)
        {
          presentable.AddImage(image);
        }

        String text = itemData.Name;

        VcsItemStatus vcsStatus = item == null ? VcsItemStatus.Unchanged : itemData.VcsStatus;
        // The status chooses only the text color, and the background stays transparent.
        TextStyle style = new TextStyle(System.Drawing.FontStyle.Regular, VcsStatusPresentationManager.Instance.StatusColor(vcsStatus), System.Drawing.Color.Transparent);
        // The font is taken from the system menu font, so the text follows the user's system
        // settings.
        presentable.RichText = new RichText(text, new RichTextParameters(System.Windows.Forms.SystemInformation.MenuFont, style));

        SolutionExplorerNodeContext context = mySolutionExplorerComponent.GetContext(itemData);
        // Each add-on is called once per node with the value that matches the context kind: the
        // model element, the project of a references node, or the path of a non-project node. An
        // unrecognized kind is logged once per add-on, and the update goes on to finish.
        foreach (ISolutionExplorerAddOn addOn in mySolutionExplorerComponent.SolutionExplorerAddOns)
        {
          switch (context.NodeType)
          {
            case NodeType.PROJECT_MODEL_ELEMENT:
              addOn.UpdateProjectModelElementNode(presentable, ((ProjectModelElementNodeContext) context).Element);
              break;
            case NodeType.PROJECT_REFERENCES:
              addOn.UpdateProjectReferencesNode(presentable, ((ProjectReferencesNodeContext) context).Project);
              break;
            case NodeType.NON_PROJECT_ELEMENT:
              addOn.UpdateNonProjectNode(presentable, ((NonProjectNodeContext) context).Path);
              break;
            default:
              Logger.LogError("Unknown node type: {0}", context.NodeType);
              break;
          }
        }
      }
    }

    /// <summary>
    /// Clears the node's image and text; nothing else is released here.
    /// </summary>
    public void DisposeNode(IAbstractTreeNode node)
    {
      IPresentableTreeNode presentableNode = (IPresentableTreeNode) node;
      presentableNode.ClearAll();
    }

    #endregion
  }
}
