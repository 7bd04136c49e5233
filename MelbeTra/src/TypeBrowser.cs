/*
 * A control that shows the solution's types as a tree with icons and reports selection changes.
 * TypesTreeStructure reads the solution-wide declarations cache: roots are the elements at the
 * empty qualified name, and a node's children are the elements at its qualified name. Both lists
 * are limited to six kinds and sorted by short name. LazyTreeViewBuilder joins this structure to
 * the TreeView, using TypesViewProvider for node text and icon index. QualifiedName reads or sets
 * the selection by name, and every selection change raises TypeChanged.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;

using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;

namespace MelbeTra {
	public class TypeBrowser : UserControl {
		private TreeView myTypesTree;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
    private ImageList myImageList;

    private class TypesViewProvider : ISimpleViewProvider {
      public string GetText(object node) {
        return ((IDeclaredElementInfo) node).ShortName;
      }

      public int GetIcon(object node) {
        return GetImageIndex(((IDeclaredElementInfo) node).GetSymbolType());
      }

      /// <summary>
      /// Indices 0 to 5 must match the order in which the constructor adds images to myImageList.
      /// Reordering either side gives wrong icons. Other kinds get -1.
      /// </summary>
      private int GetImageIndex(DeclaredElementType declaredElementType) {
        switch (declaredElementType) {
          case DeclaredElementType.DELEGATE:
            return 0;
          case DeclaredElementType.CLASS:
            return 1;
          case DeclaredElementType.STRUCT:
            return 2;
          case DeclaredElementType.CONSTRUCTOR:
            return 3;
          case DeclaredElementType.INTERFACE:
            return 4;
          case DeclaredElementType.ENUM:
            return 5;
          default:
            return -1;
        }
      }
    }

    private class TypesTreeStructure : TreeStructure {
      private IDeclarationsCache myDeclarationsCache;
      public TypesTreeStructure(ISolution solution) {
        myDeclarationsCache = PsiManager.GetInstance(solution).GetDeclarationsCache(DeclarationsCacheScope.SolutionScope(solution, true));
      }

      public override IList GetRoots() {
        return GetObjectsAtQualifiedName("");
      }

      public override IList GetChildren(object element) {
        return GetObjectsAtQualifiedName(((IDeclaredElementInfo)element).QualifiedName);
      }

      public override object GetParent(object node) {
        throw new NotSupportedException();
      }

      public override NodeDescriptor CreateDescriptor(object element, NodeDescriptor parentDescriptor) {
        throw new NotSupportedException();
      }

      public override int GetNodeIndex(object node) {
        throw new NotSupportedException();
      }

      private IList GetObjectsAtQualifiedName(string qn) {
        IDeclaredElementInfo[] childTypes = myDeclarationsCache.GetElementsAtQualifiedName(qn);
        ArrayList items = new ArrayList();
        foreach (IDeclaredElementInfo info in childTypes) {
          // Only delegates, classes, structs, constructors, interfaces and enums are kept, the
          // same kinds that have icons.
          if (info.GetSymbolType() == DeclaredElementType.CLASS ||
              info.GetSymbolType() == DeclaredElementType.INTERFACE ||
              info.GetSymbolType() == DeclaredElementType.STRUCT ||
              info.GetSymbolType() == DeclaredElementType.CONSTRUCTOR ||
              info.GetSymbolType() == DeclaredElementType.ENUM ||
              info.GetSymbolType() == DeclaredElementType.DELEGATE) {
            items.Add(info);
          }
        }

        // String.CompareTo is culture-sensitive, so the order follows the current culture rather
        // than ordinal codes.
        items.Sort(new DeclaredElementInfoShortNameComparer());
        return items;
      }

      private class DeclaredElementInfoShortNameComparer : IComparer {
        public int Compare(object x, object y) {
          IDeclaredElementInfo first = x as IDeclaredElementInfo;
          IDeclaredElementInfo second = y as IDeclaredElementInfo;

          return first.ShortName.CompareTo(second.ShortName);
        }
      }
    }
    private LazyTreeViewBuilder myLazyTreeViewBuilder;

    public event EventHandler TypeChanged;

		/// <summary>
		/// The getter expects each node's Tag to hold an IDeclaredElementInfo. It returns null when
		/// nothing is selected or the Tag is null.
		/// </summary>
		public string QualifiedName {
		  get {
        TreeNode node = myTypesTree.SelectedNode;
        if (node != null) {
          IDeclaredElementInfo info = (IDeclaredElementInfo) node.Tag;
          if (info != null)
            return info.QualifiedName;
          else
            return null;
        }
        else
          return null;
		  }
			// Walks the tree one name segment at a time, expanding each match so the lazy builder
			// creates its children. Stops matching at the first segment not found and selects the
			// last node matched.
			set {
				string[] items = StringUtil.FullySplitFQName(value);
				TreeNode lastNode = null;
				foreach(string item in items) {
					if (lastNode != null) {
						lastNode.Expand();
						myLazyTreeViewBuilder.NodeExpanded(lastNode);
					}
					foreach(TreeNode node in lastNode == null ? myTypesTree.Nodes : lastNode.Nodes) {
						// Matching compares node text, which TypesViewProvider sets to the short
						// name. With segments "A" and "B", a root named "A" is found, then
						// expanded, then searched for "B".
						if (node.Text == item) {
							lastNode = node;
							break;
						}
					}
				}
				// If no segment matched, lastNode is null and the selection is cleared.
				myTypesTree.SelectedNode = lastNode;
			}
		}
		
		public TypeBrowser(ISolution solution) {
			InitializeComponent();

      // This order fixes the image indices used by TypesViewProvider.GetImageIndex.
      this.myImageList.Images.Add(Shell.Instance.ModelIconsManager.GetImage(NodeType.DELEGATE));
      this.myImageList.Images.Add(Shell.Instance.ModelIconsManager.GetImage(NodeType.CLASS));
      this.myImageList.Images.Add(Shell.Instance.ModelIconsManager.GetImage(NodeType.STRUCT));
      this.myImageList.Images.Add(Shell.Instance.ModelIconsManager.GetImage(NodeType.CONSTRUCTOR));
      this.myImageList.Images.Add(Shell.Instance.ModelIconsManager.GetImage(NodeType.INTERFACE));
      this.myImageList.Images.Add(Shell.Instance.ModelIconsManager.GetImage(NodeType.ENUM));

      // The builder is created last, after the tree exists and the image list is filled.
      myLazyTreeViewBuilder = new LazyTreeViewBuilder(new TypesTreeStructure(solution), myTypesTree, new TypesViewProvider());
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// myImageList was created in components, so it is disposed here.
			if( disposing ) {
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this.myTypesTree = new System.Windows.Forms.TreeView();
      this.myImageList = new System.Windows.Forms.ImageList(this.components);
      this.SuspendLayout();
      // 
      // myTypesTree
      // 
      this.myTypesTree.Dock = System.Windows.Forms.DockStyle.Fill;
      this.myTypesTree.ImageList = this.myImageList;
      this.myTypesTree.Location = new System.Drawing.Point(0, 0);
      this.myTypesTree.Name = "myTypesTree";
      this.myTypesTree.Size = new System.Drawing.Size(150, 150);
      this.myTypesTree.TabIndex = 0;
      this.myTypesTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.myTypesTree_AfterSelect);
      // 
      // myImageList
      // 
      this.myImageList.ImageSize = new System.Drawing.Size(16, 16);
      this.myImageList.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // TypeBrowser
      // 
      this.Controls.Add(this.myTypesTree);
      this.Name = "TypeBrowser";
      this.ResumeLayout(false);

		}
		#endregion

    /// <summary>
    /// Listeners get empty event args and read the new selection through QualifiedName; the null
    /// check covers the case with no subscribers.
    /// </summary>
    private void myTypesTree_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e) {
      if (TypeChanged != null)
        TypeChanged(this, EventArgs.Empty);
    }
	}
}
