/*
 * Saves and restores the public fields and properties marked with ExternalizableAttribute as child
 * elements of an XML element. It also records a Type as type and assembly attributes so the type
 * can be loaded again. WriteSimpleXml turns each marked member's value into text through
 * WriteValue and ToString. ReadSimpleXml reads it back through ReadValue, which parses into the
 * member's declared type and falls back to the attribute's default. Errors are logged and not
 * rethrown.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Collections;
using System.Xml;

namespace JetBrains.MelbeTra.Util
{
  public sealed class ReflectionUtil
  {
    #region Public classes

    //added annotation after attribute to distinguish for JAXB annotarions
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple=false)]
    public class ExternalizableAttribute : Attribute
    {
      /// <summary>
      /// Both stay null unless set where the attribute is applied. A null SettingName means the
      /// member's own name is used as the element name. A null DefaultValue leaves the member
      /// unchanged when nothing can be read.
      /// </summary>
      private object myDefaultValue = null;
      private string mySettingName = null;

      public string SettingName
      {
        get { return mySettingName; }
        set { mySettingName = value; }
      }

      public object DefaultValue
      {
        get { return myDefaultValue; }
        set { myDefaultValue = value; }
      }
    }

    #endregion

    #region Constants

    private const string TYPE_TAG     = "type";
    private const string ASSEMBLY_TAG = "assembly";
    private const string ARRAY_LEN_TAG = "length";
    /// <summary>
    /// Array cells are stored as children named _0, _1 and so on under the array element, whose
    /// length attribute gives the count.
    /// </summary>
    private const string ARRAY_ELEM_TAG_PREFIX = "_";
    /// <summary>
    /// Empty argument list for invoking a parameterless constructor.
    /// </summary>
    private static object[] EMPTY_OBJECT_ARRAY = new object[0];

    #endregion

    private ReflectionUtil ()
    {
    }

    public static void SetTypeInformationToElement (Type type, XmlElement typeDescriptor)
    {
      string typeName = type.FullName;

      // qualified assembly name is not a good choice (version with key token might appear)
      string fullyQualifiedName = type.Assembly.FullName;
      // Assembly.FullName has the form "Name, Version=..., Culture=..., PublicKeyToken=...". Only
      // the text before the first comma, the simple name, is stored.
      string assemblyName = fullyQualifiedName.Substring(0, fullyQualifiedName.IndexOf(','));

      typeDescriptor.SetAttribute(TYPE_TAG, typeName);
      typeDescriptor.SetAttribute(ASSEMBLY_TAG, assemblyName);
    }

    public static Type GetType (XmlElement typeDescriptor)
    {
      if (typeDescriptor == null) return null;

      string typeName = typeDescriptor.GetAttribute(TYPE_TAG);

      // GetAttribute returns an empty string for a missing attribute, so a descriptor without a
      // type name yields null.
      if (typeName == null || typeName == String.Empty) return null;

      // the assembly should not be null
      string assemblyName = typeDescriptor.GetAttribute(ASSEMBLY_TAG);

      if (assemblyName == null) return null;

      // getting the type itself
      Type type = null;

      try
      {
        // if it throws exceptions, the rest of this block will not be called
        type = Type.GetType(typeName + (assemblyName == null ? "" : ("," + assemblyName)), true);
      }
      catch (Exception ex)
      {
        Logger.LogException(ex);
      }

      return type;
    }

    /// <summary>
    /// Creates an instance of the given type.
    /// </summary>
    /// <param name="type">Type of the instance to create.</param>
    /// <returns>Instance of the given type.</returns>
    public static object CreateInstance(Type type)
    {
      // Looks up a public instance constructor with no parameters. The result is null when there
      // is none, or when it throws, in which case the exception is logged.
      ConstructorInfo nondefaultConstructor = type.GetConstructor(
        BindingFlags.Public | BindingFlags.Instance,
        null, new Type[0], null);

      object result = null;
      if (nondefaultConstructor != null)
      {
        // trying underfined ctor
        try
        {
          result = nondefaultConstructor.Invoke(EMPTY_OBJECT_ARRAY);
        }
        catch(Exception ex)
        {
          Logger.LogException(ex);
        }
      }

      return result;
    }


    private static object ReadValue(XmlElement parent, string name, Type target, object defaultValue)
    {
      // A missing array element gives defaultValue, or an empty array when there is no default. A
      // missing length attribute, or a length that does not parse, also gives an empty array.
      if (target.IsArray)
      {
        // array processing
        Type elementType = target.GetElementType();

        try
        {
          XmlElement arrayElem = XmlUtil.SelectElement(parent, name);

          if (arrayElem == null)
          {
            return defaultValue != null ? defaultValue : Array.CreateInstance(elementType, 0);
          }

          ArrayList res = new ArrayList();

          string arrayLen = XmlUtil.ReadAttribute(arrayElem, ARRAY_LEN_TAG);

          if (arrayLen != null)
          {
            int len = Int32.Parse(arrayLen);
            // Each cell is read recursively with the element type. For example, <Ids
            // length="2"><_0>5</_0><_1>7</_1></Ids> read as int[] gives {5, 7}.
            for (int i = 0; i < len; i++)
            {
              // processing arrays: exceptions may occur while reading cells!
              res.Add(
                ReadValue(arrayElem, ARRAY_ELEM_TAG_PREFIX + i, elementType, defaultValue)
              );
            }

            // conversion to specific type
            return res.ToArray(elementType);
          }
        }
        catch(FormatException)
        {
        }
        catch(OverflowException)
        {
        }

        return Array.CreateInstance(elementType, 0);
      }
      
      string str;
      try
      {
        str = XmlUtil.ReadLeafElementValue(parent, name);

        // With no leaf element of that name, the default is returned without any parsing.
        if (str == null)
        {
          return defaultValue; //not found
        }

        // conversion to type
        if (target.Equals(typeof(bool)))
        {
          return Boolean.Parse(str);
        }
        else if (target.Equals(typeof(int)))
        {
          return Int32.Parse(str);
        }
        else if (target.Equals(typeof(string)))
        {
          return str;
        }
        else if (target.IsSubclassOf(typeof(Enum)))
        {
          return Enum.Parse(target, str);
        }
        else if (target.Equals(typeof(DateTime)))
        {
          // Parsed with the invariant format so it matches the text ToString writes, whatever the
          // current culture.
          return DateTime.Parse(str, DateTimeFormatInfo.InvariantInfo);
        }
        else if (target.Equals(typeof(Int64)))
        {
          return Int64.Parse(str);
        }
        else
        {
          Logger.Assert (false); // cannot happen
        }

        return null;
      }
      catch(FormatException)
      {
      }
      catch(OverflowException)
      {
      }
      catch(ArgumentException)
      {
      }

      // Reached when parsing fails: FormatException for malformed text, OverflowException for
      // numbers out of range, or ArgumentException from Enum.Parse for unknown names. The default
      // then takes the place of the bad value.
      return defaultValue;
    }

    private static string ToString(object val)
    {
      Logger.Assert (val != null);
      if (val == null) return null;
      // Other values use their own ToString, which gives True or False for bools and member names
      // for enums. Both forms are accepted by the matching parse in ReadValue.
      if (val is DateTime)
      {
        // something like dd.MM.YYYY HH:mm:ss
        return ((DateTime)val).ToString(DateTimeFormatInfo.InvariantInfo);
      }

      return val.ToString();
    }

    private static void WriteValue(XmlDocument document, XmlElement parent, string name, object val)
    {
      // A null value writes nothing, so on reading the member gets its default or keeps its value.
      // A null array cell likewise leaves its _i child missing.
      if (val == null)
        return;

      Type type = val.GetType();

      if (type.IsArray)
      {
        // array value
        XmlElement element = XmlUtil.CreateElement(document, parent, name);

        Logger.Assert (type.GetArrayRank () == 1); // no multidimensional arrays support

        Array array = (Array) val;

        // Setting array length
        element.SetAttribute(ARRAY_LEN_TAG, array.Length.ToString());

        // Each cell recurses with its own runtime type after the length attribute has been
        // written.
        for(int i = 0; i < array.Length; i ++)
        {
          WriteValue(document, element, ARRAY_ELEM_TAG_PREFIX + i, array.GetValue(i));
        }
      }
      else
      {
        // simple value
        XmlUtil.CreateLeafElementWithValue (document, parent, name, ToString(val));
      }
    }

    public static void WriteSimpleXml (XmlDocument document, XmlElement parent, object externalizable)
    {
      try
      {
        // GetMembers without binding flags returns only public members, so a marked private field
        // is never written. When a member has the attribute, the first one found decides the
        // element name.
        foreach (MemberInfo member in externalizable.GetType().GetMembers())
        {
          object[] attribsArr = member.GetCustomAttributes(typeof (ExternalizableAttribute), false);
          if (attribsArr.Length > 0)
          {
            ExternalizableAttribute externalizableAttrib  = (ExternalizableAttribute) attribsArr[0];

            FieldInfo   field = member as FieldInfo;
            PropertyInfo prop = member as PropertyInfo;

            string attribName = member.Name;
            if (externalizableAttrib.SettingName != null) attribName = externalizableAttrib.SettingName;

            if (field != null)
            {
              WriteValue(document, parent, attribName, field.GetValue(externalizable));
            }
            else if (prop != null)
            {
              WriteValue(document, parent, attribName, prop.GetValue(externalizable, null));
            }
          }
        }
      }
      catch(Exception ex)
      {
        // The try surrounds the whole loop, so an exception from one member stops all remaining
        // members from being written.
        Logger.LogException(ex);
      }
    }

    public static void ReadSimpleXml (XmlElement parent, object externalizable)
    {
      try
      {
        foreach(MemberInfo member in externalizable.GetType().GetMembers())
        {

          ExternalizableAttribute[] attribs = (ExternalizableAttribute[]) member.GetCustomAttributes(typeof (ExternalizableAttribute), false);
          // The attribute disallows multiple use, so a marked member carries exactly one.
          if (attribs.Length == 1)
          {
            ExternalizableAttribute externalizableAttrib  = attribs[0];

            FieldInfo   field = member as FieldInfo;
            PropertyInfo prop = member as PropertyInfo;

            string attribName = member.Name;

            if (externalizableAttrib.SettingName != null) attribName = externalizableAttrib.SettingName;


            if (field != null)
            {
              object val = ReadValue(parent, attribName, field.FieldType, externalizableAttrib.DefaultValue);
              // A null result is not assigned, so the field keeps its current value when nothing
              // is stored and there is no default.
              if (val != null)
              {
                field.SetValue(externalizable, val);
              }
            }
            else if (prop != null)
            {
              object val = ReadValue(parent, attribName, prop.PropertyType, externalizableAttrib.DefaultValue);
              if (val != null)
              {
                // A property without a public setter throws here, and as in WriteSimpleXml that
                // exception ends the loop for all later members.
                prop.SetValue(externalizable, val, null);
              }
            }
          }
        }
      }
      catch(Exception ex)
      {
        Logger.LogException(ex);
      }
    }

  }
}
