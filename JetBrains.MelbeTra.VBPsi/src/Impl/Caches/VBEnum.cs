/*
 * Cached VB enum type element that answers the enum-specific queries. Visitors are routed to
 * VisitEnum, ToValue gives no value for any language, and GetUnderlyingType returns null. Its
 * parts are VBEnumPart instances, which attach only to a VBEnum.
 */
using System;
using VB = JetBrains.MelbeTra.VB.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Impl.Caches;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Caches
{
	internal class VBEnum : VBTypeElement, IEnum
	{
		public VBEnum(string fullName, ProjectModel.IProject project, CacheKey key)
			: base(fullName, project, key)
		{
		}

		public override DeclaredElementType GetElementType()
		{
			return VBDeclaredElementType.ENUM;
		}

		public override void Accept(DeclaredElementVisitor visitor)
		{
			visitor.VisitEnum(this);
		}

		public override IValue ToValue(ProjectModel.LanguageType language)
		{
			return null;
		}

		public override string ToString()
		{
			// Used for diagnostics. The output shows the qualified name from the base type
			// element.
			return "Enum(qualifiedName:" + QualifiedName + ")";
		}

		#region IEnum Members


		/// <summary>
		/// Callers get null rather than a type, so they must handle a missing underlying type.
		/// </summary>
		public IType GetUnderlyingType()
		{
			return null;
		}

		public IFieldBase[] EnumMembers
		{
			get { throw new NotImplementedException(); }
		}
		#endregion
	}
}
