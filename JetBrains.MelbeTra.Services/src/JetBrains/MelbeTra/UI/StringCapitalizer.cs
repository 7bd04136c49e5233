/*
 * Capitalizes the first letter of each space-separated word, leaving configured words alone.
 * StringCapitalizerImpl fills its ignore set from XML word elements, and GetInstance finds it in
 * the shell's container.
 */
using System;
using System.Text;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using System.Xml;

namespace JetBrains.MelbeTra.UI
{
	public abstract class StringCapitalizer
	{
		public abstract string CapitalizeWords(string s);
		
		public static StringCapitalizer GetInstance() 
		{
			// Before a shell exists this returns null, so callers must check for it.
			if (Shell.Shell.Instance == null)
				return null;
			return (StringCapitalizer) ((IComponentContainer) Shell.Shell.Instance).GetComponent(typeof(StringCapitalizer));
		}
	}

	internal class StringCapitalizerImpl : StringCapitalizer, IShellComponent, IXmlConfigurable
	{
		private HashSet myIgnored = new HashSet();
		
		public void ConfigureFromXml(XmlElement element)
		{
			// GetElementsByTagName finds word elements at any depth. Each call adds to the set and
			// never clears it.
			XmlNodeList list = element.GetElementsByTagName("word");
			foreach (XmlElement listElement in list)
			{
				myIgnored.Add(listElement.InnerText);
			}
		}
		
		public void OnShellStartup()
		{
		}

		public void Init()
		{
		}

		public void Dispose()
		{
		} 

		

		public override string CapitalizeWords(string s)
		{
			string[] words = s.Split(new char[]{' '});
			StringBuilder builder = new StringBuilder(s.Length);
			for (int i = 0; i < words.Length; i++)
			{
				string str = words[i];
				// Repeated, leading or trailing spaces produce empty pieces, which are skipped,
				// but the separator is still added for later words. So "a  b" gives "A B" and " a"
				// gives " A".
				if (str.Length == 0) 
					continue;
				if (i > 0)
					builder.Append(' ');
				if (myIgnored.Contains(str))
				{
					builder.Append(str);
					continue;
				}
				// Only the first character changes, using the current culture, so "hello wORLD"
				// becomes "Hello WORLD".
				builder.Append(Char.ToUpper(str[0]));
				builder.Append(str.Substring(1));				
			}
			return builder.ToString();
		}

		


	}
}
