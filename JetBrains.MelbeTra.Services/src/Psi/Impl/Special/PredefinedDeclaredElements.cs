/*
 * Provides synthetic declared elements for language-defined members that have no source
 * declaration: operators on delegates, enums, pointers and given types, element access on arrays
 * and pointers, the parameters of these members, and the implicit value variable of an accessor.
 * All of them report no declarations, no XML documentation and IsSynthetic true. Each takes its
 * PsiManager from the type, element or manager it wraps. Parameters are Parameter objects that
 * point back to their invocable, and GetParameterIndex finds them by identity, so every member
 * hands out the same Parameters array on each call. DelegateOperator and EnumOperator build their
 * types and parameters on first use, under a lock on the instance.
 */
using System;
using System.Collections;
using System.Xml;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Impl;

namespace JetBrains.MelbeTra.Psi.Impl.Special
{
	/// <summary>
	/// Base for synthetic operators. The shape is fixed here: static, public, no body, no
	/// attributes, and none of the abstract, virtual or override flags set. Subclasses supply the
	/// manager, the parameters and the return type.
	/// </summary>
	internal abstract class PredefinedOperator : ISignOperator
	{
		/// <summary>
		/// The operator token, such as "+" or "==", returned as ShortName.
		/// </summary>
		private string myName;

		internal PredefinedOperator(string name)
		{
			myName = name;
		}

		/// <summary>
		/// Null here because these operators belong to no type. DelegateOperator and EnumOperator
		/// override it to return their delegate or enum.
		/// </summary>
		public virtual ITypeElement GetContainingType()
		{
			return null;
		}

		public IBlock Body
		{
			get
			{
				return null;
			}
		}

		public void Accept(DeclaredElementVisitor visitor)
		{
			visitor.VisitSignOperator(this);
		}
		
		public IDeclaration[] GetDeclarations()
		{
			return EmptyArray.DECLARATION;
		}

		public string ShortName
		{
			get
			{
				return myName;
			}
		}
		
		public abstract PsiManager GetManager();

		public ISearchDomain GetAccessibilityDomain()
		{
			// Calls the abstract GetManager, so a subclass must have its manager source set before
			// this runs.
			return new GlobalAccessibilityDomain(GetManager().Solution, false);
		}

		public DeclaredElementType GetElementType()
		{
			return DeclaredElementType.SIGN_OPERATOR;
		}
		
		public bool IsValid()
		{
			return true;
		}

		public bool IsSynthetic() { return true; }

		public XmlNode GetXMLDoc(bool inherit)
		{
			return null;
		}

		public XmlNode GetXMLDescriptionSummary(bool inherit)
		{
			return null;
		}
		
		/// <summary>
		/// Array.IndexOf uses Equals, and Parameter does not override it, so a match is found only
		/// when Parameters returns the same Parameter objects the caller got earlier. Otherwise the
		/// result is -1.
		/// </summary>
		public virtual int GetParameterIndex(IParameter parameter)
		{
			return Array.IndexOf(Parameters, parameter);
		}
		
		public abstract IParameter[] Parameters { get; }

		public InvocableSignature Signature
		{
			get
			{
				// A new signature object is built from this operator on every read.
				return new InvocableSignature(this);
			}
		}

		public bool IsAbstract
		{
			get
			{
				return false;
			}
		}
		
		public bool IsSealed
		{
			get
			{
				return false;
			}
		}
		
		public bool IsVirtual
		{
			get
			{
				return false;
			}
		}
		
		public bool IsOverride
		{
			get
			{
				return false;
			}
		}
		
		public bool IsStatic
		{
			get
			{
				return true;
			}
		}
		
		public bool IsReadonly
		{
			get
			{
				return false;
			}
		}
		
		public bool IsExtern
		{
			get
			{
				return false;
			}
		}
		
		public bool IsUnsafe
		{
			get
			{
				return false;
			}
		}
		
		public bool IsVolatile
		{
			get
			{
				return false;
			}
		}
		
		public bool IsOverridable
		{
			get
			{
				return false;
			}
		}
	
		public AccessRights GetAccessRights()
		{
			return AccessRights.PUBLIC;
		}
		
		public IAttribute[] Attributes
		{
			get
			{
				return EmptyArray.ATTRIBUTE;
			}
		}
		
