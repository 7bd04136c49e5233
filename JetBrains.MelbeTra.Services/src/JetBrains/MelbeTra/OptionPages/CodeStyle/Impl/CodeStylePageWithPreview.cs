/*
 * Builds a code style page from XML, with one editor per setting and a live preview. InitializeUI
 * finds the page's Page element and adds a caption and an editor for each Option. It then puts the
 * options above the preview. Each editor keeps the FieldInfo of its setting, so OnValueChanged
 * writes the new value straight into the settings object and redraws the preview. Nothing is
 * copied back on OK.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using JetBrains.MelbeTra.OptionsUI;

namespace JetBrains.MelbeTra.OptionPages.CodeStyle.Impl
{
  /// <summary>
  /// A code style page: the options of its section of PageDataDocument (the Page element named by
  /// the page's xmlAttribute), each an Option element naming a field of SettingsStructure and its
  /// caption, edited in place by a check box, a number or a choice; below them the section's
  /// Preview, laid out again with every change. OK is the code style page's, which holds the
  /// settings.
  /// </summary>
  public abstract class CodeStylePageWithPreview : UserControl, IOptionsPage
  {
    protected readonly IOptionsUI myOptionsUI;
    private readonly string myXmlAttribute;
    /// <summary>
    /// The object that SettingsStructure gives in InitializeUI; editors change its fields in place,
    /// so whoever else holds it sees each edit at once.
    /// </summary>
    private object mySettings;
    private CodeStylePreviewData myPreviewData;
    private CodeStylePreview myPreview;

    protected CodeStylePageWithPreview(IOptionsUI optionsUI, string xmlAttribute)
    {
      myOptionsUI = optionsUI;
      myXmlAttribute = xmlAttribute;
      Size = new Size(560, 460);
    }

    protected abstract XmlDocument PageDataDocument { get; }

    protected abstract object SettingsStructure { get; }

    protected abstract CodeStylePreview CreateCodeStylePreview();

    public Control Control
    {
      get { return this; }
    }

    public void InitializeUI()
    {
      // Must be set before CreateEditor, which reads each field's current value from it.
      mySettings = SettingsStructure;
      // The Page's name must equal myXmlAttribute exactly; with no such Page, page is null and the
      // SelectNodes call below throws.
      XmlElement page = (XmlElement) PageDataDocument.DocumentElement.SelectSingleNode("Page[@name='" + myXmlAttribute + "']");

      TableLayoutPanel options = new TableLayoutPanel();
      // Two columns, so a caption and then its editor, added in turn, fill one row.
      options.ColumnCount = 2;
      options.AutoScroll = true;
      options.Dock = DockStyle.Fill;
      foreach (XmlElement option in page.SelectNodes("Option"))
      {
        Label label = new Label();
        label.Text = option.GetAttribute("caption");
        label.AutoSize = true;
        label.Anchor = AnchorStyles.Left;
        options.Controls.Add(label);
        // GetField with no binding flags finds only public fields.
        options.Controls.Add(CreateEditor(mySettings.GetType().GetField(option.GetAttribute("field"))));
      }

      myPreviewData = new CodeStylePreviewData((XmlElement) page.SelectSingleNode("Preview"));
      myPreview = CreateCodeStylePreview();
      GroupBox preview = new GroupBox();
      preview.Text = "Preview";
      preview.Dock = DockStyle.Fill;
      myPreview.Control.Dock = DockStyle.Fill;
      preview.Controls.Add(myPreview.Control);

      SplitContainer split = new SplitContainer();
      split.Orientation = Orientation.Horizontal;
      split.Dock = DockStyle.Fill;
      split.Panel1.Controls.Add(options);
      split.Panel2.Controls.Add(preview);
      Controls.Add(split);
      // The first drawing; every later one comes from OnValueChanged.
      myPreview.Show(myPreviewData, mySettings);
    }

    /// <summary>
    /// The editor bears the field's name.
    /// </summary>
    private Control CreateEditor(FieldInfo field)
    {
      object value = field.GetValue(mySettings);
      Control editor;
      if (field.FieldType == typeof (bool))
      {
        CheckBox box = new CheckBox();
        box.Checked = (bool) value;
        // The handler is attached after the value is set, so building the editor neither writes
        // back nor redraws.
        box.CheckedChanged += new EventHandler(OnValueChanged);
        editor = box;
      }
      else if (field.FieldType == typeof (int))
      {
        NumericUpDown number = new NumericUpDown();
        // With the default Minimum of 0, a stored value outside 0 to 20 makes the Value assignment
        // below throw.
        number.Maximum = 20;
        number.Width = 60;
        number.Value = (int) value;
        number.ValueChanged += new EventHandler(OnValueChanged);
        editor = number;
      }
      else
      {
        ComboBox choice = new ComboBox();
        choice.DropDownStyle = ComboBoxStyle.DropDownList;
        // Any field that is not bool or int is taken as an enum; Enum.GetValues throws for any
        // other type.
        foreach (object item in Enum.GetValues(field.FieldType))
          choice.Items.Add(item);
        choice.SelectedItem = value;
        choice.SelectedIndexChanged += new EventHandler(OnValueChanged);
        editor = choice;
      }
      editor.Name = field.Name;
      // OnValueChanged reads the FieldInfo from here to know which field to set.
      editor.Tag = field;
      return editor;
    }

    private void OnValueChanged(object sender, EventArgs e)
    {
      object value;
      // The value is boxed as the field's own type (bool, int or the enum item) so SetValue
      // accepts it; the NumericUpDown's decimal is cast to int.
      if (sender is CheckBox)
        value = ((CheckBox) sender).Checked;
      else if (sender is NumericUpDown)
        value = (int) ((NumericUpDown) sender).Value;
      else
        value = ((ComboBox) sender).SelectedItem;
      ((FieldInfo) ((Control) sender).Tag).SetValue(mySettings, value);
      myPreview.Show(myPreviewData, mySettings);
    }

    public void OnActivated(bool activated)
    {
    }

    public bool ValidatePage()
    {
      return true;
    }

    public bool OnOk()
    {
      return true;
    }
  }
}
