using System.Windows.Forms;

namespace MelbeTra.LiveTemplates
{
   public class ExtendedRichText : RichTextBox
   {
      /// <summary> 
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.Container components = null;

      /// <summary>
      /// Hidden, selectable child that takes focus when the text box has to give it up.
      /// </summary>
      private DummyControl myDummyControl = new DummyControl();

      class DummyControl : Control
      {
        public DummyControl()
        {
          Size = new System.Drawing.Size(0, 0);
          // Focus and Select only move focus to a control that has the Selectable style, so this
          // line lets RemoveFocus work.
          SetStyle(ControlStyles.Selectable, true);
        }
      }

      public ExtendedRichText()
      {
         // This call is required by the Windows.Forms Designer.
         InitializeComponent();
         // The dummy must be a child so it shares this box's window hierarchy.
         this.Controls.Add(myDummyControl);
      }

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

      public void GetFocus()
      {
         // Select also activates the control inside its container, which Focus alone does not do.
         this.Focus();
         this.Select();
      }
      public void RemoveFocus()
      {
        myDummyControl.Focus();
        myDummyControl.Select();
      }

      #region Component Designer generated code
      /// <summary> 
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container ();
      }
      #endregion
   }
}
