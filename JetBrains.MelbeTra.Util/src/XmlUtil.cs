using System;
using System.Globalization;
using System.Xml;

namespace JetBrains.MelbeTra.Util
{
	/// <summary>
	/// A helper class to manipulate XML documents.
	/// </summary>
	public sealed class XmlUtil
	{
      private XmlUtil() {}

      public static XmlElement SelectElement(XmlElement parent, string tagName)
      {
        if(parent != null)
          return parent.SelectSingleNode(tagName) as XmlElement;
        else
          return null;
      }

      public static String ReadAttribute(XmlElement element, string attributeName)
      {
        // GetAttribute returns "" for a missing attribute, so only a null element yields null.
        return element == null ? null : element.GetAttribute(attributeName);
      }

      public static XmlElement CreateElement(XmlNode parent, string tagName)
      {
        // A document's OwnerDocument is null, so when the parent is the document itself it is used
        // directly.
        XmlDocument ownerDocument = parent is XmlDocument ? (XmlDocument)parent : parent.OwnerDocument;
        XmlElement element = ownerDocument.CreateElement(tagName, null);
        parent.AppendChild(element);
        return element;
      }

      public static XmlElement CreateLeafElementWithValue(XmlElement parent, string tagName, string value)
      {
        XmlElement element = CreateElement(parent, tagName);
        // Text that would not survive as plain inner text goes into a CDATA section instead.
        if (CanSaveAsInnerText(value))
          element.InnerText = value;
        else
        {
          XmlCDataSection cdataSection = parent.OwnerDocument.CreateCDataSection(value);
          element.AppendChild(cdataSection);
        }
        return element;
      }

      /// <summary>
      /// The older form, naming the document the element is made in.
      /// </summary>
      public static XmlElement CreateElement(XmlDocument document, XmlNode parent, string tagName)
      {
        // AppendChild accepts the element only if this is the parent's own document.
        XmlElement element = document.CreateElement(tagName, null);
        parent.AppendChild(element);
        return element;
      }

      public static XmlElement CreateLeafElementWithValue(XmlDocument document, XmlElement parent, string tagName, string value)
      {
        // The document argument is not used; the parent's owner document creates the element.
        return CreateLeafElementWithValue(parent, tagName, value);
      }

      private static bool CanSaveAsInnerText(string value)
      {
        // Values with &, <, >, CR or LF also go to CDATA.
        if (value.Trim() != value) return false; // leading/trailing whitespace will be lost

        return value.IndexOfAny(new char[] {'&', '\n', '\r', '<', '>'}) < 0;
      }

      public static XmlAttribute CreateAttributeWithValue(XmlElement element, string attrName, string value)
      {
        XmlAttribute result = element.OwnerDocument.CreateAttribute(attrName);
        result.Value = value;
        element.Attributes.Append(result);
        return result;
      }

      public static string ReadLeafElementValue(XmlElement parent, string tagName)
      {
        if (parent == null) return null;
        XmlElement element = parent.SelectSingleNode(tagName) as XmlElement;
        if (element == null) return null;
        return ReadLeafElementValue(element);
      }

      public static string ReadLeafElementValue(XmlElement element)
      {
        // An empty tag like <a/> reads as null, while <a></a> is not IsEmpty and reads as "".
        if (element.IsEmpty) return null;
        // A sole CDATA child is returned verbatim.
        if (element.FirstChild is XmlCDataSection && element.FirstChild == element.LastChild)
          return element.FirstChild.Value;

        return element.InnerText;
      }

      /// <summary>
      /// Reads the specified attribute value from the attribute with the <paramref name="attributeName"/> name. Returns the default value if the attribute is missing.
      /// </summary>
      /// <param name="element">The element that owns the attribute.</param>
      /// <param name="attributeName">The name of the attribute to retrieve.</param>
      /// <param name="defaultValue">The default value.</param>
      /// <returns>The value read from the attribute with the <paramref name="attributeName"/> name. Returns <paramref name="defaultValue"/> if the attribute is missing.</returns>
      public static string ReadAttribute(XmlElement element, string attributeName, string defaultValue)
      {
	      if(element == null)
		      throw new ArgumentNullException("element");
        if(attributeName == null)
          throw new ArgumentNullException("attributeName");
        if(attributeName.Length <= 0)
          throw new ArgumentException("attributeName.Length > 0");
        // Unlike the two-argument overload, a missing attribute is told apart from an empty one;
        // only a missing one yields defaultValue.
        XmlAttribute attribute = element.Attributes[attributeName];
        if(attribute == null)
          return defaultValue;
		    return attribute.Value;
      }