		public bool HasAttributes
		{
			get
			{
				return false;
			}
		}
		
		public override string ToString()
		{
			// The name follows the text with no space. For "==" with two parameters the result is
			// "predefined operator==(A,B)", where A and B are the long presentable type names.
			string res = "predefined operator" + ShortName + "(";
			IParameter[] parameters = Parameters;
			for (int i=0; i<parameters.Length; i++)
			{
				if (i > 0)
					res += ",";
				res += parameters[i].Type.GetLongPresentableName();
			}
			res += ")";
			return res;
		}
		
		public abstract IType ReturnType { get; }

		public bool IsPredefined
		{
			get
			{
				return true;
			}
		}
	}
	
	/// <summary>
	/// Operator whose two operands and result all have the delegate's own type. The name is given
	/// by the creator.
	/// </summary>
	internal class DelegateOperator : PredefinedOperator
	{
		private IDelegate myContainingDelegate;
		private IType myType = null;
		private IParameter[] myParameters =  null;

		public DelegateOperator(IDelegate containingDelegate, string name) : base(name)
		{
			myContainingDelegate = containingDelegate;
		}

		public override PsiManager GetManager()
		{
			return myContainingDelegate.GetManager();
		}

		/// <summary>
		/// Creates the delegate type once, under the lock. ReturnType and both parameters then
		/// share the same IType instance.
		/// </summary>
		private IType Type
		{
			get
			{
				lock(this)
				{
					if (myType == null)
						myType = TypeFactory.CreateType(myContainingDelegate);
					return myType;
				}
			}
		}

		public override ITypeElement GetContainingType()
		{
			return myContainingDelegate;
		}

		public override IParameter[] Parameters
		{
			get
			{
				lock(this)
				{
					if (myParameters == null)
					{
						// One Parameter object fills both slots. GetParameterIndex therefore
						// returns 0 for it, because Array.IndexOf stops at the first match.
						Parameter param = new Parameter(this, Type);
						this.myParameters = new IParameter[] { param, param };
					}
					return myParameters;
				}
			}
		}
		
		public override IType ReturnType
		{
			get
			{
				return Type;
			}
		}
	}

	/// <summary>
	/// Built-in operators of an enum. Operand and result types are stored as placeholders and
	/// resolved against the enum when they are asked for.
	/// </summary>
	internal class EnumOperator : PredefinedOperator
	{
		/// <summary>
		/// Placeholders resolved by GetType: ENUM is the enum's own type, UNDERLYING is its
		/// underlying type, and BOOL is the predefined bool. Inside this class this nested enum
		/// hides System.Type.
		/// </summary>
		private enum Type {ENUM, UNDERLYING, BOOL}

