/*
 * Base of the element tree built from compiled metadata. Every node holds a non-serialized link to
 * its parent, and most queries climb that chain: the containing file is the root, the containing
 * type is the nearest type ancestor, and the manager and validity are asked of the parent. Type
 * names read from metadata become types through ToType, and CreateType picks the kind of type
 * element for a metadata type. Serialization runs in two steps each way: StoreStrings swaps
 * strings for string-pool handles before GetObjectData writes the fields, and after the
 * deserialization constructor, Restore sets the parent and turns the handles back into strings.
 */
using System;
using System.Xml;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel;
using System.Runtime.Serialization;
using JetBrains.MelbeTra.Psi.Impl.Caches;

namespace JetBrains.MelbeTra.Psi.Impl.Reflection {
	
    using Hashtable = System.Collections.Hashtable;

	[Serializable]
    internal abstract class Element : ISerializable {

        /// <summary>
        /// Selects members declared on the type itself, of any visibility, static or instance.
        /// </summary>
        protected const System.Reflection.BindingFlags ourBindingFlags = System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static;               
        /// <summary>
        /// Not serialized. It is null after deserialization until Restore sets it, and null for the
        /// root, which ends every upward walk.
        /// </summary>
        [NonSerialized]
        protected Element myParent;		
        

        #region Serialization

        public abstract void StoreStrings(SerializationContext context);

        public abstract void GetObjectData(SerializationInfo info, StreamingContext context);

        #endregion

        public virtual string Presentation(DeclaredElementPresenter presenter) {
            return presenter.Format((IDeclaredElement)this);
        }

        public virtual IDeclaredElement PresentedElement {
            get {
                return (IDeclaredElement)this;
            }
        }
        
        /// <summary>
        /// Uses the scalar type, so an array or pointer name reports its element type's name. A
        /// name that does not resolve to a declared type gives an empty string.
        /// </summary>
        protected string GetReferenceName(string typeName) {
            IDeclaredType aType = ToType(typeName).GetScalarType() as IDeclaredType;
            if (aType != null)
                return aType.PresentableName;
            return String.Empty;
        }

        public virtual string ReferenceName {
            get {
                return SharedImplUtil.MISSING_DECLARATION_NAME;
            }
        }

        /// <summary>
        /// Formats the element with the presenter and returns where its scalar type appears in the
        /// formatted text.
        /// </summary>
        protected TextRange ReferenceRange(IDeclaredElement This, DeclaredElementPresenter presenter) {
            DeclaredElementPresenterMarking marking;
            presenter.Format(This, out marking);
            return marking.ScalarTypeRange;
        }

        public virtual TextRange ReferenceRange(
            DeclaredElementPresenter presenter) {
            return TextRange.InvalidRange;
        }

        protected IDeclaredElement ResolveReference(IType aType) {
            IDeclaredType declType = aType.GetScalarType() as IDeclaredType;
            if (declType != null) return declType.GetTypeElement();
            return null;
        }
        
        public virtual IDeclaredElement ResolveReference() {
            return null;
        }

        public virtual PsiManager GetManager() {
            return myParent.GetManager();
        }

        public virtual System.Xml.XmlNode GetXMLDoc(bool inherit) {
            // Only compiled elements have docs here. A project module is replaced by its output
            // assembly before the lookup. With inherit set and no doc of its own, an overridable
            // member returns the first doc found on its immediate super members, searched with
            // quasi members included; each of those may in turn inherit further. Anything else
            // gives null.
            if (this is ICompiledElement) {
				IModule module = ((ICompiledElement)this).GetContainingModule();
				
				if (module is IProject) {
					module = ModuleManager.GetInstance(module.GetSolution()).GetOutput((IProject)module);
				}
				Logger.Assert(module != null);

                XmlNode doc = XMLDocManager.Instance.GetXML((IAssembly)module, (ICompiledElement)this);
                if (doc != null)
                    return doc;
                if (inherit) {
                    if (this is IOverridableMember) {
                        IOverridableMember[] members = ((IOverridableMember)this).GetImmediateSuperMembers(true);
                        foreach (IOverridableMember member in members) {
                            doc = member.GetXMLDoc(true);
                            if (doc != null)
                                return doc;
                        }
                    }
                }
            }
            return null;
        }

        public virtual System.Xml.XmlNode GetXMLDescriptionSummary(bool inherit) {
            XmlNode xmlDoc = GetXMLDoc(inherit);
            return XMLDocUtil.ExtractSummary(xmlDoc);
        }
        
		public ILibraryFile GetContainingFile() {
			// Climbs to the root of the parent chain. The result is null if the root is not a
			// library file.
			Element elem = this;
			while (elem.myParent != null) {
				elem = elem.myParent;
			}
			return elem as ILibraryFile;
		}
		
        public virtual string Dump() {
            return new DeclaredElementDumper((IDeclaredElement)this).GetText();
        }

        #region Constructor
        internal Element(Element parent) {           
            this.myParent = parent;
        }
        #endregion     
   
		
		public IModule GetContainingModule() {
			return ((File)GetContainingFile()).GetModule();
		}
		
