/*
 * Opens the go-to-by-name form with a file model whenever a solution is in the data context. The
 * model passes the base class's regex and limit, plus its check-box state, to
 * GotoFileActionHandler. It turns each returned name pair into a list item with the handler's node
 * type and opens the chosen file by its qualified text.
 */
using System.Collections;
using System.Text.RegularExpressions;
using JetBrains.MelbeTra.Util;
using IDE.Actions;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra;

namespace MelbeTra
{
  class GotoFileAction : Action
  {
    #region GotoFileModel

		public class GotoFileModel : GotoByNameModel
		{
			private GotoFileActionHandler myHandler;

			private bool myChecked;

			public GotoFileModel(GotoFileActionHandler handler)
			{
				myHandler = handler;
				// StartChecked is overridden to true, so myChecked begins checked.
				myChecked = StartChecked;
			}

			public override bool StartChecked
			{
				get { return true; }
			}

			public override string CheckBoxText
			{
				get { return ResourcesMessages.GetAllFiles(); }
			}

			public override void CheckBoxChecked(bool boxChecked)
			{
				myChecked = boxChecked;
			}

			protected override NameListItemDescriptor[] GetFilteredItems(Regex regex, int limit)
			{
				ArrayList qualifiedNames = new ArrayList();
				// The regex may be null when the typed pattern did not compile; limit is 50, set
				// by the base class.
				IList files = myHandler.GetFiles(regex, limit, myChecked);
				foreach (StringPair pair in files)
				{
					JetBrains.MelbeTra.UI.NodeType nodeType = myHandler.GetNodeType(pair);
					qualifiedNames.Add(new NameListItemDescriptor(pair, nodeType, false));
				}
				return (NameListItemDescriptor[]) qualifiedNames.ToArray(typeof(NameListItemDescriptor));
			}

			protected override void GotoSelectedItemInternal(NameListItemDescriptor selectedItem)
			{
				myHandler.GotoFile(selectedItem.QualifiedText);
			}

			public override string HeaderText
			{
				get { return ResourcesMessages.GetGotoFile(); }
			}
		}

    #endregion

    #region Overrides

    public override string Description
    {
      get { return ResourcesMessages.GetActionGotoFile(); }
    }

    public override bool IsAvailable(IDataContext context)
    {
      object mySolution = context.GetData("solution");
      return (mySolution != null);
    }
		
		public override void Execute(IDataContext invocationContext)
		{
			JetBrains.MelbeTra.Tips.TipsManager.Instance.FeatureIsUsed("GoToFile");
			// Each run builds a new model and handler.
			GotoByNameForm.GetInstance(
				new GotoFileModel(new GotoFileActionHandler())).Show();
		}
    #endregion
  }
}