		/// <summary>
		/// Returns 22 operators. Constructor arguments are the name, then the return placeholder,
		/// then the operand placeholders. For example, the first "-" takes (ENUM, ENUM) and returns
		/// UNDERLYING, while the second takes (ENUM, UNDERLYING) and returns ENUM. Each call builds
		/// new instances, so two calls give distinct objects.
		/// </summary>
		public static ISignOperator[] GetPredefinedEnumOperators(IEnum containingEnum)
		{
			ArrayList result = new ArrayList();
			result.Add(new EnumOperator(containingEnum, "+",  Type.ENUM, Type.ENUM, Type.UNDERLYING)); 
			result.Add(new EnumOperator(containingEnum, "+",  Type.ENUM, Type.UNDERLYING, Type.ENUM)); 
			result.Add(new EnumOperator(containingEnum, "-",  Type.UNDERLYING, Type.ENUM, Type.ENUM)); 
			result.Add(new EnumOperator(containingEnum, "-",  Type.ENUM, Type.ENUM, Type.UNDERLYING)); 
			result.Add(new EnumOperator(containingEnum, "==", Type.BOOL, Type.ENUM, Type.ENUM)); 
			result.Add(new EnumOperator(containingEnum, "!=", Type.BOOL, Type.ENUM, Type.ENUM)); 
			result.Add(new EnumOperator(containingEnum, ">",  Type.BOOL, Type.ENUM, Type.ENUM)); 
			result.Add(new EnumOperator(containingEnum, "<",  Type.BOOL, Type.ENUM, Type.ENUM)); 
			result.Add(new EnumOperator(containingEnum, ">=", Type.BOOL, Type.ENUM, Type.ENUM)); 
			result.Add(new EnumOperator(containingEnum, "<=", Type.BOOL, Type.ENUM, Type.ENUM)); 
			result.Add(new EnumOperator(containingEnum, "&",  Type.ENUM, Type.ENUM, Type.ENUM)); 
			result.Add(new EnumOperator(containingEnum, "&",  Type.ENUM, Type.UNDERLYING, Type.ENUM)); 
			result.Add(new EnumOperator(containingEnum, "&",  Type.ENUM, Type.ENUM, Type.UNDERLYING)); 
			result.Add(new EnumOperator(containingEnum, "|",  Type.ENUM, Type.ENUM, Type.ENUM)); 
			result.Add(new EnumOperator(containingEnum, "|",  Type.ENUM, Type.UNDERLYING, Type.ENUM)); 
			result.Add(new EnumOperator(containingEnum, "|",  Type.ENUM, Type.ENUM, Type.UNDERLYING)); 
			result.Add(new EnumOperator(containingEnum, "^",  Type.ENUM, Type.ENUM, Type.ENUM)); 
			result.Add(new EnumOperator(containingEnum, "^",  Type.ENUM, Type.UNDERLYING, Type.ENUM)); 
			result.Add(new EnumOperator(containingEnum, "^",  Type.ENUM, Type.ENUM, Type.UNDERLYING)); 
			// Unary operators pass a single operand placeholder.
			result.Add(new EnumOperator(containingEnum, "~",  Type.ENUM, Type.ENUM));
			result.Add(new EnumOperator(containingEnum, "++", Type.ENUM, Type.ENUM)); 
			result.Add(new EnumOperator(containingEnum, "--", Type.ENUM, Type.ENUM)); 
			return (ISignOperator[])result.ToArray(typeof(ISignOperator));
		}
		
		private Type myInternalReturnType;
		private Type[] myInternalParameters;
		private IEnum myContainingEnum;

		/// <summary>
		/// Private, so instances come only from GetPredefinedEnumOperators.
		/// </summary>
		private EnumOperator(IEnum containingEnum, string name, Type returnType, params Type[] parameters) : base(name)
		{
			myContainingEnum = containingEnum;
			myInternalReturnType = returnType;
			myInternalParameters = parameters;
		}

		private IParameter[] myParameters = null;
		private IType myEnumType = null;
		private IType myUnderlyingType = null;

		/// <summary>
		/// The first call fills both the enum type and the underlying type together. Bool is looked
		/// up on every call from the solution of this operator's manager. An unknown placeholder
		/// asserts and returns null.
		/// </summary>
		private IType GetType(Type type)
		{
			lock(this)
			{
				if (myEnumType == null)
				{
					myEnumType = TypeFactory.CreateType(myContainingEnum);
					myUnderlyingType = myContainingEnum.GetUnderlyingType();
				}
				switch (type)
				{
				case Type.ENUM:
					return myEnumType;
				case Type.UNDERLYING:
					return myUnderlyingType;
				case Type.BOOL:
					return Predefined.GetInstance(GetManager().Solution).Type.Bool;
				default:
					Logger.Assert(false, "unknown type");
					return null;
				}
			}
		}

		public override PsiManager GetManager()
		{
			return myContainingEnum.GetManager();
		}

		public override ITypeElement GetContainingType()
		{
			return myContainingEnum;
		}

		/// <summary>
		/// Built once, with one Parameter per placeholder. GetType takes the same lock again
		/// inside, which is allowed because C# monitors are reentrant for the owning thread.
		/// </summary>
		public override IParameter[] Parameters
		{
			get
			{
				lock(this)
				{
					if (myParameters == null)
					{
						myParameters = new IParameter[myInternalParameters.Length];
						for (int i=0; i<myInternalParameters.Length; i++)
							myParameters[i] = new Parameter(this, GetType(myInternalParameters[i]));
					}
					return myParameters;
				}
			}
		}

		public override IType ReturnType
		{
			get
			{
				return GetType(myInternalReturnType);
			}
		}
	}

	/// <summary>
	/// Base for synthetic element access. ShortName is "this", and the indexer is instance, public,
	/// readable and writable, but it has no getter, setter or accessor declarations. Subclasses
	/// supply the manager, the parameters and the element type.
	/// </summary>
	internal abstract class Indexer : IIndexer 
	{
		public ITypeElement GetContainingType()
		{
			return null;
		}
		