        /// <summary>
        /// Builds the element for a type read from metadata, with this element as its parent:
        /// interface, enum, delegate (a direct subclass of System.MulticastDelegate), struct
        /// (a value type) or class. Unresolved types give null and are left out by the callers.
        /// </summary>
        protected Element CreateType(JetBrains.MelbeTra.Util.MetaData.MDTypeInfo type) {
            if (type == null || type == JetBrains.MelbeTra.Util.MetaData.MDTypeInfo.UNRESOLVED_TYPE)
                return null;
            if (type.IsInterface)
                return new Interface(this, type);
            string baseName = type.BaseType != null ? type.BaseType.FullName : null;
            if (baseName == "System.Enum" && type.FullName != "System.ValueType")
                return new Enum(this, type);
            if (baseName == "System.MulticastDelegate" && type.FullName != "System.Delegate")
                return new Delegate(this, type);
            if (baseName == "System.ValueType" && type.FullName != "System.Enum")
                return new Struct(this, type);
            return new Class(this, type);
        }

        /// <summary>
        /// "!n" names the n-th type parameter of the containing generic type, "!!n" the n-th of a
        /// generic method (as the metadata reader writes them), with the array ranks, pointer or
        /// reference marks after them.
        /// </summary>
        protected IType ToType(string qualifiedName) {
            // Generic parameter names are peeled from the end by recursion. For "!0[,]" the last
            // char is ']' and '[' sits at index 2, so the rank is 4 - 2 = 2 and the element type
            // is "!0". "!0*" becomes a pointer to "!0". A trailing '&' is dropped, so a by-ref
            // type reads as its target type.
            if (qualifiedName.StartsWith("!")) {
                int last = qualifiedName.Length - 1;
                if (qualifiedName[last] == '&')
                    return ToType(qualifiedName.Substring(0, last));
                if (qualifiedName[last] == '*')
                    return TypeFactory.CreatePointerType(ToType(qualifiedName.Substring(0, last)));
                if (qualifiedName[last] == ']') {
                    int bracket = qualifiedName.LastIndexOf('[');
                    return TypeFactory.CreateArrayType(ToType(qualifiedName.Substring(0, bracket)), last - bracket);
                }
                bool ofMethod = qualifiedName.StartsWith("!!");
                // For "!!1" the index is 1. A type index within range of the containing type maps
                // to that type's own parameter; method indexes and out-of-range type indexes get a
                // new parameter named by position, such as "T1".
                int index = int.Parse(qualifiedName.Substring(ofMethod ? 2 : 1));
                ITypeElement owner = this as ITypeElement ?? GetContainingType();
                if (!ofMethod && owner != null && index < owner.TypeParameters.Length)
                    return TypeFactory.CreateType(owner.TypeParameters[index]);
                // A generic method's type parameters are named by their position.
                return TypeFactory.CreateType(new TypeParameter((IDeclaredElement) (this is IMethod ? this : myParent), index, "T" + index));
            }

            // Metadata separates nested types with '+', so "Outer+Inner" is looked up as
            // "Outer.Inner" in the containing module.
            return TypeFactory.CreateTypeInternal(qualifiedName.Replace('+', '.'),
                GetContainingModule());
        }
		
        public ITypeElement GetContainingType() {
            // Starts at the parent, so a type element returns its enclosing type, not itself.
            Element el = this.myParent;
            while (el != null) {
                if (el is ITypeElement) return (ITypeElement)el;
                el = el.myParent;
            }
            return null;
        }

        public virtual bool IsValid() {
            // Valid only while there is a parent and that parent reports valid. A detached node,
            // or one not yet restored, gives false.
            return myParent != null && myParent.IsValid();
        }

        public bool IsSynthetic() { return false; }

        public virtual void Restore(SerializationContext context, Element parent) {
            // Derived classes call this first, so the parent is set before they restore their own
            // strings and children.
            myParent = parent;
        }       

        #region Deserialization constructor
        /// <summary>
        /// Reads nothing, because the parent is not serialized and must be set by Restore.
        /// </summary>
        protected Element(SerializationInfo info, StreamingContext context) {            
        }
        #endregion

        protected static void GetObjectDataForParameters(SerializationInfo info, StreamingContext context, Parameter[] parameters) {            
            // A null array and an empty one are both written as count 0 under key "L". Each
            // parameter then writes its fields under its own prefix: "L0", "L1" and so on.
            if (parameters == null) {
                info.AddValue("L", 0);
                return;
            }
            int count = parameters.Length;
            info.AddValue("L", count);
            for (int i = 0; i < count; i++)
                parameters[i].GetObjectData(info, context, "L" + i);            
        }

        protected static Parameter[] FromObjectDataForParameters(SerializationInfo info, StreamingContext context) {
            int count = info.GetInt32("L");
            // A count of 0 gives null, not an empty array, so a null array survives the round
            // trip.
            if (count == 0) return null;
            Parameter[] result = new Parameter[count];
            for (int i = 0; i < count; i++)
                result[i] = new Parameter(info, context, "L" + i);            
            return result;            
        }
		
		public override string ToString() {
            return StringUtil.ShortName(GetType().FullName);
        }
	}
}
