/*
 * Models a pointer to an element type. It delegates every conversion check to TypeUtil. Its names
 * are the element's names followed by an asterisk, and it defers scalar type and manager to the
 * element. Equality accepts any pointer type with an equal element type.
 */
using System;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Types;

namespace JetBrains.MelbeTra.Psi.Impl
{
	internal class PointerType : IPointerType
	{
		private const string ASTERISK = "*";

		internal PointerType(IType type)
		{
			myType = type;
		}

		//////////////////////////////////////////////////////////////////////////
		// IPointerType implementation
		//////////////////////////////////////////////////////////////////////////

		public IType ElementType
		{
			get
			{
				return myType;
			}
		}

		public PsiManager GetManager()
		{
			return myType.GetManager();
		}

		public bool IsExplicitlyConvertibleTo(IType anotherType)
		{
			return TypeUtil.IsExplicitlyConvertible(this, anotherType);
		}

		public bool IsImplicitlyConvertibleTo(IType anotherType)
		{
			return TypeUtil.IsImplicitlyConvertible(this, anotherType);
		}

		public bool IsPredefinedImplicitlyConvertibleTo(IType type)
		{
			return TypeUtil.IsImplicitlyConvertiblePredefined(this, type);
		}

		public string PresentableName
		{
			get
			{
				// For an element named "int", this gives "int*".
				return myType.PresentableName + ASTERISK;
			}
		}

		public string GetLongPresentableName()
		{
			return myType.GetLongPresentableName() + ASTERISK;
		}

		public IType GetScalarType()
		{
			// The scalar type comes from the element, so a pointer to a pointer reaches the same
			// scalar type as its innermost element.
			return ElementType.GetScalarType();
		}

		public bool IsLegalConstantType()
		{
			return false;
		}

		//////////////////////////////////////////////////////////////////////////
		// Object overrides
		//////////////////////////////////////////////////////////////////////////

		public override bool Equals(object obj)
		{
			// Compares against any IPointerType, not only this class, by element type alone.
			IPointerType pointerType = obj as IPointerType;
			if(pointerType == null)
				return false;
			
			return ElementType.Equals(pointerType.ElementType);
		}

		public override int GetHashCode()
		{
			// Adding one keeps a pointer's hash from matching its element type's hash.
			return ElementType.GetHashCode() + 1;
		}

		private IType myType;
	}
}
