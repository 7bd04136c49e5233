/*
 * Cached part for a VB class or module declaration. Either kind of declaration can build or reuse
 * it, but it will only attach to a VBClass element. On refresh it first drops an attached element
 * of any other kind. VBTypePart then re-checks the qualified name and resets the element's cached
 * data.
 */
using System;
using System.Runtime.Serialization;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl.Caches;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Caches
{
	[Serializable]
	internal class VBClassPart : VBTypePart
	{
		/// <summary>
		/// The base VBTypePart constructor already calls the virtual Refresh, which dispatches to
		/// the override below, so Refresh runs twice while this part is built.
		/// </summary>
		public VBClassPart(IClassDeclaration declaration)
			: base(declaration)
		{
			Refresh(declaration);
		}

		public VBClassPart(IModuleDeclaration declaration)
			: base(declaration)
		{
			Refresh(declaration);
		}

		/// <summary>
		/// The deserialization path restores state through the base only and never calls Refresh,
		/// because no declaration is available here.
		/// </summary>
		public VBClassPart(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// A class part may be reused for either a class or a module declaration, matching the two
		/// building constructors above.
		/// </summary>
		public override bool CanBeReusedForDeclaration(IDeclaration declaration)
		{
			return declaration is IClassDeclaration || declaration is IModuleDeclaration;
		}

		/// <summary>
		/// The MultiDeclaredElement setter in VBTypePart consults this check, so assigning any
		/// element that isn't a VBClass leaves the part detached (null).
		/// </summary>
		protected override bool MayBePartOf(MultiDeclaredElementBase typeElement)
		{
			return typeElement is VBClass;
		}

		public override void Refresh(IDeclaration declaration)
		{
			// Setting null through the MultiDeclaredElement setter clears the old element's cached
			// data before base.Refresh compares qualified names.
			if (!(MultiDeclaredElement is VBClass))
				MultiDeclaredElement = null;

			base.Refresh(declaration);
		}
	}
}
