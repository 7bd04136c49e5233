/*
 * Cached VB event, built on VBAccessorOwnerBase and exposed as IEvent. Visitors go to VisitEvent,
 * and it has no value view for any language and no child declarations. The Adder, Remover and
 * Raiser accessors all return null, so callers must not rely on them.
 */
using System;
using System.Runtime.Serialization;
using System.Collections;
using JetBrains.MelbeTra.Psi.Impl.Caches;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.VB.Psi;
using JetBrains.MelbeTra.VB.Psi.Impl.Caches;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Caches
{
	[Serializable]
	internal sealed class VBEvent : VBAccessorOwnerBase, IEvent
	{
		/// <summary>
		/// Refresh hands the declaration to VBAccessorOwnerBase, and this class adds no state of
		/// its own.
		/// </summary>
		public VBEvent(IEventDeclaration declaration)
		{
			Refresh(declaration);
		}

		/// <summary>
		/// Only event declarations qualify for reuse.
		/// </summary>
		public override bool CanBeReusedForDeclaration(IDeclaration declaration)
		{
			return declaration is IEventDeclaration;
		}

		public override void Refresh(IDeclaration declaration)
		{
			base.Refresh(declaration);


		}

		public override DeclaredElementType GetElementType()
		{
			return VBDeclaredElementType.EVENT;
		}

		public override void Accept(DeclaredElementVisitor visitor)
		{
			visitor.VisitEvent(this);
		}

		public override IValue ToValue(ProjectModel.LanguageType language)
		{
			return null;
		}

		protected VBEvent(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// This always returns the shared empty declaration array, so nothing under an event is
		/// cached as a child.
		/// </summary>
		public override IEnumerable GetChildDeclarations()
		{
			return EmptyArray.DECLARATION;
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
		}

		#region IEvent Members

		/// <summary>
		/// All three accessors are null, so code walking an event's accessors gets nothing back.
		/// </summary>
		public IAccessor Adder {get { return null; }}

		public IAccessor Remover {get { return null; }}

		public IAccessor Raiser {get { return null; }}

		#endregion

		#region IOverridableMember Members

		public IDeclaredType QualifyingInterfaceType
		{
			get { throw new NotImplementedException(); }
		}

		public IOverridableMember[] GetImmediateSuperMembers(bool searchQuasi)
		{
			throw new NotImplementedException();
		}

		public IOverridableMember[] GetRootSuperMembers(bool searchQuasi)
		{
			throw new NotImplementedException();
		}

		public bool IsSuperMemberFor(IOverridableMember member, bool includeQuasi)
		{
			throw new NotImplementedException();
		}

		#endregion

		#region IDeclaredElement Members


		public IType Type
		{
			get { throw new NotImplementedException(); }
		}

		#endregion
	}
}