		public virtual int GetParameterIndex(IParameter parameter)
		{
			return Array.IndexOf(Parameters, parameter);
		}
		
		public abstract PsiManager GetManager();
		
		public IAccessor Getter
		{
			get
			{
				return null;
			}
		}
		
		public IAccessor Setter
		{
			get
			{
				return null;
			}
		}
		
		public bool IsReadable
		{
			get
			{
				return true;
			}
		}
		
		public bool IsWritable
		{
			get
			{
				return true;
			}
		}
		
		public IAccessor[] AccessorDeclarations
		{
			get
			{
				return EmptyArray.ACCESSOR;
			}
		}
		
		public bool IsAbstract
		{
			get
			{
				return false;
			}
		}
		
		public bool IsSealed
		{
			get
			{
				return false;
			}
		}
		
		public bool IsVirtual
		{
			get
			{
				return false;
			}
		}
		
		public bool IsOverride
		{
			get
			{
				return false;
			}
		}
		
		public bool IsStatic
		{
			get
			{
				return false;
			}
		}
		
		public bool IsReadonly
		{
			get
			{
				return false;
			}
		}
		
		public bool IsExtern
		{
			get
			{
				return false;
			}
		}
		
		public bool IsUnsafe
		{
			get
			{
				return false;
			}
		}
		
		public bool IsVolatile
		{
			get
			{
				return false;
			}
		}
		
		public bool IsOverridable
		{
			get
			{
				return false;
			}
		}
		
		public AccessRights GetAccessRights()
		{
			return AccessRights.PUBLIC;
		}
		
		public IAttribute[] Attributes
		{
			get
			{
				return null;
			}
		}
		
		public bool HasAttributes
		{
			get
			{
				return false;
			}
		}

		public void Accept(DeclaredElementVisitor visitor)
		{
			visitor.VisitIndexer(this);
		}
		
		public IDeclarationNode Declaration
		{
			get
			{
				return null;
			}
		}
		
		public IDeclaration[] GetDeclarations()
		{
			return EmptyArray.DECLARATION;
		}

		public string ShortName
		{
			get
			{
				return "this";
			}
		}

		public ISearchDomain GetAccessibilityDomain()
		{
			// Same global domain as the operators, but with the flag set to true.
			return new GlobalAccessibilityDomain(GetManager().Solution, true);
		}

		public DeclaredElementType GetElementType()
		{
			return DeclaredElementType.INDEXER;
		}
		
		public bool IsValid()
		{
			return true;
		}

		public bool IsSynthetic() { return true; }

		public XmlNode GetXMLDoc(bool inherit)
		{
			return null;
		}

		public XmlNode GetXMLDescriptionSummary(bool inherit)
		{
			return null;
		}

		public InvocableSignature Signature
		{
			get
			{
				return new InvocableSignature(this);
			}
		}
		
		/// <summary>
		/// Super-member lookups are delegated to OverridableMemberImpl with this indexer as the
		/// member.
		/// </summary>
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
		
		public IDeclaredType QualifyingInterfaceType
		{
			get
			{
				return null;
			}
		}
		
		public abstract IParameter[] Parameters { get; }
		public abstract IType ReturnType { get; }

		/// <summary>
		/// Mirrors ReturnType, so callers that treat the indexer like a property see the element
		/// type.
		/// </summary>
		public IType Type
		{
			get { return ReturnType; }
		}
	}
	
	/// <summary>
	/// Element access on an array type: one index parameter per dimension, and the result is the
	/// array's element type.
	/// </summary>
	internal class ArrayIndexer : Indexer
	{
		private IArrayType myType;
		private IType[] myArgumentTypes;
		private IParameter[] myParameters;
		
		/// <summary>
		/// Every index is the predefined int. For a rank-2 array, the argument types are [int,
		/// int].
		/// </summary>
		public ArrayIndexer(IArrayType type)
		{
			myType = type;
			myArgumentTypes = new IType[type.Rank];
			IType intType = Predefined.GetInstance(type.GetManager().Solution).Type.Int;
			for (int i=0; i<type.Rank; i++)
				myArgumentTypes[i] = intType;
		}
		
