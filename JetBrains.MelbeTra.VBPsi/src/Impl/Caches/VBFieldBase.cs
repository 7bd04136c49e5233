/*
 * Shared base for cached field-like VB members: fields, constants and enum members. It fixes how
 * they are visited, makes each its own value, gives them no child declarations, and works out Type
 * from the IsEnumMember flag. Subclasses supply the readability flags, the three kind flags and
 * Value. VBField, VBConstant and VBEnumMember each set exactly one kind flag to true.
 */
using System;
using System.Runtime.Serialization;
using System.Collections;
using JetBrains.MelbeTra.Psi.Impl.Caches;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.VB.Psi;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Caches
{
	[Serializable]
	internal abstract class VBFieldBase : VBTypeMemberBase, IFieldBase
	{
		public VBFieldBase()
		{}

		public override void Refresh(IDeclaration declaration)
		{
			base.Refresh(declaration);
		}

		/// <summary>
		/// An enum member's type is its enum. The declared type of a field or constant is not cached,
		/// so theirs is the unknown type.
		/// </summary>
		public IType Type
		{
			get
			{
				// For example, a VBField has IsEnumMember false and gets Predefined.Type.Unknown,
				// while a VBEnumMember gets a type made from its containing enum.
				if (!IsEnumMember)
					return GetManager().Predefined.Type.Unknown;
				return TypeFactory.CreateType(GetContainingType());
			}
		}

		/// <summary>
		/// Sealed so every field-like member reaches visitors through VisitFieldBase, whatever its
		/// kind.
		/// </summary>
		public sealed override void Accept(DeclaredElementVisitor visitor)
		{
			visitor.VisitFieldBase(this);
		}

		public override IValue ToValue(ProjectModel.LanguageType language)
		{
			// The member acts as its own IValue for every language, unlike the events and types
			// around it, which return null.
			return this;
		}

		/// <summary>
		/// Sealed and always empty, because field-like members own no nested declarations.
		/// </summary>
		public sealed override IEnumerable GetChildDeclarations()
		{
			return EmptyArray.DECLARATION;
		}

		protected VBFieldBase(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{}

		public abstract bool IsRValue
		{
			get;
		}

		public abstract bool IsLValue
		{
			get ;
		}

		public abstract bool IsField
		{
			get;
		}

		public abstract bool IsConstant
		{
			get;
		}

		public abstract bool IsEnumMember
		{
			get;
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
		}

		public abstract ConstantValue Value { get;}
	}
}
