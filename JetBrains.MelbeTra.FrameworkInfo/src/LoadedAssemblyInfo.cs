using System;
using JetBrains.MelbeTra.FrameworkInfo.testSrc;
using System.Collections;
using System.Xml;
using JetBrains.MelbeTra.Metadata.Reader.API;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.FrameworkInfo
{
  /// <summary>
  /// The contents of a referenced assembly. Includes a summary of every
  /// class declared in the assembly as a <code>TypeInfo</code>, and
  /// maps fully qualified name of the class (such as @e System.Int32)
  /// to the TypeInfo objects.
  /// </summary>
  public class LoadedAssemblyInfo: ISaveableToXml
  {
    #region Constants

    //========================================================================
    private const string TAG_CLASSES = "Types";
    #endregion
 
    #region Members
    
    //========================================================================
    private Hashtable myClassNameToClassInfo = new Hashtable();

    //========================================================================
    public TypeInfo FindTypeInfo(string className)
    {
      TypeInfo info = (TypeInfo) myClassNameToClassInfo[className];
      Logger.Assert( info == null || info.ClassName == className );

      return info;
    }

    //========================================================================
    private TypeInfo  CreateTypeInfo(string className)
    {
      TypeInfo info = FindTypeInfo(className);
      if(info == null)
      {
        info = new TypeInfo(className);
        myClassNameToClassInfo.Add(className, info);
      }
      return info;
    }

    //========================================================================
    public void AddTypeInfo(TypeInfo info)
    {
      myClassNameToClassInfo.Add(info.ClassName, info);
    }
    #endregion

    #region Serialization

    //========================================================================
    public bool LoadAssembly(string assemblyFilePath, string[] referencedFilePaths)
    {
      using(MetadataLoader loader = new MetadataLoader(referencedFilePaths))
      {
        IMetadataAssembly assembly = loader.LoadFrom(assemblyFilePath, false);
        if(assembly == null)
          return false;
        
        foreach(IMetadataTypeInfo t in assembly.GetTypes())
        {
          if(t.IsNotPublic)
            continue;

          TypeInfo info = CreateTypeInfo(t.FullyQualifiedName);
          info.Load(t);
        }
      }
      return true;
    }

    //========================================================================
    public void LoadFromXml(System.Xml.XmlNode parent)
    {
      XmlNode node = parent.SelectSingleNode(TAG_CLASSES);
      if(node == null)
        return;

      foreach(TypeInfo info in TypeInfo.LoadFromXml(node))
        myClassNameToClassInfo.Add(info.ClassName, info);
    }

    //========================================================================
    public void SaveToXml(System.Xml.XmlNode parent)
    {
      XmlElement classesNode = XmlUtil.CreateElement(parent, TAG_CLASSES);
      
      ArrayList sortedClassNames = SortUtil.SortStrings(myClassNameToClassInfo.Keys);
      foreach(string name in sortedClassNames)
      {
        TypeInfo info = FindTypeInfo(name);
        info.SaveToXml(classesNode);
      }
    }

    #endregion

    #region Operations

    //========================================================================
    public FrameworkDifference  Diff(LoadedAssemblyInfo info)
    {
      FrameworkDifference diff = new FrameworkDifference();
      foreach(string className in myClassNameToClassInfo.Keys)
      {
        TypeInfo otherClass = info.FindTypeInfo(className);
        if(otherClass == null)
        {
          diff.AddClass(className);
          continue;
        }

        TypeInfo thisClass = FindTypeInfo(className);
        TypeInfo missing = thisClass.Diff(otherClass);
        if(missing.IsValid)
          diff.AddTypeInfo(missing);
      }

      return diff;
    }

    //========================================================================
    public bool ContainsMethod(string className, string methodName, string[] parameters)
    {
      TypeInfo info = FindTypeInfo(className);
      if(info == null)
        return false;

      return info.ContainsMethod(methodName, parameters);
    }

    #endregion
  }
}
