/*
 * Ranks overload candidates in the style of C# overload resolution, returning 1 when the first is
 * better, -1 when the second is, and 0 for no preference. IsBetterFunctionMember expands each
 * candidate's parameters to one type per argument, including params arrays in expanded form, and
 * compares conversions argument by argument with IsBetterConversion. Ties are broken by preferring
 * the normal form over the expanded one and then a method declared in a more derived type.
 */
using System;

namespace JetBrains.MelbeTra.Psi {
	public abstract class MethodUtil {
		/// <summary>
		/// A signed integer type beats the unsigned ones listed for it, e.g. int beats uint and
		/// ulong, while sbyte beats byte, ushort, uint and ulong.
		/// </summary>
		private static bool IsBetterConversionForPredefinedTypes(IType type1, IType type2) {
			PredefinedType predefinedType = Predefined.GetInstance(type1.GetManager().Solution).Type;
			if (type1.Equals(predefinedType.Sbyte)) {
				if (type2.Equals(predefinedType.Byte) || type2.Equals(predefinedType.Ushort) ||
				    type2.Equals(predefinedType.Uint) || type2.Equals(predefinedType.Ulong))
					return true;
			}
			if (type1.Equals(predefinedType.Short)) {
				if (type2.Equals(predefinedType.Ushort) || type2.Equals(predefinedType.Uint) ||
				    type2.Equals(predefinedType.Ulong))
					return true;
			}
			if (type1.Equals(predefinedType.Int)) {
				if (type2.Equals(predefinedType.Uint) || type2.Equals(predefinedType.Ulong))
					return true;
			}
			if (type1.Equals(predefinedType.Long)) {
				if (type2.Equals(predefinedType.Ulong))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Tests run in order: identical types tie; an exact match with the argument type wins; a
		/// one-way implicit conversion between the two targets wins, e.g. for a byte argument int
		/// beats long because int converts to long but not back; last comes the
		/// signed-over-unsigned rule.
		/// </summary>
		public static int IsBetterConversion(IType type1, IType type2, IType typeToConvert) {
			if (type1.Equals(type2))
				return 0;
			if (typeToConvert.Equals(type1))
				return 1;
			if (typeToConvert.Equals(type2))
				return -1;
			bool conversionOne = type1.IsImplicitlyConvertibleTo(type2);
			bool conversionTwo = type2.IsImplicitlyConvertibleTo(type1); 
			if (conversionOne && !conversionTwo)
				return 1;
			if (conversionTwo && !conversionOne)
				return -1;
			if (IsBetterConversionForPredefinedTypes(type1, type2))
				return 1;
			if (IsBetterConversionForPredefinedTypes(type2, type1))
				return -1;
			return 0;
		}

		public static int IsBetterFunctionMember(IInvocable method1, IInvocable method2, IExpression[] arguments) {
			int params1, params2;
			// With no arguments, a method with no parameters beats one with a single parameter;
			// any other counts return 0 at once, skipping the declaring-type tie-break.
			if (arguments.Length == 0) {
				params1 = method1.Parameters.Length;
				params2 = method2.Parameters.Length;
				if (params1 == 0 && params2 == 1)
					return 1;
				if (params1 == 1 && params2 == 0)
					return -1;
				return 0;
			}
			IParameter[] parameters1 = method1.Parameters;
			// A candidate is taken in expanded form when its parameter count differs from the
			// argument count, or when its last parameter is params and the last argument is not
			// assignable to the array type itself.
			bool isParamArray1 = parameters1.Length != arguments.Length ||
			                     (parameters1[parameters1.Length - 1].IsParameterArray &&
			                      arguments[arguments.Length - 1] != null &&
			                      !arguments[arguments.Length - 1].IsAssignableTo(parameters1[parameters1.Length - 1].Type));
			IParameter[] parameters2 = method2.Parameters;
			bool isParamArray2 = parameters2.Length != arguments.Length ||
			                     (parameters2[parameters2.Length - 1].IsParameterArray &&
			                      arguments[arguments.Length - 1] != null &&
			                      !arguments[arguments.Length - 1].IsAssignableTo(parameters2[parameters2.Length - 1].Type));
			// types1 holds one target type per argument: e.g. M(int a, params string[] b) called
			// with three arguments becomes int, string, string.
			IType[] types1 = new IType[arguments.Length];
			for (int i = 0; i < parameters1.Length && i < arguments.Length; i++) {
				types1[i] = parameters1[i].Type;
			}
			if (isParamArray1) {
				var paramArrayType1 = (Impl.ArrayType) parameters1[parameters1.Length - 1].Type;
				var paramArrayElementType1 = paramArrayType1.ElementType;
				for (int i = parameters1.Length - 1; i < arguments.Length; i++) {
					types1[i] = paramArrayElementType1;
				}
			}
			IType[] types2 = new IType[arguments.Length];
			for (int i = 0; i < parameters2.Length && i < arguments.Length; i++) {
				types2[i] = parameters2[i].Type;
			}
			if (isParamArray2) {
				var paramArrayType2 = (Impl.ArrayType) parameters2[parameters2.Length - 1].Type;
				var paramArrayElementType2 = paramArrayType2.ElementType;
				for (int i = parameters2.Length - 1; i < arguments.Length; i++) {
					types2[i] = paramArrayElementType2;
				}
			}
			// win records the direction seen so far; as soon as arguments favour both sides the
			// comparison is settled only by the declaring-type rule.
			int win = 0;
			for (int i = 0; i < arguments.Length; i++) {
				// Null arguments count for neither side.
				if (arguments[i] == null)
					continue;
				int compare = IsBetterConversion(types1[i], types2[i], arguments[i].Type());
				if (compare == 1) {
					if (win == -1)
						return IsBetterFunctionMemberLastCondition(method1, method2);
					win = 1;
				}
				else if (compare == -1) {
					if (win == 1)
						return IsBetterFunctionMemberLastCondition(method1, method2);
					win = -1;
				}
			}
			// If no argument decides, a candidate applicable in normal form beats one that needs
			// expansion.
			if (win == 0) {
				if (!isParamArray1 && isParamArray2 != false)
					win = 1;
				else if (isParamArray1 && !isParamArray2)
					win = -1;
			}
			if (win == 0)
				return IsBetterFunctionMemberLastCondition(method1, method2);
			return win;
		}

		/// <summary>
		/// Prefers the method whose declaring type derives from the other's; the same type,
		/// unrelated types or a missing containing type give 0.
		/// </summary>
		private static int IsBetterFunctionMemberLastCondition(IInvocable method1, IInvocable method2) {
			ITypeElement containingType2 = method2.GetContainingType();
			if (containingType2 == null)
				return 0;
			ITypeElement containingType1 = method1.GetContainingType();
			if (containingType1 == null)
				return 0;
			if (containingType1 == containingType2)
				return 0;
			if (containingType1.IsSubtypeOf(containingType2))
				return 1;
			if (containingType2.IsSubtypeOf(containingType1))
				return -1;
			return 0;
		}

		protected MethodUtil() { }
	}
}