      /// <summary>
      /// Reads the specified attribute value from the attribute with the <paramref name="attributeName"/> name. Returns the default value if the attribute is missing.
      /// </summary>
      /// <param name="element">The element that owns the attribute.</param>
      /// <param name="attributeName">The name of the attribute to retrieve.</param>
      /// <param name="defaultValue">The default value.</param>
      /// <returns>The value read from the attribute with the <paramref name="attributeName"/> name. Returns <paramref name="defaultValue"/> if the attribute is missing.</returns>
      public static bool ReadAttribute(XmlElement element, string attributeName, bool defaultValue)
      {
	      string attrValue = ReadAttribute(element, attributeName, null);
        if(attrValue == null) return defaultValue;
        try
        {
          // Accepts "true" or "false" in any case; text such as "1" or "yes" falls back to the
          // default.
          return Boolean.Parse(attrValue);
        }
        catch(FormatException)
        {
          return defaultValue;
        }
      }

      /// <summary>
      /// Reads the specified attribute value from the attribute with the <paramref name="attributeName"/> name. Returns the default value if the attribute is missing.
      /// </summary>
      /// <param name="element">The element that owns the attribute.</param>
      /// <param name="attributeName">The name of the attribute to retrieve.</param>
      /// <param name="defaultValue">The default value.</param>
      /// <returns>The value read from the attribute with the <paramref name="attributeName"/> name. Returns <paramref name="defaultValue"/> if the attribute is missing.</returns>
      public static Guid ReadAttribute(XmlElement element, string attributeName, Guid defaultValue)
      {
	      string attrValue = ReadAttribute(element, attributeName, null);
        if(attrValue == null) return defaultValue;
        try
        {
          // Malformed text falls back to the default.
          return new Guid(attrValue);
        }
        catch(FormatException)
        {
          return defaultValue;
        }
      }

      /// <summary>
      /// Reads the specified attribute value from the attribute with the <paramref name="attributeName"/> name. Returns the default value if the attribute is missing.
      /// </summary>
      /// <param name="element">The element that owns the attribute.</param>
      /// <param name="attributeName">The name of the attribute to retrieve.</param>
      /// <param name="defaultValue">The default value.</param>
      /// <returns>The value read from the attribute with the <paramref name="attributeName"/> name. Returns <paramref name="defaultValue"/> if the attribute is missing.</returns>
      public static long ReadAttribute(XmlElement element, string attributeName, long defaultValue)
      {
	      string attrValue = ReadAttribute(element, attributeName, null);
        if(attrValue == null) return defaultValue;
        try
        {
          // Parses with the current culture, and only FormatException falls back; a value outside
          // the long range throws OverflowException.
          return Int64.Parse(attrValue);
        }
        catch(FormatException)
        {
          return defaultValue;
        }
      }

      /// <summary>
      /// Reads the specified attribute value from the attribute with the <paramref name="attributeName"/> name. Returns the default value if the attribute is missing.
      /// </summary>
      /// <param name="element">The element that owns the attribute.</param>
      /// <param name="attributeName">The name of the attribute to retrieve.</param>
      /// <param name="defaultValue">The default value.</param>
      /// <returns>The value read from the attribute with the <paramref name="attributeName"/> name. Returns <paramref name="defaultValue"/> if the attribute is missing.</returns>
      public static float ReadAttribute(XmlElement element, string attributeName, float defaultValue)
      {
	      string attrValue = ReadAttribute(element, attributeName, null);
        if(attrValue == null) return defaultValue;
        try
        {
          // Invariant culture, so "1.5" reads the same under every locale.
          return Convert.ToSingle(attrValue, CultureInfo.InvariantCulture);
        }
        catch(FormatException)
        {
          return defaultValue;
        }
      }


      public static string EscapeXmlString(string s)
      {
        if (s == null) throw new ArgumentNullException("s");
        // "&" is replaced first, or the ampersands of entities added later would be escaped again.
        // Example: "a<b" becomes "a&lt;b".
        return s
          .Replace("&", "&amp;")
          .Replace("<", "&lt;")
          .Replace(">", "&gt;")
          .Replace("\"", "&quot;")
          .Replace("'", "&apos;");
      }
	}
}
