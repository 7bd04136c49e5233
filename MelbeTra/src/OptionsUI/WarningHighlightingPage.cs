/*
 * Options page that lets the user turn warning highlighting on or off and choose, per warning
 * kind, whether it is hidden, shown as a warning or shown as an error. InitializeUI works on a
 * clone of the manager's current settings and builds the rows from an embedded XML resource. Edits
 * in the tree and the checkbox change only that clone, and OnOk hands it back to the settings
 * manager. InitializeUI therefore has to run before OnOk or the checkbox handler, since the
 * settings field is null until then.
 */
using System;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraTreeList.Handler;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.ViewInfo;
using DevExpress.Utils;

using JetBrains.MelbeTra.Util;

namespace MelbeTra.OptionsUI
{
  public class WarningHighlightingPage : System.Windows.Forms.UserControl, IOptionPage 
  {
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ImageList imageList1;
    private DevExpress.XtraTreeList.TreeList treeView;
    private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repositoryItemImageComboBox1;
    private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
    private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn2;
    private System.Windows.Forms.CheckBox checkBoxEnable;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.RichTextBox descriptionBox;
    private System.Windows.Forms.Label label2;
    /// <summary>
    /// Working copy owned by this page; the manager sees it only when OnOk assigns it.
    /// </summary>
    private JetBrains.MelbeTra.CodeInsight.Highlighting.HighlightingSettings myHighlightingSettings = null;
    /// <summary>
    /// Row objects bound to the tree; each item's ID equals its array index, which UpdatePreview
    /// relies on.
    /// </summary>
    private WarningHighlightingItem[] myDataSource = null;

    public WarningHighlightingPage()
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
    }

