/*
 * A trie of method signatures: each path from the root spells one parameter list as type strings,
 * and the node where a list ends holds that method's return type. Load inserts a signature read
 * from metadata, turning each type into text through GetTypeString and GetParamType. SaveToXml and
 * LoadFromXml write and rebuild the same shape as nested Param elements with an optional Return
 * element. Diff returns the part of this trie that another trie lacks, and Matches tests whether a
 * parameter list ends at a node holding a return type.
 */
using System;
using JetBrains.MelbeTra.Metadata.Reader.API;
using JetBrains.MelbeTra.Util;
using System.Collections;
using System.Xml;

namespace JetBrains.MelbeTra.FrameworkInfo
{
    public class ParamsTrieNode
    {
        private const string TAG_PARAM = "Param";
        private const string ATTR_RETURN_TYPE = "returnType";
        private const string TAG_RETURN = "Return";
        private const string ATTR_PARAM_TYPE = "paramType";

        /// <summary>
        /// Return type of the method whose parameter list ends at this node; null means no
        /// signature ends here, which is how IsValid and Matches tell a whole signature from a mere
        /// prefix.
        /// </summary>
        private string myReturnType = null;
        /// <summary>
        /// Children keyed by parameter type string, modifiers included; each key is one step deeper
        /// into the parameter list.
        /// </summary>
        private readonly Hashtable myParamTypeToParamsTrieNode = new Hashtable();

        public bool IsValid
        {
            // A node is kept only if it ends a signature or leads to one; LoadFromXml and Diff
            // drop nodes that fail this, so empty branches are never stored.
            get { return myReturnType != null || myParamTypeToParamsTrieNode.Count > 0; }
        }

        private ParamsTrieNode FindTrieNode(string paramType)
        {
            // The Hashtable indexer gives null for a missing key, so callers test for null.
            return (ParamsTrieNode) myParamTypeToParamsTrieNode[paramType];
        }

        private ParamsTrieNode GetTrieNode(string paramType)
        {
            // Find-or-create, so methods sharing a leading run of parameters share nodes.
            ParamsTrieNode node = FindTrieNode(paramType);
            if (node == null)
            {
                node = new ParamsTrieNode();
                myParamTypeToParamsTrieNode.Add(paramType, node);
            }
            return node;
        }

        public void Load(IMetadataMethod method)
        {
            // Example: a method (A, B) returning R walks root, then "A", then "B", creating
            // missing nodes, and stores R there; a method with no parameters stores its return
            // type on the root itself.
            ParamsTrieNode node = this;
            foreach (IMetadataParameter param in method.Parameters)
                node = node.GetTrieNode(GetParamType(param));
            // Outside debug builds a second method with the same parameter list just overwrites
            // the stored return type.
            System.Diagnostics.Debug.Assert(node.myReturnType == null, "Bug: method is duplicated in assembly");
            node.myReturnType = GetTypeString(method.ReturnType);
        }

        /// <summary>
        /// Gets param type description based on param's attributes
        /// </summary>
        /// <remarks>
        /// E.g. if IS_REF attributes is set, prepend result with "ref"
        /// </remarks>
        public static string GetParamType(bool isRef, bool isOut, bool isParams, string type)
        {
            // Modifiers come out in the fixed order ref, out, params; for example isRef with type
            // "T" gives "ref T".
            System.Text.StringBuilder result = new System.Text.StringBuilder();
            if (isRef) result.Append("ref ");
            if (isOut) result.Append("out ");
            if (isParams) result.Append("params ");
            result.Append(type);
            return result.ToString();
        }

        public static string GetArrayTypeString(string elementType)
        {
            return elementType + "[]";
        }

        private string GetParamType(IMetadataParameter param)
        {
            bool isOut = param.IsOut;
            bool isParams = param.IsParamArray;
            IMetadataType type = param.Type;
            // A by-ref parameter that is not out shows up only as a reference-type wrapper; for
            // out and by-ref the wrapper is stripped so the string names the referenced type
            // behind a prefix, e.g. "out T".
            bool isByRef = !isOut && type is IMetadataReferenceType;
            if (isOut || isByRef)
                if (type is IMetadataReferenceType)
                    type = ((IMetadataReferenceType) type).Type;
            return GetParamType(isByRef, isOut, isParams, GetTypeString(type));
        }

