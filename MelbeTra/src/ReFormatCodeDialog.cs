/*
 * Shows a modal dialog that tells the user what a reformat will cover and lets them toggle three
 * cleanup options before running it. The constructor builds the controls, writes a scope
 * description into the label from the context, and loads the checkboxes from the caller's options
 * object, which it keeps by reference. Run writes the checkbox states back into that object, and
 * the Options property exposes it.
 */
using System;
using System.IO;

using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

using JetBrains.MelbeTra.UI;
using Psi = JetBrains.MelbeTra.Psi;

namespace MelbeTra {
    /// <summary>
    /// Modal dialog that shows the reformat scope and collects the three cleanup options.
    /// </summary>
    public class ReFormatCodeDialog : FormOwnedByMainWindow {

        private System.Windows.Forms.Label  labelScope;
        private System.Windows.Forms.Button buttonRun;
        private System.Windows.Forms.Button buttonCancel;

        private System.ComponentModel.Container components = null;
        private CheckBox chkOptimizeUsings;
        private CheckBox chkShortenRefs;
        private CheckBox chkArrangeModifiers;
        
        private ReFormatCodeOptions myOptions = new ReFormatCodeOptions();
        
        public ReFormatCodeOptions Options {
            get { return myOptions; }
        }

        /// <summary>
        /// The context must supply projectItem for the selection, file and directory scopes and
        /// solution for the solution scope; the multiple-files scope reads neither. The options
        /// argument is read at once, so it must not be null.
        /// </summary>
        public ReFormatCodeDialog(ActionFilesCollector.Context context, ReFormatCodeScope scope, ReFormatCodeOptions options) {
            InitializeComponent();

            // Scopes outside these cases leave the label at its designer text "Format {0}".
            switch (scope)
            {
                case ReFormatCodeScope.SELECTION:
                    labelScope.Text = "Reformat selection range in file " + Path.GetFileName(context.projectItem.Location) + ".";
                    break;
                case ReFormatCodeScope.FILE:
                    // Path.GetFileName keeps only the last path component, so a location ending in
                    // "src\Main.cs" gives "Reformat file Main.cs.".
                    labelScope.Text = "Reformat file " + Path.GetFileName(context.projectItem.Location) + ".";
                    break;
                case ReFormatCodeScope.MULTIPLE_FILES:
                    labelScope.Text = "Reformat selected files.";
                    break;
                case ReFormatCodeScope.DIRECTIORY:
                    // A directory scope that is the project node itself names the project rather
                    // than a folder path.
                    if (context.projectItem.GetKind()==JetBrains.MelbeTra.ProjectModel.ProjectItemType.PROJECT) {
                        labelScope.Text = "Reformat all source files in project " + context.projectItem.Name + ".";
                    } else {
                        labelScope.Text = "Reformat all source files in directory " + Path.GetFileName(context.projectItem.Location) + ".";
                    }
                        break;
                case ReFormatCodeScope.SOLUTION:
                    labelScope.Text = "Reformat all source files in solution " + context.solution.Name + ".";
                    break;
            }

            // The caller's options object replaces the default one, so edits made on Run change
            // the caller's instance, not a copy.
            myOptions = options;
            // Each box maps to one field; note the "Arrange modifier keywords" box feeds
            // DecorateModifiers.
            chkOptimizeUsings.Checked = myOptions.OptimizeUsings;
            chkShortenRefs.Checked = myOptions.ShortenReferences;
            chkArrangeModifiers.Checked = myOptions.DecorateModifiers;

            // When the code style prefers qualified references, shortening is forced off and
            // locked, overriding whatever the passed options asked for; buttonRun_Click then
            // writes false back into the options.
            if (Psi.CodeStyle.CodeStyleSettingsComponent.Instance.CodeStyleSettings.UsingsSettings.PreferQualifiedReference) {
                chkShortenRefs.Checked = false;
                chkShortenRefs.Enabled = false;
            }
        }

        /// <summary>
        /// The components container is disposed only when it was created, and base form cleanup
        /// always runs after it.
        /// </summary>
        protected override void Dispose( bool disposing ){
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Run and Cancel carry OK and Cancel dialog results, and AcceptButton and CancelButton
        /// bind Enter and Esc to them, so either key closes the form. The form icon comes from the
        /// resource manager.
        /// </summary>
        private void InitializeComponent(){
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ReFormatCodeDialog));
            this.buttonRun = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelScope = new System.Windows.Forms.Label();
            this.chkOptimizeUsings = new System.Windows.Forms.CheckBox();
            this.chkShortenRefs = new System.Windows.Forms.CheckBox();
            this.chkArrangeModifiers = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // buttonRun
            // 
            this.buttonRun.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonRun.Location = new System.Drawing.Point(296, 104);
            this.buttonRun.Name = "buttonRun";
            this.buttonRun.TabIndex = 5;
            this.buttonRun.Text = "Re&format";
            this.buttonRun.Click += new System.EventHandler(this.buttonRun_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(384, 104);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.TabIndex = 6;
            this.buttonCancel.Text = "Cancel";
            // 
            // labelScope
            // 
            this.labelScope.Location = new System.Drawing.Point(8, 8);
            this.labelScope.Name = "labelScope";
            this.labelScope.Size = new System.Drawing.Size(448, 16);
            this.labelScope.TabIndex = 7;
            this.labelScope.Text = "Format {0}";
            // 
            // chkOptimizeUsings
            // 
            this.chkOptimizeUsings.Location = new System.Drawing.Point(24, 32);
            this.chkOptimizeUsings.Name = "chkOptimizeUsings";
            this.chkOptimizeUsings.Size = new System.Drawing.Size(232, 24);
            this.chkOptimizeUsings.TabIndex = 8;
            this.chkOptimizeUsings.Text = "&Optimize \"using\" directives";
            // 
            // chkShortenRefs
            // 
            this.chkShortenRefs.Location = new System.Drawing.Point(24, 56);
            this.chkShortenRefs.Name = "chkShortenRefs";
            this.chkShortenRefs.Size = new System.Drawing.Size(248, 24);
            this.chkShortenRefs.TabIndex = 9;
            this.chkShortenRefs.Text = "&Shorten references";
            // 
            // chkArrangeModifiers
            // 
            this.chkArrangeModifiers.Location = new System.Drawing.Point(24, 80);
            this.chkArrangeModifiers.Name = "chkArrangeModifiers";
            this.chkArrangeModifiers.Size = new System.Drawing.Size(248, 24);
            this.chkArrangeModifiers.TabIndex = 10;
            this.chkArrangeModifiers.Text = "&Arrange modifier keywords";
            // 
            // ReFormatCodeDialog
            // 
            this.AcceptButton = this.buttonRun;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(466, 133);
            this.Controls.Add(this.chkArrangeModifiers);
            this.Controls.Add(this.chkShortenRefs);
            this.Controls.Add(this.chkOptimizeUsings);
            this.Controls.Add(this.labelScope);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonRun);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ReFormatCodeDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Format Code";
            this.ResumeLayout(false);

        }
        
        /// <summary>
        /// Options are copied back only on Run; Cancel leaves them as they were passed in, since
        /// the button's DialogResult closes the form without this handler.
        /// </summary>
        private void buttonRun_Click(object sender, EventArgs e) {
            // A disabled, unchecked shortening box stores false here.
            myOptions.OptimizeUsings = chkOptimizeUsings.Checked;
            myOptions.ShortenReferences = chkShortenRefs.Checked;
            myOptions.DecorateModifiers = chkArrangeModifiers.Checked;
        }

    }

}
