/*
 * Represents an event of a compiled type. The constructor takes its modifiers from the first
 * accessor that exists, trying add, then remove, then raise, and falls back to internal when there
 * is none. It records the handler delegate's full name and wraps the add and remove methods as
 * accessors. The event type is resolved from that name on first request and cached. StoreStrings
 * turns the delegate name into a string-pool handle before GetObjectData writes it, and Restore
 * turns it back after deserialization.
 */
using System;
using System.Runtime.Serialization;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Util.MetaData;
using JetBrains.MelbeTra.Psi.Impl.Reflection;

namespace JetBrains.MelbeTra.Psi.Impl.Reflection
{
	[Serializable]
	internal class Event : Member, IEvent
	{
		private IType myType = null;
		private string myDelegateName;
        private int myDelegateNameHandle;
		private Accessor myAdder;
		private Accessor myRemover;

		internal Event(Element parent, MDEventInfo eventInfo) : base(parent, eventInfo)
		{
			if ( eventInfo.IsSpecialName )
			{
				myDecoration.myModifiers |= MemberDecoration.Modifiers.SPECIAL_NAME;
			}

			MDMethodInfo adderInfo = eventInfo.AddMethod;
			MDMethodInfo removerInfo = eventInfo.RemoveMethod;
			MDMethodInfo raiserInfo = eventInfo.RaiseMethod;

			// Only one accessor's attributes are read; later ones are not consulted once an
			// earlier one exists.
			if ( adderInfo != null )
			{
				MethodBase.ReadAttributes(adderInfo, ref myDecoration);
			}
			else if ( removerInfo != null )
			{
				MethodBase.ReadAttributes(removerInfo, ref myDecoration);
			}
			else if ( raiserInfo != null )
			{
				MethodBase.ReadAttributes(raiserInfo, ref myDecoration);
			}
			else
			{
				myDecoration.myModifiers |= MemberDecoration.Modifiers.INTERNAL;
			}

			myDelegateName = eventInfo.EventHandlerType.FullName;

			// No accessor object is made for a missing method, so Adder or Remover can return
			// null.
			if (adderInfo != null)
			{
				myAdder = new Accessor(this, adderInfo, AccessorKind.ADDER);
			}
			if (removerInfo != null)
			{
				myRemover = new Accessor(this, removerInfo, AccessorKind.REMOVER);
			}
		}

		public override void Accept(DeclaredElementVisitor visitor)
		{
			visitor.VisitEvent(this);
		}

		public override DeclaredElementType GetElementType()
		{
			return Psi.DeclaredElementType.EVENT;
		}
	
		public IType Type
		{
			get
			{
				// The lock makes resolve-and-store a single step; if ToType returns null, the next
				// call tries again.
				lock (this)
				{
					if (myType == null)
					{
						myType = ToType(myDelegateName);
					}

					return myType;
				}
			}
		}
	
		public IAccessor Adder
		{
			get { return myAdder; }
		}

		public IAccessor Raiser
		{
			get { return null; }
		}

		public IAccessor Remover
		{
			get { return myRemover; }
		}

		public bool IsReadable
		{
			get { return true; }
		}

		public bool IsWritable
		{
			// An event counts as writable exactly when an add method exists.
			get { return myAdder != null; }
		}

		public IOverridableMember[] GetImmediateSuperMembers(bool searchQuasi)
		{
			return OverridableMemberImpl.GetImmediateSuperMembers(this, searchQuasi);
		}

		public IOverridableMember[] GetRootSuperMembers(bool searchQuasi)
		{
			return OverridableMemberImpl.GetRootSuperMembers(this, searchQuasi);
		}

		public bool IsSuperMemberFor(IOverridableMember member, bool includeQuasi)
		{
			return OverridableMemberImpl.IsSuperMemberFor(this, member, includeQuasi);
		}

		public override string ReferenceName
		{
			// The short form of the delegate's full name, not the event's own name.
			get { return StringUtil.ShortName(myDelegateName); }
		}

		public override TextRange ReferenceRange(DeclaredElementPresenter presenter)
		{
			return ReferenceRange(this, presenter);
		}

		public override IDeclaredElement ResolveReference()
		{
			return ResolveReference(Type);
		}

		// serialization

		public override void StoreStrings(SerializationContext context)
		{
			base.StoreStrings(context);
			myDelegateNameHandle = context.StringPool.GetCode(myDelegateName);
		}

		public override void Restore(SerializationContext context, Element parent)
		{
			base.Restore(context, parent);
			myDelegateName = context.StringPool.GetSymbol(myDelegateNameHandle);
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue(SerializationConstants.DELEGATE_NAME, myDelegateNameHandle);
            // Either accessor may be null and is written as such.
            info.AddValue(SerializationConstants.ACCESSOR1, myAdder);
            info.AddValue(SerializationConstants.ACCESSOR2, myRemover);
		}

		protected Event(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			myDelegateNameHandle = info.GetInt32(SerializationConstants.DELEGATE_NAME);
            myAdder = (Accessor) info.GetValue(SerializationConstants.ACCESSOR1, typeof(Accessor));
            myRemover = (Accessor) info.GetValue(SerializationConstants.ACCESSOR2, typeof(Accessor));
		}
	}
}
