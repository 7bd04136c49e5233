/*
 * Represents one getter or setter method read from metadata, held as a child of the property or
 * indexer that owns it. The accessor kind is fixed at construction and decides the return type: a
 * getter returns its owner's type, and any other kind reports void. Serialization adds the kind as
 * an int to the fields the method base writes.
 */
using System;
using System.Runtime.Serialization;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Util.MetaData;

namespace JetBrains.MelbeTra.Psi.Impl.Reflection {	
	
	[Serializable]
	internal class Accessor : MethodBase, IAccessor {
		
		private AccessorKind myKind = AccessorKind.UNKNOWN;
			
		internal Accessor(Element parent, MDMethodInfo info, AccessorKind kind)
			: base(parent, info) {
			myKind = kind;
        }
        
        public ITypeMember ContainingMember {
            get { return (ITypeMember)myParent; }
        }        
                
		public AccessorKind Kind {
			get { return myKind; }
		}

        public InvocableSignature Signature {
            get { return new InvocableSignature(this); }
        }

        public IType ReturnType {
            get {
                // Only a getter takes its type from the owner. If the owner is neither a property
                // nor an indexer, the assertion fires and the Unknown type is returned so callers
                // still get a value. Setters and unknown kinds give void.
                if (Kind == AccessorKind.GETTER) {
                    ITypeMember member = ContainingMember;
                    if (member is IProperty)
                        return ((IProperty)member).Type;
                    else if (member is IIndexer)
                        return ((IIndexer)member).ReturnType;
                    else {
                        Logger.Assert(false);
                        return Predefined.GetInstance(GetManager().Solution).Type.Unknown;
                    }
                }
                return Predefined.GetInstance(GetManager().Solution).Type.Void;
            }
        }

        public override void Accept(DeclaredElementVisitor visitor) {
            visitor.VisitAccessor(this);
        }

        public override DeclaredElementType GetElementType() {
            return DeclaredElementType.ACCESSOR;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
            base.GetObjectData(info, context);
            // Key "1" shares one SerializationInfo with the keys written by the base classes, so
            // it must stay distinct from them. The constructor below reads it back under the same
            // key.
            info.AddValue("1", (int)myKind);
        }                  
        
        protected Accessor(SerializationInfo info, StreamingContext context)
            : base(info, context) {            
            myKind = (AccessorKind)info.GetInt32("1");
        }        
        
	}
}
