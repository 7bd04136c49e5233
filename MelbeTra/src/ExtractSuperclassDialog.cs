/*
 * Lets the user choose a name, a namespace and a set of interfaces and members for a superclass
 * extracted from the class held by an ExtractSuperclassModel. The constructor wraps every
 * interface entry and member entry of the model in an IMemberInfo adapter, then hands that array
 * to a MemberListTreeControl docked inside a panel. The adapters read and write the Include and
 * MakeAbstract flags directly on the model entries, so the list and the three selection buttons
 * all change the same shared state. HasError, HasWarning and ToolTip are recomputed from the
 * current flags each time they are read. Edits to the name or namespace revalidate them and enable
 * or disable OK, and OK writes the combined qualified name back to the model.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using JetBrains.MelbeTra.Services.Refactoring.ExtractSuperclass;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources;

namespace MelbeTra
{
    public class ExtractSuperclassDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Shared with every adapter; the Include and MakeAbstract flags on its entries are the
        /// selection state this dialog edits.
        /// </summary>
        private readonly ExtractSuperclassModel myModel;

        /// <summary>
        /// Filled by BuildInfos with the interface rows first, then the member rows, each in model
        /// order; the same array feeds the list control and is walked by the selection buttons.
        /// </summary>
        private IMemberInfo[] myMemberInfos;

        #region MemberInfo implementations

        /// <summary>
        /// Row for an interface entry. Its dependents are the member entries returned by
        /// GetDependentEntries for that interface, and its only error is an included interface with
        /// an excluded dependent.
        /// </summary>
        private class InterfaceEntryMemberInfo : IMemberInfo
        {
            private ExtractSuperclassModel.InterfaceEntry myInterfaceEntry;
            private ExtractSuperclassModel myModel;

            public InterfaceEntryMemberInfo(ExtractSuperclassModel model,
                                            ExtractSuperclassModel.InterfaceEntry interfaceEntry)
            {
                myModel = model;
                myInterfaceEntry = interfaceEntry;
            }

            public string ToolTip
            {
                get
                {
                    // The text is non-empty only while HasError holds. Example: with dependents A
                    // (included) and B and C (excluded), it returns the message followed by "B,
                    // C.".
                    if (HasError)
                    {
                        string result = ResourcesMessages.GetMemberListHasImplementingMessage();
                        // Puts a comma before every name except the first, so the list has no
                        // leading separator.
                        bool first = true;
                        foreach (ExtractSuperclassModel.MemberEntry dependentEntry in
                            myModel.GetDependentEntries(myInterfaceEntry))
                        {
                            if (!dependentEntry.Include)
                            {
                                if (!first) result += ", ";
                                else first = false;

                                result += dependentEntry.Member.ShortName;
                            }
                        }
                        result += ".";
                        return result;
                    }
                    return string.Empty;
                }
            }

            public IDeclaredElement DeclaredElement
            {
                get { return myInterfaceEntry.Interface; }
            }

            public bool HasWarning
            {
                get { return false; }
            }

            public bool HasError
            {
                get
                {
                    // An excluded interface never reports an error, however its dependents are
                    // flagged.
                    if (!Included)
                        return false;
                    foreach (ExtractSuperclassModel.MemberEntry dependentEntry in
                        myModel.GetDependentEntries(myInterfaceEntry))
                        if (!dependentEntry.Include)
                            return true;
                    return false;
                }
            }

            public bool MakeAbstract
            {
                // Interface rows have no abstract option, and both accessors throw
                // NotSupportedException, so any read or write of this property on an interface row
                // fails.
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            public bool Included
            {
                get { return myInterfaceEntry.Include; }
                set { myInterfaceEntry.Include = value; }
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

        /// <summary>
        /// Row for a member entry. Besides the forward dependencies that the model reports, it
        /// needs the reverse direction: which interfaces and which members depend on this member.
        /// </summary>
        private class MemberEntryMemberInfo : IMemberInfo
        {
            private readonly ExtractSuperclassModel myModel;
            private readonly ExtractSuperclassModel.MemberEntry myMemberEntry;
            /// <summary>
            /// Interfaces whose dependent entries contain this member. The set is fixed in the
            /// constructor, but each interface's Include flag is read live.
            /// </summary>
            private ExtractSuperclassModel.InterfaceEntry[] myImplementedInterfaces;
            /// <summary>
            /// Members whose dependent entries contain this member, that is, the members that use
            /// it. Their Include and MakeAbstract flags are read live.
            /// </summary>
            private ExtractSuperclassModel.MemberEntry[] myUsedByMembers;

            public ExtractSuperclassModel.MemberEntry MemberEntry
            {
                get { return myMemberEntry; }
            }

            public MemberEntryMemberInfo(ExtractSuperclassModel model, ExtractSuperclassModel.MemberEntry memberEntry)
            {
                myMemberEntry = memberEntry;
                myModel = model;
                // Builds the reverse lookup by scanning every interface and every member and their
                // dependents, comparing entries by reference. This runs once per member row in
                // BuildInfos.
                ArrayList interfaceEntries = new ArrayList();
                ArrayList memberEntries = new ArrayList();
                foreach (ExtractSuperclassModel.InterfaceEntry interfaceEntry in myModel.InterfaceEntries)
                    foreach (ExtractSuperclassModel.MemberEntry member in myModel.GetDependentEntries(interfaceEntry))
                        if (member == myMemberEntry)
                            interfaceEntries.Add(interfaceEntry);
                foreach (ExtractSuperclassModel.MemberEntry member in myModel.MemberEntries)
                    foreach (ExtractSuperclassModel.MemberEntry dependentEntry in
                        myModel.GetDependentEntries(member))
                        if (dependentEntry == myMemberEntry)
                            memberEntries.Add(member);
                // ArrayList.ToArray(Type) returns an Array, so the cast gives the strongly typed
                // array kept in the field.
                myImplementedInterfaces =
                    (ExtractSuperclassModel.InterfaceEntry[]) interfaceEntries.ToArray(typeof (
                                                                                            ExtractSuperclassModel.
                                                                                                InterfaceEntry));
                myUsedByMembers =
                    (ExtractSuperclassModel.MemberEntry[]) memberEntries.ToArray(typeof (
                                                                                     ExtractSuperclassModel.
                                                                                         MemberEntry));
            }

            #region Implementation of IMemberInfo

            public IDeclaredElement DeclaredElement
            {
                get { return myMemberEntry.Member; }
            }

            public bool HasWarning
            {
                get
                {
                    if (!Included)
                    {
                        // && binds tighter than ||, so the test reads (static and public) or
                        // override. Excluded members of that kind only warn when an included
                        // member uses them.
                        if (myMemberEntry.Member.IsStatic && myMemberEntry.Member.GetAccessRights() ==
                                                             AccessRights.PUBLIC || myMemberEntry.Member.IsOverride)
                        {
                            foreach (ExtractSuperclassModel.MemberEntry memberEntry in myUsedByMembers)
                                if (memberEntry.Include) return true;
                        }
                    }
                    else
                    {
                        // For an included member, a warning comes from any excluded dependent that
                        // is public static or an override.
                        foreach (ExtractSuperclassModel.MemberEntry memberEntry in
                            myModel.GetDependentEntries(myMemberEntry))
                        {
                            if (!memberEntry.Include)
                            {
                                if (memberEntry.Member.IsStatic && memberEntry.Member.GetAccessRights() ==
                                                                   AccessRights.PUBLIC || memberEntry.Member.IsOverride)
                                    return true;
                            }
                        }
                    }
                    return false;
                }
            }

            /// <summary>
            /// Complements HasWarning: dependencies on public static or override members only warn,
            /// while other broken dependencies are errors.
            /// </summary>
            public bool HasError
            {
                get
                {
                    if (!Included)
                    {
                        // An excluded member that an included interface depends on is always an
                        // error, whatever its modifiers.
                        foreach (ExtractSuperclassModel.InterfaceEntry interfaceEntry in myImplementedInterfaces)
                            if (interfaceEntry.Include) return true;
                        if (!myMemberEntry.Member.IsStatic || myMemberEntry.Member.GetAccessRights() !=
                                                              AccessRights.PUBLIC)
                        {
                            if (!myMemberEntry.Member.IsOverride)
                            {
                                // An included user that is marked MakeAbstract does not count, so
                                // only a concrete included user of an excluded member is an error.
                                foreach (ExtractSuperclassModel.MemberEntry memberEntry in myUsedByMembers)
                                    if (memberEntry.Include && !memberEntry.MakeAbstract) return true;
                            }
                        }
                    }
                    else
                    {
                        // Marking this member abstract clears every dependency error it would
                        // otherwise raise while included.
                        if (!myMemberEntry.MakeAbstract)
                        {
                            foreach (ExtractSuperclassModel.MemberEntry entry in
                                myModel.GetDependentEntries(myMemberEntry))
                            {
                                if (!entry.Include)
                                {
                                    // Example: this member is included and concrete and uses an
                                    // excluded private field, which is an error; if that field
                                    // were public static or an override, it would only be a
                                    // warning.
                                    if (!entry.Member.IsStatic || entry.Member.GetAccessRights() != AccessRights.PUBLIC)
                                    {
                                        if (!entry.Member.IsOverride)
                                            return true;
                                    }
                                }
                            }
                        }
                    }
                    return false;
                }
            }

            public bool MakeAbstract
            {
                get { return myMemberEntry.MakeAbstract; }
                set { myMemberEntry.MakeAbstract = value; }
            }

            public bool Included
            {
                get { return myMemberEntry.Include; }
                set { myMemberEntry.Include = value; }
            }

            public bool CanChangeAbstract
            {
                // Members that are already abstract cannot have the abstract choice toggled.
                get { return !myMemberEntry.Member.IsAbstract; }
            }

            public bool CanHaveAbstract
            {
                // Only overridable, non-static members can be made abstract; the static check
                // rules out static overridable members too.
                get { return (myMemberEntry.Member is IOverridableMember && !(myMemberEntry.Member.IsStatic)); }
            }

            /// <summary>
            /// Builds up to three sections joined by "\r\n": the included interfaces this member
            /// implements, the included members that use it, and, when it is included and concrete,
            /// the excluded members it uses. It returns an empty string when no section applies.
            /// This runs independently of HasError, so it also appears for rows with no error.
            /// </summary>
            public string ToolTip
            {
                get
                {
                    string result = "";

                    ArrayList newInterfaces = new ArrayList();
                    foreach (ExtractSuperclassModel.InterfaceEntry interfaceEntry in myImplementedInterfaces)
                        if (interfaceEntry.Include) newInterfaces.Add(interfaceEntry);

                    if(newInterfaces.Count > 0)
                    {
                        result += ResourcesMessages.GetMemberListImplementsMessage();
                        bool first = true;
                        foreach (ExtractSuperclassModel.InterfaceEntry interfaceEntry in newInterfaces)
                        {
                            // Interface names are separated by ",\r\n" so each qualified name
                            // starts its own line, while member names use ", ".
                            if (!first) result += ",\r\n";
                            else first = false;
                            result += interfaceEntry.Interface.QualifiedName;
                        }
                        result += ".";

                    }
                        
                    ArrayList newMembers = new ArrayList();
                    foreach (ExtractSuperclassModel.MemberEntry memberEntry in myUsedByMembers)
                        if (memberEntry.Include)
                            newMembers.Add(memberEntry);
                    if (newMembers.Count > 0)
                    {
                        // The line break is added only when an earlier section was written, so the
                        // text never starts with a blank line.
                        if (result.Length > 0) result += "\r\n";
                        result += ResourcesMessages.GetMemberListIsUsedByMessage();
                        bool first = true;
                        foreach (ExtractSuperclassModel.MemberEntry memberEntry in newMembers)
                        {
                            if (!first) result += ", ";
                            else first = false;
                            result += memberEntry.Member.ShortName;
                        }
                        result += ".";
                    }

                    // Mirrors the included branch of HasError and HasWarning: dependents are
                    // listed only while this member stays included and concrete.
                    if (Included && !myMemberEntry.MakeAbstract)
                    {
                        ArrayList newDependents = new ArrayList();
                        foreach (ExtractSuperclassModel.MemberEntry memberEntry in myModel.GetDependentEntries(myMemberEntry))
                            if (!memberEntry.Include) newDependents.Add(memberEntry.Member);
                        if(newDependents.Count > 0)
                        {
                            if (result.Length > 0) result += "\r\n";
                            result += ResourcesMessages.GetMemberListUsesByMessage();
                            bool first = true;
                            foreach (ITypeMember member in newDependents)
                            {
                                if (!first) result += ", ";
                                else first = false;
                                result += member.ShortName;
                            }
                            result += ".";
                        }
                    }

                    

                    return result;
                }
            }

            #endregion
        }

        #endregion

        ///<summary>
        /// Required designer variable.
        ///</summary>
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox myClassNameTextbox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox myNamespaceTextbox;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// This control is not created in InitializeComponent; the constructor builds it and docks
        /// it inside myPanel.
        /// </summary>
        private MemberListTreeControl myMembersList;
        private System.Windows.Forms.Button myOKButton;
        private System.Windows.Forms.Button myCancelButton;
        private System.Windows.Forms.Button myBrowseNamespaceButton;
        private System.Windows.Forms.Panel myPanel;
        private System.Windows.Forms.Button mySelectAllButton;
        private System.Windows.Forms.Button myUnselectAllButton;
        private System.Windows.Forms.Button mySelectAllPublicButton;
        private System.Windows.Forms.Label myIntroductionLabel;

        #region Constructor/Destructor

        /// <summary>
        /// The order matters: BuildInfos must fill myMemberInfos before the list receives it, and
        /// InitializeComponent must create myPanel and the label before they are used.
        /// </summary>
        public ExtractSuperclassDialog(ExtractSuperclassModel model)
        {
            myModel = model;

            BuildInfos();

            //
            // Required for Windows Form Designer support
            // 
            InitializeComponent();
            // The title is passed to the list control for the column that shows the MakeAbstract
            // choice.
            myMembersList = new MemberListTreeControl(ResourcesMessages.GetExtractSuperclassDialogMakeAbstractColumnTitle());
            myMembersList.MemberInfos = myMemberInfos;
            myMembersList.Dock = DockStyle.Fill;
            myPanel.Controls.Add(myMembersList);

            // The designer text contains a {0} placeholder, which is filled with the kind and
            // qualified name of the source class.
            if (!DesignMode)
                myIntroductionLabel.Text = string.Format(
                    myIntroductionLabel.Text,
                    DeclaredElementPresenter.KIND_QUALIFIED_NAME_PRESENTER.Format(myModel.Class));

            // These text assignments run before the TextChanged handlers are attached, so they do
            // not trigger validation; the explicit ValidateUI call at the end sets the starting
            // state of OK.
            myClassNameTextbox.Text = myModel.SuperclassName;
            INamespace mynamespace = myModel.Class.GetContainingNamespace();
            // A class with no containing namespace leaves the namespace box empty, which
            // validation accepts.
            if (mynamespace != null)
            {
                myNamespaceTextbox.Text = mynamespace.QualifiedName;
            }

            myClassNameTextbox.TextChanged += MyClassNameTextbox_OnTextChanged;
            myNamespaceTextbox.TextChanged += MyNamespaceTextbox_OnTextChanged;
            myBrowseNamespaceButton.Click += MyBrowseNamespaceButton_OnClick;
            myOKButton.Click += MyOkButton_OnClick;

            ValidateUI();
        }

        private void MyOkButton_OnClick(object sender, EventArgs e)
        {
            // Runs on Click. The button's DialogResult of OK, set in the designer, is what closes
            // the form.
            myModel.SuperclassName = StringUtil.MakeFQName(myNamespaceTextbox.Text, myClassNameTextbox.Text);
        }

        private void MyBrowseNamespaceButton_OnClick(object sender, EventArgs e)
        {
            // Takes the project from the class's first declaration, so the class must have at
            // least one declaration for index 0 to exist.
            JetBrains.MelbeTra.ProjectModel.IProject project = myModel.Class.GetDeclarations()[0].GetContainingFile().ProjectItem.GetProject();
            NamespaceBrowserDialog dlg = new NamespaceBrowserDialog(project);
            dlg.Namespace = myNamespaceTextbox.Text;
            // Only an OK result overwrites the text, and the assignment raises TextChanged, which
            // revalidates.
            if (dlg.ShowDialog(this) == DialogResult.OK)
                myNamespaceTextbox.Text = dlg.Namespace;
        }

        private void MyNamespaceTextbox_OnTextChanged(object sender, EventArgs e)
        {
            ValidateUI();
        }

        private void MyClassNameTextbox_OnTextChanged(object sender, EventArgs e)
        {
            ValidateUI();
        }

        /// <summary>
        /// OK is enabled only when the class name is a valid identifier and the namespace is empty
        /// or a valid namespace or type name. For example, "Base" with an empty namespace enables
        /// OK.
        /// </summary>
        private void ValidateUI()
        {
            if (!ValidityChecker.IsValidIdentifier(myClassNameTextbox.Text))
            {
                myOKButton.Enabled = false;
                return;
            }
            if (myNamespaceTextbox.Text.Length > 0)
            {
                if (!ValidityChecker.IsValidNamespaceOrTypeName(myNamespaceTextbox.Text))
                {
                    myOKButton.Enabled = false;
                    return;
                }
            }
            myOKButton.Enabled = true;
        }

        /// <summary>
        /// Each MemberEntryMemberInfo constructor scans the whole model, so building the rows grows
        /// with members times dependencies.
        /// </summary>
        private void BuildInfos()
        {
            ArrayList result = new ArrayList();
            foreach (ExtractSuperclassModel.InterfaceEntry entry in myModel.InterfaceEntries)
                result.Add(new InterfaceEntryMemberInfo(myModel, entry));
            foreach (ExtractSuperclassModel.MemberEntry entry in myModel.MemberEntries)
                result.Add(new MemberEntryMemberInfo(myModel, entry));
            myMemberInfos = (IMemberInfo[]) result.ToArray(typeof (IMemberInfo));
        }

        ///<summary>
        /// Clean up any resources being used.
        ///</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// The member list is absent here: myPanel at (8,144) reserves its space. The three
        /// selection-button click handlers are wired here, while the name, namespace, browse and OK
        /// handlers are wired in the constructor.
        /// </summary>
        private void InitializeComponent() 
        {
            System.Resources.ResourceManager resources =
                new System.Resources.ResourceManager(typeof (ExtractSuperclassDialog));
            this.label1 = new System.Windows.Forms.Label();
            this.myClassNameTextbox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.myNamespaceTextbox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.myOKButton = new System.Windows.Forms.Button();
            this.myCancelButton = new System.Windows.Forms.Button();
            this.myBrowseNamespaceButton = new System.Windows.Forms.Button();
            this.myPanel = new System.Windows.Forms.Panel();
            this.mySelectAllButton = new System.Windows.Forms.Button();
            this.myUnselectAllButton = new System.Windows.Forms.Button();
            this.mySelectAllPublicButton = new System.Windows.Forms.Button();
            this.myIntroductionLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 32);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(288, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "&Name of the extracted class:";
            // 
            // myClassNameTextbox
            // 
            this.myClassNameTextbox.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.myClassNameTextbox.Location = new System.Drawing.Point(8, 48);
            this.myClassNameTextbox.Name = "myClassNameTextbox";
            this.myClassNameTextbox.Size = new System.Drawing.Size(464, 20);
            this.myClassNameTextbox.TabIndex = 1;
            this.myClassNameTextbox.Text = "";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 80);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(304, 16);
            this.label2.TabIndex = 2;
            this.label2.Text = "N&amespace of the extracted class:";
            // 
            // myNamespaceTextbox
            // 
            this.myNamespaceTextbox.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.myNamespaceTextbox.Location = new System.Drawing.Point(8, 96);
            this.myNamespaceTextbox.Name = "myNamespaceTextbox";
            this.myNamespaceTextbox.Size = new System.Drawing.Size(430, 20);
            this.myNamespaceTextbox.TabIndex = 3;
            this.myNamespaceTextbox.Text = "";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 128);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(320, 16);
            this.label3.TabIndex = 5;
            this.label3.Text = "&Select members to form the extracted class:";
            // 
            // myOKButton
            // 
            this.myOKButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.myOKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.myOKButton.Location = new System.Drawing.Point(320, 432);
            this.myOKButton.Name = "myOKButton";
            this.myOKButton.TabIndex = 10;
            this.myOKButton.Text = "OK";
            // 
            // myCancelButton
            // 
            this.myCancelButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.myCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.myCancelButton.Location = new System.Drawing.Point(400, 432);
            this.myCancelButton.Name = "myCancelButton";
            this.myCancelButton.TabIndex = 11;
            this.myCancelButton.Text = "Cancel";
            // 
            // myBrowseNamespaceButton
            // 
            this.myBrowseNamespaceButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.myBrowseNamespaceButton.Location = new System.Drawing.Point(440, 96);
            this.myBrowseNamespaceButton.Name = "myBrowseNamespaceButton";
            this.myBrowseNamespaceButton.Size = new System.Drawing.Size(32, 20);
            this.myBrowseNamespaceButton.TabIndex = 4;
            this.myBrowseNamespaceButton.Text = "...";
            // 
            // myPanel
            // 
            this.myPanel.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.myPanel.Location = new System.Drawing.Point(8, 144);
            this.myPanel.Name = "myPanel";
            this.myPanel.Size = new System.Drawing.Size(352, 280);
            this.myPanel.TabIndex = 6;
            // 
            // mySelectAllButton
            // 
            this.mySelectAllButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.mySelectAllButton.Location = new System.Drawing.Point(368, 144);
            this.mySelectAllButton.Name = "mySelectAllButton";
            this.mySelectAllButton.Size = new System.Drawing.Size(104, 23);
            this.mySelectAllButton.TabIndex = 7;
            this.mySelectAllButton.Text = "S&elect All";
            this.mySelectAllButton.Click += new System.EventHandler(this.mySelectAllButton_Click);
            // 
            // myUnselectAllButton
            // 
            this.myUnselectAllButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.myUnselectAllButton.Location = new System.Drawing.Point(368, 208);
            this.myUnselectAllButton.Name = "myUnselectAllButton";
            this.myUnselectAllButton.Size = new System.Drawing.Size(104, 23);
            this.myUnselectAllButton.TabIndex = 9;
            this.myUnselectAllButton.Text = "&Deselect All";
            this.myUnselectAllButton.Click += new System.EventHandler(this.myUnselectAllButton_Click);
            // 
            // mySelectAllPublicButton
            // 
            this.mySelectAllPublicButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.mySelectAllPublicButton.Location = new System.Drawing.Point(368, 176);
            this.mySelectAllPublicButton.Name = "mySelectAllPublicButton";
            this.mySelectAllPublicButton.Size = new System.Drawing.Size(104, 23);
            this.mySelectAllPublicButton.TabIndex = 8;
            this.mySelectAllPublicButton.Text = "Se&lect All Public";
            this.mySelectAllPublicButton.Click += new System.EventHandler(this.mySelectAllPublicButton_Click);
            // 
            // myIntroductionLabel
            // 
            this.myIntroductionLabel.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.myIntroductionLabel.AutoSize = true;
            this.myIntroductionLabel.Location = new System.Drawing.Point(8, 8);
            this.myIntroductionLabel.Name = "myIntroductionLabel";
            this.myIntroductionLabel.Size = new System.Drawing.Size(142, 16);
            this.myIntroductionLabel.TabIndex = 13;
            this.myIntroductionLabel.Text = "Extract superclass from {0}.";
            // 
            // ExtractSuperclassDialog
            // 
            this.AcceptButton = this.myOKButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.myCancelButton;
            this.ClientSize = new System.Drawing.Size(480, 462);
            this.Controls.Add(this.myIntroductionLabel);
            this.Controls.Add(this.mySelectAllPublicButton);
            this.Controls.Add(this.myUnselectAllButton);
            this.Controls.Add(this.mySelectAllButton);
            this.Controls.Add(this.myPanel);
            this.Controls.Add(this.myBrowseNamespaceButton);
            this.Controls.Add(this.myCancelButton);
            this.Controls.Add(this.myOKButton);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.myNamespaceTextbox);
            this.Controls.Add(this.myClassNameTextbox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon) (resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExtractSuperclassDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Extract Superclass";
            this.Load += new System.EventHandler(this.ExtractSuperclassDialog_Load);
            this.ResumeLayout(false);
        }
        #endregion

        #region Event handlers

        private void ExtractSuperclassDialog_Load(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Includes every row, interface rows too. Refresh redraws the list so the recomputed error
        /// and warning states appear.
        /// </summary>
        private void mySelectAllButton_Click(object sender, System.EventArgs e)
        {
            foreach (IMemberInfo memberInfo in myMemberInfos)
                memberInfo.Included = true;
            myMembersList.Refresh();
        }

        /// <summary>
        /// Only member rows with PUBLIC access are switched on; interface rows and non-public
        /// members keep their current flag rather than being cleared.
        /// </summary>
        private void mySelectAllPublicButton_Click(object sender, System.EventArgs e)
        {
            foreach (IMemberInfo memberInfo in myMemberInfos)
            {
                MemberEntryMemberInfo mi = memberInfo as MemberEntryMemberInfo;
                if (mi != null && mi.MemberEntry.Member.GetAccessRights() == AccessRights.PUBLIC)
                    memberInfo.Included = true;
            }
            myMembersList.Refresh();
        }

        private void myUnselectAllButton_Click(object sender, System.EventArgs e)
        {
            // Clears every row, interfaces included, without touching MakeAbstract flags.
            foreach (IMemberInfo memberInfo in myMemberInfos)
                memberInfo.Included = false;
            myMembersList.Refresh();
        }

        #endregion

    }
}
