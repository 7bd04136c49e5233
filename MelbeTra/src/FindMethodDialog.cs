/*
 * Configures and reads the search options for finding usages, overriding or implementing members,
 * and overloads of a method-like declared element. The delegate constructor hides the overload
 * option, disables library search and relabels the inheritors option. The general constructor
 * shows the overload option only when same-named members exist, and for non-overridable members
 * forces usages on and hides the Find group. Pattern turns the checked boxes into SearchPattern
 * flags. UpdateState recomputes which controls are enabled whenever a Find box changes, and
 * OnSizeChanged lays out the group boxes side by side or gives the options box the full width.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Util;
using Resources = JetBrains.MelbeTra.Resources;

namespace MelbeTra
{
	public class FindMethodDialog : FindMemberDialog
	{
		private CheckBox checkBoxFindUsages;
		private CheckBox checkBoxFindInheritors;

		private CheckBox checkBoxOverloaded;
		private GroupBox groupBoxFind;
    private readonly string myCheckBoxOverloadedFormat;
    
    internal override SearchPattern Pattern
    {
      get
      {
        // Starts with no flags, so with both boxes unchecked the result is 0; checking both gives
        // FIND_USAGES | SKIP_DERIVED | FIND_INHERITORS.
        SearchPattern pattern = 0;

        if (checkBoxFindUsages.Checked)
        {
          pattern |= SearchPattern.FIND_USAGES;
          pattern |= SearchPattern.SKIP_DERIVED;
        }

        if (checkBoxFindInheritors.Checked)
        {
          pattern |= SearchPattern.FIND_INHERITORS;
        }
        return pattern;
      }
    }

    protected override bool IsUsagesSearchInLibrariesEnabled
    {
      get
      {
        return false; //usages of method cannot be out of project
      }
    }

    protected override bool IsInheritorsSearchInLibrariesEnabled
    {
      get
      {
        return myDeclaredElement is ICompiledElement && !(myDeclaredElement is IDelegate); //inheritors of not-sealed compiled methods could be anywhere but delegates still have only one implementation
      }
    }

	  public bool SearchOverloadedMembers 
	  {
      get
      {
        return checkBoxOverloaded.Checked;
      }
	  }

    private bool myIsFindPaneVisible = true;

    /// <summary>
    /// IDelegate ctor
    /// </summary>
    public FindMethodDialog(IDelegate @delegate) : base(@delegate)
    {
      InitializeComponent();
      defaultClientWidth = ClientSize.Width;
      // Keeps the designer text "I&nclude overloaded {0}" as a format string. It must be read
      // after InitializeComponent and before SetDecorations overwrites the checkbox text.
      myCheckBoxOverloadedFormat = checkBoxOverloaded.Text;

      DeclarationName = FindUsagesAction.GetDescription(@delegate);

      checkBoxOverloaded.Visible = false;
      EnforceState(checkBoxOverloaded, false);

      checkBoxSearchLibraries.Enabled = false;
      checkBoxFindInheritors.Text = "&" + Resources.ResourcesMessages.GetActionFindUsagesReferencedMethods();

      AdjustSize();
    }

	  public FindMethodDialog(IDeclaredElement declaredElement) : base(declaredElement)
    {
      InitializeComponent();
      defaultClientWidth = ClientSize.Width;
      myCheckBoxOverloadedFormat = checkBoxOverloaded.Text;

      checkBoxSearchLibraries.Enabled = IsSearchInLibrariesEnabled;

      // The trailing space lets SetDecorations append the member-kind name directly after this
      // word.
      string overridingKind = StringUtil.Capitalize((declaredElement.GetContainingType() is IInterface ? Resources.ResourcesMessages.GetImplementing() : Resources.ResourcesMessages.GetOverriding() )) + " ";
      string entityNames = StringUtil.Capitalize(DeclaredElementPresenter.GetPluralEntityName(declaredElement.GetElementType()));

      ITypeElement containingType = declaredElement.GetContainingType();
      // True only for constructors, methods, operators and indexers whose containing type has more
      // than one member with this short name; two members named Foo give Length 2, so true.
      bool hasOverloads = (declaredElement is IConstructor || declaredElement is IMethod || declaredElement is IOperator || declaredElement is IIndexer) && containingType != null && (containingType.GetMembers(declaredElement.ShortName).Length > 1);
	    // Throws InvalidCastException for an element that is not an ITypeMember.
	    bool isOverridable = ((ITypeMember) declaredElement).IsOverridable;

      groupBoxOptions.SizeChanged += new System.EventHandler(groupBoxOptions_SizeChanged);
		
      DeclarationName = FindUsagesAction.GetDescription(declaredElement);
	    SetDecorations(overridingKind, entityNames);
      checkBoxOverloaded.Visible = hasOverloads;

      // When the options group is disabled but overloads exist, it is re-enabled only for the
      // overload box, with the scope combo kept disabled.
      if (!groupBoxOptions.Enabled)
      {
        if (hasOverloads)
        {
          comboBoxSearchScope.Enabled = false;
          groupBoxOptions.Enabled = true;
        }
      }

      // Inheritors cannot exist here, so only usages are searched. Clearing myIsFindPaneVisible
      // makes OnSizeChanged give the options box the whole width.
      if (!isOverridable)
      {
        EnforceState(checkBoxFindInheritors, false);
        EnforceState(checkBoxFindUsages, true);

        checkBoxFindInheritors.Visible = false;
        groupBoxFind.Visible = false;
        myIsFindPaneVisible = false;
      }

	    if (!hasOverloads)
	    {
	      EnforceState(checkBoxOverloaded, false);
	    }
      AdjustSize();
	  }

    public FindMethodDialog()
    {
      // Only builds the controls; no element-based setup runs and the overload format string stays
      // unset.
      InitializeComponent();
    }

    public void SetDecorations(string implementingOrOverriding, string memberKinds)
    {
      // With memberKinds "Methods" this yields "I&nclude overloaded methods".
      checkBoxOverloaded.Text = string.Format(myCheckBoxOverloadedFormat, StringUtil.Decapitalize(memberKinds));
      checkBoxFindInheritors.Text = "&" + implementingOrOverriding + StringUtil.Decapitalize(memberKinds);
    }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FindMethodDialog));
			this.groupBoxFind = new System.Windows.Forms.GroupBox();
			this.checkBoxFindUsages = new System.Windows.Forms.CheckBox();
			this.checkBoxFindInheritors = new System.Windows.Forms.CheckBox();
			this.checkBoxOverloaded = new System.Windows.Forms.CheckBox();
			this.groupBoxOptions.SuspendLayout();
			this.groupBoxFind.SuspendLayout();
			this.SuspendLayout();
			// 
			// comboBoxSearchScope
			// 
			this.comboBoxSearchScope.Name = "comboBoxSearchScope";
			this.comboBoxSearchScope.Size = new System.Drawing.Size(88, 21);
			// 
			// labelScope
			// 
			this.labelScope.Name = "labelScope";
			// 
			// checkBoxSearchLibraries
			// 
			this.checkBoxSearchLibraries.Name = "checkBoxSearchLibraries";
			// 
			// groupBoxOptions
			// 
			this.groupBoxOptions.Controls.Add(this.checkBoxOverloaded);
			this.groupBoxOptions.Location = new System.Drawing.Point(200, 40);
			this.groupBoxOptions.Name = "groupBoxOptions";
			this.groupBoxOptions.Size = new System.Drawing.Size(184, 128);
			this.groupBoxOptions.Controls.SetChildIndex(this.checkBoxSearchLibraries, 0);
			this.groupBoxOptions.Controls.SetChildIndex(this.checkBoxOverloaded, 0);
			this.groupBoxOptions.Controls.SetChildIndex(this.comboBoxSearchScope, 0);
			this.groupBoxOptions.Controls.SetChildIndex(this.labelScope, 0);
			// 
			// buttonFind
			// 
			this.buttonFind.Location = new System.Drawing.Point(216, 176);
			this.buttonFind.Name = "buttonFind";
			// 
			// buttonCancel
			// 
			this.buttonCancel.Location = new System.Drawing.Point(304, 176);
			this.buttonCancel.Name = "buttonCancel";
			// 
			// labelDeclarationName
			// 
			this.labelDeclarationName.Name = "labelDeclarationName";
			// 
			// groupBoxFind
			// 
			this.groupBoxFind.Controls.Add(this.checkBoxFindUsages);
			this.groupBoxFind.Controls.Add(this.checkBoxFindInheritors);
			this.groupBoxFind.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.groupBoxFind.Location = new System.Drawing.Point(8, 40);
			this.groupBoxFind.Name = "groupBoxFind";
			this.groupBoxFind.Size = new System.Drawing.Size(184, 128);
			this.groupBoxFind.TabIndex = 3;
			this.groupBoxFind.TabStop = false;
			this.groupBoxFind.Text = "Find";
			// 
			// checkBoxFindUsages
			// 
			this.checkBoxFindUsages.Checked = true;
			this.checkBoxFindUsages.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxFindUsages.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.checkBoxFindUsages.Location = new System.Drawing.Point(8, 24);
			this.checkBoxFindUsages.Name = "checkBoxFindUsages";
			this.checkBoxFindUsages.Size = new System.Drawing.Size(88, 24);
			this.checkBoxFindUsages.TabIndex = 0;
			this.checkBoxFindUsages.TabStop = false;
			this.checkBoxFindUsages.Text = "&Usages";
			this.checkBoxFindUsages.CheckedChanged += new System.EventHandler(this.checkBoxFindUsages_CheckedChanged);
			// 
			// checkBoxFindInheritors
			// 
			this.checkBoxFindInheritors.Checked = true;
			this.checkBoxFindInheritors.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxFindInheritors.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.checkBoxFindInheritors.Location = new System.Drawing.Point(8, 48);
			this.checkBoxFindInheritors.Name = "checkBoxFindInheritors";
			this.checkBoxFindInheritors.Size = new System.Drawing.Size(152, 24);
			this.checkBoxFindInheritors.TabIndex = 1;
			this.checkBoxFindInheritors.TabStop = false;
			this.checkBoxFindInheritors.Text = "&Implementing properties";
			this.checkBoxFindInheritors.CheckedChanged += new System.EventHandler(this.checkBoxFindInheritors_CheckedChanged);
			// 
			// checkBoxOverloaded
			// 
			this.checkBoxOverloaded.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.checkBoxOverloaded.Location = new System.Drawing.Point(8, 96);
			this.checkBoxOverloaded.Name = "checkBoxOverloaded";
			this.checkBoxOverloaded.Size = new System.Drawing.Size(152, 24);
			this.checkBoxOverloaded.TabIndex = 2;
			this.checkBoxOverloaded.TabStop = false;
			this.checkBoxOverloaded.Text = "I&nclude overloaded {0}";
			// 
			// FindMethodDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(394, 208);
			this.Controls.Add(this.groupBoxFind);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FindMethodDialog";
			this.SizeChanged += new EventHandler(OnSizeChanged);

			this.Controls.SetChildIndex(this.groupBoxOptions, 0);
			this.Controls.SetChildIndex(this.labelDeclarationName, 0);
			this.Controls.SetChildIndex(this.groupBoxFind, 0);
			this.Controls.SetChildIndex(this.buttonFind, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.groupBoxOptions.ResumeLayout(false);
			this.groupBoxFind.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

    private void OnSizeChanged(object sender, EventArgs e)
    {
      if (myIsFindPaneVisible) 
      {
        // At the designer width of 394, width is 370, so each box gets a client width of 185, and
        // the options box starts at x 201.
        int width = ClientSize.Width - 24;
        groupBoxOptions.ClientSize = groupBoxFind.ClientSize = new Size(width / 2, groupBoxFind.ClientSize.Height);
        groupBoxOptions.Left = ClientSize.Width / 2 + 4;
      } 
      else 
      {
        // At width 394 the options box gets a client width of 378 starting at x 8.
        int width = ClientSize.Width - 16;
        groupBoxOptions.ClientSize = new Size(width, groupBoxFind.ClientSize.Height);
        groupBoxOptions.Left = 8;
      }
    }

    private void UpdateState()
    {
      // Library search is enabled if any checked search permits libraries. Overloads apply only
      // while some search is checked. Find needs usages, or a checked inheritors box that is also
      // visible.
      checkBoxSearchLibraries.Enabled = (checkBoxFindUsages.Checked && IsUsagesSearchInLibrariesEnabled) || (checkBoxFindInheritors.Checked && IsInheritorsSearchInLibrariesEnabled);
      checkBoxOverloaded.Enabled = checkBoxFindUsages.Checked || checkBoxFindInheritors.Checked;
      buttonFind.Enabled = checkBoxFindUsages.Checked || (checkBoxFindInheritors.Checked && checkBoxFindInheritors.Visible);
    }

    private void checkBoxFindUsages_CheckedChanged(object sender, EventArgs e)
    {
      UpdateState();
    }

    private void checkBoxFindInheritors_CheckedChanged(object sender, EventArgs e)
    {
      UpdateState();
    }

    private void groupBoxOptions_SizeChanged(object sender, EventArgs e)
    {
      // Resizing the options box reruns the form layout so both boxes stay in step.
      OnSizeChanged(sender, e);
    }
	}
}
