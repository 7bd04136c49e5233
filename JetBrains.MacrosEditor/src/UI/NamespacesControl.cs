/*
 * Panel with two regions divided by a horizontal splitter: an editable list of used namespaces on
 * top, and referenced assemblies with add and remove buttons below. The assembly list is seeded
 * from MacrosManager.NamespacesManager.AssemblyNames, leaving out JetBrains.MelbeTra.MELib. The
 * buttons update both the manager and the list box. The bottom region is laid out by hand from the
 * parent's size whenever the control or splitter changes, and the properties hand out copies of
 * the current strings.
 */
using System;  
using System.Drawing;  
using System.Windows.Forms;
using System.Collections.Specialized;  

using JetBrains.MelbeTra.Resources;

using JetBrains.MelbeTra.CommonControls;

namespace JetBrains.MacrosEditor.UI
{
  internal class NamespacesControl : System.Windows.Forms.Panel  
  {  
    StringCollectionEdit namespacesBox;  
    Label namespacesLabel;  

    ListBox assembliesBox;  
    Label assembliesLabel;  

    Splitter splitter;  

    Button addButton;
    Button removeButton;

    /// <summary>
    /// Both gaps are 2 px and are used only in the hand layout in SetSizes.
    /// </summary>
    private const int horizontalIndent  = 2;  
    private const int verticalIndent    = 2;

    Panel myTopPanel;
    Panel myBottomPanel;

    public NamespacesControl()  
    {  
      Init();  
    }  

    private void Init() 
    {  
      namespacesBox = new StringCollectionEdit();  
      namespacesLabel = new Label();  
      namespacesLabel.Text = "Used Namespaces:";  
      namespacesLabel.TextAlign = ContentAlignment.MiddleLeft;  
      assembliesBox = new ListBox();  
      foreach(string str in MacrosManager.Instance.NamespacesManager.AssemblyNames) 
      {
        // The MELib entry is never listed, so it cannot be selected for removal here.
        if(str!="JetBrains.MelbeTra.MELib")
          assembliesBox.Items.Add(str);        
      }
      
      assembliesLabel = new Label();  
      assembliesLabel.Text = "Referenced Assemblies:";  
      splitter = new Splitter();  
      // The splitter will not shrink the docked top panel below 75 px.
      splitter.MinSize = 75;  
      splitter.Dock = DockStyle.Top;  
      splitter.SplitterMoving += new SplitterEventHandler(splitter_SplitterMoving);  
      splitter.SplitterMoved += new SplitterEventHandler(splitter_SplitterMoved);
      
      addButton = new Button();  
      removeButton = new Button();  

      // Button images are loaded from StringCollectionEdit's resources under the names
      // buttonAdd.Image and buttonRemove.Image.
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(JetBrains.MelbeTra.CommonControls.StringCollectionEdit));  
      // 
      // buttonAdd
      // 
      this.addButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;  
      this.addButton.Image = ((System.Drawing.Image)(resources.GetObject("buttonAdd.Image")));  
      // These initial positions are replaced by SetSizes once the control has a parent.
      this.addButton.Location = new System.Drawing.Point(horizontalIndent + 170, 0);  
      this.addButton.Name = "buttonAdd";  
      this.addButton.Size = new System.Drawing.Size(28, 28);  
      this.addButton.TabIndex = 0;  
      this.addButton.Click += new System.EventHandler(buttonAdd_Click);  
      // 
      // buttonRemove
      // 
      this.removeButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;      
      this.removeButton.Image = ((System.Drawing.Image)(resources.GetObject("buttonRemove.Image")));  
      this.removeButton.Location = new System.Drawing.Point(horizontalIndent + 170, 28);  
      this.removeButton.Name = "buttonRemove";  
      this.removeButton.Size = new System.Drawing.Size(28, 28);  
      this.removeButton.TabIndex = 2;  
      this.removeButton.Click += new System.EventHandler(buttonRemove_Click); 

      myTopPanel = new Panel();  
      myBottomPanel = new Panel();  

      myTopPanel.Dock = DockStyle.Top; 
      namespacesLabel.Dock = DockStyle.Top; 
      this.namespacesBox.Dock = DockStyle.Fill;  
      myTopPanel.Controls.AddRange(new Control[] {this.namespacesBox, this.namespacesLabel});  

      myBottomPanel.Dock = DockStyle.Fill;  
      myBottomPanel.Controls.AddRange(new Control[] { this.assembliesLabel, this.assembliesBox, this.addButton, this.removeButton });  
     
