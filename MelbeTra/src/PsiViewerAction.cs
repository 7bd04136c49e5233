/*
 * Shows the PSI viewer as a dialog over a model built from the context's "solution" entry. The
 * form is disposed once the dialog closes.
 */
using System;


using JetBrains.MelbeTra.Actions;

using JetBrains.MelbeTra.PsiViewer;

using DI=DevExpress.XtraTreeList.Nodes;
using DC=DevExpress;

using EnvDTE;


using JetBrains.MelbeTra.Services;

namespace MelbeTra
{
	internal class PsiViewerAction : JetBrains.MelbeTra.Actions.Action
	{
        public override string Description
		{
			get
			{
				return "Show PSI viewer window";
			}
		}

        public override bool IsAvailable(JetBrains.MelbeTra.Actions.IDataContext context)
        {
	        return true;
        }

        public override void Execute(JetBrains.MelbeTra.Actions.IDataContext invocationContext)
		{
			// If the context has no solution entry, the model receives null, because casting null
			// succeeds and the action is available everywhere.
			using(PsiViewerForm form = new PsiViewerForm(new PsiViewerModel((JetBrains.MelbeTra.ProjectModel.ISolution) invocationContext.GetData("solution"))))
			{
				form.ShowDialog(false);
			}		
		}
	}
}
