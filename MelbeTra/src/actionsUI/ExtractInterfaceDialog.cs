/*
 * A modal form that gathers the inputs for extracting an interface from a type: the new
 * interface's name and namespace, plus the base interfaces and members to include. The constructor
 * wraps the type's base interfaces and own members in one array and its base-class members in
 * another. UpdateMembers merges these into myCurrentMembers and hands the result to the member
 * list control. The Included flags live on those shared wrapper objects, so the list control,
 * Select All, Deselect All and the base-member checkbox all read and change the same state.
 * ValidateUI keeps OK enabled only while both text boxes hold acceptable text, and the public
 * properties turn the final state into the result.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Services;
using JetBrains.MelbeTra.Services.Refactoring.ExtractInterface;
using JetBrains.MelbeTra.Psi;

using JetBrains.MelbeTra.ProjectModel;

namespace MelbeTra.actionsUI
{
  public class ExtractInterfaceDialog : Form
  {
    /// <summary>
    /// Adapts one declared element for the member list control. Its only changing state is
    /// Included, which starts false, so every entry is unchecked when the dialog opens.
    /// </summary>
    private class DeclaredElementMemberInfo : IMemberInfo
    {
      private IDeclaredElement myDeclaredElement;
      private bool myIncluded;

      public DeclaredElementMemberInfo(IDeclaredElement declaredElement)
      {
        myDeclaredElement = declaredElement;
      }

      /// <summary>
      /// The tooltip, warning and error answers are constant, so no entry ever shows a tooltip, a
      /// warning or an error.
      /// </summary>
      public string ToolTip
      {
        get { return string.Empty; }
      }

      public IDeclaredElement DeclaredElement
      {
        get { return myDeclaredElement; }
      }

      public bool HasWarning
      {
        get { return false; }
      }

      public bool HasError
      {
        get { return false; }
      }

      /// <summary>
      /// The list is told that abstract options are unavailable, so these accessors are never
      /// expected to run.
      /// </summary>
      public bool MakeAbstract
      {
        get { throw new NotSupportedException(); }
        set { throw new NotSupportedException(); }
      }

      public bool Included
      {
        get
        {
          return myIncluded;
        }
        set
        {
          myIncluded = value;
        }
      }

      public bool CanChangeAbstract
      {
        get { return false; }
      }

      public bool CanHaveAbstract
      {
        get { return false; }
      }
    }


    private Button myCancelButton;
    private Button myOKButton;
    private Label label1;
    private TextBox myInterfaceNameTextBox;
    private Label label2;
    private Button mySelectAllButton;
    private Button myUnselectAllButton;
    private Label label3;
    private Button myBrowseNamespacesButton;
    private Panel myPanel;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;
    private TextBox myNamespaceTextBox;
    private MemberListTreeControl myListControl;
    /// <summary>
    /// Kept for the namespace browser, which needs the type's project.
    /// </summary>
    private ITypeElement myTypeElement;

    /// <summary>
    /// Walks the visible entries in order and keeps those that are checked and are members. Checked
    /// interface entries fail the type test here and are reported by SelectedInterfaces instead.
    /// </summary>
    public IOverridableMember[] SelectedMembers
    {
      get
      {
        ArrayList members = new ArrayList();
        for (int i = 0; i < myCurrentMembers.Count; i++)
        {
          // The list holds only DeclaredElementMemberInfo entries, so this cast always succeeds.
          DeclaredElementMemberInfo memberInfo = (DeclaredElementMemberInfo) myCurrentMembers[i];
          if (memberInfo.Included && memberInfo.DeclaredElement is IOverridableMember)
            members.Add((IOverridableMember) memberInfo.DeclaredElement);
        }
        // Passing the element type makes ToArray return a typed array. An empty selection gives an
        // empty array, not null.
        return (IOverridableMember[]) members.ToArray(typeof (IOverridableMember));
      }
    }

    public IInterface[] SelectedInterfaces
    {
      get
      {
        ArrayList interfaces = new ArrayList();
        for (int i = 0; i < myOwnMembers.Length; i++)
        {
          // This reads myCurrentMembers by the indexes of myOwnMembers. That works only because
          // UpdateMembers always puts myOwnMembers first, so base-class members are never scanned
          // here. Base interfaces sit at the front of myOwnMembers, but the type check still
          // filters them.
          DeclaredElementMemberInfo memberInfo = (DeclaredElementMemberInfo) myCurrentMembers[i];
          if (memberInfo.Included && memberInfo.DeclaredElement is IInterface)
            interfaces.Add((IInterface) memberInfo.DeclaredElement);
        }
        return (IInterface[]) interfaces.ToArray(typeof (IInterface));
      }
    }

    public string InterfaceName
    {
      get
      {
        // Reads both boxes when called, so the value reflects whatever the user typed last.
        return JetBrains.MelbeTra.Util.StringUtil.MakeFQName(myNamespaceTextBox.Text, myInterfaceNameTextBox.Text);
      }
    }
    /// <summary>
    /// Base interfaces come first, then the type's own members. The array is fixed after
    /// construction.
    /// </summary>
    private DeclaredElementMemberInfo[] myOwnMembers;
    /// <summary>
    /// Members inherited from base classes, shown only while the checkbox is checked.
    /// </summary>
    private DeclaredElementMemberInfo[] myMembersFromBase;
    private CheckBox myIncludeMembersFromBaseCheckbox;
    /// <summary>
    /// The entries now shown in the list. UpdateMembers rebuilds it, and the select buttons act on
    /// it.
    /// </summary>
    private ArrayList myCurrentMembers = new ArrayList();

    public ExtractInterfaceDialog(ITypeElement typeElement)
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();

      ArrayList ownMembers = new ArrayList();
      // Only supertypes whose element is an interface get an entry. A superclass fails this test,
      // and its members come from GetAllAvailableMembersFromBase instead. A null element also
      // fails the is test and is skipped.
      foreach(IDeclaredType superType in typeElement.GetSuperTypes())
      {
        ITypeElement superTypeElement = superType.GetTypeElement();
        if (superTypeElement is IInterface)
          ownMembers.Add(new DeclaredElementMemberInfo(superTypeElement));
      }

      // Build a list of own self members
      foreach(IOverridableMember member in ExtractInterfaceRefactoring.GetAllAvailableSelfMembers(typeElement))
        ownMembers.Add(new DeclaredElementMemberInfo(member));
      myOwnMembers = (DeclaredElementMemberInfo[])
        ownMembers.ToArray(typeof(DeclaredElementMemberInfo));

      // ToArray has already copied the entries, so clearing and reusing the list leaves
      // myOwnMembers intact.
      ownMembers.Clear();
      foreach(IOverridableMember member in ExtractInterfaceRefactoring.GetAllAvailableMembersFromBase(typeElement))
        ownMembers.Add(new DeclaredElementMemberInfo(member));
      myMembersFromBase = (DeclaredElementMemberInfo[])
        ownMembers.ToArray(typeof(DeclaredElementMemberInfo));

     

      // The as cast yields null for any type that is not a class, which disables the checkbox
      // below.
      IClass theClass = typeElement as IClass;
      // Base-class members are offered only for a class that has a superclass. Interfaces and
      // structs leave the box disabled.
      myIncludeMembersFromBaseCheckbox.Enabled = (theClass != null) &&
        (theClass.GetSuperClass() != null);

      myTypeElement = typeElement;
      // The list control has to exist before UpdateMembers, which assigns its MemberInfos.
      myListControl = new MemberListTreeControl(null);
      // The designer leaves the checkbox unchecked, so this first call shows only own entries.
      UpdateMembers();
      myListControl.Dock = DockStyle.Fill;
      myListControl.TabIndex = 6;
      myPanel.Controls.Add(myListControl);
      myPanel.TabStop = true;
      myPanel.TabIndex = 6;
      // This guard keeps the designer from formatting its own title string.
      if (!DesignMode)
      {
        // The designer title holds a {0} placeholder. After this formatting it is gone, so the
        // title cannot be formatted a second time.
        this.Text = string.Format(this.Text, DeclaredElementPresenter.KIND_QUALIFIED_NAME_PRESENTER.Format(typeElement));
      }

      // Suggests a default name, for example Foo becomes IFoo. Setting Text raises TextChanged,
      // which runs ValidateUI.
      myInterfaceNameTextBox.Text = "I" + typeElement.ShortName;
      // With no containing namespace the box stays empty, and ValidateUI accepts an empty
      // namespace.
      INamespace ns = typeElement.GetContainingNamespace();
      if (ns != null)
        myNamespaceTextBox.Text = ns.QualifiedName;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if (components != null) 
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ExtractInterfaceDialog));
      this.myCancelButton = new System.Windows.Forms.Button();
      this.myOKButton = new System.Windows.Forms.Button();
      this.label1 = new System.Windows.Forms.Label();
      this.myInterfaceNameTextBox = new System.Windows.Forms.TextBox();
      this.label2 = new System.Windows.Forms.Label();
      this.mySelectAllButton = new System.Windows.Forms.Button();
      this.myUnselectAllButton = new System.Windows.Forms.Button();
      this.label3 = new System.Windows.Forms.Label();
      this.myNamespaceTextBox = new System.Windows.Forms.TextBox();
      this.myBrowseNamespacesButton = new System.Windows.Forms.Button();
      this.myPanel = new System.Windows.Forms.Panel();
      this.myIncludeMembersFromBaseCheckbox = new System.Windows.Forms.CheckBox();
      this.SuspendLayout();
      // 
      // myCancelButton
      // 
      this.myCancelButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
      this.myCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.myCancelButton.Location = new System.Drawing.Point(360, 416);
      this.myCancelButton.Name = "myCancelButton";
      this.myCancelButton.TabIndex = 11;
      this.myCancelButton.Text = "Cancel";
      // 
      // myOKButton
      // 
      this.myOKButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
      this.myOKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.myOKButton.Location = new System.Drawing.Point(280, 416);
      this.myOKButton.Name = "myOKButton";
      this.myOKButton.TabIndex = 10;
      this.myOKButton.Text = "OK";
      this.myOKButton.Click += new System.EventHandler(this.myOKButton_Click);
      // 
      // label1
      // 
      this.label1.Location = new System.Drawing.Point(8, 8);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(216, 16);
      this.label1.TabIndex = 0;
      this.label1.Text = "&Name of the new interface:";
      // 
      // myInterfaceNameTextBox
      // 
      this.myInterfaceNameTextBox.Anchor = (System.Windows.Forms.AnchorStyles.Top | ( System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right ));
      this.myInterfaceNameTextBox.Location = new System.Drawing.Point(8, 24);
      this.myInterfaceNameTextBox.Name = "myInterfaceNameTextBox";
      this.myInterfaceNameTextBox.Size = new System.Drawing.Size(424, 20);
      this.myInterfaceNameTextBox.TabIndex = 1;
      this.myInterfaceNameTextBox.Text = "";
      this.myInterfaceNameTextBox.TextChanged += new System.EventHandler(this.myInterfaceNameTextBox_TextChanged);
      // 
      // label2
      // 
      this.label2.Location = new System.Drawing.Point(8, 120);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(224, 16);
      this.label2.TabIndex = 6;
      this.label2.Text = "&Select members to form the new interface:";
      // 
      // mySelectAllButton
      // 
      this.mySelectAllButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
      this.mySelectAllButton.Location = new System.Drawing.Point(328, 136);
      this.mySelectAllButton.Name = "mySelectAllButton";
      this.mySelectAllButton.Size = new System.Drawing.Size(104, 23);
      this.mySelectAllButton.TabIndex = 8;
      this.mySelectAllButton.Text = "S&elect All";
      this.mySelectAllButton.Click += new System.EventHandler(this.mySelectAllButton_Click);
      // 
      // myUnselectAllButton
      // 
      this.myUnselectAllButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
      this.myUnselectAllButton.Location = new System.Drawing.Point(328, 168);
      this.myUnselectAllButton.Name = "myUnselectAllButton";
      this.myUnselectAllButton.Size = new System.Drawing.Size(104, 23);
      this.myUnselectAllButton.TabIndex = 9;
      this.myUnselectAllButton.Text = "&Deselect All";
      this.myUnselectAllButton.Click += new System.EventHandler(this.myUnselectAllButton_Click);
      // 
      // label3
      // 
      this.label3.Location = new System.Drawing.Point(8, 56);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(184, 16);
      this.label3.TabIndex = 2;
      this.label3.Text = "N&amespace of the new interface:";
      // 
      // myNamespaceTextBox
      // 
      this.myNamespaceTextBox.Anchor = (System.Windows.Forms.AnchorStyles.Top | ( System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right ));
      this.myNamespaceTextBox.Location = new System.Drawing.Point(8, 72);
      this.myNamespaceTextBox.Name = "myNamespaceTextBox";
      this.myNamespaceTextBox.Size = new System.Drawing.Size(384, 20);
      this.myNamespaceTextBox.TabIndex = 3;
      this.myNamespaceTextBox.Text = "";
      this.myNamespaceTextBox.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
      // 
      // myBrowseNamespacesButton
      // 
      this.myBrowseNamespacesButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
      this.myBrowseNamespacesButton.Location = new System.Drawing.Point(400, 72);
      this.myBrowseNamespacesButton.Name = "myBrowseNamespacesButton";
      this.myBrowseNamespacesButton.Size = new System.Drawing.Size(32, 20);
      this.myBrowseNamespacesButton.TabIndex = 4;
      this.myBrowseNamespacesButton.Text = "...";
      this.myBrowseNamespacesButton.Click += new System.EventHandler(this.myBrowseNamespacesButton_Click);
      // 
      // myPanel
      // 
      this.myPanel.Location = new System.Drawing.Point(8, 136);
      this.myPanel.Name = "myPanel";
      this.myPanel.Size = new System.Drawing.Size(312, 272);
      this.myPanel.TabIndex = 7;
      // 
      // myIncludeMembersFromBaseCheckbox
      // 
      this.myIncludeMembersFromBaseCheckbox.Location = new System.Drawing.Point(8, 96);
      this.myIncludeMembersFromBaseCheckbox.Name = "myIncludeMembersFromBaseCheckbox";
      this.myIncludeMembersFromBaseCheckbox.Size = new System.Drawing.Size(216, 24);
      this.myIncludeMembersFromBaseCheckbox.TabIndex = 5;
      this.myIncludeMembersFromBaseCheckbox.Text = "&Include members from base classes";
      this.myIncludeMembersFromBaseCheckbox.CheckedChanged += new System.EventHandler(this.myIncludeMembersFromBaseCheckbox_CheckedChanged);
      // 
      // ExtractInterfaceDialog
      // 
      this.AcceptButton = this.myOKButton;
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.CancelButton = this.myCancelButton;
      this.ClientSize = new System.Drawing.Size(440, 446);
      this.Controls.Add(this.myIncludeMembersFromBaseCheckbox);
      this.Controls.Add(this.myPanel);
      this.Controls.Add(this.myBrowseNamespacesButton);
      this.Controls.Add(this.myNamespaceTextBox);
      this.Controls.Add(this.myInterfaceNameTextBox);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.myUnselectAllButton);
      this.Controls.Add(this.mySelectAllButton);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.myOKButton);
      this.Controls.Add(this.myCancelButton);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ExtractInterfaceDialog";
      this.ShowInTaskbar = false;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Extract Interface from {0}";
      this.Load += new System.EventHandler(this.ExtractInterfaceDialog_Load);
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// The button's DialogResult closes the form with OK, so this handler needs no body.
    /// </summary>
    private void myOKButton_Click(object sender, EventArgs e)
    {
    }

    private void myInterfaceNameTextBox_TextChanged(object sender, EventArgs e)
    {
      ValidateUI();
    }

    /// <summary>
    /// Wired to the namespace box in InitializeComponent, so editing either box revalidates.
    /// </summary>
    private void textBox1_TextChanged(object sender, EventArgs e)
    {
      ValidateUI();
    }

    private void ExtractInterfaceDialog_Load(object sender, EventArgs e)
    {
      // Validates once at load, because TextChanged may not have fired for every box.
      ValidateUI();
    }

    private void mySelectAllButton_Click(object sender, EventArgs e)
    {
      // This touches only myCurrentMembers, so base members hidden by the unchecked box keep their
      // previous flag.
      foreach(DeclaredElementMemberInfo memberInfo in myCurrentMembers)
        memberInfo.Included = true;
      // Included was set directly on the infos, so the control has to repaint to show the new
      // check marks.
      myListControl.Refresh();
    }

    private void myUnselectAllButton_Click(object sender, EventArgs e)
    {
      foreach (DeclaredElementMemberInfo memberInfo in myCurrentMembers)
        memberInfo.Included = false;
      myListControl.Refresh();
    }

    private void myBrowseNamespacesButton_Click(object sender, EventArgs e)
    {
      // This takes the project from the first declaration, so the type must have at least one
      // declaration.
      IProject project = myTypeElement.GetDeclarations()[0].GetContainingFile().ProjectItem.GetProject();
      NamespaceBrowserDialog namespaceBrowserDialog = new NamespaceBrowserDialog(project);
      namespaceBrowserDialog.Namespace = myNamespaceTextBox.Text;

      // The namespace changes only on OK. Cancel keeps the typed text.
      if (namespaceBrowserDialog.ShowDialog(this) == DialogResult.OK)
      {
        myNamespaceTextBox.Text = namespaceBrowserDialog.Namespace;
      }
    }

    /// <summary>
    /// This only switches OK on or off and shows no message. For example, a name that fails
    /// IsValidIdentifier disables OK whatever the namespace holds.
    /// </summary>
    private void ValidateUI()
    {
      // An empty namespace counts as valid and places the interface in the global namespace.
      bool validNamespace = ValidityChecker.IsValidNamespaceOrTypeName(myNamespaceTextBox.Text) ||
        (myNamespaceTextBox.Text.Length == 0);

      if (ValidityChecker.IsValidIdentifier(myInterfaceNameTextBox.Text) && validNamespace)
      {
        myOKButton.Enabled = true;
      }
      else
        myOKButton.Enabled = false;
    }

    /// <summary>
    /// Runs from the constructor and on each change of the base-member checkbox.
    /// </summary>
    private void UpdateMembers()
    {
      // The same info objects are re-added on every call, so Included flags survive toggling the
      // checkbox. Base members that are hidden keep their flag but are left out of
      // SelectedMembers.
      myCurrentMembers.Clear();
      // Own members must stay first in this list, because SelectedInterfaces depends on that
      // order.
      myCurrentMembers.AddRange(myOwnMembers);
      if (myIncludeMembersFromBaseCheckbox.Checked)
        myCurrentMembers.AddRange(myMembersFromBase);
      // Assigns a new array on each call so the control receives the new set, while the wrapper
      // objects inside it stay shared.
      myListControl.MemberInfos = (IMemberInfo[])
        myCurrentMembers.ToArray(typeof(IMemberInfo));
    }

    /// <summary>
    /// Toggling the box rebuilds the visible list without changing any Included flag.
    /// </summary>
    private void myIncludeMembersFromBaseCheckbox_CheckedChanged(object sender, EventArgs e)
    {
      UpdateMembers();
    }
  }
}
