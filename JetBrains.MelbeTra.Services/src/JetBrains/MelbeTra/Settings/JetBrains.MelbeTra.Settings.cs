/*
 * Keeps named settings in three tables, one each for string, integer and boolean values, all held
 * as text, and moves them to and from XML. ReadFromXml merges saved groups into the tables, typed
 * getters parse the stored text on demand, and the defaulting getters also store the default, so a
 * later WriteToXml saves it. Setters convert values to text first, so the tables hold only strings
 * or null.
 */
using System;
using System.Xml;
using System.Collections;
using System.Windows.Forms;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Resources;
using Process = System.Diagnostics.Process;

namespace JetBrains.MelbeTra.Settings
{
    public abstract class SettingsProvider : IComponent
    {
        /// <summary>
        /// Each table maps a setting name to its text; keeping the types apart lets one name exist
        /// in more than one table.
        /// </summary>
        private Hashtable myStringSettings = new Hashtable();

        private Hashtable myIntegerSettings = new Hashtable();

        private Hashtable myBooleanSettings = new Hashtable();

        /// <summary>
        /// Group element names, one per table, used by both reading and writing; renaming one
        /// leaves settings saved under the old name unread.
        /// </summary>
        private const string STRING_SETTINGS_TAG = "string";
        private const string INTEGER_SETTINGS_TAG = "integer";
        private const string BOOLEAN_SETTINGS_TAG = "boolean";
        /// <summary>
        /// Used only when writing; reading takes any element child of a group, whatever its name.
        /// </summary>
        private const string SETTING_TAG = "setting";
        private const string SETTING_NAME_ATTRIBUTE = "name";

        /// <summary>
        /// Merges into the table rather than clearing it, so names absent from the XML keep their
        /// current values, and a missing group leaves the table untouched; for a duplicate name the
        /// last element's text wins.
        /// </summary>
        private void ReadHashtable(XmlElement element, string tagName, Hashtable table)
        {
            XmlElement settingsParent = XmlUtil.SelectElement(element, tagName);

            if (settingsParent == null) return;

            foreach (XmlNode childNode in settingsParent.ChildNodes)
            {
                XmlElement settingElement = childNode as XmlElement;
                if (settingElement != null)
                {                    
                    table[settingElement.GetAttribute(SETTING_NAME_ATTRIBUTE)] = settingElement.InnerText;
                }
            }
        }


        private void WriteHashtable(XmlDocument document, XmlElement element, string tagName, Hashtable table)
        {
            XmlElement settingsParent = XmlUtil.CreateElement(document, element, tagName);

            foreach (DictionaryEntry entry in table)
            {
                // Null entries, such as those left by SetString with null, are skipped, so they
                // read back as missing.
                if (entry.Value != null)
                {
                    XmlElement settingElement = XmlUtil.CreateLeafElementWithValue(document, settingsParent, SETTING_TAG, entry.Value.ToString());
                    settingElement.SetAttribute(SETTING_NAME_ATTRIBUTE, (string) entry.Key);
                }
            }            
        }


        private string GetSetting(string settingName, Hashtable settingsTable)
        {
            return (string) settingsTable[settingName];
        }

        private void SetSetting(string settingName, object val, Hashtable settingsTable)
        {
            settingsTable [settingName] = val;
        }

        private string ToString(object val)
        {
            return val == null ? null : val.ToString();
        }

        /// <summary>
        /// Stores the default on a miss, so it gets saved and later calls with another default
        /// still see the first; e.g. GetInteger("x", 5) on an empty table stores "5" and returns 5,
        /// then GetInteger("x", 7) returns 5.
        /// </summary>
        private string GetSetting(string settingName, Hashtable settingsTable, string defaultVal)
        {
            string val = GetSetting(settingName, settingsTable);
            if (val == null)
            {
                val = defaultVal;
                SetSetting(settingName, defaultVal, settingsTable);
            }
            return val;
        }

        public void ReadFromXml(XmlElement element)
        {
            // A null element is ignored and all tables keep their contents.
            if (element == null) return;

            ReadHashtable(element, STRING_SETTINGS_TAG, myStringSettings);
            ReadHashtable(element, INTEGER_SETTINGS_TAG, myIntegerSettings);
            ReadHashtable(element, BOOLEAN_SETTINGS_TAG, myBooleanSettings);                        
        }

        /// <summary>
        /// The form the component container calls: writes through the method below and tells
        /// whether anything was written.
        /// </summary>
        public bool WriteToXml(System.Xml.XmlElement element)
        {
            WriteToXml(element.OwnerDocument, element);
            return element.HasChildNodes || element.Attributes.Count > 0;
        }

        public void WriteToXml(XmlDocument document, XmlElement element)
        {            
            WriteHashtable(document, element, STRING_SETTINGS_TAG, myStringSettings);
            WriteHashtable(document, element, INTEGER_SETTINGS_TAG, myIntegerSettings);
            WriteHashtable(document, element, BOOLEAN_SETTINGS_TAG, myBooleanSettings);
        }

        public string TagName
        {
            get
            {
                return "SettingsComponent";
            }
        }

        public string GetString(string settingName)
        {
            return GetSetting(settingName, myStringSettings);
        }

        /// <summary>
        /// A missing key yields 0, but stored text that isn't an integer makes Int32.Parse throw
        /// FormatException.
        /// </summary>
        public int GetInteger(string settingName)
        {            
            string val = GetSetting(settingName, myIntegerSettings);
            if (val != null) return Int32.Parse(val);
            return 0;
        }

        public bool GetBoolean(string settingName)
        {
            string val = GetSetting(settingName, myBooleanSettings);
            // Missing means false; Boolean.Parse accepts True or False in any letter case and
            // throws on other text.
            return val == null ? false : Boolean.Parse(val);
        }

        public string GetString(string settingName, string defaultVal)
        {
            return GetSetting(settingName, myStringSettings, defaultVal);
        }

        /// <summary>
        /// On a miss the default is stored as text and parsed back; a stored non-numeric value
        /// throws FormatException.
        /// </summary>
        public int GetInteger(string settingName, int defaultVal)
        {
            return Int32.Parse(GetSetting(settingName, myIntegerSettings, ToString(defaultVal)));
        }

        public bool GetBoolean(string settingName, bool defaultVal)
        {
            return Boolean.Parse(GetSetting(settingName, myBooleanSettings, ToString(defaultVal)));
        }


        public void SetString(string settingName, string val)
        {
            SetSetting(settingName, ToString(val), myStringSettings);
        }

        /// <summary>
        /// Stores e.g. 42 as "42" and true as "True", the forms GetInteger and GetBoolean parse
        /// back.
        /// </summary>
        public void SetInteger(string settingName, int val)
        {
            SetSetting(settingName, ToString(val), myIntegerSettings);
        }

        public void SetBoolean(string settingName, bool val)
        {
            SetSetting(settingName, ToString(val), myBooleanSettings);
        }
        
        public void Init()
        {        
        }
        
        public void Dispose()
        {
        }
        
    }

}
