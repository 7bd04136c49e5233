/*
 * Stores named string, integer and boolean settings as strings in three tables and persists them
 * to XML. Each type gets one child element holding one setting element per entry, and values whose
 * names are marked as encrypted are decrypted on read and encrypted on write. ReadFromXml fills
 * the tables and the encrypted-name set, and WriteToXml writes them back sorted by name. Getters
 * that take a default store it when no value exists, so it is saved on the next write.
 * GlobalSettingsTable is the shell-wide instance, fetched from the shell's component container.
 */
using System;
using System.Collections;
using System.Xml;

using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Shell {
  public abstract class SettingsTableBase : IXmlExternalizableComponent {
    /// <summary>
    /// Orders table entries by key with String.Compare so the written XML has a stable order.
    /// </summary>
    private class MyDictionaryEntryComparer : IComparer {
      public int Compare(object x, object y) {
        DictionaryEntry xEntry = (DictionaryEntry) x;
        DictionaryEntry yEntry = (DictionaryEntry) y;

        return String.Compare((string) xEntry.Key, (string) yEntry.Key);
      }
    }

    private const string STRING_SETTINGS_TAG = "string";
    private const string INTEGER_SETTINGS_TAG = "integer";
    private const string BOOLEAN_SETTINGS_TAG = "boolean";

    private const string SETTING_TAG = "setting";
    private const string SETTING_NAME_ATTRIBUTE = "name";
    private const string SETTING_ENCRYPTED_ATTRIBUTE = "encrypted";

    private Hashtable myStringSettings = new Hashtable();
    private Hashtable myIntegerSettings = new Hashtable();
    private Hashtable myBooleanSettings = new Hashtable();
    /// <summary>
    /// Names marked as encrypted. A name is never removed once added, and the mark applies to an
    /// entry of that name in any of the three tables.
    /// </summary>
    private HashSet<string> myEncryptedSettings = new HashSet<string>();

    /// <summary>
    /// Reads every child element of the tagName element, whatever its own tag. A missing tagName
    /// element leaves the table untouched, and an entry with an existing name overwrites the
    /// earlier value.
    /// </summary>
    private void ReadHashtable(XmlElement element, string tagName, Hashtable table) {
      XmlElement child = XmlUtil.SelectElement(element, tagName);
      if (child == null) return;

      foreach (XmlNode node in child.ChildNodes) {
        XmlElement e = node as XmlElement;
        if (e == null) continue;

        bool encrypted = XmlUtil.ReadAttribute(e, SETTING_ENCRYPTED_ATTRIBUTE, false);
        string name = e.GetAttribute(SETTING_NAME_ATTRIBUTE);

        table[name] = encrypted ? EncryptionUtil.Decrypt(e.InnerText) : e.InnerText;

        if (encrypted)
          myEncryptedSettings.Add(name);
      }
    }

    /// <summary>
    /// Entries with a null value are skipped, so a setting set to null is not saved.
    /// </summary>
    private void WriteHashtable(XmlElement element, string tagName, Hashtable table) {
      XmlElement child = XmlUtil.CreateElement(element, tagName);

      ArrayList entries = new ArrayList(table);
      entries.Sort(new MyDictionaryEntryComparer());

      foreach (DictionaryEntry entry in entries) {
        if (entry.Value != null) {
          string settingName = (string) entry.Key;

          bool encrypted = myEncryptedSettings.Contains(settingName);
          string val = entry.Value.ToString();

          XmlElement setting = XmlUtil.CreateLeafElementWithValue(child, SETTING_TAG, encrypted ? EncryptionUtil.Encrypt(val) : val);
          setting.SetAttribute(SETTING_NAME_ATTRIBUTE, settingName);
          if (encrypted)
            setting.SetAttribute(SETTING_ENCRYPTED_ATTRIBUTE, true.ToString());
        }
      }
    }

    private string GetSetting(string settingName, Hashtable settingsTable) {
      return (string) settingsTable[settingName];
    }
    private void SetSetting(string settingName, object val, Hashtable settingsTable) {
      settingsTable[settingName] = val;
    }

    private string ToString(object val) {
      return val == null ? null : val.ToString();
    }

    /// <summary>
    /// Stores defaultVal when the entry is missing or null. Example: GetInteger("x", 5) with no
    /// entry stores "5" and returns 5.
    /// </summary>
    private string GetSetting(string settingName, Hashtable settingsTable, string defaultVal) {
      string val = GetSetting(settingName, settingsTable);
      if (val == null) {
        val = defaultVal;
        SetSetting(settingName, defaultVal, settingsTable);
      }

      return val;
    }

    void IXmlExternalizable.ReadFromXml(XmlElement element) {
      if (element == null) return;

      ReadHashtable(element, STRING_SETTINGS_TAG, myStringSettings);
      ReadHashtable(element, INTEGER_SETTINGS_TAG, myIntegerSettings);
      ReadHashtable(element, BOOLEAN_SETTINGS_TAG, myBooleanSettings);
    }
    /// <summary>
    /// Returns false and writes nothing when all three tables are empty.
    /// </summary>
    bool IXmlExternalizable.WriteToXml(XmlElement element) {
      if (myStringSettings.Count == 0 && myIntegerSettings.Count == 0 && myBooleanSettings.Count == 0)
        return false;

      WriteHashtable(element, STRING_SETTINGS_TAG, myStringSettings);
      WriteHashtable(element, INTEGER_SETTINGS_TAG, myIntegerSettings);
      WriteHashtable(element, BOOLEAN_SETTINGS_TAG, myBooleanSettings);

      return true;
    }

    string IXmlExternalizableComponent.TagName {
      get {
        return "SettingsComponent";
      }
    }
    void IComponent.Init() {}
    void IDisposable.Dispose() {}

    public string GetString(string settingName) {
      return GetSetting(settingName, myStringSettings);
    }
    public int GetInteger(string settingName) {
      string val = GetSetting(settingName, myIntegerSettings);
      // A missing entry reads as 0; stored text that is not an integer makes Int32.Parse throw.
      return val == null ? 0 : Int32.Parse(val);
    }
    public bool GetBoolean(string settingName) {
      string val = GetSetting(settingName, myBooleanSettings);
      // A missing entry reads as false; other stored text must be parseable by Boolean.Parse.
      return val == null ? false : Boolean.Parse(val);
    }

    public string GetString(string settingName, string defaultVal) {
      return GetSetting(settingName, myStringSettings, defaultVal);
    }
    public int GetInteger(string settingName, int defaultVal) {
      return Int32.Parse(GetSetting(settingName, myIntegerSettings, ToString(defaultVal)));
    }
    public bool GetBoolean(string settingName, bool defaultVal) {
      return Boolean.Parse(GetSetting(settingName, myBooleanSettings, ToString(defaultVal)));
    }

    public void SetString(string settingName, string val) {
      SetSetting(settingName, ToString(val), myStringSettings);
    }
    /// <summary>
    /// Marks the name so its value is encrypted whenever the tables are written.
    /// </summary>
    public void SetEncryptedString(string settingName, string val) {
      SetSetting(settingName, ToString(val), myStringSettings);

      myEncryptedSettings.Add(settingName);
    }
    public void SetInteger(string settingName, int val) {
      SetSetting(settingName, ToString(val), myIntegerSettings);
    }
    public void SetBoolean(string settingName, bool val) {
      SetSetting(settingName, ToString(val), myBooleanSettings);
    }
  }

  [ShellComponentInterface(JetBrains.MelbeTra.Component.ProgramConfigurations.ALL)]
  [ShellComponentImplementation]
  public class GlobalSettingsTable : SettingsTableBase, IXmlExternalizableShellComponent {
    /// <summary>
    /// Looks the component up in the shell on every access rather than holding a reference.
    /// </summary>
    public static GlobalSettingsTable Instance {
      get {
        return (GlobalSettingsTable)Shell.Instance.GetComponent(typeof(GlobalSettingsTable));
      }
    }

    public ShellComponentExternalizationScope ExternalizationScope {
      get {
        return ShellComponentExternalizationScope.SETTINGS;
      }
    }
  }
}
