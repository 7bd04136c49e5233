/*
 * Builds the shared part of properties and indexers from metadata. The constructor wraps each
 * accessor method as a getter or setter child and merges the modifiers of all accessors into the
 * member's decoration. The property type is kept as a full-name string. StoreStrings turns it into
 * a pool handle before GetObjectData writes it, and Restore turns it back into a string after the
 * deserialization constructor has read the handle. Readability and writability follow only from
 * whether a getter or setter exists. Override queries are passed on to OverridableMemberImpl with
 * this member.
 */
using System;
using JetBrains.MelbeTra.Util.MetaData;
using System.Runtime.Serialization;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl.Reflection {
	[Serializable]
    internal abstract class AccessorOwner : Member, IOverridableMember {
		
		[NonSerialized]
    	protected string myTypeName;
		private int myTypeNameHandle;
		private Accessor myGetter;
		private Accessor mySetter;
				
		internal AccessorOwner(Element parent, MDPropertyInfo propInfo)
            : base(parent, propInfo) {

            bool noAccessors = true;
            MDMethodInfo getMethod = propInfo.GetMethod;
            MDMethodInfo setMethod = propInfo.SetMethod;
            // Accessors that are neither the get method nor the set method still add their
            // modifiers. Because the flags are ORed, a public getter with a private setter leaves
            // both PUBLIC and PRIVATE set.
            foreach (MDMethodInfo method in propInfo.GetAccessors()) {
                if (method == setMethod) {
                    mySetter = new Accessor(this, method, AccessorKind.SETTER);
                } else if (method == getMethod) {
                    myGetter = new Accessor(this, method, AccessorKind.GETTER);
                }
                MethodBase.ReadAttributes(method, ref myDecoration);
                noAccessors = false;
            }
            // With no accessors the member would have no access modifier at all. It is therefore
            // logged without throwing and treated as public.
            if (noAccessors) {
                Logger.LogExceptionSilently(new System.ApplicationException("Property without accessors : " + propInfo.Name
                    + " in type " + propInfo.DeclaringType.Name));
                myDecoration.myModifiers |= MemberDecoration.Modifiers.PUBLIC;
            }

            // Only the name is kept; ReferenceName resolves it to a type through ToType on each
            // call.
            myTypeName = propInfo.PropertyType.FullName;
        }
        
        public override void Restore(SerializationContext context, Element parent) {
            base.Restore(context, parent);
            // Must run after the deserialization constructor, which restores only the handle.
            // Until then myTypeName is null because it is not serialized.
            myTypeName = context.StringPool.GetSymbol(myTypeNameHandle);            
        }
        
        public override void StoreStrings(SerializationContext context) {
			base.StoreStrings(context);
            myTypeNameHandle = context.StringPool.GetCode(myTypeName);
        }
        
        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
            base.GetObjectData(info, context);
            // Getter and setter are written as nested objects and may be null for a read-only or
            // write-only member.
            info.AddValue("A", myTypeNameHandle);
			info.AddValue("a", myGetter);
			info.AddValue("b", mySetter);           
        }
        
        protected AccessorOwner(SerializationInfo info, StreamingContext context)
            : base(info, context) {
            myTypeNameHandle = info.GetInt32("A");
			myGetter = (Accessor)info.GetValue("a", typeof(Accessor));
			mySetter = (Accessor)info.GetValue("b", typeof(Accessor));
        }
		
        public IAccessor Getter {
            get { return myGetter; }
        }
		 
        public IAccessor Setter {
            get { return mySetter; }
        }
         
        public bool IsReadable {
            get { return Getter != null; }
        }
         
        public bool IsWritable {
            get { return Setter != null; }
        }

        public override string ReferenceName {
            get { return GetReferenceName(myTypeName); }
        }

        public override TextRange ReferenceRange(DeclaredElementPresenter presenter) {
            return ReferenceRange(this, presenter);
        }		

        public IOverridableMember[] GetImmediateSuperMembers(bool searchQuasi) {
            return OverridableMemberImpl.GetImmediateSuperMembers(this, searchQuasi);
        }

        public IOverridableMember[] GetRootSuperMembers(bool searchQuasi) {
            return OverridableMemberImpl.GetRootSuperMembers(this, searchQuasi);
        }

        public bool IsSuperMemberFor(IOverridableMember member, bool includeQuasi) {
            return OverridableMemberImpl.IsSuperMemberFor(this, member, includeQuasi);
        }        
	}	
}
