using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Xml;
using JetBrains.DataStructures;

namespace JetBrains.MelbeTra.Util
{
  public sealed class XmlExternalizationUtil
  {
    private const string ARRAY_LEN_TAG = "length";
    private const string ARRAY_ELEM_TAG_PREFIX = "_";

    // <summary> Prevents any instance creation of helper class. </summary>
    private XmlExternalizationUtil() {}

    /// <status> Some methods are not covered by tests. </status>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple=false)]
    public class ExternalizableAttribute : Attribute
    {
      private object myDefaultValue = null;
      private string mySettingName = null;

      /// <summary>
      /// Gets or sets the default value for this property.
      /// </summary>
      /// <value>
      /// An <see cref="object"/> that represents the default value.
      /// </value>
      public object DefaultValue
      {
        get { return myDefaultValue; }
        set { myDefaultValue = value; }
      }

      /// <summary>
      /// Gets or sets the name of this property.
      /// </summary>
      /// <value>
      /// A <see cref="String"/> that represents the setting name.
      /// </value>
      public string SettingName
      {
        get { return mySettingName; }
        set { mySettingName = value; }
      }
    }


    /// <summary> Reads single value from XML node. </summary>
    /// <param name="parent"> Parent <see cref="XmlElement"/>. </param>
    /// <param name="name"> Name of the setting to read. This is also a tag name. </param>
    /// <param name="target"> Target <see cref="Type"/>. One of standard <see cref="ValueType"/>s, an
    /// <see cref="Enum"/> or an array of any of these. </param>
    /// <param name="defaultValue"> A value to return in case the node does not exists. </param>
    /// <param name="result"> A value read from node. </param>
    /// <returns> <c>True</c> if value was succesfully read. </returns>
    private static bool ReadValue(XmlElement parent, string name, Type target,
        object defaultValue, out object result)
    {
      // Arrays go under their own element, with a length attribute and one child per element named
      // by the prefix plus its index, e.g. "_0", "_1", "_2" for three elements. Each child is read
      // with the element type, so nested arrays recurse the same way.
      if (target.IsArray)
      { // Array handling
        Type elementType = target.GetElementType();
        try /* to read an array value from parent element. */
        {
          XmlElement arrayElement = XmlUtil.SelectElement(parent, name);
          if (arrayElement != null)
          {
            string lengthValue = XmlUtil.ReadAttribute(arrayElement, ARRAY_LEN_TAG);
            // With no length attribute, the array element only counts if it is empty. Otherwise
            // control falls through to the default value.
            if (lengthValue != null && lengthValue != string.Empty)
            { // Count of elements is gathered from attribute.
              // MelbeTra disable AssignNullToNotNullAttribute
              ArrayList values = new ArrayList();
              // A non-numeric or out-of-range length throws here, and the catches below turn that
              // into the default value. A negative length gives an empty array.
              int length = int.Parse(lengthValue);
              for (int index = 0; index < length; index++)
              { // Gets every element
                object value;
                // A missing or unparsable element gets no default of its own and comes back as
                // null. So the result keeps its length, with null in that slot.
                ReadValue(arrayElement, ARRAY_ELEM_TAG_PREFIX + index, elementType,
                          null, out value);
                values.Add(value);
              }

              // This converts the ArrayList to a typed array of the element type. A null slot in a
              // value-type array fails here rather than being skipped.
              result = values.ToArray(elementType); // cast to original target type.
              return true; // Return success.
              // MelbeTra restore AssignNullToNotNullAttribute
            }
            // An empty array element is how WriteValue stores a null array, so it reads back as
            // null rather than the default.
            if (arrayElement.IsEmpty)
            { // No length specified, but element exists and is empty.
              result = null;
              return true; // Return success. Otherwise use default 
            }
          }
        }
        catch (FormatException) // Get out and return default value.
        {}
        catch(OverflowException) // Get out and return default value.
        {}
      } // Else go ahead and try to read non-array value.
      else
      {/* Grown-up handling */
        try /* to read grown up value from parent element. */
        {
          // With no parent element, nothing is read and the default applies.
          if (parent != null)
          {
            XmlElement valueElement = parent.SelectSingleNode(name) as XmlElement;
            if (valueElement != null)
            {
              // An empty element is how WriteValue stores null, so it reads back as null even when
              // a default exists.
              if (valueElement.IsEmpty)
              {
                result = null;
                return true; // Return success. Otherwise use default 
              }
              string value = XmlUtil.ReadLeafElementValue(valueElement); // Get value as string.
              result = ParseValue(value, target); // Parse it and return.
              return true; // Return success.
            }
          }
        }
        catch (FormatException) // Get out and return default value.
        {}
        catch(OverflowException) // Get out and return default value.
        {}
      }
      
