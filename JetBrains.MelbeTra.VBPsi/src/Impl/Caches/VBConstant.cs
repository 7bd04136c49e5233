/*
 * Cached VB constant declaration, one of three leaf kinds over VBFieldBase. Its only set flag is
 * IsConstant, it can be read but not assigned, and it shares the CONSTANT element type with
 * VBEnumMember. Type, visiting, ToValue and child declarations come from VBFieldBase, which
 * returns the unknown type for it because it isn't an enum member.
 */
using System;
using System.Runtime.Serialization;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.VB.Psi;
using JetBrains.MelbeTra.Psi.Impl.Caches;
using JetBrains.MelbeTra.VB.Psi.Impl.Caches;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Caches
{
	[Serializable]
	internal sealed class VBConstant : VBFieldBase
	{
		/// <summary>
		/// Refresh dispatches to VBFieldBase and its bases to take the data from the declaration.
		/// </summary>
		public VBConstant(IConstantDeclaration declaration)
		{
			Refresh(declaration);
		}

		/// <summary>
		/// Only a constant declaration qualifies, so a variable or enum member declaration needs a
		/// new cached element of its own kind.
		/// </summary>
		public override bool CanBeReusedForDeclaration(IDeclaration declaration)
		{
			return declaration is IConstantDeclaration;
		}

		public override void Refresh(IDeclaration declaration)
		{
			base.Refresh(declaration);
		}

		/// <summary>
		/// A constant is readable (IsRValue) but never assignable (IsLValue is false), unlike
		/// VBField.
		/// </summary>
		public override bool IsRValue { get { return true; } }

		public override bool IsLValue { get { return false; } }
		
		/// <summary>
		/// Shares the CONSTANT element type with VBEnumMember; the Is* flags tell them apart.
		/// </summary>
		public override DeclaredElementType GetElementType() { return VBDeclaredElementType.CONSTANT; }

		public override ConstantValue Value
		{
			get
			{
				return ConstantValue.BAD_VALUE;
			}
		}

		/// <summary>
		/// Exactly one of IsField, IsConstant and IsEnumMember is true here, and the CONSTANT
		/// element type alone cannot separate this class from VBEnumMember.
		/// </summary>
		public override bool IsField
		{
			get
			{
				return false;
			}
		}

		public override bool IsConstant
		{
			get
			{
				return true;
			}
		}

		public override bool IsEnumMember
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// The deserialization constructor restores state through the base chain only, and
		/// GetObjectData below adds nothing of its own.
		/// </summary>
		protected VBConstant(SerializationInfo info, StreamingContext context) : base(info, context) {}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
		}
	}
}
