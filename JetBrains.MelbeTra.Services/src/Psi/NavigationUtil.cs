/*
 * Finds the parameter that a call argument binds to. It first works out which kind of call site
 * holds the argument: a constructor initializer, an element access, an invocation, or an object
 * creation. It then resolves that site's target and picks the parameter at the argument's position
 * through GetParameter. GetReferenceByLValue separately takes the reference out of an assignable
 * expression.
 */
using System;

namespace JetBrains.MelbeTra.Psi {
	public sealed class NavigationUtil {
		private NavigationUtil() { }

		/// <summary>
		/// An argument past the last parameter maps to the last one, which covers a params array.
		/// </summary>
		private static IParameter GetParameter(IParameter[] parameters, IArgument[] args, IArgument argument) {
			// This guard keeps the Length - 1 index below in range; a target with no parameters
			// gives null.
			if (parameters.Length == 0)
				return null;
			// The position is found by reference identity, so the argument must be the very object
			// held in args, or the result is null. Example: with two parameters and four
			// arguments, index 3 fails 3 < 2 and yields parameters[1].
			for (var i = 0; i < args.Length; i++) {
				if (args[i] == argument) {
					if (parameters.Length > i)
						return parameters[i];
					return parameters[parameters.Length - 1];
				}
			}
			return null;
		}

		public static IReference GetReferenceByLValue(IExpression lvalue) {
			// Only these two expression kinds carry a reference; every other lvalue, null
			// included, gives null.
			if (lvalue is IReferenceExpression)
				return ((IReferenceExpression) lvalue).Reference;
			if (lvalue is IElementAccessExpression)
				return ((IElementAccessExpression) lvalue).Reference;
			return null;
		}

		public static IParameter GetParameterByArgument(IArgument argument) {
			// Each kind of call site is tried in turn; the argument belongs to at most one of
			// them.
			IConstructorInitializer constructorInitializer = ConstructorInitializerNavigator.GetByArgument(argument);
			if (constructorInitializer != null) {
				// A failed resolve or a non-constructor target ends the search with null; the
				// other call-site kinds are not tried.
				var constr = constructorInitializer.Reference.Resolve() as IConstructor;
				if (constr == null)
					return null;
				return GetParameter(constr.Parameters, constructorInitializer.Arguments, argument);
			}
			IElementAccessExpression elementAccessExpression = ElementAccessExpressionNavigator.GetByArgument(argument);
			if (elementAccessExpression != null) {
				var indexer = elementAccessExpression.Reference.Resolve() as IIndexer;
				if (indexer == null)
					return null;
				return GetParameter(indexer.Parameters, elementAccessExpression.Arguments, argument);
			}
			IInvocationExpression invocationExp = InvocationExpressionNavigator.GetByArgument(argument);
			if (invocationExp != null) {
				// Delegate invocation is checked first, since such an expression has no method to
				// resolve.
				var delegateType = invocationExp.InvokedExpression.Type() as IDeclaredType;
				if (delegateType != null) {
					var delegateElement = delegateType.GetTypeElement() as IDelegate;
					if (delegateElement != null)
						return GetParameter(delegateElement.Parameters, invocationExp.Arguments, argument);
				}
				// Apart from delegates, only a call through a named reference is handled; any
				// other invoked expression gives null.
				var methodRefExp = invocationExp.InvokedExpression as IReferenceExpression;
				if (methodRefExp == null)
					return null;
				var method = methodRefExp.Reference.Resolve() as IMethod;
				if (method == null)
					return null;
				return GetParameter(method.Parameters, invocationExp.Arguments, argument);
			}
			IObjectCreationExpression objCreationExp = ObjectCreationExpressionNavigator.GetByArgument(argument);
			if (objCreationExp != null) {
				// ConstructorReference may be null, in which case the method falls through to
				// null.
				var reference = objCreationExp.ConstructorReference;
				if (reference != null) {
					var constr = reference.Resolve() as IConstructor;
					if (constr != null)
						return GetParameter(constr.Parameters, objCreationExp.Arguments, argument);
				}
			}
			return null;
		}
	}
}