      // A null default means "no value": the caller is told to leave the member as it is.
      if (defaultValue == null)
      { // No such node, but no default value specified.
        result = null;
        return false; // Return failure.
      }

      result = defaultValue; // Default will substitute.
      return true; // Return success.
    }


    /// <summary> Converts string to value of specified type. This method
    /// allows loading of standard types as well as other structures of
    /// known to be serializable <see cref="Type"/>s. </summary>
    /// <param name="value"> A value to convert. </param>
    /// <param name="targetType"> A target <see cref="Type"/> to convert the
    /// value to. </param>
    /// <returns> A converted value as <see cref="object"/>. </returns>
    /// <exception cref="FormatException">
    /// If <paramref name="targetType" /> is not supported or is unknown, value
    /// format conversion exception occures.
    /// </exception>
    /// <exception cref="OverflowException">
    /// If <paramref name="targetType" /> is a digit and value is too large to fit
    /// the <paramref name="targetType" />, value format conversion exception
    /// occures.
    /// </exception>
    private static object ParseValue(string value, Type targetType)
    {
      // Only these types round-trip. Every other type reaches the assert below and gives null.
      if (targetType.Equals(typeof(bool)))
      {
        // Numbers are parsed with the current culture, but only DateTime uses the invariant
        // culture. The same holds for int, long, float and double below.
        return bool.Parse(value);
      }
      if (targetType.Equals(typeof(int)))
      {
        return int.Parse(value);
      }
      if (targetType.Equals(typeof(string)))
      {
        return value;
      }
      // Enum.Parse takes the name that Enum.ToString writes, so enums round-trip by name.
      if (targetType.IsSubclassOf(typeof(Enum)))
      {
        try
        {
          return Enum.Parse(targetType, value);
        }
        catch (ArgumentException exc) // Unknown name is a format problem of the stored value.
        {
          throw new FormatException(exc.Message, exc);
        }
      }
      if (targetType.Equals(typeof(DateTime)))
      {
        // This matches the invariant format used when writing, so dates round-trip whatever the
        // current culture is.
        return DateTime.Parse(value, DateTimeFormatInfo.InvariantInfo);
      }
      if (targetType.Equals(typeof(long)))
      {
        return long.Parse(value);
      }
      if (targetType.Equals(typeof(float)))
      {
        return float.Parse(value);
      }
      if (targetType.Equals(typeof(double)))
      {
        return double.Parse(value);
      }
      // Otherwise value class is not supported.
      Logger.Assert(false);
      return null; // To satisfy compiler.
    }


    /// <summary> This method allows to get string representation of this values
    /// that can not be processed by default to string conversion. </summary>
    /// <param name="val"> A value to convert to its string representation. </param>
    /// <returns> A string representation. </returns>
    private static string ToString(object val)
    {
      // Callers in this file never pass null, because WriteValue handles null before calling here.
      Logger.Assert(val != null);
      if (val == null)
        return null;

      // DateTime needs the invariant format so that ParseValue can read it back.
      if (val is DateTime)
        return ((DateTime)val).ToString(DateTimeFormatInfo.InvariantInfo);

      return val.ToString(); // Processed by default.
    }


