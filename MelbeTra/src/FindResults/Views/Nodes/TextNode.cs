/*
 * Holds a fixed piece of text for a node in the results tree; the text is set once in the
 * constructor and only read afterwards.
 */
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;
using NodeType=JetBrains.MelbeTra.IDE.Search.FindResults.NodeType;

namespace MelbeTra.FindResults.Views.Nodes
{
    /// <summary>
    /// Summary description for TextNode.
    /// </summary>
    public class TextNode
    {
        private string myText;

        public string Text
        {
            get
            {
                return myText;
            }
        }

        public TextNode( string text )
        {
            myText = text;
        }
    }
}
