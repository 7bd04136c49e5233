/*
 * Cached VB field declaration built from a variable declaration and kept in the cache with
 * serialization support. It adds no state of its own.
 */
using System;
using System.Runtime.Serialization;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl.Caches;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Caches
{
	/// <summary>
	/// Cached field declaration; IsField is its only flag set. Its element type is FIELD and it
	/// reports as assignable.
	/// </summary>
	[Serializable]
	internal sealed class VBField : VBFieldBase
	{
		public VBField(IVariableDeclaration declaration)
		{
			Refresh(declaration);
		}

		/// <summary>
		/// Any variable declaration qualifies, so reuse depends on the declaration kind alone.
		/// </summary>
		public override bool CanBeReusedForDeclaration(IDeclaration declaration)
		{
			return declaration is IVariableDeclaration;
		}

		public override void Refresh(IDeclaration declaration)
		{
			base.Refresh(declaration);
		}

		/// <summary>
		/// Readable and assignable together, unlike VBConstant and VBEnumMember, which are
		/// read-only.
		/// </summary>
		public override bool IsRValue { get { return true; } }

		public override bool IsLValue { get { return true; } }
		
		public override DeclaredElementType GetElementType() { return VBDeclaredElementType.FIELD; }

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
				return true;
			}
		}

		/// <summary>
		/// Both false, so VBFieldBase.Type gives a field the unknown type.
		/// </summary>
		public override bool IsConstant
		{
			get
			{
				return false;
			}
		}

		public override bool IsEnumMember
		{
			get
			{
				return false;
			}
		}

		protected VBField(SerializationInfo info, StreamingContext context) : base(info, context) {}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
		}
	}
}
