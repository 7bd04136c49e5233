/*
 * Reads a type-mapping configuration from XML into in-memory tables: classes mapped to replacement
 * class names, each with member entries that are either renamed or marked deprecated, plus lists
 * of namespaces to remove and to add. TypeMappingConfig does all parsing once in its constructor
 * with XPath queries relative to the node it is given, and the remaining types only hold the
 * results. TypeMappingInfo merges a class's mapped and deprecated member entries into one list and
 * answers lookups by member name and optional parameter types through FindMember.
 */
using System.Collections.Generic;
using System.Xml;

namespace JetBrains.MelbeTra.Degenerator.Config
{
    /// <summary>
    /// Holds the parsed configuration. Every XPath used starts with "mappings/", so the node passed
    /// in must be the parent of the mappings element, for example an XmlDocument whose root element
    /// is mappings.
    /// </summary>
    class TypeMappingConfig
	{
        private TypeMappingInfo[] myTypeMappingInfos;
        private List<string> myNamespacesToRemove;
        private List<string> myNamespacesToAdd;
        
        public TypeMappingInfo[] TypeMappingInfos
        {
            get { return myTypeMappingInfos; }
        }

        public List<string> MyNamespacesToRemove
        {
            get { return myNamespacesToRemove; }
        }

        public List<string> MyNamespacesToAdd
        {
            get { return myNamespacesToAdd; }
        }


		/// <summary>
		/// Each "mappings/class" element is expected to have "name" and "maps" attributes. A
		/// missing attribute throws a NullReferenceException while parsing.
		/// </summary>
		public TypeMappingConfig(XmlNode document)
		{
            myTypeMappingInfos = ParseTypeMappings(document);
            // The parsed arrays are copied into lists, and the properties hand out these same list
            // instances, so a caller that edits them changes this configuration.
            myNamespacesToRemove = new List<string>(ParseNamespacesToRemove(document));
            myNamespacesToAdd = new List<string>(ParseNamespacesToAdd(document));
		}

        private TypeMappingInfo[] ParseTypeMappings(XmlNode rootNode)
        {
            // One TypeMappingInfo is built per class element, kept in document order. No class
            // elements gives an empty array.
            XmlNodeList nodes = rootNode.SelectNodes("mappings/class");
            List<TypeMappingInfo> list = new List<TypeMappingInfo>();
            foreach(XmlNode node in nodes)
                list.Add(ParseTypeMemberInfo(node));
            return list.ToArray();
        }


        private TypeMappingInfo ParseTypeMemberInfo(XmlNode rootNode)
        {
            // Here "maps" names child elements, each a member mapping. On the class element
            // itself, the "maps" attribute holds the mapped class name.
            XmlNodeList methodNodes = rootNode.SelectNodes("maps");
            List<TypeMemberMappingInfo> infos = new List<TypeMemberMappingInfo>();
            foreach (XmlNode node in methodNodes)
                infos.Add(ParseTypeMemberMappingInfo(node));
			XmlNodeList depectedNodes = rootNode.SelectNodes("deprecated");
			List<DeprecatedTypeMemberInfo> deprecated = new List<DeprecatedTypeMemberInfo>();
			foreach (XmlNode node in depectedNodes)
				deprecated.Add(ParseDeprecatedTypeMemberMappingInfo(node));
            XmlAttributeCollection attributes = rootNode.Attributes;
			// Missing child "maps" or "deprecated" nodes give empty arrays, not null.
			return new TypeMappingInfo(attributes["name"].Value, attributes["maps"].Value , infos.ToArray() , deprecated.ToArray());
        }

        /// <summary>
        /// This returns null when no parameter types are listed, which means "match any signature".
        /// A "*" becomes a null entry that matches any type at that position.
        /// </summary>
        private string[] ParseParameters(XmlNode rootNode)
        {
            // Only type attributes are selected, so a parameter element without a type attribute
            // adds no entry and the positions after it shift down by one.
            XmlNodeList parameterNodes = rootNode.SelectNodes("parameter/@type");
            if (parameterNodes.Count == 0)
                return null;
            List<string> parameters = new List<string>();

            foreach (XmlNode node in parameterNodes)
            {
                string param = node.Value;
                if (param != "*")
                    parameters.Add(param);
                else
                    parameters.Add(null);
            }    
            return parameters.ToArray();
        }

        private TypeMemberMappingInfo ParseTypeMemberMappingInfo(XmlNode rootNode)
        {
            XmlAttributeCollection attributes = rootNode.Attributes;
            // The member's "maps" attribute is its replacement name. Like "name", it must be
            // present.
            return new TypeMemberMappingInfo(attributes["name"].Value, ParseParameters(rootNode), attributes["maps"].Value);			
        }

        private DeprecatedTypeMemberInfo ParseDeprecatedTypeMemberMappingInfo(XmlNode rootNode)
        {
            XmlAttributeCollection attributes = rootNode.Attributes;
            // Deprecated entries read only a name and parameters. They carry no replacement name.
            return new DeprecatedTypeMemberInfo(attributes["name"].Value, ParseParameters(rootNode));
        }