    protected override void Dispose( bool disposing )
    {
      if ( disposing )
      {
        if ( components != null ) 
          components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WarningHighlightingPage));
      this.imageList1 = new System.Windows.Forms.ImageList(this.components);
      this.treeView = new DevExpress.XtraTreeList.TreeList();
      this.treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
      this.treeListColumn2 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
      this.repositoryItemImageComboBox1 = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
      this.checkBoxEnable = new System.Windows.Forms.CheckBox();
      this.label1 = new System.Windows.Forms.Label();
      this.descriptionBox = new System.Windows.Forms.RichTextBox();
      this.label2 = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.treeView)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBox1)).BeginInit();
      this.SuspendLayout();
      // 
      // imageList1
      // 
      this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
      this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
      this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // treeView
      // 
      this.treeView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
      this.treeView.BehaviorOptions = ((DevExpress.XtraTreeList.BehaviorOptionsFlags)((((((((((((DevExpress.XtraTreeList.BehaviorOptionsFlags.CheckboxClickResponsive | DevExpress.XtraTreeList.BehaviorOptionsFlags.CancelUpdateCurrent) 
        | DevExpress.XtraTreeList.BehaviorOptionsFlags.PreserveTreeSelectionOnFilterChange) 
        | DevExpress.XtraTreeList.BehaviorOptionsFlags.PaintVertLinesToIcon) 
        | DevExpress.XtraTreeList.BehaviorOptionsFlags.KeepVerticesWhenCollapsing) 
        | DevExpress.XtraTreeList.BehaviorOptionsFlags.AllowTabSelection) 
        | DevExpress.XtraTreeList.BehaviorOptionsFlags.ExpandNodesOnSelection) 
        | DevExpress.XtraTreeList.BehaviorOptionsFlags.LookInNestedItems) 
        | DevExpress.XtraTreeList.BehaviorOptionsFlags.RecursiveCheck) 
        | DevExpress.XtraTreeList.BehaviorOptionsFlags.RecursiveCollapse) 
        | DevExpress.XtraTreeList.BehaviorOptionsFlags.RecursiveExpand) 
        | DevExpress.XtraTreeList.BehaviorOptionsFlags.Default)));
      this.treeView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.HotFlat;
      this.treeView.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
                                                                                            this.treeListColumn1,
                                                                                            this.treeListColumn2});
      this.treeView.Location = new System.Drawing.Point(0, 56);
      this.treeView.MenuOptions = DevExpress.XtraTreeList.MenuOptionsFlags.Default;
      this.treeView.Name = "treeView";
      this.treeView.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
                                                                                                      this.repositoryItemImageComboBox1});
      this.treeView.ShowButtonMode = DevExpress.XtraTreeList.ShowButtonModeEnum.Default;
      this.treeView.Size = new System.Drawing.Size(440, 96);
      this.treeView.Styles.AddReplace("FocusedCell", new DevExpress.Utils.ViewStyle("FocusedCell"));
      this.treeView.TabIndex = 3;
      this.treeView.ViewOptions = ((DevExpress.XtraTreeList.ViewOptionsFlags)((DevExpress.XtraTreeList.ViewOptionsFlags.ShowButtons | DevExpress.XtraTreeList.ViewOptionsFlags.ShowColumns)));
      this.treeView.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.treeView_FocusedNodeChanged);
      this.treeView.GetCustomNodeCellEdit += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(this.treeView_GetCustomNodeCellEdit);
      this.treeView.ShownEditor += new System.EventHandler(this.treeView_ShownEditor);
      // 
      // treeListColumn1
      // 
      this.treeListColumn1.Caption = "Category";
      this.treeListColumn1.FieldName = "Category";
      this.treeListColumn1.Name = "treeListColumn1";
      this.treeListColumn1.Options = DevExpress.XtraTreeList.Columns.ColumnOptions.CanFiltered;
      this.treeListColumn1.VisibleIndex = 0;
      // 
      // treeListColumn2
      // 
      this.treeListColumn2.Caption = "Value";
      this.treeListColumn2.FieldName = "Value";
      this.treeListColumn2.Name = "treeListColumn2";
      this.treeListColumn2.Options = ((DevExpress.XtraTreeList.Columns.ColumnOptions)(((DevExpress.XtraTreeList.Columns.ColumnOptions.NoSortOnHeaderClick | DevExpress.XtraTreeList.Columns.ColumnOptions.ShowInCustomizationForm) 
        | DevExpress.XtraTreeList.Columns.ColumnOptions.CanFiltered)));
      this.treeListColumn2.VisibleIndex = 1;
      this.treeListColumn2.Width = 140;
      // 
      // repositoryItemImageComboBox1
      // 
      this.repositoryItemImageComboBox1.AllowFocused = false;
      this.repositoryItemImageComboBox1.AutoHeight = false;
      this.repositoryItemImageComboBox1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                                                                                                              new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.repositoryItemImageComboBox1.Items.AddRange(new object[] {
                                                                      new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Do not show", "DONT_SHOW", 0),
                                                                      new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Show as warning", "AS_WARNING", 1),
                                                                      new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Show as error", "AS_ERROR", 2)});
      this.repositoryItemImageComboBox1.LargeImages = this.imageList1;
      this.repositoryItemImageComboBox1.Name = "repositoryItemImageComboBox1";
      this.repositoryItemImageComboBox1.SmallImages = this.imageList1;
      this.repositoryItemImageComboBox1.Style = new DevExpress.Utils.ViewStyle("ControlStyle", null, new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular), "", DevExpress.Utils.StyleOptions.StyleEnabled, true, false, false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.SystemColors.Window, System.Drawing.SystemColors.WindowText);
      this.repositoryItemImageComboBox1.StyleBorder = new DevExpress.Utils.ViewStyle("ControlStyleBorder", null, new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular), "", DevExpress.Utils.StyleOptions.StyleEnabled, false, false, false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.SystemColors.Control, System.Drawing.SystemColors.Control);
      // 
      // checkBoxEnable
      // 
      this.checkBoxEnable.Location = new System.Drawing.Point(0, 0);
      this.checkBoxEnable.Name = "checkBoxEnable";
      this.checkBoxEnable.Size = new System.Drawing.Size(224, 24);
      this.checkBoxEnable.TabIndex = 4;
      this.checkBoxEnable.Text = "Enable highlighting";
      this.checkBoxEnable.CheckedChanged += new System.EventHandler(this.checkBoxEnable_CheckedChanged);
      // 
      // label1
      // 
      this.label1.Location = new System.Drawing.Point(0, 32);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(264, 16);
      this.label1.TabIndex = 5;
      this.label1.Text = "Warning highlightings:";
      // 
      // descriptionBox
      // 
      this.descriptionBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right) 
        | System.Windows.Forms.AnchorStyles.Bottom)));
      this.descriptionBox.Location = new System.Drawing.Point(0, 184);
      this.descriptionBox.Name = "descriptionBox";
      this.descriptionBox.ReadOnly = true;
      this.descriptionBox.Size = new System.Drawing.Size(440, 152);
      this.descriptionBox.TabIndex = 6;
      this.descriptionBox.Text = "";
      // 
      // label2
      // 
      this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right) 
        | System.Windows.Forms.AnchorStyles.Bottom)));
      this.label2.Location = new System.Drawing.Point(0, 160);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(76, 16);
      this.label2.TabIndex = 7;
      this.label2.Text = "Description:";
      // 
      // WarningHighlightingPage
      // 
      this.Controls.Add(this.label2);
      this.Controls.Add(this.descriptionBox);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.checkBoxEnable);
      this.Controls.Add(this.treeView);
      this.Name = "WarningHighlightingPage";
      this.Size = new System.Drawing.Size(440, 336);
      ((System.ComponentModel.ISupportInitialize)(this.treeView)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBox1)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion

    // IOptionPage
    public void OnOk()
    {
      JetBrains.MelbeTra.CodeInsight.Highlighting.HighlightingSettingsManager.Instance.Settings = myHighlightingSettings;
    }

    public virtual void InitializeUI()
    {
      // Cloning lets the user abandon changes, because nothing reaches the manager unless OnOk
      // runs.
      this.myHighlightingSettings = (JetBrains.MelbeTra.CodeInsight.Highlighting.HighlightingSettings) JetBrains.MelbeTra.CodeInsight.Highlighting.HighlightingSettingsManager.Instance.Settings.Clone();
      this.checkBoxEnable.Checked = this.myHighlightingSettings.HighlightingEnabled;
      this.treeView.Enabled = this.myHighlightingSettings.HighlightingEnabled;
      this.descriptionBox.Enabled = this.myHighlightingSettings.HighlightingEnabled;      

      // Each Item element of the resource supplies a name attribute shown as the row text, a field
      // attribute naming a WarningHighlightingKind member, and one text or CDATA child holding the
      // description.
      Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("MelbeTra.windows.options.WarningHighlighting.xml"  );
      XmlDocument doc = new XmlDocument();
      doc.Load( stream );
      XmlNode root = doc.SelectSingleNode( "WarningHighlighting" );
      if ( root != null )
      {
        ArrayList list = new ArrayList();
        foreach ( XmlNode node in root.ChildNodes )
        {
          JetBrains.MelbeTra.Util.Logger.Assert( node.Name == "Item" );
          JetBrains.MelbeTra.Util.Logger.Assert( node.ChildNodes.Count == 1 );
          string s = "";
          // Any other child node type leaves the description empty.
          switch ( node.ChildNodes[ 0 ].NodeType )
          {
            case XmlNodeType.CDATA:
              s = node.ChildNodes[ 0 ].Value;
              break;
            case XmlNodeType.Text:
              s = node.ChildNodes[ 0 ].InnerText;
              break;
          }

          // Using list.Count as the ID numbers the items 0, 1, 2 in file order, matching their
          // positions in myDataSource.
          WarningHighlightingItem item = new WarningHighlightingItem( list.Count,
            ((XmlAttribute)node.Attributes[ "name" ]).Value,
            ((XmlAttribute)node.Attributes[ "field" ]).Value,
            this.myHighlightingSettings,
            s.Trim() );
          list.Add( item );
        }
        this.myDataSource = (WarningHighlightingItem[])list.ToArray( typeof( WarningHighlightingItem ) );
      }

      // If the resource has no WarningHighlighting root, the data source keeps its previous value,
      // which is null on the first call.
      this.treeView.DataSource = this.myDataSource;
      this.treeView.FullExpand();
    }

    public UserControl Control
    {
      get
      {
        return this;
      }
    }

    public void OnActivated(bool activated)
    {
      UpdatePreview();
    }

    void UpdatePreview()
    {
      // With no focused row, for example when the list is empty, the description is cleared.
      if (this.treeView.FocusedNode == null)
      {
        this.descriptionBox.Text = "";
        return;
      }

      WarningHighlightingItem item = this.myDataSource[treeView.FocusedNode.Id];
      // Descriptions beginning with the RTF header are loaded as formatted text; anything else is
      // shown verbatim.
      if (item.Description.StartsWith("{\\rtf1" ))
      {
        this.descriptionBox.Rtf = item.Description;
        return;
      }
      this.descriptionBox.Text = item.Description;
    }

    private void treeView_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
    {
      UpdatePreview();
    }

    private void treeView_GetCustomNodeCellEdit(object sender, DevExpress.XtraTreeList.GetCustomNodeCellEditEventArgs e)
    {
      // Column index 1 is Value, so only that column edits through the image combo; its item
      // values DONT_SHOW, AS_WARNING and AS_ERROR are the strings the Value setter parses.
      if ( e.Column.AbsoluteIndex == 1 )
        e.RepositoryItem = this.repositoryItemImageComboBox1;
    }

    /// <summary>
    /// One tree row, binding a display name and description to one warning kind in the shared
    /// working settings.
    /// </summary>
    private class WarningHighlightingItem
    {
      private string myName;
      private int myID;
      private string myFieldName;
      private JetBrains.MelbeTra.CodeInsight.Highlighting.HighlightingSettings mySettings;
      protected string myDescription="";

      public WarningHighlightingItem(int id, string name, string field,
        JetBrains.MelbeTra.CodeInsight.Highlighting.HighlightingSettings settings,
        string preview )
      {
        myID = id;
        myName = name;
        myDescription = preview;
        myFieldName = field;

        this.mySettings = settings;
      }

      public int ID
      {
        get
        {
          return this.myID;
        }
      }

      /// <summary>
      /// Every row returns -1, which matches no ID since IDs start at 0, so all rows sit at the top
      /// level.
      /// </summary>
      public int ParentID
      {
        get
        {
          return -1;
        }
      }

      public string Category
      {
        get
        {
          return this.myName;
        }
      }

      public string Description
      {
        get
        {
          return this.myDescription;
        }
      }

      /// <summary>
      /// Converts between strings and enums in both directions: the getter returns the current
      /// option's enum name so the combo can match its item value, and the setter parses the chosen
      /// string back. Enum.Parse throws ArgumentException if either name is not a member.
      /// </summary>
      public string Value
      {
        get
        {
          JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error.WarningHighlightingKind kind = (JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error.WarningHighlightingKind) Enum.Parse(typeof(JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error.WarningHighlightingKind), myFieldName );
          JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error.WarningHighlightingType value = 
            this.mySettings.GetWariningOption( kind );
          return value.ToString();
        }
        set
        {
          JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error.WarningHighlightingKind kind = (JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error.WarningHighlightingKind) Enum.Parse(typeof(JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error.WarningHighlightingKind), myFieldName );
          JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error.WarningHighlightingType type = (JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error.WarningHighlightingType) Enum.Parse(typeof(JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error.WarningHighlightingType), value );
          this.mySettings.SetWariningOption( kind, type );          
        }
      }
    }

    /// <summary>
    /// Writes straight into the working copy and greys out the tree and description while
    /// highlighting is off.
    /// </summary>
    private void checkBoxEnable_CheckedChanged(object sender, System.EventArgs e)
    {
      this.myHighlightingSettings.HighlightingEnabled = this.checkBoxEnable.Checked;
      this.treeView.Enabled = this.myHighlightingSettings.HighlightingEnabled;
      this.descriptionBox.Enabled = this.myHighlightingSettings.HighlightingEnabled;
    }

    private void treeView_ShownEditor(object sender, System.EventArgs e)
    {
      // additional spacing for combobox
      Rectangle r = treeView.ActiveEditor.Bounds;
      // Shifts the editor 2 pixels right and narrows it by 1, so bounds (10, 5, 100, 18) become
      // (12, 5, 99, 18).
      treeView.ActiveEditor.Bounds = new Rectangle( r.Left + 2, r.Top, r.Width - 1, r.Height );      
    }
  }
}