        private string GetTypeString(IMetadataType type)
        {
            if (type is IMetadataArrayType)
            {
                IMetadataArrayType arrType = (IMetadataArrayType) type;
                // Recursing on the element type adds one "[]" per level, so an array of arrays of
                // T gives "T[][]".
                return GetArrayTypeString(GetTypeString(arrType.ElementType));
            }
            if (type is IMetadataClassType)
            {
                IMetadataClassType cType = (IMetadataClassType) type;
                return cType.Type.FullyQualifiedName;
            }
            return type.PresentableName;
        }

        public void SaveToXml(XmlElement parent)
        {
            if (myReturnType != null)
            {
                XmlElement rElement = XmlUtil.CreateElement(parent, TAG_RETURN);
                XmlUtil.CreateAttributeWithValue(rElement, ATTR_RETURN_TYPE, myReturnType);
            }

            // Children are written in sorted key order so the output does not depend on Hashtable
            // ordering and saved files stay comparable.
            string[] keys = (string[]) (SortUtil.SortStrings(myParamTypeToParamsTrieNode.Keys)).ToArray(typeof (string));

            foreach (string key in keys)
            {
                ParamsTrieNode trieNode = FindTrieNode(key);

                XmlElement element = XmlUtil.CreateElement(parent, TAG_PARAM);
                XmlUtil.CreateAttributeWithValue(element, ATTR_PARAM_TYPE, key);
                // Recursing into the new element makes the XML nesting mirror the trie.
                trieNode.SaveToXml(element);
            }
        }

        public static ParamsTrieNode LoadFromXml(XmlElement parent)
        {
            ParamsTrieNode resultNode = new ParamsTrieNode();
            // A bare tag name matches only direct children, so Return elements of deeper nodes are
            // not picked up here.
            XmlElement returnElement = (XmlElement) parent.SelectSingleNode(TAG_RETURN);
            if (returnElement != null)
            {
                string returnType = XmlUtil.ReadAttribute(returnElement, ATTR_RETURN_TYPE);
                if (returnType != null)
                    resultNode.myReturnType = returnType;
            }

            XmlNodeList paramNodes = parent.SelectNodes(TAG_PARAM);
            foreach (XmlElement paramElement in paramNodes)
            {
                string paramType = XmlUtil.ReadAttribute(paramElement, ATTR_PARAM_TYPE);
                // A Param with a missing or empty paramType is skipped together with its whole
                // subtree.
                if (paramType == null || paramType == String.Empty)
                    continue;

                ParamsTrieNode newTrieNode = LoadFromXml(paramElement);
                // Hashtable.Add throws if two sibling Param elements carry the same paramType.
                if (newTrieNode.IsValid)
                    resultNode.myParamTypeToParamsTrieNode.Add(paramType, newTrieNode);
            }
            return resultNode;
        }

        public ParamsTrieNode Diff(ParamsTrieNode node)
        {
            ParamsTrieNode result = new ParamsTrieNode();
            // The return type is kept when the other node has none or a different one.
            if (myReturnType != null && myReturnType != node.myReturnType)
                result.myReturnType = myReturnType;
            foreach (string paramType in myParamTypeToParamsTrieNode.Keys)
            {
                ParamsTrieNode thisNode = FindTrieNode(paramType);
                ParamsTrieNode nodeNode = node.FindTrieNode(paramType);
                if (nodeNode == null)
                    result.myParamTypeToParamsTrieNode.Add(paramType, thisNode);
                else
                {
                    ParamsTrieNode nodeDiff = thisNode.Diff(nodeNode);
                    // Example: this trie holds (A) and (B), the other holds only (A) with the same
                    // return type; only the (B) branch survives. Entries found only in the other
                    // trie never appear.
                    if (nodeDiff.IsValid)
                        result.myParamTypeToParamsTrieNode.Add(paramType, nodeDiff);
                }
            }
            return result;
        }

        public bool Matches(string[] parameters, int iParam)
        {
            // Example: with only (A, B) stored, ["A"] reaches the "A" node, whose return type is
            // null, so the result is false.
            if (iParam == parameters.Length) // last param in parameters
                return (myReturnType != null);
            ParamsTrieNode next = FindTrieNode(parameters[iParam]);
            if (next == null)
                return false;
            return next.Matches(parameters, iParam + 1);
        }
    }
}
