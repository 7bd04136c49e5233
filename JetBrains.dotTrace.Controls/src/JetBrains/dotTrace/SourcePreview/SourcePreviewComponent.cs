/*
 * Keeps one read-only monospace text box in step with whichever view is the current signature
 * container, next to a labeled splitter titled for the pane. Setting SignatureContainer moves the
 * SignatureChanged subscription from the old view to the new one and refreshes at once, and each
 * later change event refreshes again. A refresh reads the container's current signature and writes
 * nothing, the bare signature, or the signature followed by its module and method token.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.dotTrace.SnapShotTree;
using JetBrains.dotTrace.Utils.CustomUI;

namespace JetBrains.dotTrace.SourcePreview
{
  /// <summary>
  /// The pane under the views that follows the current view's function: its full signature, and where its code is
  /// (module and token) when the snapshot tells.
  /// </summary>
  public class SourcePreviewComponent
  {
    private static readonly SourcePreviewComponent ourInstance = new SourcePreviewComponent();
    private readonly TextBox mySourcePreviewControl = new TextBox();
    private readonly LabeledSplitter mySourcePreviewLabeledSplitter = new LabeledSplitter();
    /// <summary>
    /// Null when no view is current; the text box is then empty.
    /// </summary>
    private ISignatureContainer mySignatureContainer;

    private SourcePreviewComponent()
    {
      mySourcePreviewControl.Multiline = true;
      mySourcePreviewControl.ReadOnly = true;
      mySourcePreviewControl.Height = 48;
      mySourcePreviewControl.Font = new Font(FontFamily.GenericMonospace, 9);
      mySourcePreviewLabeledSplitter.Height = 15;
      mySourcePreviewLabeledSplitter.Label.Text = "Source preview";
    }

    public static SourcePreviewComponent Instance
    {
      get { return ourInstance; }
    }

    public Control SourcePreviewControl
    {
      get { return mySourcePreviewControl; }
    }

    public LabeledSplitter SourcePreviewLabeledSplitter
    {
      get { return mySourcePreviewLabeledSplitter; }
    }

    public ISignatureContainer SignatureContainer
    {
      get { return mySignatureContainer; }
      set
      {
        // Unhooking first stops the old view from pushing its functions into the pane after
        // another view takes over.
        if (mySignatureContainer != null)
          mySignatureContainer.SignatureChanged -= OnSignatureChanged;
        mySignatureContainer = value;
        if (mySignatureContainer != null)
          mySignatureContainer.SignatureChanged += OnSignatureChanged;
        // Called directly so the pane shows the new view's function, or clears, without waiting
        // for that view's first change event.
        OnSignatureChanged(this, EventArgs.Empty);
      }
    }

    private void OnSignatureChanged(object sender, EventArgs e)
    {
      FunctionSignature signature = mySignatureContainer == null ? null : mySignatureContainer.Signature;
      // Thread rows and an absent signature clear the box; a method token such as 0x6000001 prints
      // as 06000001 after the "0x", padded to eight uppercase hex digits.
      if (signature == null || signature.IsThread)
        mySourcePreviewControl.Text = "";
      else if (signature.Source.ModuleName == null)
        mySourcePreviewControl.Text = signature.ToString();
      else
        mySourcePreviewControl.Text = signature + Environment.NewLine + signature.Source.ModuleName + ", method token 0x" + signature.Source.MethodToken.ToString("X8");
    }
  }
}
