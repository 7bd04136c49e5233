/*
 * Holds the code style options and stores them as XML. NameSettings is a prefix and suffix pair
 * kept as two XML attributes. CodeStyleSettings gathers four name settings, the format settings
 * and the usings settings. It also keeps a table of settings for other languages, each created on
 * first request by its type. Reading and writing first handle the simple properties through
 * ReflectionUtil, and then each nested setting as a child element under a fixed tag name, so the
 * write order and the read tags match. CodeStyleSettingsComponent is the shell component that
 * holds one CodeStyleSettings and passes its XML calls on under the tag "CodeStyleSettings".
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Component;

using System.Xml;

namespace JetBrains.MelbeTra.Psi.CodeStyle
{
	public class NameSettings : IXmlExternalizable
	{		
		public string Prefix
		{
			get { return myPrefix; }
		}

		public string Suffix
		{
			get { return mySuffix; }
		}

		private string myPrefix = "";
		private string mySuffix = "";
		
		public NameSettings()
		{
		}

		public NameSettings(string prefix, string suffix)
		{
			myPrefix = prefix;
			mySuffix = suffix;
		}
		
		public void ReadFromXml(XmlElement element)
		{
			if (element == null)
				return;

			// Both the prefix and the suffix attribute must be present on the element. When the
			// element is null, the current values are kept.
			this.myPrefix = element.Attributes["prefix"].Value;
			this.mySuffix = element.Attributes["suffix"].Value;
		}

		public bool WriteToXml(System.Xml.XmlElement element)
		{
			WriteToXml(element.OwnerDocument, element);
			// WriteToXml appends two attributes, so this check is true after every write.
			return element.HasChildNodes || element.Attributes.Count > 0;
		}

		public void WriteToXml(XmlDocument document, XmlElement element)
		{
			XmlAttribute prefixAttr = document.CreateAttribute("prefix");
			XmlAttribute suffixAttr = document.CreateAttribute("suffix");

			prefixAttr.Value = this.myPrefix;
			suffixAttr.Value = this.mySuffix;

			element.Attributes.Append(prefixAttr);
			element.Attributes.Append(suffixAttr);
		}
	}

	public class CodeStyleSettings: ICloneable
	{
		private NameSettings myFieldNameSettings = new NameSettings();
		
		private NameSettings myStaticFieldNameSettings = new NameSettings();

		private NameSettings myParameterNameSettings = new NameSettings();

		private NameSettings myLocalVariableNameSettings = new NameSettings();

		private string myDefaultExceptionName = "e";
		
		private bool myPreferLongerNames = false;

		private FormatSettings myFormatSettings = new FormatSettings();

		private UsingsSettings myUsingsSettings = new UsingsSettings();

		private Hashtable myLanguageSettings = new Hashtable();

		[ReflectionUtil.Externalizable]
		public string DefaultExceptionName
		{
			get { return myDefaultExceptionName; }
			set { myDefaultExceptionName = value; }
		}
		
		[ReflectionUtil.Externalizable]
		public bool PreferLongerNames
		{
			get { return myPreferLongerNames; }
			set { myPreferLongerNames = value; }
		}

		public NameSettings FieldNameSettings
		{
			get { return myFieldNameSettings; }
			set { myFieldNameSettings = value; }
		}
		
		public NameSettings StaticFieldNameSettings
		{
			get { return myStaticFieldNameSettings; }
			set { myStaticFieldNameSettings = value; }
		}
		
		public NameSettings ParameterNameSettings
		{
			get { return myParameterNameSettings; }
			set { myParameterNameSettings = value; }
		}
		
		public NameSettings LocalVariableNameSettings
		{
			get { return myLocalVariableNameSettings; }
			set { myLocalVariableNameSettings = value; }
		}
		
		public FormatSettings FormatSettings
		{
			get { return myFormatSettings; }
			set { myFormatSettings = value; }
		}
		
		public UsingsSettings UsingsSettings
		{
			get { return myUsingsSettings; }
			set { myUsingsSettings = value; }
		}

		/// <summary>
		/// The code style of another language, by the type of its settings (made on first use).
		/// </summary>
		public object Get(Type type)
		{
			// The Hashtable indexer gives null for a missing key. On that first request the type
			// is created with its public parameterless constructor and cached, and later calls
			// return the same object. Clone casts each cached value to ICloneable, so these types
			// must implement it.
			object settings = myLanguageSettings[type];
			if (settings == null)
			{
				settings = Activator.CreateInstance(type);
				myLanguageSettings[type] = settings;
			}
			return settings;
		}
		
		private void ReadSetting(XmlElement element, IXmlExternalizable setting, string tagName)
		{
			if (element == null)
				return;

			// GetElementsByTagName searches all descendants, not only direct children, and the
			// first match in document order is used. When no element has the tag, the setting
			// keeps its current values.
			XmlNodeList childNodes = element.GetElementsByTagName(tagName);
			if (childNodes.Count == 0)
				return;
					
			setting.ReadFromXml((XmlElement) childNodes[0]);
		}

		private void WriteSetting(XmlDocument document, XmlElement element, IXmlExternalizable setting, string tagName)
		{
			XmlElement settingElement = document.CreateElement(tagName);

			// The nested setting writes itself into a new element, and the element is appended
			// whether or not the setting wrote anything.
			setting.WriteToXml(settingElement);
			element.AppendChild(settingElement);
		}

		public void ReadFromXml(XmlElement element)
		{
			// Properties marked with ReflectionUtil.Externalizable, such as DefaultExceptionName
			// and PreferLongerNames, are read here. Each nested object is then filled in place,
			// not replaced. The per-language settings from Get are not read or written by this
			// method pair.
			ReflectionUtil.ReadSimpleXml(element, this);
			ReadSetting(element, this.myFieldNameSettings, "FieldNameSettings");
			ReadSetting(element, this.myStaticFieldNameSettings, "StaticFieldNameSettings");
			ReadSetting(element, this.myParameterNameSettings, "ParameterNameSettings");
			ReadSetting(element, this.myLocalVariableNameSettings, "LocalVariableNameSettings");
			ReadSetting(element, this.myFormatSettings, "FormatSettings");
			ReadSetting(element, this.myUsingsSettings, "UsingsSettings");
		}

		public bool WriteToXml(System.Xml.XmlElement element)
		{
			WriteToXml(element.OwnerDocument, element);
			return element.HasChildNodes || element.Attributes.Count > 0;
		}

		public void WriteToXml(XmlDocument document, XmlElement element)
		{
			ReflectionUtil.WriteSimpleXml(document, element, this);
			WriteSetting(document, element, this.myFieldNameSettings, "FieldNameSettings");
			WriteSetting(document, element, this.myStaticFieldNameSettings, "StaticFieldNameSettings");
			WriteSetting(document, element, this.myParameterNameSettings, "ParameterNameSettings");
			WriteSetting(document, element, this.myLocalVariableNameSettings, "LocalVariableNameSettings");
			WriteSetting(document, element, this.myFormatSettings, "FormatSettings");
			WriteSetting(document, element, this.myUsingsSettings, "UsingsSettings");
		}

		/// <summary>
		/// This is a shallow copy: the clone shares its NameSettings, FormatSettings and
		/// UsingsSettings objects with the original, so changing them through one object also
		/// changes the other. The other languages' settings (Get) are copied.
		/// </summary>
		public object Clone()
		{
			// MemberwiseClone copies the field references, and only the language table is rebuilt
			// with cloned values.
			CodeStyleSettings clone = (CodeStyleSettings) MemberwiseClone();
			clone.myLanguageSettings = new Hashtable();
			foreach (DictionaryEntry entry in myLanguageSettings)
				clone.myLanguageSettings[entry.Key] = ((ICloneable) entry.Value).Clone();
			return clone;
		}
	}

	public class CodeStyleSettingsComponent: IShellComponent, IXmlExternalizableComponent
	{
		private CodeStyleSettings myCodeStyleSettings = new CodeStyleSettings();

		public CodeStyleSettings CodeStyleSettings
		{
			get { return myCodeStyleSettings; }
			set { myCodeStyleSettings = value; }
		}

		public static CodeStyleSettingsComponent Instance
		{
			// The component is looked up on the shell each time the property is read, without
			// being cached here.
			get { return (CodeStyleSettingsComponent) Shell.Shell.Instance.GetComponent(typeof (CodeStyleSettingsComponent)); }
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

		/// <summary>
		/// The settings are read into the current CodeStyleSettings object. An object assigned
		/// through the setter before this call is the one that gets filled.
		/// </summary>
		public void ReadFromXml(XmlElement element)
		{
			myCodeStyleSettings.ReadFromXml(element);
		}

		public bool WriteToXml(System.Xml.XmlElement element)
		{
			WriteToXml(element.OwnerDocument, element);
			return element.HasChildNodes || element.Attributes.Count > 0;
		}

		public void WriteToXml(XmlDocument document, XmlElement element)
		{
			myCodeStyleSettings.WriteToXml(document, element);
		}

		public string TagName
		{
			// This is the name of the element that holds this component's XML.
			get { return "CodeStyleSettings"; }
		}
	}
}
