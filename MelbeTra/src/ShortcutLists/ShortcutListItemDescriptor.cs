/*
 * Describes one entry of a shortcut list. SearchText is the shortcut character as a one-character
 * string, QualifiedText is the plain description, and RichText is the description formatted once
 * by LookupUtil in the constructor. Tag and Image are always null.
 */
using System.Drawing;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;

namespace MelbeTra.ShortcutLists
{
	/// <summary>
	/// Provides basic description of the item in list of shortcuts
	/// </summary>
	public class ShortcutListItemDescriptor : IListItemDescriptor
	{
		private char myShortcut;
		private string myDescription;
		private JetBrains.UI.RichText.RichText myDescriptionRichText;

		public ShortcutListItemDescriptor(char shortcut, string description)
		{
			myShortcut = shortcut;
			myDescription = description;
			// Formatted once here, since the description cannot change after construction.
			myDescriptionRichText = LookupUtil.FormatLookupString(myDescription);
		}

		#region IListItemDescriptor Members
		public JetBrains.UI.RichText.RichText RichText
		{
			get
			{
				return myDescriptionRichText;
			}
		}

		public string SearchText
		{
			get
			{
				return myShortcut.ToString();
			}
		}

		public string QualifiedText
		{
			get
			{
				return myDescription;
			}
		}

		public object Tag
		{
			get
			{
				return null;
			}
		}

		public Image Image
		{
			get
			{
				return null;
			}
		}
		#endregion
	}
}