		/// <summary>
		/// Takes caller-chosen index types. Their count must equal the rank, and this is asserted.
		/// </summary>
		public ArrayIndexer(IArrayType type, IType[] argumentTypes)
		{
			myType = type;
			myArgumentTypes = argumentTypes;
			Logger.Assert(type.Rank == argumentTypes.Length);
		}
		
		public override PsiManager GetManager()
		{
			return myType.GetManager();
		}

		/// <summary>
		/// The Parameter array is built once. Parameter has no Equals override, so this is what lets
		/// GetParameterIndex find a parameter taken from an earlier call.
		/// </summary>
		public override IParameter[] Parameters
		{
			get
			{
				// The array size comes from Rank, which the constructors keep equal to the number
				// of argument types.
				if (myParameters == null)
				{
					int rank = myType.Rank;
					myParameters = new IParameter[rank];
					for (int i=0; i<rank; i++)
						myParameters[i] = new Parameter(this, myArgumentTypes[i]);
				}
				return myParameters;
			}
		}

		public override int GetParameterIndex(IParameter parameter)
		{
			return Array.IndexOf(Parameters, parameter);
		}
		
		public override IType ReturnType
		{
			get
			{
				return myType.ElementType;
			}
		}

		public override string ToString()
		{
			return "element access for " + myType;
		}
		
		/// <summary>
		/// Structural equality: the same array type and pairwise equal index types. Two indexers
		/// built separately for the same array are equal even though their Parameter objects
		/// differ.
		/// </summary>
		public override bool Equals(object obj)
		{
			ArrayIndexer arrayIndexer = obj as ArrayIndexer;
			if (arrayIndexer == null)
				return false;
			
			if (!myType.Equals(arrayIndexer.myType))
				return false;
			
			if (myArgumentTypes.Length != arrayIndexer.myArgumentTypes.Length)
				return false;
			
			for (int i=0; i<myArgumentTypes.Length; i++)
			{
				if (!myArgumentTypes[i].Equals(arrayIndexer.myArgumentTypes[i]))
					return false;
			}
			
			return true;
		}
	
		/// <summary>
		/// The array type's hash plus each index type's hash times 2^i. With index hashes a and b,
		/// the result is hash(type) + a + 2b. Equal indexers have equal parts, so they get equal
		/// hashes.
		/// </summary>
		public override int GetHashCode()
		{
			int result = myType.GetHashCode();
			int i = 0;
			int mul = 1;
			while (i < myArgumentTypes.Length)
			{
				result += mul * myArgumentTypes[i].GetHashCode();
				i++;
				mul *= 2;
			}
			
			return result;
		}
	}
	
	/// <summary>
	/// Element access through a pointer: one index of the given type, returning the pointed-to
	/// element type.
	/// </summary>
	internal class PointerIndexer : Indexer
	{
		private IPointerType myType;
		private IType myArgumentType;
		private IParameter[] myParameters;
		
		public PointerIndexer(IPointerType type, IType argumentType)
		{
			myType = type;
			myArgumentType = argumentType;
			myParameters = new IParameter[] { new Parameter(this, myArgumentType) };
		}
		
		public override PsiManager GetManager()
		{
			return myType.GetManager();
		}

		/// <summary>
		/// As in ArrayIndexer, the Parameter is made once, so GetParameterIndex finds it.
		/// </summary>
		public override IParameter[] Parameters
		{
			get
			{
				return myParameters;
			}
		}

		public override IType ReturnType
		{
			get
			{
				return myType.ElementType;
			}
		}
		
		public override string ToString()
		{
			return "element access for " + myType;
		}
		
		public override bool Equals(object obj)
		{
			PointerIndexer pointerIndexer = obj as PointerIndexer;
			if (pointerIndexer == null)
				return false;
			
			if (!myType.Equals(pointerIndexer.myType))
				return false;
			
			if (!myArgumentType.Equals(pointerIndexer.myArgumentType))
				return false;
			
			return true;
		}
		
		public override int GetHashCode()
		{
			// Sum of the pointer type's hash and the index type's hash, matching the fields that
			// Equals compares.
			return myType.GetHashCode() + myArgumentType.GetHashCode();
		}
	}
	
