/*
 * Turns a tree item into a "plainview" XML element for export. The root item yields a bare
 * element. Any other item gets a "name" attribute built from its signature, without the return
 * type. An InfoContainer also gets time, own-time, call and recursive-call attributes. The
 * attributes are appended in the order name, time, owntime, calls, reccalls.
 */
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;

namespace JetBrains.dotTrace.Controls.PlainView
{
    using System.Windows.Forms;
    using System.Xml;

    using JetBrains.dotTrace.SnapShotTree;

    using JetBrains.dotTrace.Utils.TestUtils;
    using global::Utils.TreeHelper;
    
    

    public class XmlTreePresenter : IXMLTreePresenter
    {
        private IAbstractTreeStructure myStructure;
        /// <summary>
        /// Three decimals, applied after the scaling below.
        /// </summary>
        private string                 myTimeFormat = "0.000";

        public XmlTreePresenter(IAbstractTreeStructure structure)
        {
            myStructure = structure;
        }

        public XmlNode GetXMLNode(XmlDocument doc, object o)
        {
            XmlNode root   = doc.CreateElement("plainview");
            XmlAttribute attributeTime       = doc.CreateAttribute("time");
            XmlAttribute attributeOwnTime    = doc.CreateAttribute("owntime");
            XmlAttribute attributeCalls       = doc.CreateAttribute("calls");
            XmlAttribute attributeRecCalls    = doc.CreateAttribute("reccalls");
            XmlAttribute attributeName       = doc.CreateAttribute("name");

            if (o == myStructure.Root)
                return root;

            InfoContainer infoContainer = o as InfoContainer;
            SnapshotMetaNode metaNodoItem = o as SnapshotMetaNode;	

            // one of ... format test id;
            FunctionSignature id = null;
            if ( metaNodoItem != null )
            {
                ProfData profData = metaNodoItem.ProfData;
                id = profData.Signature;
            }

            if ( infoContainer != null )
            {
                id = infoContainer.mySignature;
            }

            // For namespace "A", class "B", function "F" and parameters "int", the name is
            // "A.B.F(int)". The interface suffix that follows ends in " )", with a space before
            // the bracket, unlike the text presenter's suffix.
            attributeName.Value = (id.NamespaceName == "" ? "" : id.NamespaceName + ".") + id.ClassName + "." + id.FunctionName + "(" + id.Parameters + ")";
            if ( id.InterfaceName != "" )
            {
                attributeName.Value += "   (from " + id.InterfaceName + " )";
            }

            root.Attributes.Append(attributeName);

            if ( infoContainer != null )
            {
                // Times are multiplied by 1000 here. A total time that TextPresenter prints as
                // "0.0125 sec" is written as "12.500".
                attributeTime.Value = (1000.0 * infoContainer.myTotalTime).ToString(myTimeFormat);
                attributeOwnTime.Value = (1000.0 * infoContainer.myOwnTime).ToString(myTimeFormat);
                attributeCalls.Value = infoContainer.myCalls.ToString();
                attributeRecCalls.Value = infoContainer.myRecCalls.ToString();

                root.Attributes.Append(attributeTime);
                root.Attributes.Append(attributeOwnTime);
                root.Attributes.Append(attributeCalls);
                root.Attributes.Append(attributeRecCalls);
            }

            return root;
        }
    }
}
