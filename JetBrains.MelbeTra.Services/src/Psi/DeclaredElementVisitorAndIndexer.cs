/*
 * Declares a double-dispatch visitor over declared elements and the indexer element built from
 * assembly metadata. An element's Accept calls the Visit method for its own kind. Every
 * kind-specific method forwards to VisitDeclaredElement by default, so a subclass can handle all
 * kinds in one override and refine only the kinds it treats differently. The indexer reads its
 * parameters from metadata when it is constructed. It takes part in two persistence passes:
 * StoreStrings and Restore, which it forwards to each parameter after its base class, and the
 * standard GetObjectData and deserialization-constructor pair.
 */
namespace JetBrains.MelbeTra.Psi {
using System;
using System.Collections;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Impl.Reflection;
using JetBrains.MelbeTra.Psi.Impl.Special;

/// <summary>
/// Abstract base class for visiting all the specific PSI elements.
/// </summary>
abstract public class DeclaredElementVisitor
{
	/// <summary>
	/// Catch-all hook that every kind-specific method below reaches by default; the base does
	/// nothing, so a visitor that overrides nothing ignores every element.
	/// </summary>
	public virtual void VisitDeclaredElement(IDeclaredElement element) {}
	/// <summary>
	/// An override of a specific method that does not call its base skips VisitDeclaredElement for
	/// that kind only.
	/// </summary>
	public virtual void VisitMethod(IMethod element)                   { VisitDeclaredElement(element); }
	public virtual void VisitEvent(IEvent element)                     { VisitDeclaredElement(element); }
	public virtual void VisitConstant(IConstantField element)          { VisitDeclaredElement(element); }
	public virtual void VisitProperty(IProperty element)               { VisitDeclaredElement(element); }
	public virtual void VisitField(IField element)                     { VisitDeclaredElement(element); }
	public virtual void VisitIndexer(IIndexer element)                 { VisitDeclaredElement(element); }
	public virtual void VisitSignOperator(ISignOperator element)       { VisitDeclaredElement(element); }
	public virtual void VisitConversionOperator(IConversionOperator element){ VisitDeclaredElement(element); }
	public virtual void VisitConstructor(IConstructor element)         { VisitDeclaredElement(element); }
	public virtual void VisitDestructor(IDestructor element)           { VisitDeclaredElement(element); }
	public virtual void VisitAccessor(IAccessor element)               { VisitDeclaredElement(element); }
	public virtual void VisitParameter(IParameter element)             { VisitDeclaredElement(element); }
	public virtual void VisitLocalVariable(ILocalVariable element)     { VisitDeclaredElement(element); }
	public virtual void VisitLocalConstant(ILocalConstant element)     { VisitDeclaredElement(element); }
	public virtual void VisitEnumMember(IEnumMember element)          { VisitDeclaredElement(element); }
	public virtual void VisitClass(IClass element)                     { VisitDeclaredElement(element); }
	public virtual void VisitInterface(IInterface element)             { VisitDeclaredElement(element); }
	public virtual void VisitStruct(IStruct element)                   { VisitDeclaredElement(element); }
	public virtual void VisitEnum(IEnum element)                       { VisitDeclaredElement(element); }
	public virtual void VisitDelegate(IDelegate element)               { VisitDeclaredElement(element); }
	public virtual void VisitNamespace(INamespace element)             { VisitDeclaredElement(element); }
	public virtual void VisitLabel(ILabel element)                     { VisitDeclaredElement(element); }
}
}

namespace JetBrains.MelbeTra.Psi.Impl.Reflection
{
	using System;
	using System.Collections;
	using System.Runtime.Serialization;
	using JetBrains.MelbeTra.Util.MetaData;

	/// <summary>
	/// Indexer of a compiled type, built from a metadata property that takes parameters; its name
	/// is always "this" and it is never static.
	/// </summary>
	[Serializable]
	internal class Indexer : AccessorOwner, IIndexer
	{
		/// <summary>
		/// Null when the metadata listed no parameters; MyParameters swaps that for an empty array
		/// on first read.
		/// </summary>
		private Parameter[] myParameters;

		internal Indexer(Element parent, MDPropertyInfo indexerInfo) : base(parent, indexerInfo)
		{
			// Parameters are created with this indexer as their parent, in the order the metadata
			// returns them.
			ArrayList params1 = new ArrayList();
			foreach ( MDParameterInfo paraminfo in indexerInfo.GetParameters() )
			{
				params1.Add(new Parameter(this, paraminfo));
			}
			// With zero parameters the field is left null rather than holding an empty array.
			if ( params1.Count > 0 )
			{
				myParameters = new Parameter[params1.Count];
				params1.CopyTo(myParameters, 0);
			}
		}

		private Parameter[] MyParameters
		{
			get
			{
				// The lock keeps the null check and the assignment together, so concurrent readers
				// all receive the same empty array.
				lock (this)
				{
					if ( myParameters == null )
					{
						myParameters = new Parameter[0];
					}

					return myParameters;
				}
			}
		}

		public IParameter[] Parameters
		{
			get
			{
				return MyParameters;
			}
		}

		public IType ReturnType
		{
			get
			{
				// The type name is resolved again on every call; nothing is cached here.
				return ToType(myTypeName);
			}
		}

		public IType Type
		{
			get { return ReturnType; }
		}

		public InvocableSignature Signature
		{
			get
			{
				return new InvocableSignature(this);
			}
		}

		public int GetParameterIndex(IParameter parameter)
		{
			// Reads the field directly, so an indexer with no parameters answers -1 without
			// creating the empty array; Array.IndexOf compares with Equals, and a parameter that
			// is not in this array also gives -1.
			return myParameters != null ? Array.IndexOf(myParameters, parameter) : -1;
		}

		public override void Accept(DeclaredElementVisitor visitor)
		{
			visitor.VisitIndexer(this);
		}

		public override string ShortName
		{
			get
			{
				return "this";
			}
		}

		public override DeclaredElementType GetElementType()
		{
			return DeclaredElementType.INDEXER;
		}

		public override bool IsStatic
		{
			get
			{
				return false;
			}
		}

		public override string ToString()
		{
			return SharedImplUtil.InvocableToString(this, '[', ']', true);
		}

		public override IDeclaredElement ResolveReference()
		{
			return ResolveReference(ReturnType);
		}

		// Serializing

		public override void Restore(SerializationContext context, Element parent)
		{
			base.Restore(context, parent);
			// Runs after the base restore and passes this indexer as each parameter's parent.
			foreach ( Element e in MyParameters )
			{
				e.Restore(context, this);
			}
		}

		public override void StoreStrings(SerializationContext context)
		{
			base.StoreStrings(context);
			foreach ( Element e in MyParameters )
			{
				e.StoreStrings(context);
			}
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			// Writes the raw field, which is null for an indexer without parameters.
			GetObjectDataForParameters(info, context, myParameters);
		}

		protected Indexer(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// Counterpart of the GetObjectDataForParameters call in GetObjectData; the two must
			// stay in step.
			myParameters = FromObjectDataForParameters(info, context);
		}
	}
}