    /// <summary> Writes specified value with given name to XML element. </summary>
    /// <param name="document"> A document to add children into. </param>
    /// <param name="parent"> A parent element to write value under. </param>
    /// <param name="name"> Name of the value to write. </param>
    /// <param name="val"> A value to write. </param>
    private static void WriteValue(XmlDocument document, XmlElement parent,
                                   string name, object val)
    {
      // Null is written as an empty element, and ReadValue turns an empty element back into null.
      if (val != null)
      {
        if (val.GetType().IsArray) // Array handling
        {/* Arrays are stored inside "special elements", having special attributes. */
          XmlElement arrayElement = XmlUtil.CreateElement(parent, name);
          // Only one-dimensional arrays are written. The length attribute and the index-named
          // children cannot describe more ranks.
          Logger.Assert(val.GetType().GetArrayRank() == 1);
          Array array = (Array)val;
          arrayElement.SetAttribute(ARRAY_LEN_TAG, array.Length.ToString());
          int i = 0;
          for (; i < array.Length; i++)
            /* Saving collaction of element of unknown type */
            // MelbeTra disable AssignNullToNotNullAttribute
            WriteValue(document, arrayElement, ARRAY_ELEM_TAG_PREFIX + i,
                       array.GetValue(i));
            // MelbeTra restore AssignNullToNotNullAttribute
        } // else process grown-up value
        else /* Saving object of unknown type */
          XmlUtil.CreateLeafElementWithValue(parent, name, ToString(val));
      }
      else /* NULL value is a simple XML node: */
        XmlUtil.CreateElement(parent, name);
    }
    

    /// <summary> Writes data to XML document. </summary>
    /// <param name="parent"> A parent element. </param>
    /// <param name="externalizable"> An object to take data from. </param>
    /// <returns> A <code>true</code> if there is at least one property that
    /// differs thier default value, or there no properties at all. This is
    /// used for distincting setting elements that has the same parent element
    /// but should be written for sure, since they have some annotated
    /// attributes(fields). </returns>
    public static bool WriteToXml(XmlElement parent, object externalizable)
    {
      // Starts false. An object with no annotated members returns false, despite what the summary
      // says.
      bool isSet = false;
      try
      {
        XmlDocument doc = parent.OwnerDocument;
        Type type = externalizable.GetType();
        MemberInfo[] members = type.GetMembers(BindingFlags.Public | BindingFlags.NonPublic |
          BindingFlags.Instance);

        foreach (MemberInfo member in members)
        {
          // Only the first attribute counts here, while ReadFromXml needs exactly one.
          // AllowMultiple=false keeps the two in step.
          object[] atts = member.GetCustomAttributes(
            typeof(ExternalizableAttribute), false);
          if (atts.Length > 0)
          {
            ExternalizableAttribute att = (ExternalizableAttribute)atts[0];
            
            // Default setting name is member name.
            string settingName = member.Name;
            if (att.SettingName != null)
              settingName = att.SettingName; // May be overrided.

            object val = null;
            if (member is FieldInfo)
              val = ((FieldInfo)member).GetValue(externalizable);
            else if (member is PropertyInfo)
              val = ((PropertyInfo)member).GetValue(externalizable, new object[0]);
            else
              continue;

            WriteValue(doc, parent, settingName, val);
            // This uses the local Equals, so arrays compare by content and not by reference.
            if (!Equals(val, att.DefaultValue))
              isSet = true; // Value differs the distcint value.
          }
        }
      }
      catch (Exception exc)
      {
        // Any failure is logged and swallowed, so members written before the failure stay in the
        // XML.
        Logger.LogException(exc);
      }
      return isSet;
    }


    /// <status> Unit-tested. </status>
    private static bool Equals(object o1, object o2)
    {
      // Arrays compare element by element through ArrayUtil. Everything else uses Object.Equals,
      // where two nulls are equal.
      if (o1 is Array)
      {
        if (!(o2 is Array))
          return false;
        return ArrayUtil.Equals((Array)o1, (Array)o2);
      }
      return Object.Equals(o1, o2);
    }


