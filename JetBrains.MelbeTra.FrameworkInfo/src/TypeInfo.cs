/*
 * Records the methods of one class as a map from method name to a ParamsTrieNode holding the
 * parameter signatures for that name. The map is filled either from metadata through Load or from
 * XML through LoadFromXml, and SaveToXml writes it back. Diff builds a new TypeInfo holding the
 * signatures this type has and another lacks. ContainsMethod answers whether a name and parameter
 * list are among the stored signatures.
 */
using System;
using System.Xml;
using System.Collections;
using JetBrains.MelbeTra.Metadata.Reader.API;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.FrameworkInfo
{
  public class TypeInfo
  {
    #region Constants

    //========================================================================
    private const string TAG_CLASS = "Class";
    /// <summary>
    /// These names are shared by SaveToXml and LoadFromXml, so written documents read back.
    /// </summary>
    private const string ATTR_CLASS_NAME = "className";
    private const string TAG_METHOD = "Method";
    private const string ATTR_METHOD_NAME = "methodName";
    #endregion

    #region Members

    //========================================================================
    public readonly string ClassName;

    //========================================================================
    private Hashtable myMethodNameToParamsTrieNode = new Hashtable(); // non-virtual methods or new virtual methods

    //========================================================================
    public TypeInfo(string className)
    {
      // Empty names are rejected here, and LoadFromXml skips such entries before it constructs
      // anything.
      Logger.Assert(className != null && className != String.Empty);
      ClassName = className;
    }
    #endregion
    
    #region MethodDelcarationTrie operations
    
    //========================================================================
    private ParamsTrieNode FindTrieNode(string methodName)
    {
      return (ParamsTrieNode) myMethodNameToParamsTrieNode[methodName];
    }

    //========================================================================
    private ParamsTrieNode GetTrieNode(string methodName)
    {
      // Gets or creates the node, so all overloads of one name collect in a single trie.
      ParamsTrieNode decl = FindTrieNode(methodName);
      if(decl == null)
      {
        decl = new ParamsTrieNode();
        myMethodNameToParamsTrieNode.Add(methodName, decl);
      }
      return decl;
    }
    #endregion
    
    #region Serialization

    //========================================================================
    public void  Load(IMetadataTypeInfo typeInfo)
    {
      foreach(IMetadataMethod method in typeInfo.GetMethods())
      {
        if(method.IsPrivate)
          continue;
        // A virtual method is kept only when it opens a new slot, so an override of a base method
        // is not recorded under the deriving class.
        if(method.IsVirtual && !method.IsNewSlot)
          continue;

        ParamsTrieNode memberDecl = GetTrieNode(method.Name);
        memberDecl.Load(method);
      }
    }

    //========================================================================
    public void SaveToXml(XmlNode parent)
    {
      XmlElement node = XmlUtil.CreateElement(parent, TAG_CLASS);
      XmlUtil.CreateAttributeWithValue(node, ATTR_CLASS_NAME, ClassName);
      
      // Sorting keeps the saved method order stable regardless of Hashtable order.
      ArrayList sortedMethods = SortUtil.SortStrings(myMethodNameToParamsTrieNode.Keys);
      foreach(string methodName in sortedMethods)
      {
        XmlElement node2 = XmlUtil.CreateElement(node, TAG_METHOD);
        XmlUtil.CreateAttributeWithValue(node2, ATTR_METHOD_NAME, methodName);

        ParamsTrieNode decl = FindTrieNode( methodName );
        decl.SaveToXml(node2);
      }
    }

    //========================================================================
    public static ArrayList LoadFromXml(XmlNode parent)
    {
      ArrayList result = new ArrayList();

      foreach(XmlElement node in parent.SelectNodes(TAG_CLASS))
      {
        string className = XmlUtil.ReadAttribute(node, ATTR_CLASS_NAME);
        if(className == null || className == String.Empty)
          continue;
        TypeInfo info = new TypeInfo(className);
        
        foreach(XmlElement node2 in node.SelectNodes(TAG_METHOD))
        {
          string methodName = XmlUtil.ReadAttribute(node2, ATTR_METHOD_NAME);
          if(methodName == null || methodName == String.Empty)
            continue;
          ParamsTrieNode decl = ParamsTrieNode.LoadFromXml(node2);
          // Entries whose trie is empty after loading are dropped, as are entries without a name.
          if(decl.IsValid)
            info.myMethodNameToParamsTrieNode.Add(methodName, decl);
        }

        result.Add(info);
      }

      return result;
    }
    #endregion

    #region Operations

    //========================================================================
    public bool  IsValid
    {
      get
      {
        // A type counts as valid only when it holds at least one method, so
        // LoadedAssemblyInfo.Diff discards results with nothing missing.
        return myMethodNameToParamsTrieNode.Count > 0;
      }
    }

    //========================================================================
    public TypeInfo  Diff(TypeInfo info)
    {
      TypeInfo missing = new TypeInfo(ClassName);
      foreach(string methodName in myMethodNameToParamsTrieNode.Keys)
      {
        ParamsTrieNode thisMethod = FindTrieNode(methodName);
        ParamsTrieNode otherMethod = info.FindTrieNode(methodName);
        if(otherMethod == null)
        {
          // A method name absent from the other type contributes its whole trie, and the same node
          // object is stored in both types.
          missing.myMethodNameToParamsTrieNode.Add(methodName, thisMethod);
          continue;
        }
        
        // Otherwise only the overloads absent from the other trie are kept, and only if any
        // remain.
        ParamsTrieNode missingMethod = thisMethod.Diff(otherMethod);
        if(missingMethod.IsValid)
          missing.myMethodNameToParamsTrieNode.Add(methodName, missingMethod);
      }

      return missing;
    }

    //========================================================================
    public bool ContainsMethod(string methodName, string[] parameters)
    {
      ParamsTrieNode method = FindTrieNode(methodName);
      if(method == null)
        return false;

      // Matching starts at index 0 of the parameter array.
      return method.Matches(parameters, 0);
    }

    #endregion
  }
}
