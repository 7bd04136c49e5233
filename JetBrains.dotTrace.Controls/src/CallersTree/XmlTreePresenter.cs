/*
 * Renders one back-trace tree node as a "backtraces" XML element with name, time and calls
 * attributes.
 */
using System.Xml;

using JetBrains.dotTrace.SnapShotTree;

namespace JetBrains.dotTrace.Controls.CallersTree
{
	/// <summary>
	/// Summary description for XmlTreePresenter.
	/// </summary>
	public class XmlTreePresenter : global::Utils.TreeHelper.IXMLTreePresenter
	{
		private	float			myTimeInRoot;
		private string			myTimeFormat;
		private CallersTreeStructure	myCallersTreeStructure;

		/// <summary>
		/// The time format is worked out once from the root's total time, so every node is written
		/// in that same format.
		/// </summary>
		public XmlTreePresenter(CallersTreeStructure structure)
		{
			myTimeInRoot =	((SnapshotMetaNode)structure.Root).ProfData.Time;
			myTimeFormat =	Utils.TimeFormatCalculater.CalculateTimeFormat(myTimeInRoot);
			myCallersTreeStructure = structure;
		}

		public XmlNode GetXMLNode(XmlDocument doc, object o)
		{
			SnapshotMetaNode node = (SnapshotMetaNode) o;

			//create node
			XmlNode result = doc.CreateElement("backtraces");

			XmlAttribute timeAttribute = doc.CreateAttribute("time");
			XmlAttribute numberOfCallsAttribute = doc.CreateAttribute("calls");

			// The root uses its own profile data and appends "*" when its time is not valid. Every
			// other node takes time and calls from its caller-callee info, with no marker.
			if (node == myCallersTreeStructure.Root)
			{
				timeAttribute.Value = (1000*node.ProfData.Time).ToString(myTimeFormat) + (node.ProfData.TimeIsValid? "" : "*");
				numberOfCallsAttribute.Value = node.ProfData.NumberOfCalls.ToString();
			}
			else
			{
				CalleeInfoTableForCallerCalleePair.Info info = CalleeInfoTableForCallerCalleePair.GetElementInfo(node);
				// Times are scaled by 1000 before formatting.
				timeAttribute.Value = (1000*info.Time).ToString(myTimeFormat);
				numberOfCallsAttribute.Value = info.Calls.ToString();
			}

			XmlAttribute nameAttribute = doc.CreateAttribute("name");
			// An explicit Name wins. Otherwise a thread node gets its short thread name, and a
			// function gets its full signature.
			if (node.Name != null)
			{
				nameAttribute.Value = node.Name;
			}
			else
			{
				if (node.ProfData.Signature.IsThread)
				{
					nameAttribute.Value = SSNodeHelper.GetThreadShortName(node);
				}
				else
				{
					FunctionSignature signature = node.ProfData.Signature;
					nameAttribute.Value = signature.NamespaceName;
					// For namespace "N", class "C", function "F", parameters "int" and interface
					// "I", this builds "N.C.F(int)   (from I)". An empty namespace drops the
					// leading dot, giving "C.F(int)".
					if (signature.NamespaceName != "") nameAttribute.Value += ".";

					nameAttribute.Value += signature.ClassName;
					nameAttribute.Value += ".";
					nameAttribute.Value += signature.FunctionName;
					nameAttribute.Value += "(" +  signature.Parameters + ")";
					if (signature.InterfaceName != "") nameAttribute.Value += "   (from " + signature.InterfaceName + ")";
				}
			}
			result.Attributes.Append(nameAttribute);
			result.Attributes.Append(timeAttribute);
			result.Attributes.Append(numberOfCallsAttribute);

			return result;
		}
	}
}
