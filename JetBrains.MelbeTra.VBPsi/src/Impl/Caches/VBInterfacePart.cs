using System;
using System.Runtime.Serialization;
using JetBrains.MelbeTra.VB.Psi.Impl.Caches;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl.Caches;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Caches
{
	/// <summary>
	/// Cached part for interface declarations; it may join only a VBInterface.
	/// </summary>
	[Serializable]
	internal class VBInterfacePart : VBTypePart
	{
		public VBInterfacePart(IInterfaceDeclaration declaration)
			: base(declaration)
		{
			Refresh(declaration);
		}

		public VBInterfacePart(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public override bool CanBeReusedForDeclaration(IDeclaration declaration)
		{
			return declaration is IInterfaceDeclaration;
		}

		protected override bool MayBePartOf(MultiDeclaredElementBase typeElement)
		{
			return typeElement is VBInterface;
		}

		/// <summary>
		/// An element of another kind is detached before the base refresh compares qualified names.
		/// </summary>
		public override void Refresh(IDeclaration declaration)
		{
			if (!(MultiDeclaredElement is VBInterface))
				MultiDeclaredElement = null;

			base.Refresh(declaration);
		}
	}
}
