/*
 * Models the type of the null literal, shown as "null" and accepted as a constant type. Implicit
 * conversion is refused to void and to method types. For a value type, a conversion is allowed
 * only through one of its declared implicit operators. Every other target is accepted. Explicit
 * conversion allows what implicit allows, plus the same operator search over explicit operators.
 */
using System;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Impl.Types;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl
{
	internal class NullType : IType
	{
		internal NullType(PsiManager manager)
		{
			myManager = manager;
		}

		public PsiManager GetManager()
		{
			return myManager;
		}

		public bool IsExplicitlyConvertibleTo(IType type)
		{
			if(IsImplicitlyConvertibleTo(type))
				return true;

			// A value-type target accepts null only through an explicit operator that returns that
			// type and takes one parameter of a non-value type.
			if(type is IDeclaredType && ((IDeclaredType)type).IsValueType())
			{
				ISymbolTable table = ResolveUtil.GetSymbolTable(type);
				
				// The symbol table is searched by the name "explicit()", which gathers the type's
				// explicit conversion operators.
				foreach(ISymbolInfo symbolInfo in table.GetAllSymbolInfos("explicit()"))
				{
					IConversionOperator op = symbolInfo.GetDeclaredElement() as IConversionOperator;

					if(op != null && type.Equals(op.ReturnType))
					{
						IParameter[] parameters = op.Parameters;
						// Only single-parameter operators qualify, and a null parameter slot is
						// skipped.
						if(parameters.Length == 1 && parameters[0] != null)
						{
							IType parameterType = parameters[0].Type;
							if(!(parameterType is IDeclaredType && ((IDeclaredType)parameterType).IsValueType()))
								return true;
						}
					}
				}

				return false;
			}
			
			return false;
		}

		public bool IsImplicitlyConvertibleTo(IType type)
		{
			if(type is VoidType)
				return false;

			if(type is IMethodType)
				return false;

			if(type is IDeclaredType && ((IDeclaredType)type).IsValueType())
			{
				ISymbolTable table = ResolveUtil.GetSymbolTable(type);
				
				// Same search as the explicit case, using the implicit operators instead.
				foreach(ISymbolInfo symbolInfo in table.GetAllSymbolInfos("implicit()"))
				{
					IConversionOperator op = symbolInfo.GetDeclaredElement() as IConversionOperator;

					if(op != null && type.Equals(op.ReturnType))
					{
						IParameter[] parameters = op.Parameters;
						if(parameters.Length == 1 && parameters[0] != null)
						{
							IType parameterType = parameters[0].Type;
							if(!(parameterType is IDeclaredType && ((IDeclaredType)parameterType).IsValueType()))
								return true;
						}
					}
				}

				return false;
			}
			
			// Any target not rejected above, such as a reference type, accepts null implicitly.
			return true;
		}

		public bool IsPredefinedImplicitlyConvertibleTo(IType type)
		{
			return IsImplicitlyConvertibleTo(type);
		}

		public string PresentableName
		{
			get
			{
				return "null";
			}
		}

		public string GetLongPresentableName()
		{
			return PresentableName;
		}

		public IType GetScalarType()
		{
			return this;
		}

		/// <summary>
		/// Null counts as a legal constant type.
		/// </summary>
		public bool IsLegalConstantType()
		{
			return true;
		}

		private PsiManager myManager;
	}
}
