/*
 * Turns one snapshot node into a "calltree" XML element with name, time and calls attributes, for
 * exporting the call tree as XML. The name uses the same cases as the text presenter: a plain
 * name, a thread's short name, or a function's fully qualified signature.
 */
using System.Xml;
using JetBrains.dotTrace.SnapShotTree;
using JetBrains.dotTrace.Utils;
using Utils.TreeHelper;

namespace JetBrains.dotTrace.Controls.CalleeTree
{
    public class XMLTreePresenter : IXMLTreePresenter
    {
        private float myTimeInRoot;
        private string myTimeFormat;

        public XMLTreePresenter(CalleeTreeStructure structure)
        {
            // The root time only picks the time format, so XML values line up with the text
            // export.
            myTimeInRoot = ((SnapshotMetaNode)structure.Root).ProfData.Time;
            myTimeFormat = TimeFormatCalculater.CalculateTimeFormat(myTimeInRoot);
        }
        #region Implementation of IXMLTreePresenter
        public XmlNode GetXMLNode(XmlDocument doc, object o)
        {
            SnapshotMetaNode node = (SnapshotMetaNode)o;
            XmlNode result = doc.CreateElement("calltree");
            XmlAttribute time = doc.CreateAttribute("time");
            XmlAttribute calls = doc.CreateAttribute("calls");
            XmlAttribute name = doc.CreateAttribute("name");
            if (node.Name != null)
            {
                name.Value = node.Name;
            }
            else
            {
                if (node.ProfData.Signature.IsThread)
                {
                    name.Value = SSNodeHelper.GetThreadShortName(node);
                }
                else
                {
                    FunctionSignature signature = node.ProfData.Signature;
                    // Unlike the text form, constructors are not shortened here: the name is
                    // always namespace, class, function and parameters.
                    name.Value = signature.NamespaceName;
                    if (signature.NamespaceName != "") name.Value = name.Value + ".";
                    name.Value = name.Value + signature.ClassName + "." + signature.FunctionName;
                    name.Value = name.Value + "(" + signature.Parameters + ")";
                    if (signature.InterfaceName != "") name.Value = name.Value + "   (from " + signature.InterfaceName + ")";
                }
            }

            // Seconds become milliseconds, and an asterisk is added when TimeIsValid is false, so
            // the attribute can be non-numeric.
            time.Value = (1000d * node.ProfData.Time).ToString(myTimeFormat);
            time.Value += node.ProfData.TimeIsValid ? "" : "*";
            calls.Value = node.ProfData.NumberOfCalls.ToString();
            result.Attributes.Append(name);
            result.Attributes.Append(time);
            result.Attributes.Append(calls);
            return result;
        }
        #endregion
    }
}
