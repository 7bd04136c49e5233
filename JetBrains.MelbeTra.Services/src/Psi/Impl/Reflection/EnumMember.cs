/*
 * Represents one named constant of a compiled enum. It is always marked public and static and
 * keeps the raw value read from metadata. Its constant value is computed on demand by converting
 * that raw value to the enum's underlying type and tagging the result with the enum type itself.
 * The raw value is the only state it adds to serialization.
 */
using System;
using System.Runtime.Serialization;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Util.MetaData;
using JetBrains.MelbeTra.Psi.Impl.Reflection;
using JetBrains.MelbeTra.Psi.Impl.Special;

namespace JetBrains.MelbeTra.Psi.Impl.Reflection
{
	[Serializable]
	internal class EnumMember : Member, IEnumMember
	{
		private object myValue;

		internal EnumMember(Enum owner, MDFieldInfo fieldInfo) : base(owner, fieldInfo)
		{
			// Modifiers are set directly here rather than read from metadata.
			myDecoration.myModifiers |= MemberDecoration.Modifiers.PUBLIC;
			myDecoration.myModifiers |= MemberDecoration.Modifiers.STATIC;
			myValue = fieldInfo.GetValue();
		}

		public IType Type
		{
			get
			{
				return TypeFactory.CreateType(GetContainingType());
			}
		}

		public override bool IsStatic
		{
			get
			{
				return true;
			}
		}

		public ConstantValue Value
		{
			get
			{
				IEnum enumType = (IEnum) GetContainingType();

				return new ConstantValue(enumType,
					new ConstantValue(myValue).ToTypeImplicit(enumType.GetUnderlyingType()));
			}
		}

		public override void Accept(DeclaredElementVisitor visitor)
		{
			visitor.VisitEnumMember(this);
		}

		public override DeclaredElementType GetElementType()
		{
			return Psi.DeclaredElementType.ENUM_MEMBER;
		}

		protected EnumMember(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			myValue = info.GetValue(SerializationConstants.MYFIELD1, typeof(object));
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue(SerializationConstants.MYFIELD1, myValue);
		}

		public bool IsReadable
		{
			get { return true; }
		}

		public bool IsWritable
		{
			get { return false; }
		}

	}
}
