/*
 * Shows a project's namespaces as a tree and lets callers read or set the selected one by
 * qualified name. The project constructor walks a declarations cache from the root name downward,
 * adding one node per namespace and recording it in a name-to-node table that the Namespace setter
 * looks up. Selecting a node writes its qualified name into the header label.
 */
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.ProjectModel;
using MelbeTra;
using Psi = JetBrains.MelbeTra.Psi;

namespace MelbeTra
{
  public class NamespaceBrowser : UserControl
  {
    private TreeView myNamespacesTreeView;
    private ImageList myImageList;
    private Label myCurrentNamespaceLabel;
    private IContainer components;

    public string Namespace
    {
      get
      {
        TreeNode node = myNamespacesTreeView.SelectedNode;
        if (node != null)
        {
          // The Tag holds the element info stored when BuildAtQualifiedName created the node.
          Psi.IDeclaredElementInfo info = (Psi.IDeclaredElementInfo)node.Tag;
          return info.QualifiedName;
        }
        // With nothing selected, the empty string stands for the top namespace, which the
        // selection handler shows as a placeholder.
        return "";
      }
      set
      {
        // A name missing from the table leaves the current selection unchanged.
        TreeNode node = myNodes[value] as TreeNode;
        if (node != null)
        {
          myNamespacesTreeView.SelectedNode = node;
        }
      }
    }

    /// <summary>
    /// Maps each qualified namespace name to its tree node; filled while the tree is built.
    /// </summary>
    private Hashtable myNodes = new Hashtable();

    public NamespaceBrowser()
    {
      InitializeComponent();
      // Every namespace node uses image index 0, which is this icon.
      myImageList.Images.Add(JetBrains.MelbeTra.Shell.Shell.Instance.ModelIconsManager.GetImage(JetBrains.MelbeTra.UI.NodeType.NAMESPACE));
    }

    public NamespaceBrowser(IProject project) : this()
    {
      Psi.Caches.IDeclarationsCache declarationsCache = Psi.PsiManager.GetInstance(project.GetSolution()).GetDeclarationsCache(Psi.Caches.DeclarationsCacheScope.ProjectScope(project, false));
      // The empty name starts at the root, and the null parent puts first-level namespaces at the
      // tree's top.
      BuildAtQualifiedName(declarationsCache, string.Empty, null);
    }

    private void BuildAtQualifiedName(Psi.Caches.IDeclarationsCache declarationsCache, string qualifiedName, TreeNode treeNode)
    {
      Psi.IDeclaredElementInfo[] elements = declarationsCache.GetElementsAtQualifiedName(qualifiedName);
      TreeNode node;
      foreach (Psi.IDeclaredElementInfo element in elements)
      {
        if (element.GetSymbolType() == Psi.DeclaredElementType.NAMESPACE)
        {
          node = new TreeNode(element.ShortName);
          node.Tag = element;
          node.ImageIndex = 0;
          if (treeNode != null)
          {
            treeNode.Nodes.Add(node);
          }
          else
          {
            myNamespacesTreeView.Nodes.Add(node);
          }
          // Hashtable.Add throws if the same qualified name is added twice.
          myNodes.Add(element.QualifiedName, node);
          // Recursing on this namespace's qualified name makes its nested namespaces child nodes,
          // depth-first.
          BuildAtQualifiedName(declarationsCache, element.QualifiedName, node);
        }
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      components = new Container();
      myNamespacesTreeView = new TreeView();
      myImageList = new ImageList(components);
      myCurrentNamespaceLabel = new Label();
      SuspendLayout();
      //
      // myNamespacesTreeView
      //
      myNamespacesTreeView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      myNamespacesTreeView.ImageList = myImageList;
      myNamespacesTreeView.Location = new Point(0, 20);
      myNamespacesTreeView.Name = "myNamespacesTreeView";
      myNamespacesTreeView.Size = new Size(360, 345);
      myNamespacesTreeView.TabIndex = 0;
      myNamespacesTreeView.AfterSelect += new TreeViewEventHandler(myNamespacesTreeView_AfterSelect);
      //
      // myImageList
      //
      myImageList.ImageSize = new Size(16, 16);
      myImageList.TransparentColor = Color.Transparent;
      //
      // myCurrentNamespaceLabel
      //
      myCurrentNamespaceLabel.Dock = DockStyle.Top;
      myCurrentNamespaceLabel.Location = new Point(0, 0);
      myCurrentNamespaceLabel.Name = "myCurrentNamespaceLabel";
      myCurrentNamespaceLabel.Size = new Size(360, 20);
      myCurrentNamespaceLabel.TabIndex = 1;
      myCurrentNamespaceLabel.Text = "(Top namespace)";
      //
      // NamespaceBrowser
      //
      Controls.Add(myCurrentNamespaceLabel);
      Controls.Add(myNamespacesTreeView);
      Name = "NamespaceBrowser";
      Size = new Size(360, 365);
      ResumeLayout(false);
    }

    private void myNamespacesTreeView_AfterSelect(object sender, TreeViewEventArgs e)
    {
      string text = Namespace;
      if (text.Equals(""))
      {
        text = "(Top Namespace)";
      }
      myCurrentNamespaceLabel.Text = text;
    }
  }
}
