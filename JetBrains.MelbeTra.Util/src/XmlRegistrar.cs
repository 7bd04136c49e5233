/*
 * Writes registry keys and values described by an XML document whose root is "Registry". Each
 * child of the root names a hive by its expanded name attribute, and its child elements become key
 * trees built from nested "key" and "val" elements. Register and Unregister each rebuild the
 * RegistryNode/RegistryValue tree from the loaded document, then create or delete entries under
 * each hive. Attribute strings are expanded through ActualizeString, which replaces {name}
 * placeholders from the substitution dictionary. A condition attribute drops an element, and
 * everything under it, when its expansion is only the undefined marker.
 */
using System;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.Util
{
  public class XmlRegistrar
  {
    /// <summary>
    /// {name} marks a placeholder; '/' before '{', '}' or '/' makes that character literal.
    /// </summary>
    const char PARAM_START = '{';
    const char PARAM_END = '}';
    const char ESCAPE = '/';

    const string KEY_ELEMENT = "key";
    const string VAL_ELEMENT = "val";
    const string NAME_ATTR = "name";
    const string VALUE_ATTR = "value";
    const string TYPE_ATTR = "type";
    const string DELETE_ATTR = "delete";
    const string CONDITION_ATTR = "condition";
    const string BINARY = "BINARY";
    const string DWORD = "DWORD";
    const string STRING = "STRING";
    /// <summary>
    /// Put in place of any placeholder that has no entry in the dictionary; EvaluateCondition tests
    /// for it.
    /// </summary>
    const string UNDEFINED_VALUE = "!UNDEFINED!";

    enum RegistryValueType { STRING, BINARY, DWORD };

    private class RegistryValue
    {
      private string myName;
      private string myStrValue;
      private RegistryValueType myType;

      public RegistryValue(string name, string strValue, RegistryValueType type)
      {
        myName = name;
        myStrValue = strValue;
        myType = type;
      }

      public string Name { get { return myName; } }
      public string StrValue { get { return myStrValue; } }
      public RegistryValueType Type { get { return myType; } }

      /// <summary>
      /// Gets the value as an <see cref="Object"/>.
      /// </summary>
      /// <returns>The value as an <see cref="Object"/>.</returns>
      private object GetValue()
      {
        // The conversion happens at registration, not while parsing. A BINARY value therefore
        // parses fine but throws when Register reaches it.
        switch (myType)
        {
          case RegistryValueType.STRING: return myStrValue;
          case RegistryValueType.BINARY: throw new NotSupportedException("Binary values are not currently supported");
          case RegistryValueType.DWORD:

            string intValue = myStrValue;

            // Convert from hexadecimal notation.
            if (intValue.StartsWith("0x"))
              intValue = intValue.Substring(2);

            // DWORD text is always read as hex, with an optional "0x" prefix: "0x7ff" gives 2047
            // and "10" gives 16. Int32 hex parsing takes the full 32 bits, so "ffffffff" gives -1.
            return Int32.Parse(intValue, System.Globalization.NumberStyles.HexNumber);
        }
        Logger.Assert(false);
        return null;
      }

      public void Register(Microsoft.Win32.RegistryKey registryKey)
      {
        // The registry kind follows the .NET type of the object passed: a string is stored as a
        // string value and an int as a DWORD.
        registryKey.SetValue(myName, GetValue());
      }

      public void Unregister(Microsoft.Win32.RegistryKey registryKey)
      {
        // The false argument means a missing value is not an error.
        registryKey.DeleteValue(myName, false);
      }
    }

    /// <summary>
    /// One key with child keys and values. IsDeletable marks a key that Unregister removes as a
    /// whole tree.
    /// </summary>
    private class RegistryNode
    {
      private string myName;
      private System.Collections.ArrayList myChildNodes = new System.Collections.ArrayList();
      private System.Collections.ArrayList myValues = new System.Collections.ArrayList();
      private bool myIsDeletable;

      public RegistryNode(string name, bool deletable)
      {
        myName = name;
        myIsDeletable = deletable;
      }

      public bool IsDeletable { get { return myIsDeletable; } }
      public string Name { get { return myName; } }
      public RegistryNode[] GetChildNodes() { return (RegistryNode[])myChildNodes.ToArray(typeof(RegistryNode)); }
      public RegistryValue[] GetValues() { return (RegistryValue[])myValues.ToArray(typeof(RegistryValue)); }
      public RegistryNode AddChild(RegistryNode childNode) { myChildNodes.Add(childNode); return childNode; }
      public RegistryValue AddValue(RegistryValue registryValue) { myValues.Add(registryValue); return registryValue; }

      public void Register(Microsoft.Win32.RegistryKey parentKey)
      {
        // CreateSubKey opens the key or creates it. Child keys are written before this key's
        // values, and the handle is disposed afterwards.
        using (Microsoft.Win32.RegistryKey key = parentKey.CreateSubKey(myName))
        {
          foreach (RegistryNode childNode in myChildNodes)
            childNode.Register(key);
          foreach (RegistryValue value in myValues)
            value.Register(key);
        }
      }

      public void Unregister(Microsoft.Win32.RegistryKey parentKey)
      {
        // The key is opened writable so its values can be deleted. If it is missing there is
        // nothing to undo, and its children are skipped as well.
        using (Microsoft.Win32.RegistryKey key = parentKey.OpenSubKey(myName, true))
	      {
          if (key == null)
            return;

          foreach (RegistryNode childNode in myChildNodes)
            childNode.Unregister(key);
          foreach (RegistryValue value in myValues)
            value.Unregister(key);
          // Children and values are cleared first, then a deletable key's whole tree is removed
          // from the parent. InvalidOperationException is swallowed so the other nodes are still
          // processed.
          if (IsDeletable)
          {
            try
            {
              parentKey.DeleteSubKeyTree(myName);
            }
            catch (InvalidOperationException)
            { // Ignore
            }
          }
        }
      }
    }

    /// <summary>
    /// Pairs a top-level parsed node with the hive key it is registered under.
    /// </summary>
    private class RegistryDataInfo
    {
      public RegistryNode RegistryNode;
      public Microsoft.Win32.RegistryKey RegistryKey;

      public RegistryDataInfo(RegistryNode registryNode, Microsoft.Win32.RegistryKey registryKey)
      {
        this.RegistryNode = registryNode;
        this.RegistryKey = registryKey;
      }
    }

    #region Private methods

    private static void ThrowFormatException(char unexpectedChar)
    {
      throw new FormatException(string.Format("Symbol {0} unexpected", unexpectedChar));
    }

    private RegistryValue GetRegistryValue(System.Xml.XmlElement xmlElement)
    {
      RegistryValueType type;
      string typeAttrValue = xmlElement.GetAttribute(TYPE_ATTR);
      // The condition is checked before the type, so a skipped val with an unknown type never
      // throws.
      string condition = xmlElement.GetAttribute(CONDITION_ATTR);
      if (condition != String.Empty && !EvaluateCondition(condition))
        return null;
      switch (typeAttrValue)
      {
        case STRING:
        // GetAttribute returns an empty string for a missing attribute, so a val with no type is a
        // STRING.
        case "":
          type = RegistryValueType.STRING;
          break;
        case BINARY:
          type = RegistryValueType.BINARY;
          break;
        case DWORD:
          type = RegistryValueType.DWORD;
          break;
        default:
          throw new ArgumentException(string.Format("Invalid registry type", typeAttrValue));
      }

      string name = ActualizeString(xmlElement.GetAttribute(NAME_ATTR));
      string value = ActualizeString(xmlElement.GetAttribute(VALUE_ATTR));
      return new RegistryValue(name, value, type);
    }

    /// <summary>
    /// Only an expansion equal to the marker counts as false. With Foo missing, "{Foo}" gives
    /// false, but "x{Foo}" expands to "x!UNDEFINED!" and gives true.
    /// </summary>
    private bool EvaluateCondition(string condition)
    {
      string name = ActualizeString(condition);
      if (name == UNDEFINED_VALUE)
        return false;
      return true;
    }

    private RegistryNode GetRegistryNode(System.Xml.XmlElement xmlElement, bool deletable)
    {
      // The name is expanded before the condition is checked, so a malformed name throws even when
      // the condition would skip the key.
      string nameAttrValue = ActualizeString(xmlElement.GetAttribute(NAME_ATTR));
      string deleteAttrValue = xmlElement.GetAttribute(DELETE_ATTR);
      string condition = xmlElement.GetAttribute(CONDITION_ATTR);
      if (condition != String.Empty && !EvaluateCondition(condition))
        return null;
      // delete="true", in any letter case, marks the node deletable; otherwise it inherits its
      // parent's flag. Because the flag is passed down, every key below a deletable one is
      // deletable too.
      deletable = deleteAttrValue.ToUpper(System.Globalization.CultureInfo.InvariantCulture) == "TRUE" ? true : deletable;
      RegistryNode registryNode = new RegistryNode(nameAttrValue, deletable);
      // Only the direct children named "key" and "val" are read; other element names under a key
      // are not.
      foreach (System.Xml.XmlElement xmlNode in xmlElement.SelectNodes(KEY_ELEMENT))
      {
        RegistryNode childRegistryNode = GetRegistryNode(xmlNode, deletable);
        if (childRegistryNode != null)
          registryNode.AddChild(childRegistryNode);
      }
      foreach (System.Xml.XmlElement xmlNode in xmlElement.SelectNodes(VAL_ELEMENT))
      {
        RegistryValue registryValue = GetRegistryValue(xmlNode);
        if (registryValue != null)
          registryNode.AddValue(registryValue);
      }
      return registryNode;
    }

    private RegistryDataInfo[] GetRegistryDataInfos()
    {
      Logger.Assert(myXmlDocument.DocumentElement.Name == "Registry");
      System.Collections.ArrayList registryDataInfos = new System.Collections.ArrayList();
      // Each element under the root is a hive element; non-element nodes such as comments or
      // whitespace are skipped.
      foreach (System.Xml.XmlNode keyXmlNode in myXmlDocument.DocumentElement.ChildNodes)
      {
        System.Xml.XmlElement rootKeyXmlElement = keyXmlNode as System.Xml.XmlElement;
        if (rootKeyXmlElement == null)
          continue;
        string rootKeyAttrValue = ActualizeString(rootKeyXmlElement.GetAttribute(NAME_ATTR));
        Microsoft.Win32.RegistryKey rootKey = null;
        // The hive name is matched after expansion, so it can come from a placeholder. Any other
        // name throws.
        switch (rootKeyAttrValue)
        {
          case "HKCU": rootKey = Microsoft.Win32.Registry.CurrentUser; break;
          case "HKLM": rootKey = Microsoft.Win32.Registry.LocalMachine; break;
          case "HKU": rootKey = Microsoft.Win32.Registry.Users; break;
          case "HKCR": rootKey = Microsoft.Win32.Registry.ClassesRoot; break;
          default: throw new ArgumentException(string.Format("Can't locate registry root", rootKeyAttrValue));
        }
        // Every element under a hive becomes a top-level key, whatever its tag name, starting as
        // not deletable.
        foreach (System.Xml.XmlNode xmlNode in keyXmlNode.ChildNodes)
        {
          System.Xml.XmlElement xmlElement = xmlNode as System.Xml.XmlElement;
          if (xmlElement == null)
            continue;
          RegistryNode registryNode = GetRegistryNode(xmlElement, false);
          if (registryNode != null)
            registryDataInfos.Add(new RegistryDataInfo(registryNode, rootKey));
        }
      }
      return (RegistryDataInfo[])registryDataInfos.ToArray(typeof(RegistryDataInfo));
    }

    /// <summary>
    /// Expands in a single pass, one character at a time, using two flags: inside a placeholder,
    /// and just after '/'. For example, "a{X}b" with X = 1 gives "a1b", "//" gives "/", and "/x"
    /// gives "x". A '{' inside a placeholder, or a '}' outside one, throws FormatException. An
    /// unclosed placeholder at the end is dropped without an error: "a{b" gives "a".
    /// </summary>
    private string ActualizeString(string inputString)
    {
      System.Text.StringBuilder sb = new System.Text.StringBuilder(inputString.Length);
      System.Text.StringBuilder paramNameSB = new System.Text.StringBuilder(5);
      bool parsingParam = false;
      bool afterEscapeChar = false;
      for (int i = 0; i < inputString.Length; ++i)
      {
        char curChar = inputString[i];
        if (curChar == PARAM_START)
        {
          if (!afterEscapeChar)
          {
            if (parsingParam)
            { // Unexpected {
              ThrowFormatException(PARAM_START);
            }
            else
              parsingParam = true;
          }
          else if (parsingParam) // After Escape char
            ThrowFormatException(PARAM_START);
          else
            sb.Append(curChar); // Nothing to handle specifically.

          afterEscapeChar = false;
        }
        else if (curChar == PARAM_END)
        {
          if (!afterEscapeChar)
          {
            if (!parsingParam)
              ThrowFormatException(PARAM_END);
            else
            { // Propcess the '}'.
              string paramName = paramNameSB.ToString();
              // StringDictionary returns null for a missing key and matches keys without regard to
              // letter case.
              string paramValue = myParameterSubstitutions[paramName];
              if (paramValue == null)
                paramValue = UNDEFINED_VALUE;
              sb.Append(paramValue);
              // Clears the name buffer so the next placeholder starts empty.
              paramNameSB.Length = 0;
              parsingParam = false;
            }
          }
          else // After Escape char
            sb.Append(curChar); // Nothing to handle specifically.

          afterEscapeChar = false;
        }
        else if (curChar == ESCAPE)
        {
          if (afterEscapeChar)
          {
            sb.Append(curChar);
            afterEscapeChar = false;
          }
          else
            afterEscapeChar = true;
        }
        else
        { // Handle ordinary char
          afterEscapeChar = false;
          if (parsingParam)
            paramNameSB.Append(curChar);
          else
            sb.Append(curChar);
        }
      }
      return sb.ToString();
    }

    #endregion

    /// <summary>
    /// Kept by reference and read on each expansion, so changes made to the dictionary after
    /// construction affect later Register and Unregister calls.
    /// </summary>
    private System.Collections.Specialized.StringDictionary myParameterSubstitutions;
    private System.Xml.XmlDocument myXmlDocument;

    /// <summary>
    /// Initializes the registry registrar.
    /// </summary>
    /// <param name="parameterSubstitutions">A <see cref="System.Collections.Specialized.StringDictionary"/> containing key-value pairs of string substitutions.</param>
    /// <param name="xmlTextReader">A <see cref="System.Xml.XmlTextReader"/> containing the XML data used for registrying registry keys and values.</param>
    public XmlRegistrar(System.Collections.Specialized.StringDictionary parameterSubstitutions, System.Xml.XmlTextReader xmlTextReader)
    {
      if (parameterSubstitutions == null)
        throw new ArgumentNullException("parametersSubstitutions");
      if (xmlTextReader == null)
        throw new ArgumentNullException("xmlTextReader");
      myParameterSubstitutions = parameterSubstitutions;
      myXmlDocument = new System.Xml.XmlDocument();
      // With no resolver, external DTDs or entities are not fetched while loading.
      xmlTextReader.XmlResolver = null;
      myXmlDocument.Load(xmlTextReader);
    }

    /// <summary>
    /// Register the registry keys and values.
    /// </summary>
    public void Register()
    {
      // The whole tree is built before any registry write, so a format or name error throws before
      // anything changes. A BINARY value, however, fails partway through writing.
      RegistryDataInfo[] registryDataInfos = GetRegistryDataInfos();
      foreach (RegistryDataInfo registryDataInfo in registryDataInfos)
        registryDataInfo.RegistryNode.Register(registryDataInfo.RegistryKey);
    }

    /// <summary>
    /// Unregister the registry keys and values.
    /// </summary>
    public void Unregister()
    {
      // Nodes are undone in the same order they are registered, and within each key the children
      // come before its own values and deletion.
      RegistryDataInfo[] registryDataInfos = GetRegistryDataInfos();
      foreach (RegistryDataInfo registryDataInfo in registryDataInfos)
        registryDataInfo.RegistryNode.Unregister(registryDataInfo.RegistryKey);
    }
  }
}
