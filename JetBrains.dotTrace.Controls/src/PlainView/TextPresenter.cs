/*
 * Builds the single line of text shown for a tree item in the plain view. The tree root gets an
 * empty string. An InfoContainer or SnapshotMetaNode gets its function signature. An InfoContainer
 * also gets its time and call statistics appended.
 */
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;

namespace JetBrains.dotTrace.Controls.PlainView
{
    using JetBrains.dotTrace.SnapShotTree;
    using JetBrains.dotTrace.SnapshotManagement;
    using global::Utils.TreeHelper;

    public class TextPresenter : ITreeTextPresenter
    {
        private IAbstractTreeStructure myStructure;
        /// <summary>
        /// Numeric format for times, giving three decimals: 1.23456 becomes "1.235". The decimal
        /// separator follows the current thread culture.
        /// </summary>
        private string                 myTimeFormat = "0.000";

        public TextPresenter(IAbstractTreeStructure structure)
        {
            myStructure = structure;
        }
        
        public string GetText(object item)
        {
            // The root stands for no function, so it has no label.
            if (item == myStructure.Root)
                return "";

            InfoContainer infoContainer = item as InfoContainer;
            SnapshotMetaNode metaNodoItem = item as SnapshotMetaNode;	

            // one of ... format test id;
            FunctionSignature id = null;
            if ( metaNodoItem != null )
            {
                ProfData profData = metaNodoItem.ProfData;
                id = profData.Signature;
            }

            // This check runs after the meta-node check, so an InfoContainer's own signature wins.
            if ( infoContainer != null )
            {
                id = infoContainer.mySignature;
            }

            // For return type "void", namespace "A", class "B", function "F" and parameters "int",
            // this gives "void A.B.F(int)". An empty namespace drops the prefix, giving "void
            // B.F(int)".
            string result = id.ReturnType + " " + (id.NamespaceName == "" ? "": id.NamespaceName + ".") + id.ClassName + "." + id.FunctionName + "(" + id.Parameters + ")";
            if ( id.InterfaceName != "" )
            {
                result += "   (from " + id.InterfaceName + ")";
            }
            result += "   ";

            if ( infoContainer != null )
            {
                result += "Time = " + infoContainer.myTotalTime.ToString(myTimeFormat) + " sec ";
                result += "OwnTime = " + infoContainer.myOwnTime.ToString(myTimeFormat) + " sec ";
                result += "Calls = " + infoContainer.myCalls.ToString() + " ";
                result += "Rec Calls = " + infoContainer.myRecCalls.ToString() + " ";
            }

            return result;
        }
    }
}
