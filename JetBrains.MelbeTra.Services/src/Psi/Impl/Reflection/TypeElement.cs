/*
 * Reads a compiled type's qualified name, base type name, interface names and type parameter names
 * from metadata, and sets its access level from the metadata visibility flags. Super types, type
 * parameters and the symbol table are built lazily from these names and are never serialized. For
 * serialization, StoreStrings turns every name into a string-pool handle for this type and each
 * member returned by GetMembers, and GetObjectData writes those handles. The deserialization
 * constructor reads the handles back, and Restore turns them into strings again and re-parents the
 * members. Names keep the metadata + form for nested types until they are read.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Util.MetaData;
using JetBrains.MelbeTra.Psi.Impl.Caches;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using System.Runtime.Serialization;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Reflection {
		
	/// <summary>
	/// Base for compiled types. Names, base type and interfaces are cached as pool handles and
	/// restored on demand.
	/// </summary>
	[Serializable]
	internal abstract class TypeElement : Element, ICompiledElement,
                                          ISymbolTableOwner {
		
		/// <summary>
		/// Not serialized as a field; GetObjectData writes it as an int under key N, and the
		/// deserialization constructor rebuilds it from that int.
		/// </summary>
		[NonSerialized]
        protected MemberDecoration myDecoration = MemberDecoration.DefaultValue;
		
		/// <summary>
		/// The metadata full name, for example N.Outer+Inner; it is serialized only as its handle
		/// under key P.
		/// </summary>
		[NonSerialized]
    	private string myQualifiedName;       
    	private int myQualifiedNameHandle;
		
		/// <summary>
		/// -1 marks that there is no base type, so Restore leaves the base name null.
		/// </summary>
		private int myBaseTypeNameHandle = -1;
		/// <summary>
		/// Stays null when metadata gives no base type; StoreStrings then leaves the handle at -1.
		/// </summary>
		[NonSerialized]
		private string myBaseTypeName;

		/// <summary>
		/// Null when the type implements no interfaces, because the constructor only allocates the
		/// array for a non-empty list.
		/// </summary>
		[NonSerialized]
    	private string[] myInterfaces;
		private int[] myInterfaceHandles;
		
		/// <summary>
		/// Filled by GetSuperTypes and cleared by ClearCachedInformation.
		/// </summary>
		[NonSerialized]
        private IDeclaredType[] mySuperTypes;

		/// <summary>
		/// The names of a generic type's type parameters (C# 2.0), serialized as pool handles.
		/// </summary>
		[NonSerialized]
		private string[] myTypeParameterNames;
		/// <summary>
		/// Stays null when there are no type parameter names, and is written as null.
		/// </summary>
		private int[] myTypeParameterHandles;
		/// <summary>
		/// Rebuilt from the restored names on first read of TypeParameters after deserialization.
		/// </summary>
		[NonSerialized]
		private ITypeParameter[] myTypeParameters;

        /// <summary>
        /// Built on first call to GetSymbolTable and dropped by ClearCachedInformation.
        /// </summary>
        [NonSerialized]
        private ISymbolTable mySymbolTable = null;

        public abstract void Accept(DeclaredElementVisitor visitor);

        public abstract DeclaredElementType GetElementType();

        /// <summary>
        /// Restore, StoreStrings and ClearCachedInformation walk this list, and they skip any entry
        /// that is not an Element.
        /// </summary>
        public abstract ITypeMember[] GetMembers();

		protected TypeElement(Element parent, MDTypeInfo typeInfo)
			: base(parent) {
			myQualifiedName = typeInfo.FullName;
            if (typeInfo.BaseType != null)
                myBaseTypeName = typeInfo.BaseType.FullName;
            // An empty interface list leaves myInterfaces null; GetSuperTypeNames and
            // GetSuperTypes both check for null.
            MDTypeInfo[] interfaceList = typeInfo.GetImplementedInterfaces();
			if (interfaceList.Length > 0) {
                myInterfaces = new string[interfaceList.Length];
				for (int i = 0; i < interfaceList.Length; i++)
					myInterfaces[i] = interfaceList[i].FullName;
			}
			// TypeParameters treats a null result here as no type parameters.
			myTypeParameterNames = typeInfo.GetGenericParameterNames();
            
            // This flag is lost: each branch below assigns the modifiers and does not combine
            // them.
            myDecoration.myModifiers |= MemberDecoration.Modifiers.STATIC;

            // The first matching access level wins; nested family-and-assembly maps to internal
            // alone.
            if (typeInfo.IsPublic)                                   myDecoration.myModifiers = MemberDecoration.Modifiers.PUBLIC;
            else if (typeInfo.IsNotPublic)                           myDecoration.myModifiers = MemberDecoration.Modifiers.INTERNAL;
            else if (typeInfo.IsNestedPublic)                        myDecoration.myModifiers = MemberDecoration.Modifiers.PUBLIC;
            else if (typeInfo.IsNestedPrivate)                       myDecoration.myModifiers = MemberDecoration.Modifiers.PRIVATE;
            else if (typeInfo.IsNestedFamily)                        myDecoration.myModifiers = MemberDecoration.Modifiers.PROTECTED;
            else if (typeInfo.IsNestedFamilyOrAssembly)              myDecoration.myModifiers = MemberDecoration.Modifiers.PROTECTED | MemberDecoration.Modifiers.INTERNAL;
            else if (typeInfo.IsNestedAssembly)                      myDecoration.myModifiers = MemberDecoration.Modifiers.INTERNAL;
            else if (typeInfo.IsNestedFamilyAndAssembly)             myDecoration.myModifiers = MemberDecoration.Modifiers.INTERNAL;
		}

        public override string ToString() {
            return base.ToString() + "(qualifiedName:" + this.QualifiedName + ")";
        }
		
		/// <summary>
		/// Null when the parent is not a declared element, and also after deserialization until
		/// Restore sets the parent.
		/// </summary>
		public IDeclaredElement GetContainingDeclaredElement() {
			return myParent as IDeclaredElement;
		}

        public string QualifiedName {
            // The stored name keeps + for nested types; it is converted only when read.
            get { return myQualifiedName.Replace('+', '.'); }
        }

        /// <summary>
        /// Keeps the + form, so N.Outer+Inner here is N.Outer.Inner in QualifiedName.
        /// </summary>
        public string CLRName {
            get { return myQualifiedName; }
        }

        /// <summary>
        /// ToType resolves a !n name through this list. For example, the names {K, V} give
        /// parameter 0 named K and parameter 1 named V, and !1 then resolves to V.
        /// </summary>
        public ITypeParameter[] TypeParameters {
            get {
                if (myTypeParameters == null) {
                    string[] names = myTypeParameterNames == null ? new string[0] : myTypeParameterNames;
                    myTypeParameters = new ITypeParameter[names.Length];
                    for (int i = 0; i < names.Length; i++)
                        myTypeParameters[i] = new TypeParameter((IDeclaredElement) this, i, names[i]);
                }
                return myTypeParameters;
            }
        }
				
		public bool IsSubtypeOf(ITypeElement otherType) {
			return SharedImplUtil.IsSubtypeOfType((ITypeElement) this, otherType);
		}
		
		public IDeclaration[] GetDeclarations() {
			return EmptyArray.DECLARATION;
		}
		
		public string ShortName { 
            get { return StringUtil.ShortName(QualifiedName); }
        }
		
		public ISearchDomain GetAccessibilityDomain() {
			return SharedImplUtil.GetAccessibilityDomain((ITypeMember) this);
		}
		
		public bool IsAbstract {
			get { return myDecoration.IsAbstract; }
		}
 
		public bool IsSealed {
			get { return myDecoration.IsSealed; }
		} 
		 
		public bool IsVirtual {
			get { return myDecoration.IsVirtual; }
		}
		
		public bool IsOverride {
			get { return myDecoration.IsOverride; }
		}
		
		public bool IsStatic  {
			get {
		   		// Types always report static, as members of their namespace or enclosing type.
		   		return true;    
			}
		} 
		 
		public bool IsReadonly  {
			get { return myDecoration.IsReadonly; }			
		}
		 		 
		public bool IsExtern  {
			get { return myDecoration.IsExtern; }
		}
		 
		public bool IsUnsafe  {
			get { return myDecoration.IsUnsafe; }
		}
		 
		public bool IsVolatile  {
			get { return myDecoration.IsVolatile; }
		}
				
		/// <summary>
		/// Types are never overridable, whatever the stored modifiers say.
		/// </summary>
		public bool IsOverridable {
			get { return false; }
		}
		 
		public AccessRights GetAccessRights() {
			return myDecoration.AccessRights;
		}
		
		/// <summary>
		/// Returns the empty array when the concrete type does not implement ITypeElement.
		/// </summary>
		public ITypeMember[] GetMembers(string name) {
			if (!(this is ITypeElement))
				return EmptyArray.TYPE_MEMBER;
			return SharedImplUtil.GetMembersByName((ITypeElement) this, name);
		}
		
		/// <summary>
		/// The base name is resolved through ToType, which converts + to . and looks the type up in
		/// the containing module.
		/// </summary>
		public IClass GetSuperClass() {
            if (myBaseTypeName == null) {
                // Only System.Object is expected to have no base type.
                Logger.Assert(myQualifiedName == TypeFactory.OBJECT);
                return null;
            }
            ITypeElement baseTypeElement = ((IDeclaredType) ToType(myBaseTypeName)).GetTypeElement();
            if (baseTypeElement == null) {
				Logger.LogExceptionSilently(new System.ApplicationException("class '" + myBaseTypeName + "' has no base."));
                return null;
            }
            // A base type that resolves to something other than a class is asserted and then
            // returned as null.
            Logger.Assert(baseTypeElement is IClass);             
            return baseTypeElement as IClass;
		}
		
        /// <summary>
        /// Only the stored names are used and no type is resolved. The base type comes first,
        /// followed by the interfaces in metadata order.
        /// </summary>
        public string[] GetSuperTypeNames() {
			ArrayList list = new ArrayList();
            // The base type comes first, then interfaces, all as short names with + converted;
            // empty names are skipped.
            if (myBaseTypeName != null && myBaseTypeName != string.Empty)
				list.Add(StringUtil.ShortName(myBaseTypeName.Replace('+', '.')));
			if (myInterfaces != null)
				foreach (string typeName in myInterfaces)
                    if (typeName != string.Empty)
						list.Add(StringUtil.ShortName(typeName.Replace('+', '.')));
			return (string[]) list.ToArray(typeof(string));
		}		

		/// <summary>
		/// The base type comes first and the interfaces follow. A type with no base type and no
		/// interfaces gives an empty array.
		/// </summary>
		public virtual IDeclaredType[] GetSuperTypes() {
			// Resolved once and cached. ClearCachedInformation drops the cache, for example after
			// modules change.
			if (mySuperTypes == null) {
				ArrayList list = new ArrayList();
                if (myBaseTypeName != null)
                    list.Add(ToType(myBaseTypeName));
                if (myInterfaces != null)
                    foreach (string interfaceName in myInterfaces) {
                        list.Add(ToType(interfaceName));
                    }
                mySuperTypes = (IDeclaredType[])list.ToArray(typeof(IDeclaredType));
            }
            return mySuperTypes;
        }
		
		/// <summary>
		/// The namespace is looked up in the declarations cache of the module's scope.
		/// </summary>
		public INamespace GetContainingNamespace() {
			string namespaceName;
			// A type in the global namespace gives a null namespace name and so a null result.
			StringUtil.SplitName(myQualifiedName, out namespaceName);
			if (namespaceName != null) {
				IModule module = GetContainingModule();
				DeclarationsCacheScope scope;
				// Any module that is not a project is cast to an assembly.
				if (module is IProject) {
					scope = DeclarationsCacheScope.ProjectScope((IProject) module, true);
				}
				else {
					scope = DeclarationsCacheScope.LibraryScope((IAssembly) module);
				}
				IDeclaredElementInfo info	= GetManager()
												.GetDeclarationsCache(scope)[namespaceName];
				// Assumes the declarations cache holds an entry for the namespace; a missing entry
				// throws.
				return (INamespace) info.GetDeclaredElement();
			}
			return null;
		}        
        
        /// <summary>
        /// The base call sets the parent first. Each member restored below therefore gets this type
        /// as its parent, and that type already has its name restored.
        /// </summary>
        public override void Restore(SerializationContext context, Element parent) {
            base.Restore(context, parent);
            // The value -1 is the marker for no base type. Any other value is a pool handle.
            if (myBaseTypeNameHandle != -1)
                myBaseTypeName = context.StringPool.GetSymbol(myBaseTypeNameHandle);
			myQualifiedName = context.StringPool.GetSymbol(myQualifiedNameHandle);
			// Members are restored with this type as their parent, since parent links are not
			// serialized.
			foreach (object member in GetMembers()) {
				Element elementMember = member as Element;
				if (elementMember != null)
					elementMember.Restore(context, this);
			}
			if (myInterfaceHandles != null) {
				myInterfaces = new string[myInterfaceHandles.Length];
				for (int i = 0; i < myInterfaceHandles.Length; i++)
					myInterfaces[i] = context.StringPool.GetSymbol(myInterfaceHandles[i]);
            }
			if (myTypeParameterHandles != null) {
				myTypeParameterNames = new string[myTypeParameterHandles.Length];
				for (int i = 0; i < myTypeParameterHandles.Length; i++)
					myTypeParameterNames[i] = context.StringPool.GetSymbol(myTypeParameterHandles[i]);
			}
        }

        /// <summary>
        /// Must run before GetObjectData, which only writes the handles set here. Members are
        /// pooled into the same context, so one pool has to serve both this call and Restore.
        /// </summary>
        public override void StoreStrings(SerializationContext context) {
            if (myBaseTypeName != null)
                myBaseTypeNameHandle = context.StringPool.GetCode(myBaseTypeName);
            myQualifiedNameHandle = context.StringPool.GetCode(myQualifiedName);
			foreach (object member in GetMembers()) {
				Element elementMember = member as Element;
				if (elementMember != null)
					elementMember.StoreStrings(context);
			}
			if (myInterfaces != null) {
				myInterfaceHandles = new int[myInterfaces.Length];
				for (int i = 0; i < myInterfaces.Length; i++)
					myInterfaceHandles[i] = context.StringPool.GetCode(myInterfaces[i]);
			}
			if (myTypeParameterNames != null) {
				myTypeParameterHandles = new int[myTypeParameterNames.Length];
				for (int i = 0; i < myTypeParameterNames.Length; i++)
					myTypeParameterHandles[i] = context.StringPool.GetCode(myTypeParameterNames[i]);
			}
        }

        /// <summary>
        /// myTypeParameters is kept, because it depends only on the stored names.
        /// </summary>
        public void ClearCachedInformation() {
            mySuperTypes = null;
            mySymbolTable = null;
            foreach (object member in GetMembers()) {
                // Only nested types keep caches here, so only they are cleared recursively.
                TypeElement typeMember = member as TypeElement;
                if (typeMember != null)
                    typeMember.ClearCachedInformation();
            }
        }    
        
        /// <summary>
        /// The key strings must match the ones read in the deserialization constructor. P and N are
        /// the same keys that Member uses.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
            // Written after StoreStrings has filled the handles; a null interface list is stored
            // as null.
            info.AddValue("R", myBaseTypeNameHandle);
            info.AddValue("P", myQualifiedNameHandle);
            info.AddValue("S", myInterfaceHandles);
            info.AddValue("N", myDecoration.ToInt());           
            info.AddValue("TypeParameters", myTypeParameterHandles);
        }          
        
        /// <summary>
        /// Only handles are read here, so every name stays null until Restore runs with the same
        /// string pool.
        /// </summary>
        protected TypeElement(SerializationInfo info, StreamingContext context)
            : base(info, context) {
            myBaseTypeNameHandle = info.GetInt32("R");
            myQualifiedNameHandle = info.GetInt32("P");            
            myInterfaceHandles = (int[])info.GetValue("S", typeof(int[]));
            myDecoration = MemberDecoration.FromInt(info.GetInt32("N"));
            myTypeParameterHandles = (int[])info.GetValue("TypeParameters", typeof(int[]));
        }

        public ISymbolTable GetSymbolTable() {
            if (mySymbolTable == null)
		        mySymbolTable = ResolveUtil.CreateSymbolTableByTypeElement((ITypeElement) this);
            return mySymbolTable;
        }
    }
}