    /// <summary> Reads properties and field values, annotated with
    /// <see cref="ExternalizableAttribute"/>. </summary>
    /// <param name="parent"> Parent XML <see cref="XmlElement"/>. </param>
    /// <param name="externalizable"> A target object containing externalizable
    /// data. </param>
    public static void ReadFromXml<T>(XmlElement parent, ref T externalizable)
      where T: struct
    {
      // A struct passed as object is boxed as a copy. Reading into the box and unboxing afterwards
      // is what carries the new values back to the caller.
      object boxed = externalizable; // to use ReadExternal(object)
      XmlExternalizationUtil.ReadFromXml(parent, boxed);
      externalizable = (T) boxed;
    }


    /// <summary> Reads properties and field values, annotated with
    /// <see cref="ExternalizableAttribute"/>. </summary>
    /// <param name="parent"> Parent XML <see cref="XmlElement"/>. </param>
    /// <param name="externalizable"> A target object containing externalizable
    /// data. </param>
    public static void ReadFromXml(XmlElement parent, object externalizable)
    {
      try
      {
        Type type = externalizable.GetType();
        MemberInfo[] members = type.GetMembers(BindingFlags.Public | BindingFlags.NonPublic |
          BindingFlags.Instance);

        foreach (MemberInfo member in members)
        {
          // Obtain all the attributes.
          ExternalizableAttribute[] atts = (ExternalizableAttribute[])
            member.GetCustomAttributes(typeof(ExternalizableAttribute), false);

          // Only members with exactly one attribute are read. With AllowMultiple=false that means
          // every annotated member.
          if (atts.Length == 1)
          /* Only one-attributed members are allowed */
          {
            ExternalizableAttribute att = atts[0];

            FieldInfo field = member as FieldInfo;
            
            // Default setting name is member name.
            string settingName = member.Name;
            if (att.SettingName != null)
              settingName = att.SettingName; // May be overrided.
            if (field != null)
            {
              // Read value from XML and set it to current data container.
              object val;
              // When ReadValue returns false, the field keeps its current value.
              if (XmlExternalizationUtil.ReadValue(parent, settingName, field.FieldType,
                                                   att.DefaultValue, out val))
                field.SetValue(externalizable, val);
            }
            else
            {
              PropertyInfo property = member as PropertyInfo;
              if (property != null)
              {
                // Read value from XML and set it to current data container.
                object val;
                if (XmlExternalizationUtil.ReadValue(parent, settingName, property.PropertyType,
                                                     att.DefaultValue, out val))
                  property.SetValue(externalizable, val, new object[0]);
              }
              // else - neither field nor property. continue with next memeber.
            }
          }
        }
      }
      catch (Exception exc)
      {
        // Any failure is logged and swallowed, so the members set before it stay changed.
        Logger.LogException(exc);
      }
    }

    /// <summary>
    /// Entries are sorted with the externalizer's own comparison, so the written order does not
    /// depend on the order of the hashtable.
    /// </summary>
    public static void WriteToXml(XmlElement parent, IDictionary dictionary,
                                  IXmlDictionaryExternalizer dictionaryExternalizer)
    {
      // The ArrayList is built from the dictionary's entries, each a DictionaryEntry, which is
      // what the comparer casts to.
      ArrayList keyValuePairs = new ArrayList(dictionary);
      keyValuePairs.Sort(new MyDictionaryEntryComparer(dictionaryExternalizer));

      foreach (DictionaryEntry pair in keyValuePairs)
        dictionaryExternalizer.WriteToXml(parent, pair);
    }

    private class MyDictionaryEntryComparer : IComparer
    {
      private IXmlDictionaryExternalizer myDictionaryExternalizer;

      public MyDictionaryEntryComparer(IXmlDictionaryExternalizer dictionaryExternalizer)
      {
        myDictionaryExternalizer = dictionaryExternalizer;
      }

      public int Compare(object x, object y)
      {
        return myDictionaryExternalizer.Compare((DictionaryEntry) x, (DictionaryEntry) y);
      }
    }
  }
}
