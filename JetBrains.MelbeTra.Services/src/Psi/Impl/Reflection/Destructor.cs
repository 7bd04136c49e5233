/*
 * Models a destructor read from metadata as a declared element: visitors are routed to
 * VisitDestructor, the return type is void, it is never static, and its short name comes from the
 * containing type.
 */
using System;
using JetBrains.MelbeTra.Util.MetaData;

namespace JetBrains.MelbeTra.Psi.Impl.Reflection {
	[Serializable]
	internal class Destructor : MethodBase, IDestructor
	{
		internal Destructor(Element parent, MDMethodInfo methodInfo) : base(parent, methodInfo) {}

		public override void Accept(DeclaredElementVisitor visitor)
		{ visitor.VisitDestructor(this); }

		public override DeclaredElementType GetElementType()
		{ return DeclaredElementType.DESTRUCTOR; }

		public IType ReturnType
		{ get { return GetManager().Predefined.Type.Void; } }
		/// <summary>
		/// A new signature object wrapping this destructor is built on every read rather than
		/// cached.
		/// </summary>
		public InvocableSignature Signature
		{ get { return new InvocableSignature(this); } }

		//IModifiersOwner implementation
		public override bool IsStatic
		{ get { return false; } }

		/// <summary>
		/// For a containing type named Foo this yields "~Foo".
		/// </summary>
		public override string ShortName
		{ get { return "~" + GetContainingType().ShortName; } }

		public override string ToString()
		{ return SharedImplUtil.InvocableToString(this, '(', ')', false); }

#region Serialization
		/// <summary>
		/// Deserialization passes the whole restore to the base constructor.
		/// </summary>
		protected Destructor(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
#endregion
	}
}
