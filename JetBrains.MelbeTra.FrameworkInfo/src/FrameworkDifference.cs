/*
 * Holds the classes and the per-method signatures that appear in one assembly's API but not in
 * another's, and answers whether a referenced class or method is missing. Static tables are filled
 * once from embedded XML resources in the static constructor, and they override the recorded
 * difference. Class mappings mark classes as supported and list deprecated methods as unsupported,
 * while method exceptions list methods that count as supported. The shared instance behind
 * Difference is loaded lazily from another embedded resource on first access. MethodIsMissing
 * checks the override tables first, then the recorded missing classes and method signatures.
 */
using System;
using System.IO;
using System.Reflection;
using JetBrains.MelbeTra.FrameworkInfo.testSrc;
using System.Collections;
using System.Xml;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.FrameworkInfo
{
  /// <summary>
  /// Information about API differences between two assemblies.
  /// </summary>
  public class FrameworkDifference: ISaveableToXml
  {
    #region Constants

    //========================================================================
    private const string TAG_CLASSES = "MissingClasses";
    /// <summary>
    /// These element and attribute names are shared by LoadFromXml and SaveToXml, so a document
    /// written by one reads back through the other.
    /// </summary>
    private const string TAG_CLASS = "Class";
    private const string ATTR_NAME = "name";
    private const string TAG_METHODS = "MissingMethods";

    #endregion

    #region Static
    
    //========================================================================
    private static Hashtable ourSupportedClasses = new Hashtable(); // String -> String
    /// <summary>
    /// Keys are "Class.method" strings built by MethodNameString from the method exceptions
    /// resource; a hit here makes MethodIsMissingInternal report the method as present.
    /// </summary>
    private static HashSet   ourSupportedMethods = new HashSet(); // String
    /// <summary>
    /// Deprecated methods from the class mappings resource; a hit here makes
    /// MethodIsMissingInternal report the method as missing before any other check runs.
    /// </summary>
    private static HashSet   ourUnsupportedMethods = new HashSet(); // String

    //========================================================================
    static FrameworkDifference()
    {
      // Add classes
      {
        // A missing resource gives a null stream, and the block is skipped, so the class table
        // stays empty.
        Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("JetBrains.MelbeTra.FrameworkInfo.resources.classMappings.xml");
        if(stream != null)
        {
          XmlDocument document = new XmlDocument();
          document.Load(stream);
          foreach(XmlElement element in document.SelectNodes("/mappings/class"))
          {
            string name = XmlUtil.ReadAttribute(element, ATTR_NAME);
            string maps = XmlUtil.ReadAttribute(element, "maps");
            // Only complete mappings are stored, and Hashtable.Add throws on a duplicate key, so
            // each class name may appear only once in the resource.
            if(name != null && maps != null)
              ourSupportedClasses.Add(name, maps);

            foreach(XmlElement deprecated in element.SelectNodes("deprecated"))
            {
              string methodName = XmlUtil.ReadAttribute(deprecated, ATTR_NAME);
              if(methodName != null)
                ourUnsupportedMethods.Add(MethodNameString(name, methodName));
            }
          }
        }
      }

      // Add methods
      {
        Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("JetBrains.MelbeTra.FrameworkInfo.resources.methodExceptions.xml");
        if(stream != null)
        {
          XmlDocument document = new XmlDocument();
          document.Load(stream);
          foreach(XmlElement classEl in document.SelectNodes("/MethodExceptions/Class"))
          {
            string className = XmlUtil.ReadAttribute(classEl, "className");
            if(className != null)
            {
              foreach(XmlElement methodEl in classEl.SelectNodes("Method"))
              {
                string methodName = XmlUtil.ReadAttribute(methodEl, "methodName");
                if(methodName != null)
                  AddSupportedMethod(className, methodName);
              }
            }
          }
        }
      }
    }

    //========================================================================
    private static void AddSupportedMethod(string className, string methodName)
    {
      ourSupportedMethods.Add(MethodNameString(className, methodName));
    }

    //========================================================================
    private static string MethodNameString(string className, string methodName)
    {
      // The generic arity suffix is dropped, so "List`1" with "Add" gives "List.Add". Inserts and
      // lookups both go through here, so generic and plain spellings of a class share one key.
      int index = className.IndexOf('`');
      if(index != -1)
        className = className.Substring(0, index);
      return String.Format("{0}.{1}", className, methodName);
    }

    //========================================================================
    public static bool MethodIsSupported(string className, string methodName)
    {
      string fullMethodName = MethodNameString(className, methodName);
      return ourSupportedMethods.Contains(fullMethodName);
    }

    //========================================================================
    public static bool MethodIsNotSupported(string className, string methodName)
    {
      string fullMethodName = MethodNameString(className, methodName);
      return ourUnsupportedMethods.Contains(fullMethodName);
    }

    //========================================================================
    public static bool ClassIsSupported(string className)
    {
      // The Hashtable indexer returns null for an absent key, so this tests whether the class has
      // a mapping.
      return ourSupportedClasses[className] != null;
    }
    #endregion
    
    #region Serialization
    
    //========================================================================
    public void LoadFromXml(XmlNode parent)
    {
      // Both sections are optional, and an absent node leaves its collection unchanged.
      XmlNode classesNode = parent.SelectSingleNode(TAG_CLASSES);
      if(classesNode != null)
      {
        foreach(XmlElement classElement in classesNode.SelectNodes(TAG_CLASS))
        {
          string className = XmlUtil.ReadAttribute(classElement, ATTR_NAME);
          if(className != null && className != String.Empty)
            myClasses.Add(className);
        }
      }
      {
        XmlNode methodsNode = parent.SelectSingleNode(TAG_METHODS);
        if(methodsNode != null)
          myMethods.LoadFromXml(methodsNode);
      }
    }

    //========================================================================
    public void SaveToXml(XmlNode parent)
    {
      XmlElement classesNode = XmlUtil.CreateElement(parent, TAG_CLASSES);
      // Sorting keeps the saved XML independent of the set's enumeration order.
      ArrayList sortedClasses = SortUtil.SortStrings(myClasses);
      foreach(string className in sortedClasses)
      {
        XmlElement classElement = XmlUtil.CreateElement(classesNode, TAG_CLASS);
        XmlUtil.CreateAttributeWithValue(classElement, ATTR_NAME, className);
      }
      {
        XmlElement methodsElement = XmlUtil.CreateElement(parent, TAG_METHODS);
        myMethods.SaveToXml(methodsElement);
      }
    }

    #endregion

    #region Members
        
    //========================================================================
    private HashSet myClasses = new HashSet();

    //========================================================================
    private LoadedAssemblyInfo myMethods = new LoadedAssemblyInfo();

    //========================================================================
    public void AddClass(string className)
    {
      myClasses.Add(className);
    }

    //========================================================================
    public void AddTypeInfo(TypeInfo typeInfo)
    {
      myMethods.AddTypeInfo(typeInfo);
    }

    #endregion

    /// <summary>
    /// Created on first access by the Difference getter and then shared by every caller.
    /// </summary>
    private static FrameworkDifference ourDifference = null;

    public static FrameworkDifference Difference
    {
      get
      {
        if( ourDifference == null )
        {
          Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("JetBrains.MelbeTra.FrameworkInfo.resources.frameworkDiff.xml");
          XmlDocument document = new XmlDocument();
          document.Load(stream);

          ourDifference = new FrameworkDifference();
          ourDifference.LoadFromXml(document.DocumentElement);
        }
        return ourDifference;
      }
    }

    public bool ClassIsMissing(string className)
    {
      // A class recorded as missing is still not reported if the class mappings resource lists it
      // as supported.
      return !ClassIsSupported(className) && myClasses.Contains(className);
    }

    /// <summary>
    /// The method is missing only if it is missing under both names. Callers pass the class that
    /// declares the member and the static type of the qualifier at the use site, so a method found
    /// through either name is not flagged.
    /// </summary>
    public bool MethodIsMissing(string className, string realClassName, string methodName, string[] parameters)
    {
      return MethodIsMissingInternal(className, methodName, parameters) 
        && MethodIsMissingInternal(realClassName, methodName, parameters);
    }

    /// <summary>
    /// The checks run in priority order. An empty name counts as missing, a deprecated entry beats
    /// a supported one, and a supported entry beats the recorded data. After that come a missing
    /// class and then a recorded missing signature in a class with no mapping.
    /// </summary>
    private bool MethodIsMissingInternal(string className, string methodName, string[] parameters)
    {
      // For example, with className empty and realClassName "System.String", MethodIsMissing
      // reduces to the check on "System.String" alone.
      if (className == string.Empty)
        return true;

      if (MethodIsNotSupported(className, methodName))
        return true;

      if (MethodIsSupported(className, methodName))
        return false;

      if (ClassIsMissing(className))
        return true;

      return myMethods.ContainsMethod(className, methodName, parameters) && ourSupportedClasses[className] == null;
    }
  }
}
