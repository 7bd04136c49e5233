/*
 * Read-only pair of rich text and an optional image describing how one node is shown; the
 * one-argument constructor leaves the image null, which CustomTreeViewBuilder turns into image
 * index -1.
 */
using System.Drawing;

using JetBrains.UI.RichText;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.UI
{
    public class NodeView
    {
        private readonly RichText myText;
        private readonly Image myImage;

        public RichText Text
        {
            get
            {
                return myText;
            }
        }

        public Image Image
        {
            get
            {
                return myImage;
            }
        }

        public NodeView( RichText text, Image image )
        {
            myText = text;
            myImage = image;
        }

        public NodeView( RichText text ) : this( text, null )
        {
        }
    }
}
