/*
 * Cached VB enum member, one of three leaf kinds over VBFieldBase. IsEnumMember is its only set
 * flag, so VBFieldBase.Type makes its type the containing enum. It is read-only and shares the
 * CONSTANT element type with VBConstant.
 */
using System;
using System.Runtime.Serialization;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl.Caches;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Caches
{
	[Serializable]
	internal sealed class VBEnumMember : VBFieldBase
	{
		public VBEnumMember(IEnumMemberDeclaration declaration)
		{
			Refresh(declaration);
		}

		/// <summary>
		/// Only enum member declarations qualify, so a constant declaration needs a VBConstant even
		/// though both report CONSTANT.
		/// </summary>
		public override bool CanBeReusedForDeclaration(IDeclaration declaration)
		{
			return declaration is IEnumMemberDeclaration;
		}

		public override void Refresh(IDeclaration declaration)
		{
			base.Refresh(declaration);
		}

		/// <summary>
		/// An enum member can be read but never assigned.
		/// </summary>
		public override bool IsRValue { get { return true; } }

		public override bool IsLValue { get { return false; } }
		
		public override DeclaredElementType GetElementType() { return VBDeclaredElementType.CONSTANT; }

		public override ConstantValue Value
		{
			get
			{
				return ConstantValue.BAD_VALUE;
			}
		}

		public override bool IsField
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// IsConstant is false even though the element type is CONSTANT, and this flag is what
		/// separates it from VBConstant.
		/// </summary>
		public override bool IsConstant
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Being true, this makes VBFieldBase.Type build the type from GetContainingType() rather
		/// than answer the unknown type.
		/// </summary>
		public override bool IsEnumMember
		{
			get
			{
				return true;
			}
		}

		protected VBEnumMember(SerializationInfo info, StreamingContext context) : base(info, context) {}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
		}
	}
}
