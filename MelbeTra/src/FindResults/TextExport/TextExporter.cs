/*
 * Renders a find-results tree as indented plain text. The constructor builds the text once by
 * walking each root depth-first. Each node is written as one line, and every level of nesting adds
 * indentation. A root node gives a usage and file count, an element node gives its text, and an
 * occurrence node gives its line text, with line and column when it is an OccurenceNode. Text
 * returns the cached string and rebuilds it only when the validity flag is false.
 */
using System;
using System.IO;
using System.CodeDom.Compiler;
using JetBrains.MelbeTra.IDE.Search.FindResults;
using MelbeTra.FindResults.Views.Nodes;
using JetBrains.MelbeTra.UI;

namespace MelbeTra.FindResults.TextExport {
    public class TextExporter : ITextExporter {
        TreeStructure myTreeStructure;

        string myText;
        bool myIsValid;

        public string Text {
            get {
                // The constructor sets the flag true, so the string built at construction is
                // returned until the flag is cleared.
                if (!myIsValid) {
                    myText = BuildText();
                }

                return myText;
            }
        }

        public event EventHandler TextChanged;
        void InvokeTextChanged() {
            if (TextChanged != null) {
                TextChanged(this, EventArgs.Empty);
            }
        }

        public TextExporter(TreeStructure treeStructure) {
            myTreeStructure = treeStructure;

            myText = BuildText();
            myIsValid = true;
        }

        string BuildText() {
            StringWriter textWriter = new StringWriter();
            IndentedTextWriter builder = new IndentedTextWriter(textWriter);

            // The IndentedTextWriter writes through to the StringWriter, so the StringWriter's
            // contents are the finished text.
            BuildText(builder);

            return textWriter.ToString();
        }

        void BuildText(IndentedTextWriter builder) {
            // Starting at indent zero puts every root at the left margin.
            builder.Indent = 0;

            foreach(object root in myTreeStructure.GetRoots()) {
                BuildNodeAndSubnodes(root, builder);
            }
        }

        void BuildNode(object node, IndentedTextWriter builder) {
            if (node is RootNode) {
                RootNode root = (RootNode) node;
                // Singular and plural are chosen separately. For example, Usages 1 and Files 3
                // give "Found 1 usage in 3 files".
                builder.WriteLine("Found {0} {1} in {2} {3}"
                    , root.Usages
                    , root.Usages == 1 ? "usage" : "usages"
                    , root.Files
                    , root.Files == 1 ? "file" : "files"
                    );
            } else if (node is SmartElementNode) {
                SmartElementNode element = (SmartElementNode) node;

                builder.WriteLine(("{0}"), element.Text);
            } else if (node is IOccurenceNode) {
                // An IOccurenceNode that is not an OccurenceNode has no coordinates here, so only
                // its line text is written.
                OccurenceNode occurence = node as OccurenceNode;
                if (occurence != null)
                    builder.WriteLine("({0}, {1}) {2}"
                        , occurence.Coords.Line
                        , occurence.Coords.Column
                        , occurence.LineText
                        );
                else
                    builder.WriteLine(("{0}"), (((IOccurenceNode) node).LineText));
            }
        }

        public void BuildNodeAndSubnodes(object node, IndentedTextWriter builder) {
            BuildNode(node, builder);

            // Each depth adds two IndentedTextWriter levels. With the default four-space tab
            // string, a child starts eight spaces right of its parent.
            builder.Indent += 2;
            foreach(object child in myTreeStructure.GetChildren(node)) {
                BuildNodeAndSubnodes(child, builder);
            }
            // Restoring the indent after the children puts the next sibling back at its parent's
            // depth.
            builder.Indent -= 2;
        }
    }
}
