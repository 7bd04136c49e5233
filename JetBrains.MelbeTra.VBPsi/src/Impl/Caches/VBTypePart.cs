/*
 * Abstract cached part for a single VB type declaration, shared by class, delegate, enum and
 * interface parts. It holds the head of the child declaration chain and a fresh MemberDecoration.
 * It links to a multi-declared type element only when the subclass's MayBePartOf accepts that
 * element. Refresh keeps the link only if the qualified name built from the declaration's
 * enclosing types and namespaces still equals the element's QualifiedName, and otherwise detaches
 * it. Each change of the link clears cached data on both the old and the new element.
 */
using System;
using System.Runtime.Serialization;
using System.Collections;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Impl.Caches;
using JetBrains.MelbeTra.VB.Psi.Impl.Caches;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.VB.Psi;
using JetBrains.MelbeTra.Psi.Caches;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Caches
{
	[Serializable]
	internal abstract class VBTypePart : VBCachedCompositeBase, ITypePart
	{
		/// <summary>
		/// Backs FirstChild, which is the start of the chain of cached child declarations that
		/// Parameters-style walks begin from.
		/// </summary>
		private CachedDeclarationBase myContents;
		/// <summary>
		/// Replaced by a new MemberDecoration on every Refresh, so no decoration survives a
		/// refresh.
		/// </summary>
		private MemberDecoration myDecoration;

		/// <summary>
		/// Each subclass accepts only its own element kind, and the MultiDeclaredElement setter
		/// relies on this check.
		/// </summary>
		protected abstract bool MayBePartOf(MultiDeclaredElementBase typeElement);

		public VBTypePart(ITypeDeclaration declaration)
		{
			Refresh(declaration);
		}

		public MemberDecoration Decoration
		{
			get { return myDecoration; }
		}

		internal string CalculateQualifiedName()
		{
			string value = string.Empty;
			// The loop climbs through parent parts, putting each ShortName in front. For Inner
			// nested in Outer the result is Combine("Outer", Combine("Inner", "")). It stops at
			// the first parent that isn't a VBTypePart, so namespaces are left out.
			for (VBTypePart p = this; p != null; p = p.Parent as VBTypePart)
				value = StringUtil.Combine(p.ShortName, value);
			return value;
		}

		string CalculateQualifiedName(ITypeDeclaration declaration)
		{
			string value = string.Empty;

			// Type names from the innermost declaration outward are put in front first. For
			// namespace N { class Outer { class Inner } } that gives Outer, Inner.
			for (ITypeDeclaration d = declaration; d != null; d = (ITypeDeclaration)d.GetContainingElement(typeof(ITypeDeclaration), false))
				value = StringUtil.Combine(d.DeclaredName, value);

			// Then the enclosing namespaces are put in front, nearest first, so the example ends
			// as N, Outer, Inner. This is the form compared with the element's QualifiedName.
			for (INamespaceDeclaration n = (INamespaceDeclaration)declaration.GetContainingElement(typeof(INamespaceDeclaration), false); n != null; n = (INamespaceDeclaration)n.GetContainingElement(typeof(INamespaceDeclaration), false))
				value = StringUtil.Combine(n.DeclaredName, value);

			return value;
		}

		public override CachedDeclarationBase FirstChild
		{
			// The getter and setter go straight to myContents with no checks, so setting null
			// empties the child chain.
			get { return myContents; }
			set { myContents = value; }
		}

		public override bool ProcessChildren
		{
			get { return true; }
		}

		public override void Refresh(IDeclaration declaration)
		{
			Logger.Assert(declaration is ITypeDeclaration);

			// The base refresh runs first so that the attached element and declaration data are up
			// to date before the name check.
			base.Refresh(declaration);

			ITypeElement typeElement = (ITypeElement) MultiDeclaredElement;
			// A name mismatch, for example after the type was renamed or moved to another
			// namespace, detaches the element. Otherwise the element keeps the part but drops its
			// cached data.
			if (MultiDeclaredElement != null)
				if (typeElement != null && CalculateQualifiedName((ITypeDeclaration) declaration) != typeElement.QualifiedName)
					MultiDeclaredElement = null;
				else
					((TypeElementBase) MultiDeclaredElement).ClearCachedData();

			myDecoration = new MemberDecoration();
		}

		public override IEnumerable GetChildDeclarations()
		{
			// A missing or non-type declaration gives an empty array rather than null.
			ITypeDeclaration d = this.GetDeclaration() as ITypeDeclaration;

			if (d == null)
				return new IDeclaration[0];

			ArrayList candidates = new ArrayList();

			return candidates;
		}

		public override MultiDeclaredElementBase MultiDeclaredElement
		{
			get { return base.MultiDeclaredElement; }
			set
			{
				// The old element's cached data is cleared before the link changes, so it stops
				// reflecting this part.
				if (MultiDeclaredElement != null)
					((VBTypeElement) MultiDeclaredElement).ClearCachedData();

				// A value that MayBePartOf rejects is stored as null, so a VBClassPart given a
				// VBEnum ends up detached.
				if (value != null && MayBePartOf(value))
					base.MultiDeclaredElement = value;
				else
					base.MultiDeclaredElement = null;

				// The newly linked element is cleared too, so it rebuilds its data with this part
				// included.
				if (MultiDeclaredElement != null)
					((VBTypeElement) MultiDeclaredElement).ClearCachedData();
			}
		}

		public String[] GetBaseShortNames()
		{
			// The cast works because GetBaseShortNamesWithAliases returns a string array.
			return (String[]) GetBaseShortNamesWithAliases();
		}

		public IEnumerable GetBaseShortNamesWithAliases()
		{
			return new string[0];
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
		}

		protected VBTypePart(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
