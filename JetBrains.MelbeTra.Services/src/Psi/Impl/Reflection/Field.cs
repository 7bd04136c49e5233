/*
 * Models a field read from metadata as a declared element, routing visitors to VisitField and
 * reporting it as readable and, unless readonly, writable.
 */
using System;
using JetBrains.MelbeTra.Util.MetaData;

namespace JetBrains.MelbeTra.Psi.Impl.Reflection {
	[Serializable]
	internal class Field : FieldBase, IField
	{
		internal Field(Element parent, MDFieldInfo fieldInfo) : base(parent, fieldInfo) {}

		public override void Accept(DeclaredElementVisitor visitor)
		{ visitor.VisitField(this); }

		public override DeclaredElementType GetElementType()
		{ return DeclaredElementType.FIELD; }

#region Serialization
		/// <summary>
		/// Restoring state is left entirely to the base constructor.
		/// </summary>
		protected Field(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
#endregion

		public bool IsReadable
		{ get { return true; } }
		/// <summary>
		/// A readonly field reports false here while IsReadable stays true.
		/// </summary>
		public bool IsWritable
		{ get { return !IsReadonly; } }
	}
}
