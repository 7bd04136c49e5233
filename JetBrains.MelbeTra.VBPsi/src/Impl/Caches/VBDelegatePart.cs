/*
 * Cached part for a VB delegate declaration, which will only attach to a VBDelegate element.
 * Refresh drops an attached element of another kind, then VBTypePart re-checks the qualified name
 * and clears the element's cached data.
 */
using System;
using System.Runtime.Serialization;
using JetBrains.MelbeTra.VB.Psi.Impl.Caches;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl.Caches;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Caches
{
	[Serializable]
	internal class VBDelegatePart : VBTypePart
	{
		public VBDelegatePart(IDelegateDeclaration declaration)
			: base(declaration)
		{
			Refresh(declaration);
		}

		/// <summary>
		/// Unlike CanBeReusedForDeclaration below, this overload takes a module declaration. The
		/// base constructor already calls Refresh, so it runs twice here too.
		/// </summary>
		public VBDelegatePart(IModuleDeclaration declaration)
			: base(declaration)
		{
			Refresh(declaration);
		}

		public VBDelegatePart(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// Only delegate declarations qualify for reuse.
		/// </summary>
		public override bool CanBeReusedForDeclaration(IDeclaration declaration)
		{
			return declaration is IDelegateDeclaration;
		}

		protected override bool MayBePartOf(MultiDeclaredElementBase typeElement)
		{
			// The MultiDeclaredElement setter uses this check, so an element that isn't a
			// VBDelegate is stored as null.
			return typeElement is VBDelegate;
		}

		public override void Refresh(IDeclaration declaration)
		{
			// Detaching first means base.Refresh only compares qualified names against a delegate
			// element.
			if (!(MultiDeclaredElement is VBDelegate))
				MultiDeclaredElement = null;

			base.Refresh(declaration);
		}
	}
}
