/*
 * Cached VB constructor, built on VBFunction and exposed as IInvocable. Of the kind flags only
 * IsConstructor is true, and ToAccessor, ToOperator and ToMethod all return null, so callers
 * asking for those views get nothing. It reports no type parameters, no qualifying interface type
 * and no super members, and IsSuperMemberFor is always false. Refresh asserts the declaration kind
 * before handing it on to VBFunction.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Impl.Caches;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Impl.Types;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Caches
{
	[Serializable]
	internal sealed class VBConstructor : VBFunction, IInvocable
	{
		/// <summary>
		/// The declaration type restricts construction to constructor declarations, and the
		/// assertion in Refresh checks the same rule on later refreshes.
		/// </summary>
		public VBConstructor(IConstructorDeclaration declaration)
		{
			Refresh(declaration);
		}

		public override bool CanBeReusedForDeclaration(IDeclaration declaration)
		{
			return declaration is IConstructorDeclaration;
		}

		public override void Refresh(IDeclaration declaration)
		{
			// Logger.Assert flags a refresh with any other declaration kind, which
			// CanBeReusedForDeclaration is meant to prevent.
			Logger.Assert(declaration is IConstructorDeclaration);
			base.Refresh(declaration);
		}

		public override bool IsAccessor
		{
			get { return false; }
		}

		public override bool IsMethod
		{
			get { return false; }
		}

		public override bool IsConstructor
		{
			get { return true; }
		}

		public override bool IsOperator
		{
			get { return false; }
		}

		/// <summary>
		/// A constructor has no accessor, operator or method view, so callers must handle null from
		/// all three To* methods.
		/// </summary>
		public override IAccessor ToAccessor()
		{
			return null;
		}

		public override IOperator ToOperator()
		{
			return null;
		}

		public override IMethod ToMethod()
		{
			return null;
		}

		public override DeclaredElementType GetElementType()
		{
			return VBDeclaredElementType.CONSTRUCTOR;
		}

		protected VBConstructor(SerializationInfo info, StreamingContext context) : base(info, context)
		{}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
		}

		public override IEnumerable GetChildDeclarations()
		{
			// The cast assumes the cached declaration is a constructor declaration. GetDeclaration
			// may return null once the source is gone.
			IConstructorDeclaration decl = (IConstructorDeclaration) GetDeclaration();
			// With no declaration the shared empty declaration array is returned instead of a new
			// list.
			if (decl == null)
				return EmptyArray.DECLARATION;

			ArrayList candidates = new ArrayList();
			return candidates;
		}

		public ITypeParameter[] TypeParameters
		{
			get { return EmptyArray.TYPE_PARAMETER; }
		}

		public IDeclaredType QualifyingInterfaceType
		{
			get { return null; }
		}

		/// <summary>
		/// Both super-member queries return the shared empty array whatever searchQuasi is.
		/// </summary>
		public IOverridableMember[] GetImmediateSuperMembers(bool searchQuasi)
		{
			return EmptyArray.OVERRIDABLE_MEMBER;
		}

		public IOverridableMember[] GetRootSuperMembers(bool searchQuasi)
		{
			return EmptyArray.OVERRIDABLE_MEMBER;
		}

		public bool IsSuperMemberFor(IOverridableMember member, bool includeQuasi)
		{
			return false;
		}
	}
}
