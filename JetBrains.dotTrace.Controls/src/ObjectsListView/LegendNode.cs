/*
 * Builds one legend entry as three WinForms controls that the caller places itself: a coloured
 * separator panel, a body label showing either styled text or an image, and a link label with a
 * description. Every constructor first creates the controls, then sets up the body, then parses
 * the description. Each bracketed span in the description becomes a link whose data is the
 * matching entry of the tooltips array. The controls are exposed through read-only properties and
 * are not added to any parent here.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using NUnit.Framework;

namespace JetBrains.dotTrace.Controls.ObjectsListView {
    public class LegendNode {
        static readonly Font myDescriptionFont = new Font("Tahoma", 7);
        static readonly Color mySeparatorColor = Color.FromArgb(213, 210, 200);
        static readonly Color myLinkColor = Color.FromArgb(45, 89, 170);
        static readonly Color myForeColor = Color.Black;

        Panel mySeparatorCtrl;
        Label myBodyCtrl;
        LinkLabel myDescriptionCtrl;

        public Panel SeparatorCtrl 
        { get { return mySeparatorCtrl; } }
        public Label BodyCtrl 
        { get { return myBodyCtrl; } }
        public LinkLabel DescriptionCtrl 
        { get { return myDescriptionCtrl; } }

        /// <summary>
        /// Must run first in every constructor, because the body setup and SetDescription both
        /// write to these fields.
        /// </summary>
        void CreateControls() {
            mySeparatorCtrl = new Panel();
            myBodyCtrl = new Label();
            myDescriptionCtrl = new LinkLabel();

            //controls inits
            mySeparatorCtrl.BackColor = mySeparatorColor;
        }

        /// <summary>
        /// Strips the brackets from the description and records each bracketed span as a link over
        /// the plain text. For example, "a [b] c [d]" splits on '[' into "a ", "b] c " and "d]".
        /// The loop then adds a link at offset 2, length 1, with tooltips[0], and a link at offset
        /// 6, length 1, with tooltips[1], leaving the text "a b c d".
        /// </summary>
        void SetDescription(string description, string[] tooltips) {
            myDescriptionCtrl.ForeColor = myForeColor;
            myDescriptionCtrl.LinkColor = myLinkColor;
            myDescriptionCtrl.VisitedLinkColor = myLinkColor;
            myDescriptionCtrl.Font = myDescriptionFont;
            myDescriptionCtrl.TextAlign = ContentAlignment.TopLeft;

            // Emptied before parsing so that the links added below start from an empty collection.
            myDescriptionCtrl.Links.Clear();
            string[] s = description.Split('[');

            string plainText = s[0];
            for (int i = 1; i < s.Length; i++) {
                string[] ss = s[i].Split(']');
                // Each '[' needs a tooltip at index i - 1, so the constructors that pass null
                // tooltips suit only descriptions with no '[' at all. Reading ss[1] further
                // expects each '[' to be followed by a ']'.
                Assertion.Assert(tooltips != null && tooltips.Length > i - 1);
                // The link starts at the current plain-text length, which is the offset the
                // bracketed word takes once it is appended.
                myDescriptionCtrl.Links.Add(plainText.Length, ss[0].Length, tooltips[i - 1]);
                plainText += ss[0];
                plainText += ss[1];
            }

            myDescriptionCtrl.Text = plainText;

        }

        /// <summary>
        /// Text variants show the given text in the given font and colour. Those without a tooltips
        /// argument pass null, so their description must contain no brackets.
        /// </summary>
        public LegendNode(string text, Color foreColor, Font font, string description) {
            CreateControls();

            myBodyCtrl.Text = text;
            myBodyCtrl.Font = font;
            myBodyCtrl.ForeColor = foreColor;

            SetDescription(description, null);
        }

        public LegendNode(string text, Color foreColor, Font font, string description, string[] tooltips) {
            CreateControls();

            myBodyCtrl.Text = text;
            myBodyCtrl.Font = font;
            myBodyCtrl.ForeColor = foreColor;

            SetDescription(description, tooltips);
        }


        /// <summary>
        /// Like the text variants above, but this one also sets the body's background colour.
        /// </summary>
        public LegendNode(string text, Color foreColor, Color backColor, Font font, string description) {
            CreateControls();

            myBodyCtrl.Text = text;
            myBodyCtrl.Font = font;
            myBodyCtrl.ForeColor = foreColor;
            myBodyCtrl.BackColor = backColor;

            SetDescription(description, null);
        }

        public LegendNode(string text, Color foreColor, Color backColor, Font font, string description, string[] tooltips) {
            CreateControls();

            myBodyCtrl.Text = text;
            myBodyCtrl.Font = font;
            myBodyCtrl.ForeColor = foreColor;
            myBodyCtrl.BackColor = backColor;

            SetDescription(description, tooltips);
        }

        /// <summary>
        /// Image variants set no body text and place the image at the middle left of the body
        /// label.
        /// </summary>
        public LegendNode(Image image, string description) {
            CreateControls();

            myBodyCtrl.ImageAlign = ContentAlignment.MiddleLeft;
            myBodyCtrl.Image = image;

            SetDescription(description, null);
        }

        public LegendNode(Image image, string description, string[] tooltips) {
            CreateControls();

            myBodyCtrl.ImageAlign = ContentAlignment.MiddleLeft;
            myBodyCtrl.Image = image;

            SetDescription(description, tooltips);
        }

        public LegendNode(Image image, Color backColor, string description) {
            CreateControls();

            myBodyCtrl.ImageAlign = ContentAlignment.MiddleLeft;
            myBodyCtrl.Image = image;
            myBodyCtrl.BackColor = backColor;

            SetDescription(description, null);
        }

        public LegendNode(Image image, Color backColor, string description, string[] tooltips) {
            CreateControls();

            myBodyCtrl.ImageAlign = ContentAlignment.MiddleLeft;
            myBodyCtrl.Image = image;
            myBodyCtrl.BackColor = backColor;

            SetDescription(description, tooltips);
        }

    }
}
