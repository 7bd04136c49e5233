/*
 * Per-editor state for DevExpress. It holds an ActiveText whose content comes from the edit value
 * and whose colors come from this view info's paint appearance. The edit value is converted to
 * FormattedText whenever it changes, and again before height is measured. The painter and the
 * cursor lookup both read the same ActiveText.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;

using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Drawing;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.CommonControls.ActiveRichText.Impl;

namespace JetBrains.MelbeTra.CommonControls.ActiveRichText
{
	public class ActiveTextViewInfo : BaseEditViewInfo, IHeightAdaptable, IColorScheme
	{
    private IActiveText myActiveText = new ActiveText();
    public IActiveText ActiveText {get {return myActiveText;}}
    /// <summary>
    /// The point is passed on unchanged, and ActiveText subtracts the origin of its last paint, so
    /// the lookup depends on a prior paint.
    /// </summary>
    public override Cursor GetMouseCursor(Point point)
    {
      string anchor = myActiveText.GetAnchor(point);
      if (anchor != null)
        return Cursors.Hand;

      return Cursors.Default;
    }

		public ActiveTextViewInfo(RepositoryItem repositoryItem): base(repositoryItem)
		{
			// With this scheme set, "@"-prefixed color names in the text's parts resolve through
			// GetColor below.
			myActiveText.ColorScheme = this;
		}

    protected override void Assign(BaseControlViewInfo info)
    {
      base.Assign (info);
      ActiveTextViewInfo viewInfo = info as ActiveTextViewInfo;
      if (viewInfo != null)
      {
        // Takes the other view info's FormattedText object, which is shared rather than copied.
        // Setting Content clears the markup, so it is rebuilt on the next layout.
        myActiveText.Content = viewInfo.ActiveText.Content;
      }
    }

		public override bool IsSupportFastViewInfo { get	{ return false;	} }

		public override void Reset()
		{
			base.Reset();
		}

    #region EditValue
    protected override void OnEditValueChanged()
    {
      UpdateEditValue();
    }

    private void UpdateEditValue()
    {
    	// A null edit value keeps the previous content. A FormattedText or an
    	// IFormattedTextProvider is accepted, and any other value fails the assert.
    	if (EditValue != null)
      {
        FormattedText formattedText = EditValue as FormattedText;

        if (formattedText == null)
        {
          IFormattedTextProvider provider = EditValue as IFormattedTextProvider;
          if (provider != null)
            formattedText = provider.FormattedText;
        }

        Logger.Assert(formattedText != null, "formattedText != null");
        myActiveText.Content = formattedText;
      }
    }

    #endregion EditValue

		public override bool DefaultAllowDrawFocusRect
		{
			get { return false; }
		}

		protected override Size CalcContentSize(Graphics g)
		{
			return base.CalcContentSize (g);
		}

    public int CalcHeight(Graphics graphics, int width)
    {
      // Re-reads the edit value first, so the height reflects the current value.
      UpdateEditValue();

      int height = myActiveText.CalculateHeight(graphics, width);

      // Adds a 2-pixel margin: a text height of 30 returns 32.
      return height + 2; 
    }

    public int CalcHeight(GraphicsCache cache, int width)
    {
      return CalcHeight(cache.Graphics, width);
    }


    public Color GetColor(string name)
    {
      switch (name)
      {
        case "ForeColor": return PaintAppearance.ForeColor;
        case "BackColor":return PaintAppearance.BackColor;
        case "LinkColor":
          // On a highlighted background, links take the foreground color. Otherwise LinkColor,
          // like any other name, falls through to the default scheme, where it is HotTrack.
          if (PaintAppearance.BackColor == SystemColors.Highlight) 
            return PaintAppearance.ForeColor; 
          break;
      }

      return DefaultColorScheme.Instance.GetColor(name);
    }

  }
}
