/*
 * Describes one NAnt run: the build file, the target name and a property table, which
 * NantBuildLauncher turns into a command line. Serialize writes only the build file and the target
 * name, so a deserialized target keeps the field's initial value,
 * PropertiesTable.GlobalProperties.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using EnvDTE;
using Microsoft.VisualStudio.Shell;


namespace MelbeTra
{
	public class NantTarget
	{
		const String MY_XML_TAG = "NAntTarget";

		private PropertiesTable properties = PropertiesTable.GlobalProperties;
		private String buildFile = null;
		private String targetName = null;

		public String BuildFile
		{
			get
			{
				return buildFile;
			}
		}

		public PropertiesTable Properties
		{
			get
			{
				return properties;
			}
		}

		public String Name
		{
			get
			{
				return targetName;
			}
		}

		public NantTarget(String buildFile, XmlElement node, PropertiesTable properties, String targetName)
		{
			this.buildFile = buildFile;
			this.properties = properties;
			this.targetName = targetName;
		}

		public NantTarget(XmlNode node)
		{
			Deserialize(node);
		}

		/// <summary>
		/// Serializes this NantTarget, creates a child to the specified XmlNode.
		/// </summary>
		/// <param name="xmlDoc">The document to use for serializing.</param>
		/// <param name="parent">The node.</param>
		public void Serialize(XmlDocument xmlDoc, XmlNode parent)
		{
			XmlElement myNode = xmlDoc.CreateElement(MY_XML_TAG); parent.AppendChild(myNode);

			myNode.SetAttribute("buildFile", buildFile);
			myNode.SetAttribute("targetName", targetName);
		}

		/// <summary>
		/// Takes the enclosing element, such as an action element, not the NAntTarget element
		/// itself. A missing attribute reads as an empty string, and the launcher then adds no
		/// target name to the command line.
		/// </summary>
		public void Deserialize(XmlNode parent)
		{
			XmlElement myNode = (XmlElement)(parent.SelectSingleNode(MY_XML_TAG));
			buildFile = myNode.GetAttribute("buildFile");
			targetName = myNode.GetAttribute("targetName");
		}
	}
}
