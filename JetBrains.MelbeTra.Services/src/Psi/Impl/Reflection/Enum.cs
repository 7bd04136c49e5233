/*
 * Models a compiled enum type read from assembly metadata. The constructor keeps only literal
 * fields as members and records the full name of the underlying type. Members, the default
 * constructor and the combined member list are then handed out lazily under a lock on the
 * instance. Persistence runs in steps: StoreStrings turns the underlying type name into a
 * string-pool handle that GetObjectData writes. After the deserialization constructor reads the
 * handle back, Restore turns it into the name again, so the calls must come in that order.
 */
using System;
using System.Runtime.Serialization;
using System.Collections;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Util.MetaData;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.Impl.Reflection;

namespace JetBrains.MelbeTra.Psi.Impl.Reflection
{
	[Serializable]
	internal class Enum : TypeElement, IEnum
	{ 
		/// <summary>
		/// Stays null when metadata yields no literal fields; MyMembers replaces that with an empty
		/// array.
		/// </summary>
		private EnumMember[] myDefinedMembers = null;
		/// <summary>
		/// Not serialized, so GetMembers rebuilds it after the object is read back.
		/// </summary>
		[NonSerialized] private ITypeMember[] myAllMembers = null;
		private IConstructor myDefaultConstructor = null;
		private string myUnderlyingTypeName;
        private int myUnderlyingTypeNameHandle;

		internal Enum(Element parent, MDTypeInfo type) : base(parent, type)
		{
			ArrayList memberlist = new ArrayList();
			IEnumMember enummember;

			foreach ( MDMemberInfo info in type.GetMembers() )
			{
				// Non-field members and non-literal fields produce null and are dropped.
				enummember = CreateEnumMember(info);
				if ( enummember != null )
				{
					memberlist.Add(enummember);
				}
			}

			if ( memberlist.Count > 0 )
			{
				myDefinedMembers = new EnumMember[memberlist.Count];
				memberlist.CopyTo(myDefinedMembers, 0);
			}

			myUnderlyingTypeName = MDTypeInfo.GetUnderlyingTypeForEnum(type).FullName;
		}

		private EnumMember[] MyMembers
		{
			get
			{
				lock (this)
				{
					if ( myDefinedMembers == null )
					{
						myDefinedMembers = new EnumMember[0];
					}

					return myDefinedMembers;
				}
			}
		}

		private EnumMember CreateEnumMember(MDMemberInfo info)
		{
			if ( info.MemberType == System.Reflection.MemberTypes.Field )
			{
				MDFieldInfo fieldinfo = (MDFieldInfo) info;
				if ( fieldinfo.IsLiteral )
				{
					return new EnumMember(this, fieldinfo);
				}
			}
			return null;
		}

		public IType GetUnderlyingType()
		{
			return ToType(myUnderlyingTypeName);
		}

		public IEnumMember[] EnumMembers
		{
			get { return MyMembers; }
		}

		public void AddDeclarations(ISymbolTable table) {}

		public override ITypeMember[] GetMembers()
		{
			lock (this)
			{
				if ( myAllMembers == null )
				{
					ISignOperator[] predefined = Psi.Impl.Special.EnumOperator.GetPredefinedEnumOperators(this);

					// Defined members come first, then the predefined operators: with 3 members
					// and 2 operators the array has 5 slots, with the operators at indexes 3 and
					// 4.
					myAllMembers = new ITypeMember[MyMembers.Length + predefined.Length];
					MyMembers.CopyTo(myAllMembers, 0);
					predefined.CopyTo(myAllMembers, MyMembers.Length);
				}

				return myAllMembers;
			}
		}

		protected IConstructor DefaultConstructor
		{
			get
			{
				lock (this)
				{
					if ( myDefaultConstructor == null )
					{
						myDefaultConstructor = new Psi.Impl.Special.DefaultConstructor(this);
					}

					return myDefaultConstructor;
				}
			}
		}

		public new IConstructor[] Constructors
		{
			// A new one-element array on each call, holding the same cached constructor instance.
			get { return new IConstructor[]{DefaultConstructor}; }
		}

		public IIndexer[] Indexers
		{
			get { return EmptyArray.INDEXER; }
		}

		public IEvent[] Events
		{
			get { return EmptyArray.EVENT; }
		}

		public IMethod[] Methods
		{
			get { return EmptyArray.METHOD; }
		}

		public IOperator[] Operators
		{
			get { return EmptyArray.OPERATOR; }
		}

		public IProperty[] Properties
		{
			get { return EmptyArray.PROPERTY; }
		}

		public ITypeElement[] NestedTypes
		{
			get { return EmptyArray.TYPE_ELEMENT; }
		}

		public override IDeclaredType[] GetSuperTypes()
		{
			// The only supertype reported is the predefined Enum type of the element's solution.
			return new IDeclaredType[]{Predefined.GetInstance(GetManager().Solution).Type.Enum};
		}

		public override void Accept(DeclaredElementVisitor visitor)
		{
			visitor.VisitEnum(this);
		}

		public override DeclaredElementType GetElementType()
		{
			return Psi.DeclaredElementType.ENUM;
		}

		public override void StoreStrings(SerializationContext context)
		{
			base.StoreStrings(context);
			// GetObjectData writes only this handle, so this step must run before serialization.
			myUnderlyingTypeNameHandle = context.StringPool.GetCode(myUnderlyingTypeName);
		}

		public override void Restore(SerializationContext context, Element parent)
		{
			base.Restore(context, parent);
			myUnderlyingTypeName = context.StringPool.GetSymbol(myUnderlyingTypeNameHandle);
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			// The members array may be null here; MyMembers handles that after reading back.
			info.AddValue(SerializationConstants.MEMBER, (object) myDefinedMembers);
			info.AddValue(SerializationConstants.MYFIELD1, myUnderlyingTypeNameHandle);
		}

		protected Enum(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			myDefinedMembers = (EnumMember[]) info.GetValue(SerializationConstants.MEMBER, typeof(EnumMember[]));
			myUnderlyingTypeNameHandle = (int) info.GetInt32(SerializationConstants.MYFIELD1);
		}
	}
}
