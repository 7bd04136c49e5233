/*
 * Cached part for a VB enum declaration, which will only attach to a VBEnum element. On refresh it
 * drops an attached element of another kind, then VBTypePart re-checks the qualified name.
 */
using System;
using System.Runtime.Serialization;
using JetBrains.MelbeTra.Psi.Impl.Caches;
using JetBrains.MelbeTra.VB.Psi.Impl.Caches;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Caches
{
	[Serializable]
	internal class VBEnumPart : VBTypePart
	{
		/// <summary>
		/// The base constructor already calls the overriding Refresh, so Refresh runs twice during
		/// construction.
		/// </summary>
		public VBEnumPart(IEnumDeclaration declaration)
			: base(declaration)
		{
			Refresh(declaration);
		}

		public VBEnumPart(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public override bool CanBeReusedForDeclaration(IDeclaration declaration)
		{
			return declaration is IEnumDeclaration;
		}

		protected override bool MayBePartOf(MultiDeclaredElementBase typeElement)
		{
			// The MultiDeclaredElement setter stores null for any element that isn't a VBEnum.
			return typeElement is VBEnum;
		}

		public override void Refresh(IDeclaration declaration)
		{
			// An element of the wrong kind is cleared here, and the setter resets its cached data
			// as it goes.
			if (!(MultiDeclaredElement is VBEnum))
				MultiDeclaredElement = null;

			base.Refresh(declaration);
		}
	}
}