      // WinForms docks controls from the last added to the first, so myTopPanel takes the top, the
      // splitter docks beneath it, and myBottomPanel fills the rest.
      this.Controls.AddRange(new Control[] {myBottomPanel, this.splitter, myTopPanel});  
    }  

    private void splitter_SplitterMoved(object sender, SplitterEventArgs e) 
    {
      SetSizes();        
    }

    private void splitter_SplitterMoving(object sender, SplitterEventArgs e) 
    {
      SetSizes();        
    }

    /// <summary>
    /// Does nothing before the control has a parent. Example: a 300x400 parent with a 16 px label
    /// puts the list at (0, 18), 270 wide, the add button at (272, 18) and the remove button at
    /// (272, 48).
    /// </summary>
    private void SetSizes() 
    {
      if (Parent != null)
      {
        assembliesLabel.SetBounds(0, 0, 150, 16); 
        assembliesBox.SetBounds(0, horizontalIndent + assembliesLabel.Height, this.Parent.Width - verticalIndent - 28, this.Parent.Height - (horizontalIndent + assembliesLabel.Height));  
        addButton.SetBounds(assembliesBox.Width + verticalIndent, assembliesBox.Bounds.Y, 28, 28);  
        removeButton.SetBounds(assembliesBox.Width + verticalIndent, assembliesBox.Bounds.Y + 28 + horizontalIndent, 28, 28);  
      }
    }

    protected override void OnSizeChanged(EventArgs e) 
    {
      base.OnSizeChanged (e);
      SetSizes();
    }

    /// <summary>
    /// Returns a new StringCollection, so changing it does not alter the edit box.
    /// </summary>
    public StringCollection CheckedNamespaces  
    {  
      get  
      {  
        StringCollection result = new StringCollection();  
        foreach (string s in namespacesBox.Strings) result.Add(s);  
        return result;  
      }  
    }  

    public void SetNamespaces(string [] namespaces)  
    {  
      namespacesBox.Strings = namespaces;  
    }  

    public void AddAssemblyReference(string assemblyName)   
    {  
      assembliesBox.Items.Add(assemblyName);  
    }  

    /// <summary>
    /// Clears only the displayed lists; NamespacesManager is not touched.
    /// </summary>
    public void Clear()  
    {  
      assembliesBox.Items.Clear();  
      namespacesBox.Strings = new string[0];  
    }  

    public string[] AllNamespaces  
    {  
      get  
      {  
        // Copies into a fresh array so callers cannot change the box's strings through the result.
        string []result = new string[namespacesBox.Strings.Length];  
        namespacesBox.Strings.CopyTo(result,0);  
        return result;  
      }  
    }  

    public string[] AllAssemblies  
    {  
      get  
      {  
        string []result = new string[assembliesBox.Items.Count];  
        // The items can be copied into string[] because only strings are ever added to this box.
        assembliesBox.Items.CopyTo(result, 0);  
        return result;  
      }  
    }  

    public int NamespacesCount  
    {  
      get  
      {  
        return namespacesBox.Strings.Length;  
      }  
    }  

    public int ReferencesCount  
    {  
      get  
      {  
        return assembliesBox.Items.Count;  
      }  
    }  

    /// <summary>
    /// The manager records the reference and returns the name that is shown; cancelling the dialog
    /// adds nothing.
    /// </summary>
    public void buttonAdd_Click(object sender, System.EventArgs e)  
    {  
       OpenFileDialog dialog = new OpenFileDialog();  
       dialog.Filter = "Assemblies|*.dll";  

       if (dialog.ShowDialog()==DialogResult.OK)  
       {    
        // Get name  
		    string assemblyName = MacrosManager.Instance.NamespacesManager.AddAssemblyReference(dialog.FileName);  
        assembliesBox.Items.Add(assemblyName);  
       }  
    }  
    
    public void buttonRemove_Click(object sender, System.EventArgs e)  
    {  
     // Selected names are collected first and removed from the box afterwards, because removing
     // items while enumerating SelectedItems would change the collection being iterated; each name
     // is also dropped from NamespacesManager.
     if (assembliesBox.SelectedItems.Count > 0)  
     {  
      StringCollection toBeRemoved = new StringCollection();   

      foreach(string item in assembliesBox.SelectedItems) 
      {
        toBeRemoved.Add(item); 
        MacrosManager.Instance.NamespacesManager.RemoveAssemblyReferenceByAssemblyName(item); 
      }

  
       foreach(string item in toBeRemoved)  
            {  
         assembliesBox.Items.Remove(item);  
       }  
     }  
    }  
  }

}