	/// <summary>
	/// Unnamed value parameter of a synthetic invocable. It has no Equals override, so two
	/// instances are equal only if they are the same object.
	/// </summary>
	internal class Parameter : IParameter
	{
		private PsiManager myManager;
		private IType myType;
		private IInvocable myInvocable;
		
		public Parameter(IInvocable declaringInvocable, IType type)
		{
			myInvocable = declaringInvocable;
			// The manager is read from the type here, so the type must not be null.
			myManager = type.GetManager();
			myType = type;
		}
		
		public ParameterKind Kind
		{
			get
			{
				return ParameterKind.VALUE;
			}
		}
		
		public bool IsParameterArray
		{
			get
			{
				return false;
			}
		}
	
		public IAttribute[] Attributes
		{
			get
			{
				return EmptyArray.ATTRIBUTE;
			}
		}

		public PsiManager GetManager()
		{
			return myManager;
		}

		public ITypeElement GetContainingType()
		{
			return null;
		}

		public IInvocable ContainingInvocable
		{
			get
			{
				return myInvocable;
			}
		}
	
		public bool HasAttributes
		{
			get
			{
				return false;
			}
		}
		
		public IType Type
		{
			get
			{
				return myType;
			}
		}
		
		public bool IsReadable
		{
			get
			{
				return true;
			}
		}
		
		public bool IsWritable
		{
			get
			{
				return true;
			}
		}

		public void Accept(DeclaredElementVisitor visitor)
		{
			visitor.VisitParameter(this);
		}

		public IDeclaration[] GetDeclarations()
		{
			return EmptyArray.DECLARATION;
		}

		public string ShortName
		{
			get
			{
				return "parameter";
			}
		}

		public ISearchDomain GetAccessibilityDomain()
		{
			// An empty domain, since these parameters cannot be referenced from source.
			return EmptySearchDomain.Instance;
		}

		public DeclaredElementType GetElementType()
		{
			return DeclaredElementType.PARAMETER;
		}
		
		public bool IsValid()
		{
			return true;
		}

		public bool IsSynthetic() { return true; }

		public XmlNode GetXMLDoc(bool inherit)
		{
			return null;
		}

		public XmlNode GetXMLDescriptionSummary(bool inherit)
		{
			return null;
		}
	}

	/// <summary>
	/// Single-operand pointer operator: the operand and the result both have the pointer type.
	/// Subclasses fix the name to "++" or "--".
	/// </summary>
	internal abstract class PointerUnaryOperator : PredefinedOperator
	{
		protected IPointerType myType;
		private IParameter[] myParameters;
		
		public PointerUnaryOperator(IPointerType type, string name) : base(name)
		{
			myType = type;
			// The parameter is made in the constructor, so every read of Parameters returns the
			// same object.
			myParameters = new IParameter[] { new Parameter(this, myType) };
		}
		
		public override PsiManager GetManager()
		{
			return myType.GetManager();
		}

		/// <summary>
		/// The array and its Parameter are made once, so index lookup matches across calls.
		/// </summary>
		public override IParameter[] Parameters
		{
			get
			{
				return myParameters;
			}
		}

		public override int GetParameterIndex(IParameter parameter)
		{
			return Array.IndexOf(Parameters, parameter);
		}
		
		public override IType ReturnType
		{
			get
			{
				return myType;
			}
		}
	}
	
	internal class PointerIncrementOperator : PointerUnaryOperator
	{
		public PointerIncrementOperator(IPointerType type) : base(type, "++")
		{
		}
	}
	
	internal class PointerDecrementOperator : PointerUnaryOperator
	{
		public PointerDecrementOperator(IPointerType type) : base(type, "--")
		{
		}
	}
	
	/// <summary>
	/// Two-operand operator whose return and operand types are all chosen by the caller. The
	/// manager is taken from the return type.
	/// </summary>
	internal class BinaryPointerOperator : PredefinedOperator
	{
		private readonly IType myReturnType;
		private readonly IParameter[] myParameters;

		public BinaryPointerOperator(string name, IType returnType, IType leftParameterType, IType rightParameterType) : base(name)
		{
			myReturnType = returnType;
			myParameters = new IParameter[] {new Parameter(this, leftParameterType), new Parameter(this, rightParameterType)};
		}
		
		public override PsiManager GetManager()
		{
			return myReturnType.GetManager();
		}

