/*
 * Shared base of members read from metadata, such as methods and property-like members. It holds
 * the member name and a decoration of modifier flags that subclasses fill while reading metadata,
 * and it answers every modifier and access query from that decoration. The name follows the
 * element string-pool scheme: StoreStrings converts it to a handle, GetObjectData writes the
 * handle together with the decoration packed as an int, and Restore turns the handle back into the
 * name.
 */
using System;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Util.MetaData;
using System.Runtime.Serialization;

namespace JetBrains.MelbeTra.Psi.Impl.Reflection {
			
	[Serializable]
	internal abstract class Member : Element, ITypeMember, ICompiledElement {
		
		[NonSerialized]
    	private string myName;
		private int myNameHandle;       
		/// <summary>
		/// Marked non-serialized but still saved: GetObjectData writes it through ToInt, and the
		/// deserialization constructor rebuilds it with FromInt.
		/// </summary>
		[NonSerialized]
        protected MemberDecoration myDecoration = MemberDecoration.DefaultValue;
        		
    	public abstract void Accept(DeclaredElementVisitor visitor);
		
        public abstract DeclaredElementType GetElementType();
		
		internal Member(Element parent, MDMemberInfo memberInfo)
			: base(parent) {
			this.myName = memberInfo.Name;
        }
		
        public override string ToString() {
            return base.ToString() + "(qualifiedName:" + GetContainingType().QualifiedName + "." + myName + ")";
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
		
		public virtual bool IsStatic {
            get { return myDecoration.IsStatic; }
        }
		
		public bool IsReadonly {
            get { return myDecoration.IsReadonly; }
        }
		
		public bool IsExtern {
            get { return myDecoration.IsExtern; }
        }
		
		public bool IsUnsafe {
            get { return myDecoration.IsUnsafe; }
        }
		
		public bool IsVolatile {
            get { return myDecoration.IsVolatile; }
        }
		
		public bool IsOverridable {
			get {
				// True if any of the virtual, abstract or override flags is set.
				return myDecoration.IsVirtual || myDecoration.IsAbstract || myDecoration.IsOverride;
			}
		}
        
        public virtual AccessRights GetAccessRights() {
            return myDecoration.AccessRights;
        }
            
        public IDeclaredType QualifyingInterfaceType {
            get {
                // A dot in the name marks an explicit interface implementation, so
                // "System.IDisposable.Dispose" gives the type for "System.IDisposable". A name
                // with no dot gives null.
                int pos = myName.LastIndexOf('.');
                if (pos == -1)
                    return null;
                return (IDeclaredType)ToType(myName.Substring(0, pos));
            }
        }
        
        public virtual string ShortName  { 
            get { return StringUtil.ShortName(myName); }
        }

        public IDeclaration[] GetDeclarations() {                       
            return EmptyArray.DECLARATION;
        }

        public ISearchDomain GetAccessibilityDomain() {
            return SharedImplUtil.GetAccessibilityDomain(this);
        }       
        
        public override void Restore(SerializationContext context, Element parent) {
            base.Restore(context, parent);
            myName = context.StringPool.GetSymbol(myNameHandle);
        }
        
        public override void StoreStrings(SerializationContext context) {            
            // Does not call the base, which is abstract. The handle set here is what GetObjectData
            // saves, so this must run first.
            myNameHandle = context.StringPool.GetCode(myName);
        }
        
        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
            // Keys "P" and "N" share the info with subclass keys such as "A", "a", "b", "1" and
            // "L", so any new key must not clash with them.
            info.AddValue("P", myNameHandle);           
            info.AddValue("N", myDecoration.ToInt());            
        }          
        
        protected Member(SerializationInfo info, StreamingContext context)
            : base(info, context) {
            myNameHandle = info.GetInt32("P");           
            myDecoration = MemberDecoration.FromInt(info.GetInt32("N"));
        }      
	}
}
