/*
 * Adds member completions when a qualifier resolves to a variable whose type name equals the
 * qualifier's name, as in a property Color of type Color. The members of that type pass through
 * IsNamedElementFilter, an access-rights filter and StaticObjectMethodsFilter. They are then
 * merged into the results, skipping any item whose typed name is already present.
 */
using System.Collections;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions
{
	public class PropertyNameSameToTypeRule : IRule
	{
		/// <summary>
		/// The rule holds no state, so one shared instance serves all callers and the constructor
		/// is private.
		/// </summary>
		public static readonly PropertyNameSameToTypeRule INSTANCE = new PropertyNameSameToTypeRule();

		private PropertyNameSameToTypeRule()
		{
		}

		public bool IsApplicable(CodeCompletionContext context)
		{
			IReference qualifier = GetQualifier(context);
			if (qualifier == null)
				return false;

			IVariable variable = qualifier.Resolve() as IVariable;
			if (variable != null)
			{
				// Compared with Equals, so the match is case-sensitive.
				if (variable.Type.PresentableName.Equals(qualifier.GetName()))
					return true;
			}
			
			return false;
		}

		private IReference GetQualifier(CodeCompletionContext context)
		{
			// Only qualifiable references have a qualifier; any other reference, or no reference,
			// gives null.
			if (context.Reference == null)
				return null;

			if (context.Reference is JetBrains.MelbeTra.Psi.Resolve.IQualifiableReference)
			{
				JetBrains.MelbeTra.Psi.Resolve.IQualifiableReference reference = (JetBrains.MelbeTra.Psi.Resolve.IQualifiableReference) context.Reference;
				return reference.GetQualifier() as IReference;
			}

			return null;
		}


		public void Apply(CodeCompletionContext context, IList result)
		{
			IReference qualifier = GetQualifier(context);
			// The cast and the dereference assume IsApplicable returned true for the same context.
			IVariable variable = (IVariable) qualifier.Resolve();
			IDeclaredType type = variable.Type as IDeclaredType;
			if (type == null)
				return;

			ITypeElement typeElement = type.GetTypeElement();
			if (typeElement == null)
				return;

			ISymbolTable table = ResolveUtil.CreateSymbolTableByTypeElement(typeElement);
			IAccessContext accessContext = context.Reference.GetAccessContext();
			table = new MultipleFilterSymbolTable(table, new ISymbolFilter[] {
				IsNamedElementFilter.INSTANCE, new AccessRightsFilter(accessContext), new StaticObjectMethodsFilter(accessContext)});

			ArrayList codeCompletionResult = new ArrayList();
			CodeCompletionHandler.FillResultForSymbolTable(table, context,
				codeCompletionResult, CodeCompletionController.Instance.ShowSignatures );
			
			// Duplicates are judged by TypeInName, and an item already in the result is kept over
			// a new one with the same typed name.
			foreach (ILookupItem item in codeCompletionResult)
			{
				bool resultExists = false;
				foreach (ILookupItem existingItem in result)
				{
					if (existingItem.TypeInName.Equals(item.TypeInName))
					{
						resultExists = true;
						break;
					}
				}
			
				if (!resultExists)
					result.Add(item);
			}
		}
	}
}
