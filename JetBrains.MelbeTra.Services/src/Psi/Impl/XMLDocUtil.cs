/*
 * Reads, writes and renders XML documentation comments attached to tree nodes. A node's doc
 * comment is its first direct IDocCommentBlockNode child, whose XML can be searched for summary
 * and param elements. GetXMLDocumentationID builds the prefix-and-qualified-name identifier used
 * by XML doc files. ResolveID goes the other way: it looks up the containing type in the
 * declarations cache and compares each candidate member's generated ID against the input. The
 * nested presenter turns doc XML into lines of styled rich text or plain text, collapsing
 * whitespace and laying out code blocks and aligned lists.
 */
#pragma warning disable 1591
using System;
using System.Collections;
using System.Text;
using System.Xml;
using JetBrains.UI.RichText;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Psi.Caches;
using Logger=JetBrains.MelbeTra.Util.Logger;

namespace JetBrains.MelbeTra.Psi.Impl
{
    public sealed class XMLDocUtil
    {
        private XMLDocUtil()
        {
        }

        /// <summary>
        /// Only direct children are scanned, and the first doc comment block found is returned, or
        /// null if there is none.
        /// </summary>
        public static IDocCommentBlockNode GetDocCommentBlockNode(ITreeNode node)
        {
	        for(ITreeNode child = node.FirstChild; child != null; child = child.NextSibling)
	        {
	            IDocCommentBlockNode res = child as IDocCommentBlockNode;
	            if (res != null) return res;
	        }
	        return null;
        }
        /// <summary>
        /// Replaces, deletes or inserts the node's doc comment block. A null block removes an
        /// existing one, and a new block goes in front of the node's first child.
        /// </summary>
        public static void SetDocCommentBlockNode(ITreeNode node, IDocCommentBlockNode block)
        {
            IDocCommentBlockNode commentNode = GetDocCommentBlockNode(node);
            // The write lock is created according to whether the node's element is physical, and
            // all three tree edits happen inside it.
            using(WriteLockCookie.Create(node.ToElement().IsPhysical()))
            {
                if (commentNode != null)
                {
                    if (block != null)
                        ModifyUtil.ReplaceChild(commentNode, block);
                    else
                        ModifyUtil.DeleteChild(commentNode);
                }
                else
                {
                    if (block != null)
                        ModifyUtil.AddChildBefore(node, node.FirstChild, block);
                }
            }
        }

        public static XmlNode FindSourceXML(ITreeNode node)
        {
            IDocCommentBlockNode commentNode = GetDocCommentBlockNode(node);
            if (commentNode != null)
                return commentNode.GetXML();
            else
                return null;
        }

        /// <summary>
        /// The relative XPath "summary" matches only direct children of the given node; null input
        /// gives null.
        /// </summary>
        public static XmlNode ExtractSummary(XmlNode node)
        {
            if (node == null) return null;
            return node.SelectSingleNode("summary");
       }

