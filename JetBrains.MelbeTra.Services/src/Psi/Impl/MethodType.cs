/*
 * Models the type of a method or other invocable as a return type plus a list of parameters, each
 * with a kind and a type. Conversion in either direction means equality, and equality means the
 * same invocable or the same signature. The parameter list is read from the invocable once, then
 * kept and reused by the name, equality, hash and array members.
 */
using System;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Impl.Types;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl
{
	internal class MethodType : IMethodType
	{
		private MethodType(IInvocable invocable)
		{
			myInvocable = invocable;
		}

		public static IMethodType CreateInstance(IInvocable invocable)
		{
			return new MethodType(invocable);
		}

		/// <summary>
		/// A method type converts, explicitly or implicitly, only to an equal method type.
		/// </summary>
		public bool IsExplicitlyConvertibleTo(IType anotherType)
		{
			return IsImplicitlyConvertibleTo(anotherType);
		}

		public bool IsImplicitlyConvertibleTo(IType anotherType)
		{
			return Equals(anotherType);
		}

		public bool IsPredefinedImplicitlyConvertibleTo(IType type)
		{
			return IsImplicitlyConvertibleTo(type);
		}

		/// <summary>
		/// The loop's iterator appends each parameter's type after the body has added the separator
		/// and any modifier. So one ref int parameter and one out string parameter, returning int,
		/// give "int(ref int, out string)". Only out and ref add a prefix.
		/// </summary>
		public string GetLongPresentableName()
		{
			string result = ReturnType.GetLongPresentableName() + "(";

			IParameter[] parameters = Parameters;
			for(int i=0; i<parameters.Length; result += parameters[i].Type.GetLongPresentableName(), i++)
			{
				if(i > 0)
					result += ", ";

				switch(parameters[i].Kind)
				{
					case ParameterKind.OUTPUT:
						result += "out ";
						break;
					case ParameterKind.REFERENCE:
						result += "ref ";
						break;
				}
			}

			result += ")";

			return result;
		}

		public string PresentableName
		{
			get
			{
				string result = ReturnType.PresentableName + "(";
				IParameter[] parameters = Parameters;
						
				for(int i=0; i<parameters.Length; result += parameters[i].Type.PresentableName, i++)
				{
					if(i > 0)
						result += ", ";

					switch(parameters[i].Kind)
					{
						case ParameterKind.OUTPUT:
							result += "out ";
							break;
						case ParameterKind.REFERENCE:
							result += "ref ";
							break;
					}
				}

				result += ")";

				return result;
			}
		}

		/// <summary>
		/// A method type has no element type, so it is its own scalar type.
		/// </summary>
		public IType GetScalarType()
		{
			return this;
		}

		public bool IsLegalConstantType()
		{
			return false;
		}

		public override bool Equals(object obj)
		{
			MethodType methodType = obj as MethodType;

			if(methodType == null)
				return false;
			
			// The same invocable is enough. Otherwise two invocables still match when their return
			// types and, position by position, their parameter kinds and types are equal;
			// parameter names are not compared.
			if(myInvocable.Equals(methodType.myInvocable))
				return true;
			
			if(!ReturnType.Equals(methodType.ReturnType))
				return false;

			IParameter[] myParameters	= Parameters;
			IParameter[] mtParameters	= methodType.Parameters;
			if(myParameters.Length != mtParameters.Length)
				return false;

			for(int i=0; i<myParameters.Length; i++)
			{
				IParameter myParameter = myParameters[i];
				IParameter mtParameter = mtParameters[i];

				if(myParameter.Kind != mtParameter.Kind)
					return false;

				if(!myParameter.Type.Equals(mtParameter.Type))
					return false;
			}
 
			return true;
		}

		/// <summary>
		/// Weights each parameter by a power of two that grows with its position, so the same
		/// parameters in another order usually hash differently. For one ref int parameter, the
		/// hash is hash(return) + kind*2 + hash(int)*2.
		/// </summary>
		public override int GetHashCode()
		{
			int result = ReturnType.GetHashCode();
			int mask = 1;

			foreach(IParameter parameter in Parameters)
			{
				mask *= 2;
				result += ((int)parameter.Kind)*mask;
				result += parameter.Type.GetHashCode()*mask;
			}

			return result;
		}

		public PsiManager GetManager()
		{
			return myInvocable.GetManager();
		}

		public IType ReturnType
		{
			get { return myInvocable.ReturnType; }
		}

		public IType[] ParameterTypes
		{
			get
			{
				IParameter[] iparams = Parameters;
				IType[] result = new IType[iparams.Length];
				for(int i=0; i<iparams.Length; i++)
				{
					result[i] = iparams[i].Type;
				}
				return result;
			}
		}

		public ParameterKind[] ParameterKinds
		{
			get
			{
				IParameter[] iparams = Parameters;
				ParameterKind[] result = new ParameterKind[iparams.Length];
				for(int i=0; i<iparams.Length; i++)
				{
					result[i] = iparams[i].Kind;
				}
				return result;
			}
		}

		/// <summary>
		/// Fetched from the invocable on first use and then reused, so later accesses do not query
		/// the invocable again.
		/// </summary>
		private IParameter[] Parameters
		{
			get
			{
				if(myParameters == null)
				{
					myParameters = myInvocable.Parameters;
				}
				return myParameters;
			}
		}

		private IInvocable myInvocable;
		private IParameter[] myParameters = null;
	}
}
