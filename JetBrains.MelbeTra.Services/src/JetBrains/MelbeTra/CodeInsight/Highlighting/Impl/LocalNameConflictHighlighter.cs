/*
 * Reports duplicate local variable and label names within one function declaration.
 * CheckFunctionDeclaration resets two name tables, handles the declaration node itself, then walks
 * all descendants. Each local scope or block entered adds its variables or labels by short name,
 * and leaving it removes the entries it added, so a name stays in a table only while its scope is
 * open. A name that is already present produces a pair of diagnostics on the two declarations.
 */
using System.Collections;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl
{

	internal class LocalNameConflictHighlighter : IRecursiveElementProcessor
	{
		private AbstractErrorStage myStage;

		/// <summary>
		/// Short name to the variable first visible under it; rebuilt for each function checked.
		/// </summary>
		private Hashtable myVariableByName;

		private Hashtable myLabelByName;

		public LocalNameConflictHighlighter(AbstractErrorStage stage)
		{
			myStage = stage;
		}

		public void CheckFunctionDeclaration(IFunctionDeclaration declaration)
		{
			myVariableByName = new Hashtable();
			myLabelByName = new Hashtable();

			ProcessBeforeInterior(declaration);

			declaration.ProcessDescendants(this);
		}

		public bool InteriorShouldBeProcessed(IElement element)
		{
			return true;
		}

		public bool ProcessingIsFinished
		{
			get
			{
				return false;
			}
		}

		public void ProcessBeforeInterior(IElement element)
		{
			if(element is ILocalScope)
			{
				foreach(IVariable variable in ((ILocalScope) element).LocalVariables)
				{
					string name = variable.ShortName;
					IVariable var2 = (IVariable) myVariableByName[name];

                    if (var2 == null)
                    {
                        // Only the first variable with a name enters the table; a duplicate does
                        // not replace it.
                        myVariableByName[name] = variable;
                    }
                    else
					{
						IDeclaration[] declarations1 = variable.GetDeclarations();

						// A variable without declarations is not reported. If only the earlier
						// entry lacks declarations, just the new one gets an error.
						if(declarations1.Length != 0)
						{
							IDeclaration decl1 = declarations1[0];
							
							IDeclaration[] declarations2 = var2.GetDeclarations();
							if(declarations2.Length > 0)
							{
								IDeclaration decl2 = declarations2[0];
								// The later declaration gets the error and the earlier one the
								// warning form. For example, start offsets 40 and 120 put the
								// error on the one at 120.
								if(decl1.ToTreeNode().GetStartOffset() < decl2.ToTreeNode().GetStartOffset())
								{
									myStage.AddError(new Error.DuplicateLocalVariableNameError(decl2, var2));
									myStage.AddError(new Error.DuplicateLocalVariableNameWarningError(decl1, variable));
								}else
								{
									myStage.AddError(new Error.DuplicateLocalVariableNameWarningError(decl2, var2));
									myStage.AddError(new Error.DuplicateLocalVariableNameError(decl1, variable));
								}
							}
							else
							{
								myStage.AddError(new Error.DuplicateLocalVariableNameError(decl1, variable));
							}
						}
					}
				}
			}

			if(element is IBlock)
			{
				foreach(ILabel label in ((IBlock) element).Labels)
				{
					string name = label.ShortName;
					ILabel label2 = (ILabel) myLabelByName[name];

					if(label2 == null)
					{
						myLabelByName[name] = label;
					}
					else
					{
						IDeclaration decl1 = label.GetDeclarations()[0];
						IDeclaration decl2 = label2.GetDeclarations()[0];
						
						// Labels follow the same rule: the later declaration gets the error, the
						// earlier one the warning.
						if(decl1.ToTreeNode().GetStartOffset() < decl2.ToTreeNode().GetStartOffset())
						{
							myStage.AddError(new Error.DuplicateLabelNameError(decl2, label2));
							myStage.AddError(new Error.DuplicateLabelNameWarningError(decl1, label));
						}else
						{
							myStage.AddError(new Error.DuplicateLabelNameWarningError(decl2, label2));
							myStage.AddError(new Error.DuplicateLabelNameError(decl1, label));
						}
					}
				}
			}
		}

		public void ProcessAfterInterior(IElement element)
		{
			if(element is IBlock)
			{
				foreach(ILabel label in ((IBlock) element).Labels)
				{
					string name = label.ShortName;

					// Only the entry this scope added is removed, so a duplicate that never
					// entered the table leaves the outer name in place.
					if(myLabelByName[name] == label)
					{
						myLabelByName.Remove(name);
					}
				}
			}

			if(element is ILocalScope)
			{
				foreach(IVariable variable in ((ILocalScope) element).LocalVariables)
				{
					string name = variable.ShortName;
					if(myVariableByName[name] == variable)
					{
						myVariableByName.Remove(name);
					}
				}
			}
		}
	}
}
