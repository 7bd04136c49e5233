/*
 * Decides whether one IType converts to another, implicitly or explicitly. The Predefined variants
 * cover identity, arrays, pointers, object, numeric types, the base types of delegates, enums and
 * structs, and subtyping. The general variants add pointer-integer rules and user-defined
 * conversion operators found in the symbol tables of either type, with a predefined step on one
 * side of the operator. Every method reads the predefined types from the solution of the from
 * type's manager.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.ProjectModel;

using JetBrains.MelbeTra.Psi.Impl.Reflection;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl
{
	internal abstract class TypeUtil
	{
		private static bool IsReferenceType(IType type)
		{
			// Arrays and declared types that are not value types count; pointers and other kinds
			// do not.
			return type is IArrayType || type is IDeclaredType && !((IDeclaredType) type).IsValueType();
		}

		//
		// Conversions...
		//

		internal static bool IsImplicitlyConvertible(IType from, IType to)
		{
			// Predefined types come from the solution of the from type's manager.
			PredefinedType predefinedType = Predefined.GetInstance(from.GetManager().Solution).Type;

			if (from is IArrayType)
			{
				IArrayType fromArrayType = (IArrayType) from;
				if (to is IArrayType)
				{
					IArrayType toArrayType = (IArrayType) to;
					IType fromElementType = fromArrayType.ElementType;
					IType toElementType = toArrayType.ElementType;
					// Ranks must match, and the element types must be equal or both be reference
					// types with a predefined implicit conversion. For example, string[] to
					// object[] holds, while int[] to object[] fails because int is a value type.
					return fromArrayType.Rank == toArrayType.Rank &&
						   (fromElementType.Equals(toElementType) || IsReferenceType(fromElementType) &&
						   IsReferenceType(toElementType) && IsImplicitlyConvertiblePredefined(fromElementType,
						                                                                       toElementType));
				}
				else
				{
					// An array converting to a non-array is tried as the Array type first and then
					// as ICloneable; if neither works, the checks below still run.
					if (IsImplicitlyConvertible(predefinedType.Array, to))
					{
						return true;
					}

					if (IsImplicitlyConvertible(predefinedType.ICloneable, to))
					{
						return true;
					}
				}
			}

			if (from is IPointerType && to is IPointerType)
			{
				IType toElementType = ((IPointerType) to).ElementType;
				// Any pointer converts to a void pointer; otherwise the element types must be
				// equal.
				return predefinedType.Void.Equals(toElementType) ||
					   ((IPointerType) from).ElementType.Equals(toElementType);
			}

			if (IsImplicitlyConvertiblePredefined(from, to))
			{
				return true;
			}

			if (from is IDeclaredType)
			{
				// have conversions
				ISymbolTable symbolTable = ResolveUtil.GetSymbolTable((IDeclaredType) from);
				// Operators are looked up by the name "implicit()" in the source type's table.
				// Only single-parameter operators declared in the parameter's own type are used,
				// and the result must then reach the target by a predefined conversion.
				IList infos = symbolTable.GetAllSymbolInfos("implicit()");
				foreach (ISymbolInfo o in infos)
				{
					IConversionOperator conversionOperator = o.GetDeclaredElement() as IConversionOperator;
					IParameter[] parameters = conversionOperator.Parameters;
					if (parameters.Length != 1)
					{
						continue;
					}

					IDeclaredType parameterType = parameters[0].Type as IDeclaredType;
					if (parameterType != null && conversionOperator.GetContainingType() == parameterType.GetTypeElement())
					{
						if (IsImplicitlyConvertiblePredefined(conversionOperator.ReturnType, to))
						{
							return true;
						}
					}
				}
			}

			if (to is IDeclaredType)
			{
				ISymbolTable symbolTable = ResolveUtil.GetSymbolTable((IDeclaredType) to);
				// Target-side operators must be declared in the type they return, and the source
				// must reach the single parameter by a predefined conversion.
				IList infos = symbolTable.GetAllSymbolInfos("implicit()");
				foreach (ISymbolInfo o in infos)
				{
					IConversionOperator conversionOperator = o.GetDeclaredElement() as IConversionOperator;
					IDeclaredType returnType = conversionOperator.ReturnType as IDeclaredType;
					if (returnType != null && conversionOperator.GetContainingType() == returnType.GetTypeElement())
					{
						IParameter[] parameters = conversionOperator.Parameters;
						if (parameters.Length == 1 && IsImplicitlyConvertiblePredefined(from, parameters[0].Type))
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		public static bool IsImplicitlyConvertiblePredefined(IType from, IType to)
		{
			// Identity holds for every kind, including pointers and unknown types.
			if (from.Equals(to))
			{
				return true;
			}

			PredefinedType predefinedType = Predefined.GetInstance(from.GetManager().Solution).Type;

			if (from is IArrayType)
			{
				IArrayType fromArrayType = (IArrayType) from;
				if (to is IArrayType) 
				{
					IArrayType toArrayType = (IArrayType) to;
					IType fromElementType = fromArrayType.ElementType;
					IType toElementType = toArrayType.ElementType;
					return fromArrayType.Rank == toArrayType.Rank &&
						   (fromElementType.Equals(toElementType) || IsReferenceType(fromElementType) &&
						   IsReferenceType(toElementType) && IsImplicitlyConvertiblePredefined(fromElementType, toElementType));
				}
				else 
				{
					// Arrays to non-arrays go through the Array type and then ICloneable, using
					// the general implicit check.
					if (IsImplicitlyConvertible(predefinedType.Array, to))
					{
						return true;
					}
					
					if (IsImplicitlyConvertible(predefinedType.ICloneable, to))
					{
						return true;
					}
				}
			}

			if (from is IPointerType && to is IPointerType)
			{
				IType toElementType = ((IPointerType) to).ElementType;
				return predefinedType.Void.Equals(toElementType) || ((IPointerType) from).ElementType.Equals(toElementType);
			}
				
			// predefined
			IDeclaredType objectType = predefinedType.Object;
			// Arrays, pointers and declared types other than VoidType convert to object; any other
			// kind falls through.
			if (objectType.Equals(to)) 
			{
				if (from is IArrayType)
				{
					return true;
				}

				if (from is IPointerType)
				{
					return true;
				}

				if (from is IDeclaredType)
				{
					return !(from is VoidType);
				}
			}

			// Numeric pairs are settled by SimpleDeclaredType.IsNumericConvertibleTo alone, so the
			// subtype check is never reached for them.
			if (IsNumericType(from) && IsNumericType(to))
			{
				return ((SimpleDeclaredType) from).IsNumericConvertibleTo((SimpleDeclaredType) to);
			}

			IDeclaredType fromDeclaredType = from as IDeclaredType;
			IDeclaredType toDeclaredType = to as IDeclaredType;

			ITypeElement fromTypeElement = null;
			ITypeElement toTypeElement = null;
			if (fromDeclaredType != null)
			{
				// Object converts to nothing but itself, which the identity check has already
				// covered.
				if (objectType.Equals(from)) 
				{
					return false;
				}

				fromTypeElement = fromDeclaredType.GetTypeElement();
				if (fromTypeElement == null)
				{
					return false;
				}

				PredefinedType classLibraryType = predefinedType;
				if (fromTypeElement is IDelegate) 
				{
					// A delegate converts only to Delegate, MulticastDelegate or ICloneable, and
					// an enum only to Enum; both return without the subtype check. A struct goes
					// on to the subtype check unless its target is ValueType.
					return 	classLibraryType.Delegate.Equals(to) || 
						classLibraryType.MulticastDelegate.Equals(to) || 
						classLibraryType.ICloneable.Equals(to);
				}
				
				if (fromTypeElement is IEnum) 
				{
					return classLibraryType.Enum.Equals(to);
				}
				
				if (fromTypeElement is IStruct && classLibraryType.ValueType.Equals(to))
				{
					return true;
				}
			}

			if (toDeclaredType != null)
			{
				// A declared target without a type element cannot be checked further, so the
				// answer is false.
				toTypeElement = toDeclaredType.GetTypeElement();
				if (toTypeElement == null)
				{
					return false;
				}
			}

			if (fromTypeElement != null && toTypeElement != null) 
			{
				// Reached only when both sides have type elements; in every other case the result
				// is false.
				return fromTypeElement.IsSubtypeOf(toTypeElement);
			}

			return false;
		}

		internal static bool IsExplicitlyConvertible(IType from, IType to)
		{
			PsiManager manager = from.GetManager();

			PredefinedType predefinedType = Predefined.GetInstance(manager.Solution).Type;

			if (from is IArrayType)
			{
				if (to is IArrayType)
				{
					// Array pairs convert when they are equal or when IsArrayExplicitlyConvertible
					// allows it; arrays to non-arrays are tried as Array and then ICloneable.
					return from.Equals(to) || IsArrayExplicitlyConvertible((IArrayType) from, (IArrayType) to);
				}
				else
				{
					if (IsExplicitlyConvertible(predefinedType.Array, to))
					{
						return true;
					}

					if (IsExplicitlyConvertible(predefinedType.ICloneable, to))
					{
						return true;
					}
				}
			}

			if (from is IPointerType && to is IPointerType)
			{
				return true;
			}

			// Pointers convert to any of the eight integer types byte through ulong, and the next
			// block allows the reverse direction.
			if (from is IPointerType)
			{
				if (to is IPointerType)
				{
					return true;
				}

				if (predefinedType.Byte.Equals(to))
				{
					return true;
				}

				if (predefinedType.Sbyte.Equals(to))
				{
					return true;
				}

				if (predefinedType.Short.Equals(to))
				{
					return true;
				}

				if (predefinedType.Ushort.Equals(to))
				{
					return true;
				}

				if (predefinedType.Int.Equals(to))
				{
					return true;
				}

				if (predefinedType.Uint.Equals(to))
				{
					return true;
				}

				if (predefinedType.Long.Equals(to))
				{
					return true;
				}

				if (predefinedType.Ulong.Equals(to))
				{
					return true;
				}
			}

			if (to is IPointerType)
			{
				if (predefinedType.Byte.Equals(from))
				{
					return true;
				}

				if (predefinedType.Sbyte.Equals(from))
				{
					return true;
				}

				if (predefinedType.Short.Equals(from))
				{
					return true;
				}

				if (predefinedType.Ushort.Equals(from))
				{
					return true;
				}

				if (predefinedType.Int.Equals(from))
				{
					return true;
				}

				if (predefinedType.Uint.Equals(from))
				{
					return true;
				}

				if (predefinedType.Long.Equals(from))
				{
					return true;
				}

				if (predefinedType.Ulong.Equals(from))
				{
					return true;
				}
			}

			// Predefined explicit conversions are tried before any user-defined operator.
			if (IsExplicitlyConvertiblePredefined(from, to))
			{
				return true;
			}

			if (from is IDeclaredType)
			{
				ISymbolTable symbolTable = ResolveUtil.GetSymbolTable((IDeclaredType) from);
				// Both the "implicit()" and "explicit()" operators of the source type are tried.
				// The operator's result either converts implicitly to the target, or the target
				// converts implicitly to the result and the result converts explicitly to the
				// target.
				IList infos = symbolTable.GetAllSymbolInfos("implicit()");
				foreach (ISymbolInfo o in infos)
				{
					IConversionOperator conversionOperator = o.GetDeclaredElement() as IConversionOperator;
					IParameter[] parameters = conversionOperator.Parameters;
					if (parameters.Length != 1)
					{
						continue;
					}

					IDeclaredType parameterType = parameters[0].Type as IDeclaredType;
					if (parameterType != null && conversionOperator.GetContainingType() == parameterType.GetTypeElement())
					{
						if (IsImplicitlyConvertiblePredefined(conversionOperator.ReturnType, to))
						{
							return true;
						}

						if (IsImplicitlyConvertiblePredefined(to, conversionOperator.ReturnType) &&
							   IsExplicitlyConvertiblePredefined(conversionOperator.ReturnType, to))
						{
							return true;
						}
					}
				}

				infos = symbolTable.GetAllSymbolInfos("explicit()");
				foreach (ISymbolInfo o in infos)
				{
					IConversionOperator conversionOperator = o.GetDeclaredElement() as IConversionOperator;
					IParameter[] parameters = conversionOperator.Parameters;
					if (parameters.Length != 1)
					{
						continue;
					}

					IDeclaredType parameterType = parameters[0].Type as IDeclaredType;
					if (parameterType != null && conversionOperator.GetContainingType() == parameterType.GetTypeElement())
					{
						if (IsImplicitlyConvertiblePredefined(conversionOperator.ReturnType, to))
						{
							return true;
						}

						if (IsImplicitlyConvertiblePredefined(to, conversionOperator.ReturnType) &&
							   IsExplicitlyConvertiblePredefined(conversionOperator.ReturnType, to))
						{
							return true;
						}
					}
				}
			}

			if (to is IDeclaredType)
			{
				ISymbolTable symbolTable = ResolveUtil.GetSymbolTable((IDeclaredType) to);
				// Implicit target-side operators accept a source that converts implicitly to the
				// parameter, or one the parameter converts implicitly to that also converts
				// explicitly to it.
				IList infos = symbolTable.GetAllSymbolInfos("implicit()");
				foreach (ISymbolInfo o in infos)
				{
					IConversionOperator conversionOperator = o.GetDeclaredElement() as IConversionOperator;
					IDeclaredType returnType = conversionOperator.ReturnType as IDeclaredType;
					if (returnType != null && conversionOperator.GetContainingType() == returnType.GetTypeElement())
					{
						IParameter[] parameters = conversionOperator.Parameters;
						if (parameters.Length == 1)
						{
							if (IsImplicitlyConvertiblePredefined(from, parameters[0].Type))
							{
								return true;
							}

							if (IsImplicitlyConvertiblePredefined(parameters[0].Type, from) &&
								   IsExplicitlyConvertiblePredefined(from, parameters[0].Type))
							{
								return true;
							}
						}
					}
				}

				// Explicit target-side operators need only an explicit predefined conversion from
				// the source to the parameter.
				infos = symbolTable.GetAllSymbolInfos("explicit()");
				foreach (ISymbolInfo o in infos)
				{
					IConversionOperator conversionOperator = o.GetDeclaredElement() as IConversionOperator;
					IDeclaredType returnType = conversionOperator.ReturnType as IDeclaredType;
					if (returnType != null && conversionOperator.GetContainingType() == returnType.GetTypeElement())
					{
						IParameter[] parameters = conversionOperator.Parameters;
						if (parameters.Length == 1 && IsExplicitlyConvertiblePredefined(from, parameters[0].Type))
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		private static bool IsNumericType(IType type)
		{
			// Only SimpleDeclaredType values that report themselves as numeric count here.
			return type is SimpleDeclaredType && ((SimpleDeclaredType) type).IsNumericType();
		}

		private static bool IsExplicitlyConvertiblePredefined(IType from, IType to)
		{
			if (from.Equals(to))
			{
				return true;
			}

			// Array pairs are handled by IsArrayExplicitlyConvertible, and any two pointers
			// convert to each other.
			if (from is IArrayType && to is IArrayType)
			{
				return IsArrayExplicitlyConvertible((IArrayType) from, (IArrayType) to);
			}

			if (from is IPointerType && to is IPointerType)
			{
				return true;
			}

			PredefinedType predefinedType = Predefined.GetInstance(from.GetManager().Solution).Type;
			IDeclaredType objectType = predefinedType.Object;
			// Object converts explicitly to and from arrays, pointers and declared types other
			// than VoidType.
			if (objectType.Equals(to))
			{
				if (from is IArrayType)
				{
					return true;
				}

				if (from is IPointerType)
				{
					return true;
				}

				if (from is IDeclaredType)
				{
					return !(from is VoidType);
				}
			}

			if (objectType.Equals(from))
			{
				if (to is IArrayType)
				{
					return true;
				}

				if (to is IPointerType)
				{
					return true;
				}

				if (to is IDeclaredType)
				{
					return !(to is VoidType);
				}
			}

			// Any two numeric types convert explicitly, narrowing included, so long to byte holds.
			if (IsNumericType(from) && IsNumericType(to))
			{
				return true;
			}

			IDeclaredType fromDeclaredType = from as IDeclaredType;
			IDeclaredType toDeclaredType = to as IDeclaredType;

			ITypeElement fromTypeElement = null;
			ITypeElement toTypeElement = null;
			if (fromDeclaredType != null)
			{
				if (to is IArrayType)
				{
					// Array and the collection interfaces listed here convert explicitly to any
					// array type.
					if (predefinedType.Array.Equals(from) || predefinedType.IEnumerable.Equals(from) || predefinedType.ICloneable.Equals(from) || predefinedType.ICollection.Equals(from) || predefinedType.IList.Equals(from))
					{
						return true;
					}
				}

				fromTypeElement = fromDeclaredType.GetTypeElement();
				if (fromTypeElement == null)
				{
					return false;
				}

				// A delegate still converts only to its three bases, an enum also converts to any
				// numeric type, and a struct converts to ValueType.
				if (fromTypeElement is IDelegate)
				{
					return predefinedType.Delegate.Equals(to) || predefinedType.MulticastDelegate.Equals(to) || predefinedType.ICloneable.Equals(to);
				}
				else if (fromTypeElement is IEnum)
				{
					if (predefinedType.Enum.Equals(to) || IsNumericType(to))
					{
						return true;
					}
				}
				else if (fromTypeElement is IStruct)
				{
					if (predefinedType.ValueType.Equals(to))
					{
						return true;
					}
				}
			}

			if (toDeclaredType != null)
			{
				toTypeElement = toDeclaredType.GetTypeElement();
				if (toTypeElement == null)
				{
					return false;
				}

				// A numeric type converts to any enum, ValueType converts to any struct, and a
				// delegate target accepts only Delegate, ICloneable or ISerializable.
				if (toTypeElement is IEnum && IsNumericType(from))
				{
					return true;
				}

				if (toTypeElement is IStruct && predefinedType.ValueType.Equals(from))
				{
					return true;
				}

				if (toTypeElement is IDelegate)
				{
					return predefinedType.Delegate.Equals(from) || predefinedType.ICloneable.Equals(from) || predefinedType.ISerializable.Equals(from);
				}
			}

			// The remaining rules compare type elements, so both sides must have one.
			if (fromTypeElement == null || toTypeElement == null)
			{
				return false;
			}
			
			if (fromTypeElement is IEnum && toTypeElement is IEnum) 
			{
				return true;
			}
				
			if (fromTypeElement is IInterface && toTypeElement is IInterface) 
			{
				return true;
			}

			if (fromTypeElement is IInterface && toTypeElement is IClass)
			{
				// An interface converts to a class unless the class is sealed and does not
				// implement it; the next rule applies the same test in the other direction.
				return (!((IClass) toTypeElement).IsSealed || toTypeElement.IsSubtypeOf(fromTypeElement));
			}

			if (toTypeElement is IInterface && fromTypeElement is IClass)
			{
				return (!((IClass) fromTypeElement).IsSealed || fromTypeElement.IsSubtypeOf(toTypeElement));
			}

			// Otherwise either an upcast or a downcast is allowed, so Base to Derived holds just
			// as Derived to Base does.
			return fromTypeElement.IsSubtypeOf(toTypeElement) || toTypeElement.IsSubtypeOf(fromTypeElement);
		}

		private static bool IsArrayExplicitlyConvertible(IArrayType from, IArrayType to)
		{
			if (from.Rank != to.Rank)
			{
				return false;
			}

			IType fromElementType = from.ElementType;
			IType toElementType = to.ElementType;
			// Ranks must match and both element types must be reference types with an explicit
			// predefined conversion. For example, object[] to string[] holds, while int[] to
			// long[] fails because int is a value type.
			return IsReferenceType(fromElementType) && IsReferenceType(toElementType) && IsExplicitlyConvertiblePredefined(fromElementType, toElementType);
		}
	}
}
