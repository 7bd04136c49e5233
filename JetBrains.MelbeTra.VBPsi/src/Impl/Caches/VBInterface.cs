/*
 * Cached type element for an interface, built from a full name, project and cache key, which
 * identifies itself as an interface to element-type checks and visitors.
 */
using System;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Impl.Caches;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Caches
{
	/// <summary>
	/// Type element for an interface; CanBeInstantiated and GetSuperInterfaceTypes both throw.
	/// </summary>
	internal class VBInterface : VBTypeElement, IInterface
	{
		public VBInterface(string fullName, ProjectModel.IProject project, CacheKey key)
			: base(fullName, project, key)
		{
		}

		public override DeclaredElementType GetElementType()
		{
			return VBDeclaredElementType.INTERFACE;
		}

		public override void Accept(DeclaredElementVisitor visitor)
		{
			visitor.VisitInterface(this);
		}

		/// <summary>
		/// Null for every language, so an interface never serves as a value.
		/// </summary>
		public override IValue ToValue(ProjectModel.LanguageType language)
		{
			return null;
		}

		/// <summary>
		/// For a QualifiedName of "A.B" this gives "Interface(qualifiedName:A.B)".
		/// </summary>
		public override string ToString()
		{
			return "Interface(qualifiedName:" + QualifiedName + ")";
		}


		#region IInterface Members

		public bool CanBeInstantiated
		{
			get { throw new NotImplementedException(); }
		}

		public IDeclaredType[] GetSuperInterfaceTypes()
		{
			throw new NotImplementedException();
		}

		#endregion
	}
}
