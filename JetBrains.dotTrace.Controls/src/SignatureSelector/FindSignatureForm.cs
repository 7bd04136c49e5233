/*
 * Provides a "Find Function" dialog that lists namespaces, classes and functions whose names match
 * the typed text. Each text change reruns UpdateState. UpdateState escapes the input into a regex,
 * asks the namespace tree for matches, sorts them and keeps fewer than 100. It then builds
 * rich-text rows with the matched part in bold. Enter or a double-click on a function closes the
 * dialog with Result set. On a namespace or class, it drills down by typing the name plus ".". The
 * test fixture feeds a series of inputs to the form, checks every row and writes the lists to a
 * file for comparison.
 */
namespace JetBrains.dotTrace.Controls.SignatureSelector
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    using DevExpress.XtraTreeList;
    using NUnit.Framework;
    using JetBrains.dotTrace.Resources;
    using JetBrains.UI.RichText;
    using JetBrains.dotTrace.SnapShotTree;
    using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;
    using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
    using SSTree.Signature;
    using JetBrains.MelbeTra.Shell.Progress;
    using JetBrains.dotTrace.Utils.Agregations;


    /// <summary>
    /// Gold-file test: the list dumps for each typed input are written to TempFileName, and
    /// CheckResult compares them.
    /// </summary>
    [TestFixture]
    public class FindSignatureTest : JetBrains.dotTrace.Utils.TestUtils.BaseTestWithGold
    {
        protected override String RelativeTestPath
        {
            get { return "golds/Controls/SignatureSelector"; }
        }

        [Test]
        public void FindSignatureSimpleTest()
        {
            // Fixes number and case formatting so the dumped output does not vary with the
            // machine's culture.
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            SnapShotTree.UniversalSnapShotFile.UniversalSnapShotFile sf = SnapShotTree.UniversalSnapShotFile.UniversalSnapShotFile.LoadWithoutProgressWindow(
                Path.Combine(JetBrains.dotTrace.Utils.TestUtils.BaseTest.BaseTestPath, 
                "TestSnapShot.jbprof"));
            AvaliableSignatures avaliableSignature = 
                new AvaliableSignatures(new SnapshotMetaNode(new SnapShotNode[] { sf.RootNode }));

            avaliableSignature.UpdateCache(NullProgressIndicator.INSTANCE);
            FindSignatureForm findSignatureForm = new FindSignatureForm(avaliableSignature);
            findSignatureForm.Show();

            StreamWriter writer = new StreamWriter(TempFileName);
            try
            {
                DumpFormState(findSignatureForm, writer);

                // Each assignment raises TextChanged, which rebuilds the list synchronously before
                // the dump.
                findSignatureForm.TextBox.Text = "jet";
                DumpFormState(findSignatureForm, writer);

                findSignatureForm.TextBox.Text = "JetBrains.";
                DumpFormState(findSignatureForm, writer);

                findSignatureForm.TextBox.Text = "JetBrains.Profiler";
                DumpFormState(findSignatureForm, writer);

                findSignatureForm.TextBox.Text = "JetBrains.Profiler.";
                DumpFormState(findSignatureForm, writer);

                findSignatureForm.TextBox.Text = "cctor";
                DumpFormState(findSignatureForm, writer);

                findSignatureForm.TextBox.Text = "form";
                DumpFormState(findSignatureForm, writer);
            }
            finally
            {
                if (writer != null) writer.Close();
            }
            findSignatureForm.Close();
            
            CheckResult();
        }

        /// <summary>
        /// Checks the list, then writes each row's displayed text and node name, followed by a
        /// separator line.
        /// </summary>
        private void DumpFormState(FindSignatureForm form, StreamWriter writer)
        {
            CheckFormState(form);

            foreach (IPopupListItemDescriptor item in form.SignatureList.Items )
            {
                PopupListItemDescriptor descriptor = (PopupListItemDescriptor) item;
                writer.WriteLine(descriptor.PresentableText.Text);
                NamespaceTreeNode nodo = (NamespaceTreeNode) descriptor.Tag;
                writer.WriteLine(nodo.Name);
            }
            writer.WriteLine("<end_of_list>");
        }

        private void CheckFormState(FindSignatureForm form)
        {
            string text = form.TextBox.Text.ToLower();
            foreach (IPopupListItemDescriptor item in form.SignatureList.Items )
            {
                PopupListItemDescriptor descriptor = (PopupListItemDescriptor) item;
                NamespaceTreeNode nodo = (NamespaceTreeNode) descriptor.Tag;
                // Each listed name must contain the typed text as a plain, case-insensitive
                // substring.
                if (nodo.Name.ToLower().IndexOf(text) == -1)
                {
                    Console.Out.WriteLine(nodo.Name + " contains " + text);
                    Assert.Fail();
                }
            }
        }
    }
    
    public class FindSignatureForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox myTextBox;
        private SignatureList mySignatureList;
        /// <summary>
        /// Null until a function row is chosen.
        /// </summary>
        private FunctionSignature myResult;

        public FunctionSignature Result { get { return myResult; } }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Panel panel7;

        private IAvaliableSignatures myAvaliableSignature;


        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public FindSignatureForm(IAvaliableSignatures avaliableSignatures)
        {
            Icon = IconsResources.FindFunctionIcon;
            mySignatureList = new SignatureList();
            // The list is created before InitializeComponent, and events are wired after it, so
            // the designer code runs with no handlers attached.
            InitializeComponent();

            myTextBox.KeyDown += new KeyEventHandler(OnKeyDown);
            myTextBox.TextChanged += new EventHandler(myTextBox_TextChanged);

            myAvaliableSignature = avaliableSignatures;
            panel1.Controls.Add(mySignatureList.InnerTreeControl);
            mySignatureList.InnerTreeControl.BringToFront();
            mySignatureList.InnerTreeControl.TabStop = false;
            mySignatureList.InnerTreeControl.Dock = DockStyle.Fill;
            // The text box keeps focus so typing never stops. The list is therefore never
            // tab-stopped or focused.
            mySignatureList.InnerTreeControl.GotFocus += new EventHandler( OnSignatureListGotFocus );
            mySignatureList.InnerTreeControl.BehaviorOptions |= BehaviorOptionsFlags.NoExpandOnCtrlClick;
            // The list almost never holds focus, so its unfocused selection style is made to look
            // like the focused one to keep the selected row visible.
            mySignatureList.InnerTreeControl.Appearance.HideSelectionRow.Assign( mySignatureList.InnerTreeControl.Appearance.SelectedRow );
            // Must come after myAvaliableSignature is set, because UpdateState reads its namespace
            // tree. It fills the list for the empty text before the first keystroke.
            UpdateState();

            mySignatureList.InnerTreeControl.DoubleClick += new EventHandler(OnFunctionListDoubleClick);
        }

        private void OnSignatureListGotFocus( object sender, EventArgs e )
        {
            myTextBox.Focus();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                    components.Dispose();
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
            this.myTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel7 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.panel6 = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.panel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // myTextBox
            // 
            this.myTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.myTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.myTextBox.Location = new System.Drawing.Point(8, 24);
            this.myTextBox.Name = "myTextBox";
            this.myTextBox.Size = new System.Drawing.Size(476, 20);
            this.myTextBox.TabIndex = 0;
            this.myTextBox.Text = "";
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(492, 24);
            this.label1.TabIndex = 2;
            this.label1.Text = "  Enter class or function name:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel7);
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 45);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(492, 247);
            this.panel1.TabIndex = 3;
            // 
            // panel7
            // 
            this.panel7.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel7.Location = new System.Drawing.Point(8, 239);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(476, 8);
            this.panel7.TabIndex = 5;
            // 
            // panel3
            // 
            this.panel3.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(8, 247);
            this.panel3.TabIndex = 4;
            // 
            // panel2
            // 
            this.panel2.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel2.Location = new System.Drawing.Point(484, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(8, 247);
            this.panel2.TabIndex = 3;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.myTextBox);
            this.panel4.Controls.Add(this.panel6);
            this.panel4.Controls.Add(this.panel5);
            this.panel4.Controls.Add(this.label1);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel4.Location = new System.Drawing.Point(0, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(492, 45);
            this.panel4.TabIndex = 4;
            // 
            // panel6
            // 
            this.panel6.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel6.Location = new System.Drawing.Point(484, 24);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(8, 21);
            this.panel6.TabIndex = 6;
            // 
            // panel5
            // 
            this.panel5.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel5.Location = new System.Drawing.Point(0, 24);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(8, 21);
            this.panel5.TabIndex = 5;
            // 
            // FindSignatureForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(492, 292);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(450, 300);
            this.Name = "FindSignatureForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Find Function";
            this.Load += new System.EventHandler(this.FindSignatureForm_Load);
            this.panel1.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Attached to the text box. Navigation keys move the list selection instead of the caret.
        /// </summary>
        public void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down
                || e.KeyCode == Keys.PageUp || e.KeyCode == Keys.PageDown)
            {
                mySignatureList.OnKeyDown( sender, e );
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Enter)
            {
                ProcessSelectedNode();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                Close();
            }
        }

        /// <summary>
        /// Does nothing when no row is selected.
        /// </summary>
        private void ProcessSelectedNode()
        {
            PopupListItemDescriptor descriptor = mySignatureList.Selection;
            if ( descriptor == null ) return;
            NamespaceTreeNode node = (NamespaceTreeNode) descriptor.Tag;
            if (node.IsLeaf())
            {
                myResult = node.Signature;
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                // Setting the text fires TextChanged, so the list is rebuilt for the drilled-down
                // prefix. Choosing namespace "JetBrains" gives "JetBrains.". The caret is then put
                // at the end for further typing.
                myTextBox.Text = node.Name + ".";
                myTextBox.SelectionStart = myTextBox.Text.Length;
            }
        }

        private void OnFunctionListDoubleClick(object sender, EventArgs e)
        {
            IAbstractTreeNode coordNode = mySignatureList.InnerTreeControl.GetNodeByCoords(
                mySignatureList.InnerTreeControl.PointToClient(MousePosition));

            IAbstractTreeNode focusedNode = (DevExpressTreeNode) mySignatureList.InnerTreeControl.FocusedNode;
            // Acts only when the double-click lands on the focused row. A click on empty space or
            // on another row is ignored.
            if (focusedNode == coordNode)
            {
                ProcessSelectedNode();
            }
        }

        private void UpdateState()
        {
            NamespaceTree tree = myAvaliableSignature.NamespaceTree;
            string input = myTextBox.Text;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < input.Length; ++i) {
                char c = input[i];
                if (char.IsLetterOrDigit(c)) {
                    sb.Append(c);
                } else {
                    // Uppercase hex padded to four digits: '.' (0x2E) becomes "002E" and a space
                    // becomes "0020". A UTF-16 char never needs more than four digits.
                    string s = ((int)c).ToString("X");
                    while (s.Length < 4) s = "0" + s;
                    sb.Append("\\u" + s);
                }
            }

            Regex regex = new Regex(sb.ToString(), RegexOptions.Compiled | RegexOptions.IgnoreCase);
            ICollection matches = tree.GetMatches(regex, 100000);
            NamespaceTreeNode[] matchesArray = new NamespaceTreeNode[matches.Count];
            matches.CopyTo(matchesArray, 0);

            // Sorting comes before the cap below, so the comparer decides which rows survive.
            Array.Sort(matchesArray, new NameSpaceTreeNodeComparer());

            ArrayList list = new ArrayList();
            int matchCnt = 0;
            foreach (NamespaceTreeNode node in matchesArray) {
                matchCnt++;
                // The counter increases before the test, so the loop stops on the 100th node and
                // at most 99 nodes are shown. Skipped empty names still count.
                if (matchCnt == 100) break;
                string name = node.Name;
                // A function row is named by its qualified class and function name, not by the
                // node name.
                if (node.IsLeaf()) name = node.Signature.QualifiedClassName + "." + node.Signature.FunctionName;

                if (name == "") continue;
                
                int idx = name.LastIndexOf(".");
                string s = name;
                string className = "";
                if (idx != -1)
                {
                    // A name part that starts with a dot stays whole. In "A.B..ctor" the last dot
                    // is at 4, but the one at 3 comes first, so s is ".ctor" and className is
                    // "A.B".
                    if (idx != 0 && name[idx - 1] == '.')
                    {
                        idx--;
                    }
                    s = name.Substring(idx + 1);
                    className = name.Substring(0, idx);
                }
                string tsf = sb.ToString();
                idx = sb.ToString().LastIndexOf("\\u002E");
                if (idx != -1)
                {
                    if (idx >= 6 && sb.ToString().Substring(idx - 6, 6) == "\\u002E")
                    {
                        idx -= 6;
                    }
                    tsf = sb.ToString().Substring(idx + 6);
                }
                regex = new Regex( tsf, RegexOptions.IgnoreCase );
                RichText richText = CreateRichText(regex, s, false );
                // Function rows show their parameters unhighlighted. A non-empty container name
                // follows in gray as " (in X)".
                if (node.IsLeaf()) richText.Append(" ("+node.Signature.Parameters+")", ourRegular );
                RichText richText2 = new RichText( className, new RichTextParameters( ourListFont, ourGrayRegular ) );

                if( richText2.Length != 0 )
                {
                    richText.Append( " (in ", ourGrayRegular );
                    richText.Append( richText2 );
                    richText.Append( ")", ourGrayRegular );
                }

                PopupListItemDescriptor descriptor = new PopupListItemDescriptor( richText );
                // The icon shows the kind: method for leaves, class for class nodes, and namespace
                // for anything else.
                if( node.IsLeaf() )
                {
                    descriptor.Image = IconsResources.MethodImage;
                }
                else if( node.IsClass )
                {
                    descriptor.Image = IconsResources.ClassImage;
                }
                else
                {
                    descriptor.Image = IconsResources.NamespaceImage;
                }

                descriptor.Tag = node;
                list.Add( descriptor );
            }

            PopupListItemDescriptor[] itemDescriptors = new PopupListItemDescriptor[list.Count];
            list.CopyTo(itemDescriptors, 0);

            mySignatureList.UpdateList( itemDescriptors );
        }

        /// <summary>
        /// Splits str into runs, with regex matches in bold and the gaps between them regular. The
        /// regex "pro" on "ProfilerProxy" gives "Pro" bold, "filer" regular, "Pro" bold and "xy"
        /// regular. isGray picks the gray styles, though the only call in this file passes false.
        /// </summary>
        private static RichText CreateRichText(Regex regex, string str, bool isGray )
        {
            MatchCollection collection = regex.Matches( str );
            if( collection.Count > 0 )
            {
                RichText richText = new RichText( "", new RichTextParameters( ourListFont, ourRegular ) );
                int sourceIndex = 0;
                foreach( Match match in collection )
                {
                    int matchIndex = match.Index;
                    int matchLength = match.Length;
                    // A match that starts before the text already consumed is clipped to start at
                    // sourceIndex, with its length shortened by the same amount.
                    if( sourceIndex >= match.Index )
                    {
                        matchIndex = sourceIndex;
                        matchLength -= ( matchIndex - match.Index );
                    }
                    richText.Append( str.Substring( sourceIndex, matchIndex - sourceIndex ), isGray ? ourGrayRegular : ourRegular );
                    richText.Append( str.Substring( matchIndex, matchLength ), isGray ? ourGrayBold : ourBold );
                    sourceIndex = matchIndex + matchLength;
                }
                richText.Append( str.Substring( sourceIndex ), isGray ? ourGrayRegular : ourRegular );
                return richText;
            }
            // With no match, the whole string is one regular run.
            return new RichText( str, new RichTextParameters( ourListFont, isGray ? ourGrayRegular : ourRegular ) );
        }


        private void myTextBox_TextChanged(object sender, System.EventArgs e)
        {
            UpdateState();
        }

        private void FindSignatureForm_Load(object sender, System.EventArgs e)
        {
            
        }

        internal TextBox TextBox
        {
            get
            {
                return myTextBox;
            }
        }

        internal SignatureList SignatureList { get { return mySignatureList; } }
        /// <summary>
        /// Static initializers run in textual order, so the font is set before the styles built
        /// from it.
        /// </summary>
        private static Font ourListFont = Fonts.TitleFont;
        private static TextStyle ourRegular    = Styles.Regular( ourListFont );
        private static TextStyle ourBold       = Styles.Regular( ourListFont ).GetBold();
        private static TextStyle ourGrayRegular= Styles.Regular( ourListFont ).GetColor( SystemColors.GrayText );
        private static TextStyle ourGrayBold   = Styles.Regular( ourListFont ).GetBold().GetColor( SystemColors.GrayText );
    }

    /// <summary>
    /// A list row: the rich text to display, an optional icon, and a Tag holding the
    /// NamespaceTreeNode that the form reads back when a row is chosen.
    /// </summary>
    public class PopupListItemDescriptor : IPopupListItemDescriptor
    {
        public PopupListItemDescriptor( RichText text)
        {
            myRichText = text;
        }
        
        public Image Image
        {
            get
            {
                return myImage;
            }
            set
            {
                myImage = value;
            }
        }

        public RichText PresentableText
        {
            get
            {
                return myRichText;
            }
        }
        private Image    myImage;
        private RichText myRichText;
        public object Tag;
    }
}
