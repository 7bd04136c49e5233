using System.Collections;
using System.Xml;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Util;

namespace MelbeTra.OptionsUI
{
#if false // repeat of IOptionPage and IOptionPagesInfo: the built copy is OptionsUI/IOptionPage.cs, which callers fit (OnActivated)
	/// <summary>
	/// Contract for a settings page. InitializeUI fills the controls, OnOk commits the edits, and
	/// Control is the control that gets hosted.
	/// </summary>
	public interface IOptionPage
	{
		void OnOk();
		void InitializeUI();

		System.Windows.Forms.UserControl Control { get; }
	}

	public interface IOptionPagesInfo
	{
		OptionPageInfo[] Pages { get; }
	}

#endif
	/// <summary>
	/// One node of the page tree. element is the page's own XML element, and children holds its
	/// nested pages.
	/// </summary>
	public struct OptionPageInfo
	{
		public string name;
		public XmlElement element;
		public OptionPageInfo[] children;

		public OptionPageInfo(string name, XmlElement element, OptionPageInfo[] children)
		{
			this.name = name;
			this.element = element;
			this.children = children;
		}
	}

	public class OptionPagesInfo : IOptionPagesInfo, IShellComponent, IXmlConfigurable
	{
		OptionPageInfo[] myPages = null;

		public OptionPagesInfo()
		{
		}

		#region IOptionPagesInfo Members

		public OptionPageInfo[] Pages
		{
			get { return myPages; }
		}

		#endregion

		public static IOptionPagesInfo Instance
		{
			// Resolved from the shell's components on every access.
			get { return (IOptionPagesInfo)Shell.Instance.GetComponent(typeof(IOptionPagesInfo)); }
		}

		#region IShellComponent Members

		public void OnShellStartup()
		{
		}

		public void Dispose()
		{
		}

		public void Init()
		{
		}

		#endregion

		#region IXmlConfigurable Members

		public void ConfigureFromXml(XmlElement element)
		{
			// Replaces any tree read earlier.
			myPages = ReadPages(element);
		}

		/// <summary>
		/// Returns null for a null element and an empty array when there are no Page children. Only
		/// direct Page children are read, and each one recurses. For example, &lt;Page
		/// name="A"&gt;&lt;Page name="B"/&gt;&lt;/Page&gt; gives A with child B, and B has an empty
		/// children array.
		/// </summary>
		OptionPageInfo[] ReadPages(XmlElement element)
		{
			if (element == null)
				return null;
 
			ArrayList list = new ArrayList();
			XmlAttribute attribute;

			XmlNodeList pageElements = (XmlNodeList) element.SelectNodes("Page");
			foreach (XmlElement e in pageElements)
			{
				attribute = e.Attributes["name"];

				// A Page without a name attribute is skipped, together with all of its nested
				// pages.
				if (attribute != null)
					list.Add(new OptionPageInfo(attribute.InnerText, e, ReadPages(e)));
			}

			
			return (OptionPageInfo[])list.ToArray(typeof(OptionPageInfo));
		}

		#endregion
    }
}
