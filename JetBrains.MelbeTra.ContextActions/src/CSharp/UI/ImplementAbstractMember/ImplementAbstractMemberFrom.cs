/*
 * Borderless dialog that fills itself with a panel over the given tree structure; Enter closes it
 * with OK and Escape with Cancel.
 */
using System.Windows.Forms;

namespace JetBrains.MelbeTra.ContextActions.CSharp.UI.ImplementAbstractMember
{
	public class ImplementAbstractMemberFrom : Form
	{
		private CheckBoxTreeStructure myTreeStructure;
		private ImplementAbstractMemberPanel myPanel;

		public ImplementAbstractMemberFrom(CheckBoxTreeStructure treeStructure)
		{
			myTreeStructure = treeStructure;
			InitializeComponent();
			myPanel = new ImplementAbstractMemberPanel(myTreeStructure);
			myPanel.Dock = DockStyle.Fill;
			Controls.Add(myPanel);
		}

		/// <summary>
		/// KeyPreview is set, so the form receives these keys before its child controls, and
		/// setting DialogResult closes a modal form.
		/// </summary>
		protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == System.Windows.Forms.Keys.Enter)
				DialogResult = System.Windows.Forms.DialogResult.OK;
			else if (e.KeyCode == System.Windows.Forms.Keys.Escape)
				DialogResult = System.Windows.Forms.DialogResult.Cancel;
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// ImplementAbstractMemberFrom
			// 
			this.ClientSize = new System.Drawing.Size(308, 302);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ImplementAbstractMemberFrom";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Select members to Implement";
			this.ResumeLayout(false);
		}
	}
}