		public override IParameter[] Parameters 
		{
			get
			{
				return myParameters;
			}
		}
		
		public override IType ReturnType
		{
			get
			{
				return myReturnType;
			}
		}

	}

    /// <summary>
    /// Operator of any arity over caller-given types. The manager is passed in directly instead of
    /// being taken from a type.
    /// </summary>
    internal class PredefinedTypesOperator : PredefinedOperator
    {
        private IType myReturnType;
        private IParameter[] myParameters;
        private PsiManager myManager;

        public PredefinedTypesOperator(PsiManager manager, string name, IType returnType, params IType[] parameterTypes) : base(name)
        {
            myManager = manager;
            myReturnType = returnType;
            myParameters = new Parameter[parameterTypes.Length];
            for (int i=0; i<myParameters.Length; i++)
                myParameters[i] = new Parameter(this, parameterTypes[i]);
        }

        public override PsiManager GetManager()
        {
            return myManager;
        }

        public override ITypeElement GetContainingType()
        {
            return null;
        }

        public override IParameter[] Parameters 
        {
            get
            {
                return myParameters;
            }
        }
		
        public override IType ReturnType
        {
            get
            {
                return myReturnType;
            }
        }
    }

	/// <summary>
	/// The implicit value variable of an accessor. Its type, containing type and manager all come
	/// from that accessor.
	/// </summary>
	internal class ValueVariable : IValueVariable
	{
		private IAccessor myAccessor;
		public ValueVariable(IAccessor accessor)
		{
			myAccessor = accessor;
		}

		public IType Type
		{
			get 
			{
				// A variable member gives its type, and an indexer gives its element type. Any
				// other member falls back to the predefined Unknown type.
				ITypeMember containingMember = myAccessor.ContainingMember;
				if (containingMember is IVariable)
					return ((IVariable)containingMember).Type;
				if (containingMember is IIndexer)
					return ((IIndexer)containingMember).ReturnType;
				return Predefined.GetInstance(GetManager().Solution).Type.Unknown;
			}
		}

		public bool IsReadable
		{
			get 
			{
				return true;
			}
		}
		
		public bool IsWritable
		{
			get
			{
				return true;
			}
		}

		public void Accept(DeclaredElementVisitor visitor)
		{
			// Visited as a plain declared element, not as a parameter.
			visitor.VisitDeclaredElement(this);
		}

		public IDeclaration[] GetDeclarations()
		{
			return EmptyArray.DECLARATION;
		}

		public string ShortName
		{
			get
			{
				return "value";
			}
		}

		public ISearchDomain GetAccessibilityDomain()
		{
			// Scope is the accessor's single declaration, which is asserted. With no declarations,
			// declarations[0] throws IndexOutOfRangeException.
			IDeclaration[] declarations = myAccessor.GetDeclarations();
			Logger.Assert(declarations.Length == 1);
			return SearchDomainFactory.CreateSearchDomain(declarations[0].ToTreeNode());
		}

		public ITypeElement GetContainingType()
		{
			return myAccessor.GetContainingType();
		}

		public DeclaredElementType GetElementType()
		{
			return DeclaredElementType.PARAMETER;
		}

		public PsiManager GetManager()
		{
			return myAccessor.GetManager();
		}

		public bool IsValid()
		{
			return true;
		}

		public bool IsSynthetic() { return true; }

		public XmlNode GetXMLDoc(bool inherit)
		{
			return null;
		}

		public XmlNode GetXMLDescriptionSummary(bool inherit)
		{
			return null;
		}

		public ParameterKind Kind
		{
			get 
			{
				return ParameterKind.VALUE;
			}
		}
	
		public bool IsParameterArray
		{
			get
			{
				return false;
			}
		}

		public IInvocable ContainingInvocable
		{
			get
			{
				return myAccessor;
			}
		}
		
		/// <summary>
		/// Equality and hashing follow the accessor. Two value variables created separately for the
		/// same accessor compare equal and hash alike.
		/// </summary>
		public override bool Equals(object obj)
		{
			return obj is ValueVariable && myAccessor.Equals(((ValueVariable)obj).myAccessor);
		}
					 
		public override int GetHashCode()
		{
			return myAccessor.GetHashCode();
		}
		
		public override string ToString()
		{
			return "value variable";
		}
	}
}