        private string[] ParseNamespacesToRemove(XmlNode rootNode)
        {
            List<string> ns = new List<string>();
            // Only the name attribute of each removeNamespace element is read. Duplicates are
            // kept.
            XmlNodeList nodes = rootNode.SelectNodes("mappings/removeNamespace/@name");
            foreach (XmlNode node in nodes)
            {
                ns.Add(node.Value);                
            }
            return ns.ToArray();
        }
        private string[] ParseNamespacesToAdd(XmlNode rootNode)
        {
            List<string> ns = new List<string>();
            XmlNodeList nodes = rootNode.SelectNodes("mappings/addNamespace/@name");
            foreach (XmlNode node in nodes)
            {
                ns.Add(node.Value);
            }
            return ns.ToArray();
        }
	}


    /// <summary>
    /// Shared shape of a member entry. A null Parameters means the entry matches any signature.
    /// </summary>
    abstract class TypeMemberMappingInfoBase
    {
        #region private members

        private string myMethodName;
        private string[] myParameters;

        #endregion

        public TypeMemberMappingInfoBase(string methodName, string[] parameters)
        {
            this.myMethodName = methodName;
            this.myParameters = parameters;
        }

        public string MethodName
        {
            get { return myMethodName; }
        }


        public string[] Parameters
        {
            get { return myParameters; }
        }
    }
    /// <summary>
    /// Marks a member as deprecated, with no replacement name. FindMember can return it, so a
    /// caller must check the runtime type before it can read a mapped name.
    /// </summary>
    class DeprecatedTypeMemberInfo : TypeMemberMappingInfoBase
    {
        public DeprecatedTypeMemberInfo(string methodName,string[] parameters) : base(methodName, parameters)
        { }
    
    }

    /// <summary>
    /// Member entries are searched with mapped members first and deprecated members after, in the
    /// order they appear in the XML.
    /// </summary>
    class TypeMappingInfo
    {
        #region private members

        private string myClassName;
        private string myMappedClassName;
        /// <summary>
        /// Order in this list sets lookup priority, because FindMember returns the first match.
        /// </summary>
        private List<TypeMemberMappingInfoBase> myInfos = new List<TypeMemberMappingInfoBase>();

        #endregion

        #region Public members

		public TypeMappingInfo(string className, string mappedClassName, TypeMemberMappingInfo[] infos, DeprecatedTypeMemberInfo[] deprecated)
        {
            myClassName = className;
            myMappedClassName = mappedClassName;
            myInfos.AddRange(infos);
            myInfos.AddRange(deprecated);
        }

        public string ClassName
        {
            get { return myClassName; }
        }

        public List<TypeMemberMappingInfoBase> MyInfos
        {
            get { return myInfos; }
        }

        public string MappedClassName
        {
            get { return myMappedClassName; }
        }
        
        /// <summary>
        /// This returns the first entry whose name matches. If either parameter list is null, the
        /// name alone decides.
        /// </summary>
        public TypeMemberMappingInfoBase FindMember(string name, string[] parameters)
        {
            foreach (TypeMemberMappingInfoBase info in myInfos)
            {
                if (info.MethodName == name)
                {
                    // Worked example: a query for Foo with {"int","string"} skips an entry Foo
                    // {"int"} because its arity differs. It then returns an entry Foo
                    // {null,"string"}, since position 0 is a wildcard and position 1 is equal.
                    if (parameters != null && info.Parameters != null)
                    {
                        // An entry with a different arity is skipped. A same-arity entry whose
                        // types differ is skipped as well, and later entries are tried.
                        if (parameters.Length != info.Parameters.Length)
                            continue;
                        if (CheckParameters(parameters, info))
                            return info;
                        else
                            continue;
                    }
					// This is reached when either side has no parameter list. The first entry with
					// a matching name wins, even if a later entry would match the types exactly.
					return info;
                }
            }
            return null;
        }

        /// <summary>
        /// FindMember has already made sure both arrays have the same length. A shorter
        /// info.Parameters would throw an index error here.
        /// </summary>
        private bool CheckParameters(string[] parameters, TypeMemberMappingInfoBase info)
        {
            for (int i = 0; i < parameters.Length; i++)
            {
                // Null positions act as wildcards. For example, {"int", null} matches {"int",
                // "string"}.
                if (info.Parameters[i] != null)
                    if (!(info.Parameters[i] == parameters[i]))
                        return false;
            }
            return true;
        }

    	#endregion
	}

    /// <summary>
    /// A member entry with a replacement name, built from a maps element under a class.
    /// </summary>
    class TypeMemberMappingInfo : TypeMemberMappingInfoBase
    {
        #region private members

        private string mappedMethodName;

        #endregion

        public TypeMemberMappingInfo(string methodName, string[] parameters, string mappedMethodName)
                                :base(methodName, parameters)
        {
            this.mappedMethodName = mappedMethodName;
        }

        public string MappedMethodName
        {
            get{ return mappedMethodName; }
        }
    }
}