        /// <summary>
        /// Returns the first direct param child whose name attribute equals the given name exactly.
        /// It returns null for a null node or when nothing matches.
        /// </summary>
        public static XmlNode ExtractParameter(XmlNode node, string name)
        {
            if (node != null)
            {
                foreach (XmlNode param in node.SelectNodes("param"))
                {
                    XmlAttribute a = param.Attributes["name"];
                    if (a != null && a.Value == name)
                        return param;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the documentation ID as a kind prefix, then the qualified name, then an optional
        /// parameter list and conversion suffix, for example "M:N.C.F(T1,T2@)". Element kinds not
        /// listed in the switch return the empty string at once.
        /// </summary>
        public static string GetXMLDocumentationID(IDeclaredElement element)
        {
            StringBuilder builder = new StringBuilder();

            // Prefix letters: E for events; F for fields, enum members and constants; M for
            // methods, constructors, destructors and operators; N for namespaces; P for properties
            // and indexers; T for types.
            switch(element.GetElementType())
            {
                case DeclaredElementType.EVENT:
                    builder.Append("E:");
                    break;
                case DeclaredElementType.FIELD:
                case DeclaredElementType.ENUM_MEMBER:
                case DeclaredElementType.CONSTANT:
                    builder.Append("F:");
                    break;
                case DeclaredElementType.CONSTRUCTOR:
                case DeclaredElementType.DESTRUCTOR:
                case DeclaredElementType.METHOD:
                case DeclaredElementType.SIGN_OPERATOR:
                case DeclaredElementType.CONVERSION_OPERATOR:
                    builder.Append("M:");
                    break;
                case DeclaredElementType.NAMESPACE:
                    builder.Append("N:");
                    break;
                case DeclaredElementType.PROPERTY:
                case DeclaredElementType.INDEXER:
                    builder.Append("P:");
                    break;
                case DeclaredElementType.CLASS:
                case DeclaredElementType.INTERFACE:
                case DeclaredElementType.STRUCT:
                case DeclaredElementType.ENUM:
                case DeclaredElementType.DELEGATE:
                    builder.Append("T:");
                    break;
                default:
                    return String.Empty;
            }

            // Namespaces and types use their qualified name alone. Anything else is asserted to be
            // a type member and gets its containing type's qualified name, a dot, and a member
            // name.
            if (element is INamespace)
                builder.Append(((INamespace)element).QualifiedName);
            else if (element is ITypeElement)
                builder.Append(((ITypeElement)element).QualifiedName);
            else
            {
                Logger.Assert(element is ITypeMember);
                builder.Append(element.GetContainingType().QualifiedName);
                builder.Append(".");
                // Special members take fixed names: "#cctor" for a static constructor, "#ctor" for
                // an instance constructor, "Finalize" for a destructor, "Item" for an indexer, and
                // "op_" names for operators.
                if (element is IConstructor)
                {
                    if (((IConstructor)element).IsStatic)
                        builder.Append("#cctor");
                    else
                        builder.Append("#ctor");
                }
                else if (element is IDestructor)
                    builder.Append("Finalize");
                else if (element is IIndexer)
                    builder.Append("Item");
                else if (element is IConversionOperator)
                {
                    // The explicit and implicit checks are two separate ifs, each appending its
                    // own name when its flag is set.
                    if (((IConversionOperator)element).IsExplicit)
                        builder.Append("op_Explicit");
                    if (((IConversionOperator)element).IsImplicit)
                        builder.Append("op_Implicit");
                }
                else if (element is ISignOperator)
                {
                    // The operator name depends on the parameter count: one parameter selects the
                    // unary table and two select the binary table. "+" with one parameter gives
                    // op_UnaryPlus and with two gives op_Addition. A symbol missing from its table
                    // appends nothing after the dot.
                    int c = ((ISignOperator)element).Parameters.Length;
                    if (c == 1)
                    {
                        switch(element.ShortName)
                        {
                            case "+": builder.Append("op_UnaryPlus"); break;
                            case "-": builder.Append("op_UnaryNegation"); break;
                            case "!": builder.Append("op_LogicalNot"); break;
                            case "~": builder.Append("op_OnesComplement"); break;
                            case "++": builder.Append("op_Increment"); break;
                            case "--": builder.Append("op_Decrement"); break;
                            case "true": builder.Append("op_True"); break;
                            case "false": builder.Append("op_False"); break;
                        }
                    }
                    else if (c == 2)
                    {
                        switch(element.ShortName)
                        {
                            case "+": builder.Append("op_Addition"); break;
                            case "-": builder.Append("op_Subtraction"); break;
                            case "*": builder.Append("op_Multiply"); break;
                            case "/": builder.Append("op_Division"); break;
                            case "%": builder.Append("op_Modulus"); break;
                            case "&": builder.Append("op_BitwiseAnd"); break;
                            case "|": builder.Append("op_BitwiseOr"); break;
                            case "^": builder.Append("op_ExclusiveOr"); break;
                            case "<<": builder.Append("op_LeftShift"); break;
                            case ">>": builder.Append("op_RightShift"); break;
                            case "==": builder.Append("op_Equality"); break;
                            case "!=": builder.Append("op_Inequality"); break;
                            case "<": builder.Append("op_LessThan"); break;
                            case "<=": builder.Append("op_LessThanOrEqual"); break;
                            case ">": builder.Append("op_GreaterThan"); break;
                            case ">=": builder.Append("op_GreaterThanOrEqual"); break;
                        }
                    }
                    else
                        Logger.Assert(false, "");
                }
                else
                    builder.Append(element.ShortName);
            }

            // Invocable members other than delegates get a comma-separated list of parameter
            // types. A parameterless member gets no parentheses at all, giving "M:N.C.F" rather
            // than "M:N.C.F()". out and ref parameters both get an "@" suffix, as in "(T1,T2@)".
            if (element is IInvocable && !(element is IDelegate))
            {
                IParameter[] parameters = ((IInvocable)element).Parameters;
                if (parameters.Length > 0)
                {
                    builder.Append("(");
                    for(int i = 0; i < parameters.Length; i++)
                    {
                        IParameter param = parameters[i];
                        builder.Append(BuildTypeString(element.GetManager().Solution, param.Type));
                        if (param.Kind == ParameterKind.OUTPUT || param.Kind == ParameterKind.REFERENCE)
                            builder.Append("@");
                        if (i < parameters.Length - 1)
                            builder.Append(",");
                    }
                    builder.Append(")");
                }
            }
            // Conversion operators add "~" and the return type, so two conversions that differ
            // only in their result type get different IDs.
            if (element is IConversionOperator)
            {
                builder.Append("~");
                builder.Append(BuildTypeString(element.GetManager().Solution, ((IConversionOperator)element).ReturnType));
            }

            return builder.ToString();
        }

        /// <summary>
        /// Renders a type recursively for use in IDs: pointers add "*", single-dimension arrays add
        /// "[]", and C# keyword names are replaced by the fully qualified name Predefined returns
        /// for that keyword. Other types use their long presentable name.
        /// </summary>
        private static string BuildTypeString(ISolution solution, IType type)
        {
            if (type is IPointerType)
                return BuildTypeString(solution, ((IPointerType)type).ElementType) + "*";
            else if (type is IArrayType)
            {
                int rank = ((IArrayType)type).Rank;
                if (rank == 1)
                    return BuildTypeString(solution, ((IArrayType)type).ElementType) + "[]";
                string multipleInd = "";
                // Each dimension of a multi-dimensional array gets a "0:" lower bound, separated
                // by commas. Rank 2 gives "[0:,0:]" and rank 3 gives "[0:,0:,0:]".
                for(int i = 0; i < rank; i++)
                {
                    multipleInd += "0:";
                    if (i < rank - 1)
                        multipleInd += ",";
                }
                return BuildTypeString(solution, ((IArrayType)type).ElementType)  + "[" + multipleInd + "]";
            }
            else
            {
                string name = type.GetLongPresentableName();
                if (Lexing.CSharpLexer.IsKeyword(name))
                    return Predefined.GetInstance(solution).Type.GetFullyQualifiedNameByKeyword(name);
                else
                    return name;
            }
        }

        /// <summary>
        /// Turns a documentation ID back into an element within the module. The ID needs at least
        /// three characters and a ':' in second place, otherwise the result is null. The first
        /// character picks the lookup: N resolves a namespace, T looks up a type in the
        /// declarations cache, and E, F, M and P search the members of the containing type.
        /// </summary>
        public static IDeclaredElement ResolveID(string id, IModule module)
        {
            if (id.Length <= 2 || id[1] != ':')
                return null;

            char type = id[0];
            id = id.Substring(2);
            switch(type)
            {
                case 'N':
                    return PsiManager.GetInstance(module.GetSolution()).GetNamespace(id);
                case 'T':
                {
                    // The module is cast to IProject to build the project scope for the
                    // declarations cache, and the remaining ID text is used as the key.
                    IDeclarationsCache types = PsiManager.GetInstance(module.GetSolution()).GetDeclarationsCache(DeclarationsCacheScope.ProjectScope((IProject)module, true));
                    IDeclaredElementInfo typeInfo = types[id];
                    if (typeInfo == null)
                        return null;
                    return typeInfo.GetDeclaredElement() as ITypeElement;
                }
                case 'E':
                case 'F':
                case 'M':
                case 'P':
                {
                    // The parameter list is cut off before splitting the name. "N.C.F(T1)" gives
                    // fullName "N.C.F", type name "N.C" and member name "F".
                    int extraIndex = id.IndexOf('(');
                    string fullName = (extraIndex > 0) ? id.Substring(0, extraIndex) : id;

                    int type_last_point = fullName.LastIndexOf('.');
                    // A name with no dot, or with a dot only at the start, has no containing type
                    // part, so it resolves to null.
                    if (type_last_point <= 0)
                        return null;
                    IDeclarationsCache types = PsiManager.GetInstance(module.GetSolution()).GetDeclarationsCache(DeclarationsCacheScope.ProjectScope((IProject)module, true));
                    IDeclaredElementInfo typeInfo = types[fullName.Substring(0,type_last_point)];
                    if (typeInfo == null)
                        return null;
                    ITypeElement typeElement = typeInfo.GetDeclaredElement() as ITypeElement;
                    if (typeElement == null)
                        return null;

                    string elementName = fullName.Substring(type_last_point + 1);
                    ITypeMember[] candidates = null;
                    // Special names pick the candidate set: constructors for "#cctor" or "#ctor",
                    // indexers for "Item", and operators for any "op_" name. "Finalize" and the F
                    // kind search all members; other names use the collection that matches the
                    // kind letter.
                    if (elementName == "#cctor" || elementName == "#ctor")
                        candidates = typeElement.Constructors;
                    else if (elementName == "Finalize")
                        candidates = typeElement.GetMembers();
                    else if (elementName == "Item")
                        candidates = typeElement.Indexers;
                    else if (elementName.StartsWith("op_"))
                        candidates = typeElement.Operators;
                    else
                    {
                        switch(type)
                        {
                            case 'M': candidates = typeElement.Methods; break;
                            case 'E': candidates = typeElement.Events; break;
                            case 'F': candidates = typeElement.GetMembers(); break;
                            case 'P': candidates = typeElement.Properties; break;
                        }
                    }

                    // Each candidate's ID is regenerated and compared with the full input,
                    // parameter list included, so the overload with matching parameter types is
                    // chosen. If none matches, the result is null.
                    foreach (ITypeMember element in candidates)
                    {
                        if (GetXMLDocumentationID(element) == type + ":" + id)
                            return element;
                    }
                    return null;
                }
                // The 'O' prefix and any unrecognised letter fall through and return null.
                case 'O':
                    break;
            }
            return null;
        }

        /// <summary>
        /// Returns the empty string for a null node, otherwise the presenter's plain text.
        /// </summary>
        public static string StringPresenter(XmlNode node)
        {
            if (node == null) return string.Empty;
            XMLDocPresenter presenter = new XMLDocPresenter(node);
            return presenter.Text;
        }

        /// <summary>
        /// Returns null for a null node, otherwise the presenter's lines as a rich text block.
        /// </summary>
        public static RichTextBlock RichTextPresenter(XmlNode node)
        {
            if (node == null) return null;
            XMLDocPresenter presenter = new XMLDocPresenter(node);
            return presenter.RichText;
        }

        /// <summary>
        /// Renders doc XML once, in its constructor, into a list of RichText lines. myLastString is
        /// always the line that Append writes into, and the Text and RichText properties read the
        /// finished list afterwards.
        /// </summary>
        private class XMLDocPresenter
        {
            private enum ListBulletType { NONE, BULLET, NUMBER }

            /// <summary>
            /// Lines are joined with CRLF, and the result is trimmed so that leading or trailing
            /// blank lines disappear.
            /// </summary>
            public string Text
            {
                get
                {
                    System.Text.StringBuilder result = new System.Text.StringBuilder();
                    foreach (RichText rt in myStrings)
                    {
                        result.Append(rt.Text);
                        result.Append("\r\n");
                    }
                    return result.ToString().Trim();
                }
            }

            /// <summary>
            /// Empty lines at the start and end are removed from the stored list itself before the
            /// remaining lines are copied into a new block.
            /// </summary>
            public RichTextBlock RichText
            {
                get
                {
                    while (myStrings.Count > 0 && ((RichText)myStrings[0]).Text == "")
                        myStrings.RemoveAt(0);
                    while (myStrings.Count > 0 && ((RichText)myStrings[myStrings.Count - 1]).Text == "")
                        myStrings.RemoveAt(myStrings.Count - 1);
                    RichTextBlock rtb = new RichTextBlock(new RichTextBlockParameters());
                    foreach (RichText rt in myStrings)
                        rtb.AddLine(rt);
                    return rtb;
                }
            }

            /// <summary>
            /// Holds the RichText lines; the constructor adds the first one before any rendering,
            /// so the list is never empty while Append runs.
            /// </summary>
            private ArrayList myStrings = new ArrayList();
            private RichText myLastString;
            private static readonly TextStyle ourNormalStyle = new RichTextParameters().Style;
            // Code is shown in the monospace face and cref targets in blue bold, both at the default
            // control font size.
            private static readonly TextStyle ourCodeStyle = new RichTextParameters(new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, System.Windows.Forms.Control.DefaultFont.Size)).Style;
            private static readonly TextStyle ourCRefStyle = new RichTextParameters(System.Drawing.Color.Blue, new System.Drawing.Font(System.Windows.Forms.Control.DefaultFont, System.Drawing.FontStyle.Bold)).Style;

            /// <summary>
            /// Starting with an empty line keeps myLastString non-null for Append. Only the node's
            /// children are rendered, not the node itself.
            /// </summary>
            public XMLDocPresenter(XmlNode node)
            {
                NewLine();
                Present(node.ChildNodes);
            }

            private void Present(XmlNode node)
            {
                // Text nodes have each run of whitespace collapsed to one space and are written in
                // the normal style.
                if (node.NodeType == XmlNodeType.Text)
                {
                    Append(RemoveExtraSpaces(node.InnerText), ourNormalStyle);
                    return;
                }

                // Node types other than text and element, such as comments, are skipped.
                if (node.NodeType != XmlNodeType.Element)
                    return;

                // A cref value shows without its "X:" prefix, so "T:N.C" displays as "N.C". The
                // langword and title attributes are also shown, and all three use the cref style.
                if (node.Name == "see" || node.Name == "seealso")
                {
                    XmlAttribute a = node.Attributes["cref"];
                    if (a != null)
                    {
                        string value = a.Value;
                        if (value.Length > 2 && value[1] == ':')
                            Append(value.Substring(2), ourCRefStyle);
                        else
                            Append(value, ourCRefStyle);
                    }
                    XmlAttribute a2 = node.Attributes["langword"];
                    if (a2 != null)
                        Append(a2.Value, ourCRefStyle);
                    XmlAttribute a3 = node.Attributes["title"];
                    if (a3 != null)
                        Append(a3.Value, ourCRefStyle);
                }
                else if (node.Name == "para")
                {
                    // A "\n" passed to Append ends the current line only if that line already has
                    // text, so a paragraph starts and ends on its own line without adding empty
                    // lines.
                    Append("\n");
                    Present(node.ChildNodes);
                    Append("\n");
                }
                else if (node.Name == "c")
                {
                    Append(node.InnerText, ourCodeStyle);
                }
                else if (node.Name == "code")
                {
                    // Code with no newline is shown inline, like a c element.
                    if (node.InnerText.IndexOf('\n') < 0)
                    {
                        Append(node.InnerText, ourCodeStyle);
                        return;
                    }
                    string[] lines = node.InnerText.Split('\n');
                    // Multi-line code starts on a fresh line unless its text already begins with a
                    // newline, which makes the first split piece empty.
                    if (lines.Length == 0 || lines[0] != "")
                        Append("\n");
                    for(int i = 0; i < lines.Length; i++)
                    {
                        string line = lines[i];
                        // An empty code line is written as a single space, because Append ignores
                        // empty strings. Without the space, the following "\n" would not start a
                        // new line and blank lines inside the code would vanish.
                        Append(line == "" ? " " : line, ourCodeStyle);
                        if (i < lines.Length - 1)
                            Append("\n");
                    }
                    // After the loop, a line break is added only when the text did not end in a
                    // newline; an empty last piece means the loop's own "\n" already closed the
                    // block.
                    if (lines.Length > 0 && lines[lines.Length-1] != string.Empty)
                        Append("\n");
                }
                else if (node.Name == "list")
                {
                    // A type of "bullet" or "number" selects a marker; any other value, or no type
                    // attribute, gives items with no marker.
                    ListBulletType bullet = ListBulletType.NONE;
                    XmlAttribute type = node.Attributes["type"];
                    if (type != null)
                    {
                        if (type.Value == "bullet")
                            bullet = ListBulletType.BULLET;
                        if (type.Value == "number")
                            bullet = ListBulletType.NUMBER;
                    }

                    XmlNode listHeader = node.SelectSingleNode("listheader");
                    XmlNodeList items = node.SelectNodes("item");

                    // The term column is as wide as the longest trimmed term among the header and
                    // items, so descriptions line up. With terms "a" and "abc" the width is 3, and
                    // "a" is followed by 3 - 1 + 1 = 3 spaces.
                    int itemSize = GetListItemTermSize(listHeader);
                    foreach (XmlNode item in items)
                        itemSize = Math.Max(itemSize, GetListItemTermSize(item));

                    int numberSize = 0;
                    switch(bullet)
                    {
                        case ListBulletType.BULLET:
                            numberSize = 1;
                            break;
                        case ListBulletType.NUMBER:
                            // The number column is as wide as the digit count of the item count.
                            // For 12 items, floor(log10 12) + 1 = 2.
                            numberSize = (int)Math.Floor(Math.Log10(items.Count))+1;
                            break;
                    }

                    Append("\n");
                    if (listHeader != null)
                    {
                        // The header is indented by the marker width plus one space so that its
                        // term lines up with the item terms below it.
                        if (numberSize > 0)
                            Append(new string(' ', numberSize + 1));
                        XmlNode header = listHeader.SelectSingleNode("term");
                        string str = (header == null) ? "" : header.InnerText.Trim();
                        Append(str, ourNormalStyle);
                        Append(new string(' ', itemSize - str.Length + 1), ourNormalStyle);
                        XmlNode descrip = listHeader.SelectSingleNode("description");
                        if (descrip != null)
                            Present(descrip.ChildNodes);
                        Append("\n");
                    }

                    // Items are numbered from 1. Each number is padded to numberSize + 1
                    // characters, so item 3 of 12 is followed by two spaces.
                    int i = 1;
                    foreach (XmlNode item in items)
                    {
                        switch(bullet)
                        {
                            case ListBulletType.BULLET:
                                // The two-character "- " equals a bullet numberSize of 1 plus one
                                // space, which matches the header indent.
                                Append("- ");
                                break;
                            case ListBulletType.NUMBER:
                                string str1 = i.ToString();
                                Append(str1, ourNormalStyle);
                                Append(new string(' ', numberSize - str1.Length + 1), ourNormalStyle);
                                break;
                        }
                        i++;
                        XmlNode header = item.SelectSingleNode("term");
                        // An item with no term gets blank padding the width of the term column
                        // plus one, so its description still lines up.
                        if (header == null)
                        {
                            Append(new string(' ', itemSize + 1), ourNormalStyle);
                        } else {
                            string str2 = header.InnerText.Trim();
                            Append(str2, ourNormalStyle);
                            Append(new string(' ', itemSize - str2.Length + 1), ourNormalStyle);
                        }
                        XmlNode descrip = item.SelectSingleNode("description");
                        if (descrip != null)
                            Present(descrip.ChildNodes);
                        Append("\n");
                    }
                }
                else if (node.Name == "param" || node.Name == "paramref")
                {
                    // param and paramref show only their name attribute, in the cref style.
                    XmlAttribute name = node.Attributes["name"];
                    if (name != null)
                        Append(name.Value, ourCRefStyle);
                }
                else
                    Present(node.ChildNodes);
            }

            /// <summary>
            /// Returns the trimmed length of the node's term child, or 0 when the node or its term
            /// is missing.
            /// </summary>
            private static int GetListItemTermSize(XmlNode node)
            {
                if (node == null) return 0;
                XmlNode term = node.SelectSingleNode("term");
                if (term == null) return 0;
                return term.InnerText.Trim().Length;
            }

            private void Present(XmlNodeList nodelist)
            {
                foreach (XmlNode node in nodelist)
                    Present(node);
            }

            /// <summary>
            /// Starts a new empty line with default parameters and makes it the current line.
            /// </summary>
            private void NewLine()
            {
                myLastString = new RichText(string.Empty, new RichTextParameters());
                myStrings.Add(myLastString);
            }

            /// <summary>
            /// Appends text to the current line while managing whitespace and line breaks. A
            /// trailing "\n" is removed first, and once the text is added it starts a new line only
            /// if the current line has text, so repeated breaks never pile up empty lines. Empty
            /// text appends nothing.
            /// </summary>
            private void Append(string str, TextStyle style)
            {
                bool endLine = false;
                if (str.EndsWith("\n"))
                {
                    str = str.Substring(0, str.Length - 1);
                    endLine = true;
                }
                if (str != "")
                {
                    // On an empty line the text goes in as it is, leading whitespace included.
                    if (myLastString.Text == "")
                        myLastString.Append(str, style);
                    else
                    {
                        char last = myLastString.Text[myLastString.Text.Length - 1];
                        char next = str[0];
                        // When the line ends in a non-space character, a leading '\n' in the text
                        // starts a new line and is dropped. Otherwise the text is joined directly,
                        // so "a" followed by "b" gives "ab".
                        if (!char.IsWhiteSpace(last))
                        {
                            if (next == '\n')
                            {
                                NewLine();
                                str = str.Substring(1);
                            }
                            myLastString.Append(str, style);
                        }
                        else
                        {
                            // '\n' counts as whitespace, so the next check drops it after the new
                            // line is started. Any other single leading space is also dropped to
                            // avoid doubling, so "a " followed by " b" gives "a b".
                            if (next == '\n')
                                NewLine();
                            if (char.IsWhiteSpace(next))
                                str = str.Substring(1);
                            myLastString.Append(str, style);
                        }
                    }
                }

                if (endLine && myLastString.Text != "")
                    NewLine();
            }

            /// <summary>
            /// Uses the style stored in the current line's parameters, which NewLine sets to the
            /// default.
            /// </summary>
            private void Append(string str)
            {
                Append(str, myLastString.Parameters.Style);
            }

            /// <summary>
            /// Each run of whitespace becomes one space, including runs at either end. "a \n\t b"
            /// becomes "a b" and "  x" becomes " x".
            /// </summary>
            private static string RemoveExtraSpaces(string str)
            {
                System.Text.StringBuilder result = new System.Text.StringBuilder();
                bool prev = false;
                foreach (char ch in str.ToCharArray())
                {
                    if (char.IsWhiteSpace(ch))
                    {
                        if (!prev)
                            result.Append(' ');
                        prev = true;
                    } else
                    {
                        result.Append(ch);
                        prev = false;
                    }
                }
                return result.ToString();
            }
        }
    }
}
