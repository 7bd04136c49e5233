/*
 * Turns a typed pattern into an anchored regular expression, asks the subclass for at most 50
 * matches, and appends the ETC marker when that limit is hit. The previous selection is kept when
 * an item with the same qualified text is still listed. GotoSelectedItem forwards every item
 * except ETC to the subclass.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using JetBrains.MelbeTra;

namespace MelbeTra
{
	public abstract class GotoByNameModel
	{
		#region Constants

		/// <summary>
		/// 50 real items plus one slot for the ETC marker.
		/// </summary>
		private const int MAX_LIST_SIZE = 51;
		private const string LOWERCASE_OR_DIGIT = @"[\p{Ll}\d]*"; 

		#endregion
		#region Properties

		public abstract string HeaderText { get;  }

		public abstract string CheckBoxText { get;  }

		public virtual bool StartChecked
		{
			get { return false; }
		}

		public abstract void CheckBoxChecked(bool boxChecked);

		#endregion
		#region Methods

		public NameListItemDescriptor[] GetFilteredItems(string regExp, ref NameListItemDescriptor selectedDescriptor)
		{
			if (regExp == string.Empty)
			{
				selectedDescriptor = null;
				return StandardNameListItemDescriptor.EMPTY_ARRAY;
			}

			regExp = TransformRegExp(regExp);

			Regex regex = null;
			// A pattern the Regex constructor rejects leaves regex null, and null is what the
			// subclass then receives.
			try
			{
				regex = new Regex(regExp);
			}
			catch (ArgumentException)
			{}

			System.Collections.ArrayList filteredItems = new System.Collections.ArrayList();
			filteredItems.AddRange(GetFilteredItems(regex, MAX_LIST_SIZE - 1));

			// The old selection is matched against the new items by QualifiedText; if none
			// matches, selectedDescriptor ends up null.
			string oldSelectedText = selectedDescriptor == null ? null : selectedDescriptor.QualifiedText;
			if (oldSelectedText != null)
			{
				selectedDescriptor = null;
				foreach (NameListItemDescriptor item in filteredItems)
				{
					if (item.QualifiedText == oldSelectedText)
					{
						selectedDescriptor = item;
						break;
					}
				}
			}

			// A full page of 50 is taken to mean more matches exist, so ETC becomes the 51st
			// entry.
			if (filteredItems.Count == MAX_LIST_SIZE - 1)
				filteredItems.Add(NameListItemDescriptor.ETC);

			return (NameListItemDescriptor[]) filteredItems.ToArray(typeof(NameListItemDescriptor));
		}

		/// <summary>
		/// Used for all-capital input: each character is followed by the lowercase-or-digit run, so
		/// "FB" becomes F[\p{Ll}\d]*B[\p{Ll}\d]* and matches "FooBar".
		/// </summary>
		private static string TransformAbbreviation(string regExp)
		{
			StringBuilder result = new StringBuilder();
			for (int i = 0; i < regExp.Length; i++)
			{
				char chr = regExp[i];
				result.Append(chr);
				result.Append(LOWERCASE_OR_DIGIT);
			}
			return result.ToString();
		}

		private static string TransformRegExp(string regExp)
		{
			// The trailing space is read before trimming and later anchors the end instead of
			// allowing any suffix.
			bool endsWithSpace = regExp.EndsWith(" ");
			regExp = regExp.Trim();
			
			// An empty trimmed pattern also counts as all capitals, so input of only spaces
			// becomes "^$".
			bool allCaps = true;
			int i;
			for (i = 0; i < regExp.Length; i++)
			{
				if (!Char.IsUpper(regExp[i]))
				{
					allCaps = false;
					break;
				}
			}

			StringBuilder result = new StringBuilder();
			result.Append("^");

			if (allCaps)
			{
				result.Append(TransformAbbreviation(regExp));
			}
			else
			{
				for (i = 0; i < regExp.Length; i++)
				{
					char currChar = regExp[i];

					if (Char.IsLetter(currChar))
					{
						if (Char.IsUpper(currChar))
						{
							// A later capital matches either its lowercase form right here or
							// itself after a lowercase-or-digit run: "fB" gives
							// ^[f|F](b|[\p{Ll}\d]*B).*, matching both "fooBar" and "fb".
							if (i > 0)
							{
								result.Append("(" + Char.ToLower(currChar) +
									"|" + LOWERCASE_OR_DIGIT + currChar + ")");
							}
							else
							{
								result.Append("[" + Char.ToLower(currChar) + "|" + currChar + "]");
							}
						}
						else
						{
							result.Append("[" + currChar + "|" + Char.ToUpper(currChar) + "]");
						}
					}
					else
					{
						// *, + and ? become .*, .+ and .?; . and $ are escaped; other characters
						// are copied unchanged.
						switch (currChar)
						{
							case '*':
							case '+':
							case '?':
								result.Append('.');
								break;
							case '.':
							case '$':
								result.Append('\\');
								break;
						}
						result.Append(currChar);
					}
				}
			}

			if (!endsWithSpace)
				result.Append(@".*");
			else
			{
				result.Append('$');
			}

			return result.ToString();
		}

		#region Test

		public class Test
		{
		}
		#endregion

		/// Returns true if selectedItem is not a special element like ETC.
		/// <returns> true if selectedItem is not a special element like ETC </returns>
		public bool GotoSelectedItem(NameListItemDescriptor selectedItem)
		{
			if (selectedItem != NameListItemDescriptor.ETC)
			{
				GotoSelectedItemInternal(selectedItem);
				return true;
			}
			return false;
		}

		#endregion

		protected abstract void GotoSelectedItemInternal(NameListItemDescriptor selectedItem);

		protected abstract NameListItemDescriptor[] GetFilteredItems(Regex regExp, int limit);
	}
}
