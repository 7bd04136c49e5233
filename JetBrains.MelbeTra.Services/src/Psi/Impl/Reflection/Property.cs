/*
 * Wraps a property read from metadata as a declared element, so visitors can dispatch to it and
 * its type can be computed on demand from the stored type name.
 */
using System;
using System.Runtime.Serialization;

using JetBrains.MelbeTra.Util.MetaData;

namespace JetBrains.MelbeTra.Psi.Impl.Reflection
{
    [Serializable]
	internal class Property : AccessorOwner, IProperty
	{
		internal Property(Element parent, MDPropertyInfo propInfo) : base(parent, propInfo)
		{
		}

        public override void Accept(DeclaredElementVisitor visitor)
        {
            visitor.VisitProperty(this);
        }

        public override DeclaredElementType GetElementType()
        {
            return DeclaredElementType.PROPERTY;
        }

        public IType  Type
        {
            get
            {
                // Converted again on every get.
                return ToType(myTypeName);
            }
        }

        public override IDeclaredElement ResolveReference()
        {
            return ResolveReference(Type);
        }

        /// <summary>
        /// Deserialization constructor; the base class restores all state.
        /// </summary>
        protected Property(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
