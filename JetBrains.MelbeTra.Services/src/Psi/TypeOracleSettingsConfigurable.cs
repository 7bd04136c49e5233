/*
 * Builds the pattern table from XML: each Collection element under the first Collections element
 * becomes a TypeOraclePattern, and each Pattern element inside it becomes a MethodPattern. The new
 * table replaces Patterns only after every element has parsed.
 */
using System.Xml;
using JetBrains.MelbeTra;
using JetBrains.MelbeTra.Util;
using System.Collections;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Psi {
  public partial class TypeOracleSettings : IXmlConfigurable {
    public void ConfigureFromXml(XmlElement element) {
      if(element == null) return;
      // XmlNodeList returns null for an index past its end, so a missing Collections element
      // reaches the null check below instead of throwing.
      XmlElement collectionsElement = (XmlElement)element.GetElementsByTagName("Collections")[0];
      if(collectionsElement == null) return;
      XmlNodeList collectionElements = collectionsElement.GetElementsByTagName("Collection");
      if(collectionElements == null) return;

      ArrayList collectionPatterns = new ArrayList();
      foreach(XmlElement collectionElement in collectionElements) {
        ArrayList methodPatterns = new ArrayList();

        XmlAttribute collectionName = collectionElement.Attributes["name"];
        // GetElementsByTagName searches all descendants, not just direct children.
        XmlNodeList patternElements = collectionElement.GetElementsByTagName("Pattern");
        if(patternElements == null) continue;

        foreach(XmlElement patternElement in patternElements) {
          XmlAttribute methodName = patternElement.Attributes["method"];
          XmlAttribute paramCount = patternElement.Attributes["param"];
          XmlAttribute transit = patternElement.Attributes["transit"];
          XmlAttribute signature = patternElement.Attributes["signature"];
          XmlAttribute key = patternElement.Attributes["key"];
          string[] signaturePatterns = null;
          if (signature != null) {
            // The parts are not trimmed, so "int, string" yields "int" and " string".
            signaturePatterns = signature.InnerText.Split(',');
          }
          TypeOraclePattern.MethodPattern p =
            new TypeOraclePattern.MethodPattern(methodName.InnerText,
              paramCount == null ? -1 : System.Convert.ToInt32(paramCount.InnerText),
              System.Boolean.Parse(transit.InnerText), signaturePatterns, (key == null ? TypeOraclePattern.MethodPattern.DEFAULT_KEY : key.InnerText));
          methodPatterns.Add(p);
        }

        TypeOraclePattern pattern = new TypeOraclePattern(collectionName.InnerText, (TypeOraclePattern.MethodPattern[])methodPatterns.ToArray(typeof(TypeOraclePattern.MethodPattern)));
        collectionPatterns.Add(pattern);
      }
      myPatterns = (TypeOraclePattern[])collectionPatterns.ToArray(typeof(TypeOraclePattern));
    }
  }
}
