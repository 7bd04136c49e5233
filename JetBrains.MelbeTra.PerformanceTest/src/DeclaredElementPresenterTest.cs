/*
 * Builds one presenter with every display option turned on. It then times COUNT passes over all
 * short names in the project's declarations cache, formatting each element stored under each name.
 * Ticks spans all passes together, and the printed count is the number of elements per pass.
 */
using System;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.TestFramework;

namespace JetBrains.MelbeTra.PerformanceTests
{
	/// <summary>
	/// Formats every declared element in the project 20 times with every presenter option turned
	/// on.
	/// </summary>
	public class DeclaredElementPresenterTest : BasePerformanceTest
	{
		const int COUNT = 20;
		protected override void Run(IProject testProject)
		{
			DeclarationsCacheScope scope = DeclarationsCacheScope.ProjectScope(testProject, true);
			DeclaredElementPresenter presenter = new DeclaredElementPresenter();

			presenter.ShowAccessRights = true;
			presenter.ShowConstantValue = true;
			presenter.ShowEntityKind = EntityKindForm.FULL;
			presenter.ShowMemberContainer = MemberContainerStyle.FULL;
			presenter.ShowName = NameStyle.FULL;
			presenter.ShowNamespaceContainer = NamespaceContainerStyle.FULL;
			presenter.ShowParameterContainer = ParameterContainerStyle.FULL;
			presenter.ShowParameterNames = true;
			presenter.ShowParametersForDelegates = true;
			presenter.ShowParameterTypes = true;
			presenter.ShowModifiers = true;
			presenter.ShowType = TypeStyle.NAME;
			presenter.ShowTypeContainer = TypeContainerStyle.FULL;
			presenter.ShowTypesQualified = true;

			// The presenter and cache are set up before the clock starts, so only lookups and
			// formatting are timed.
			IDeclarationsCache cache = PsiManager.GetInstance(testProject.GetSolution()).GetDeclarationsCache(scope);

			this.Ticks = Environment.TickCount;
			int items = 0;
			for(int i = 0; i < COUNT; i++)
			{
				foreach (string name in cache.GetAllShortNames())
				{
					IDeclaredElementInfo[] elements = cache.GetElementsByShortName(name);
					foreach (IDeclaredElementInfo declaredElement in elements)
					{
						presenter.Format(declaredElement.GetDeclaredElement());
					}

					// Items counts elements across all passes, so dividing by COUNT gives the
					// number per pass.
					items += elements.Length;
				}
			}

			this.Ticks = Environment.TickCount - this.Ticks;

			// Integer division, so for example 3000 elements over 20 passes prints 150.
			Console.WriteLine(string.Format("Items: {0}", items/COUNT));
		}
	}
}
