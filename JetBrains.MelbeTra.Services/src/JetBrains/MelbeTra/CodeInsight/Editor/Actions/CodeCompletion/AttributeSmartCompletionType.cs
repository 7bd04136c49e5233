/*
 * Collects smart-completion items for the classes the finder reports as inheritors of the
 * predefined Attribute type. The search covers that type's accessibility domain together with the
 * solution's libraries, and each class found is wrapped as an attribute lookup item.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion
{
	public class AttributeSmartCompletionType : ISmartCompletionType
	{
		public AttributeSmartCompletionType()
		{
		}

		public IList GetResult(SmartCodeCompletionContext smartCodeCompletionContext)
		{
			IList result = new ArrayList();

			ISolution solution = smartCodeCompletionContext.TreeNode.ToElement().GetManager().Solution;
			ITypeElement attrType = Predefined.GetInstance(solution).Type.Attribute.GetTypeElement();
			// The assert states that the predefined Attribute type must resolve before the
			// inheritor search uses it.
			Logger.Assert(attrType != null, "Attribute class cannot be found");

			FindResultConsumer consumer = new FindResultConsumer();
			IFinder finder = PsiManager.GetInstance(solution).Finder;
			finder.FindInheritors(attrType, attrType.GetAccessibilityDomain().Union(SearchDomainFactory.CreateLibrariesDomain(solution)), consumer, NullProgressIndicator.INSTANCE);
			object[] classes = consumer.GetResults();
			// Each finder result is cast to IClass, so the results are expected to be classes.
			foreach (IClass attributeClass in classes)
			{
				result.Add(CodeCompletionResultItemFactory.CreateAttributeItem(new DeclaredElementInfo(attributeClass), smartCodeCompletionContext));
			}

			return result;
		}
	}
}
