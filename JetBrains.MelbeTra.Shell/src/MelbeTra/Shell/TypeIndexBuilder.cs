/*
 * Loads an assembly's metadata and maps each custom attribute's type name to the names of the
 * types, nested ones included, that carry it. BuildXMLIndex writes that map into a shared
 * XmlDocument as assembly, attribute and type elements under an attributeIndex root, so one
 * builder can index several assemblies into the same document. LoadIndex reads such a document
 * back into one map per assembly name. Dispose releases the metadata loader.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using JetBrains.MelbeTra.Metadata.Reader.API;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Util.DataStructures;

namespace JetBrains.MelbeTra.Shell
{
  public class TypeIndexBuilder : IDisposable
  {
    private readonly MetadataLoader myLoader;
    private readonly XmlDocument myIndexDocument;

    public TypeIndexBuilder(JetBrains.MelbeTra.Metadata.Reader.API.IAssemblyResolver resolver)
    {
      myLoader = new MetadataLoader(resolver);
      myIndexDocument = new XmlDocument();

      // Creates the root element. BuildXMLIndex appends under DocumentElement, so the root has to
      // exist first.
      XmlUtil.CreateElement(myIndexDocument, "attributeIndex");
    }

    public void Dispose()
    {
      myLoader.Dispose();
    }

    public XmlDocument IndexDocument
    {
      get { return myIndexDocument; }
    }

    public bool BuildXMLIndex([NotNull] string assemblyName)
    {
      OneToSetMap<string, string> attributeToClasses;
      // When the assembly cannot be loaded, nothing is added to the document.
      if (!BuildIndex(assemblyName, out attributeToClasses))
        return false;

      XmlElement assemblyElement = XmlUtil.CreateElement(myIndexDocument.DocumentElement, ourAssemblyTag);
      assemblyElement.SetAttribute("name", assemblyName);

      List<string> usedAttributes = new List<string>(attributeToClasses.Keys);
      // Sorted, so the attribute elements come out in name order rather than in the map's key
      // order.
      usedAttributes.Sort();

      foreach (string attributeName in usedAttributes)
      {
        // Attributes under the System namespace are left out, and the ignore list filters further
        // names.
        if (attributeName.StartsWith("System."))
          continue;

        if (ourIgnoredAttributes.IndexOf(attributeName) >= 0)
          continue;

        XmlElement attributeElement = XmlUtil.CreateElement(assemblyElement, ourAttributeTag);
        attributeElement.SetAttribute("fqn", attributeName);

        // Type elements are written in the order the set returns them and are not sorted.
        List<string> types = new List<string>(attributeToClasses[attributeName]);
        foreach (string type in types)
          XmlUtil.CreateLeafElementWithValue(attributeElement, outTypeTag, type);
      }

      return true;
    }

    private static readonly IList<string> ourIgnoredAttributes = new string[]
      {
        "System.Runtime.CompilerServices.CompilerGeneratedAttribute",
        "System.FlagsAttribute",
        "NUnit.Framework.TestFixtureAttribute",
        "System.Reflection.DefaultMemberAttribute",
        "System.AttributeUsageAttribute",
        "System.Runtime.InteropServices.ComVisibleAttribute",
        "System.ObsoleteAttribute",
        "System.Runtime.InteropServices.GuidAttribute",
        "System.Runtime.InteropServices.InterfaceTypeAttribute"
      };

    public bool BuildIndex(string assemblyName, out OneToSetMap<string, string> attributeToClasses)
    {
      attributeToClasses = null;

      // A null result means the assembly could not be loaded. The method then returns false and
      // leaves the out map null.
      IMetadataAssembly assembly = myLoader.Load(new AssemblyName(assemblyName), true);
      if (assembly == null)
        return false;

      attributeToClasses = new OneToSetMap<string, string>();

      IMetadataTypeInfo[] types = assembly.GetTypes();
      foreach (IMetadataTypeInfo type in types)
        ProcessType(attributeToClasses, type);

      return true;
    }

    private static void ProcessType(OneToSetMap<string, string> attributeToClasses, IMetadataTypeInfo type)
    {
      string typeName = type.FullyQualifiedName;

      IMetadataCustomAttribute[] metadataAttributes = type.CustomAttributes;
      foreach (IMetadataCustomAttribute attribute in metadataAttributes)
      {
        // Attributes with an unresolved constructor are skipped. An attribute's name is taken from
        // the type that declares its constructor.
        IMetadataMethod metadataMethod = attribute.UsedConstructor;
        if (metadataMethod != null)
        {
          string attributeName = metadataMethod.DeclaringType.FullyQualifiedName;
          attributeToClasses.AddValue(attributeName, typeName);
        }
      }

      IMetadataTypeInfo[] nestedTypes = type.GetNestedTypes();
      // Recurses into nested types, so a nested type's own attributes are indexed under its name.
      foreach (IMetadataTypeInfo nestedType in nestedTypes)
        ProcessType(attributeToClasses, nestedType);
    }

    private const string ourAssemblyTag = "assembly";
    private const string ourAttributeTag = "attribite";
    private const string outTypeTag = "type";

    public static IDictionary<string, OneToSetMap<string, string>> LoadIndex([NotNull] XmlDocument document)
    {
      Dictionary<string, OneToSetMap<string, string>> result = new Dictionary<string, OneToSetMap<string, string>>();

      // Uses the same tag constants as BuildXMLIndex, so the element names match whatever that
      // method wrote.
      foreach (XmlElement assemblyElements in document.DocumentElement.GetElementsByTagName(ourAssemblyTag))
      {
        OneToSetMap<string, string> attributesToClasses = new OneToSetMap<string, string>();
        // If two assembly elements carry the same name, the later one replaces the earlier one's
        // map.
        result[assemblyElements.GetAttribute("name")] = attributesToClasses;

        foreach (XmlElement attributeElement in assemblyElements.GetElementsByTagName(ourAttributeTag))
        {
          string attributeName = attributeElement.GetAttribute("fqn");
          foreach (XmlElement typeElement in attributeElement.GetElementsByTagName(outTypeTag))
            attributesToClasses.AddValue(attributeName, typeElement.InnerText);
        }
      }

      return result;
    }
  }
}
