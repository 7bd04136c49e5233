/*
 * Builds the single line of text shown for each snapshot node when the call tree is written out as
 * text. TreeTextPresenter starts every line with the node's share of the root time and adds
 * milliseconds. TreeTextPresenterWithoutTime drops both. In each class, named nodes, thread nodes
 * and function nodes get their own layout.
 */
using System;
using JetBrains.dotTrace.SnapShotTree;
using JetBrains.dotTrace.Utils;
using Utils.TreeHelper;

namespace JetBrains.dotTrace.Controls.CalleeTree
{
    public class TreeTextPresenter : ITreeTextPresenter
    {
        private float myTimeInRoot;
        private string myTimeFormat;

        public TreeTextPresenter(CalleeTreeStructure structure)
        {
            // The root time is read once and is also used to pick a time format that suits its
            // size.
            myTimeInRoot = ((SnapshotMetaNode)structure.Root).ProfData.Time;
            myTimeFormat = TimeFormatCalculater.CalculateTimeFormat(myTimeInRoot);
        }

        #region Implementation of ITreeTextPresenter
        public string GetText(object o)
        {
            string s;
            SnapshotMetaNode node = (SnapshotMetaNode)o;
            float timeInNode = node.ProfData.Time;
            // Example: a node with 0.25 s under a root with 1.0 s gives 0.25, which the "P" format
            // prints as a percentage. A zero root time yields Infinity, or NaN for 0/0, and is
            // then shown as 100%.
            float precent = timeInNode / myTimeInRoot;
            if (Single.IsInfinity(precent) || Single.IsNaN(precent))
            {
                precent = 1;
            }
            string prec = precent.ToString("P");
            if (node.Name != null)
            {
                s = prec + "   " + node.Name;
                // Times are stored in seconds, so 0.25 becomes 250 ms.
                s = s + "  -  " + (1000d * node.ProfData.Time).ToString(myTimeFormat) + " ms";
            }
            else if (node.ProfData.Signature.IsThread)
            {
                string name = SSNodeHelper.GetThreadShortName(node);
                s = prec + "   " + name;
                s = s + "  -  " + (1000d * node.ProfData.Time).ToString(myTimeFormat) + " ms";
            }
            else
            {
                FunctionSignature signature = node.ProfData.Signature;
                // Constructors are prefixed with their class, because the function name alone does
                // not say which type is built.
                s = prec + "   " + (signature.IsConstructor ? signature.ClassName + "." + signature.FunctionName : signature.FunctionName);
                // An asterisk after the time marks a node whose TimeIsValid is false. The line
                // then gives the call count and the fully qualified name.
                s = s + "  -  "
                    + (1000d * node.ProfData.Time).ToString(myTimeFormat) + (node.ProfData.TimeIsValid ? "" : "*") + " ms"
                    + "  -  " + PluralHelper.Calls(node.ProfData.NumberOfCalls) + "  -  " + signature.NamespaceName;
                // The dot is added only for a non-empty namespace, so a class with no namespace
                // does not start with ".".
                if (signature.NamespaceName != "") s = s + ".";
                s = s + signature.ClassName + "." + signature.FunctionName;
                s = s + "(" + signature.Parameters + ")";
                if (signature.InterfaceName != "") s = s + "   (from " + signature.InterfaceName + ")";
            }
            return s;
        }
        #endregion
    }

    public class TreeTextPresenterWithoutTime : ITreeTextPresenter
    {
        #region ITreeTextPresenter Members

        /// <summary>
        /// Same layout without percentage and time. Thread nodes read just "thread", and no
        /// interface suffix is added, but the validity asterisk still sits between the separators.
        /// </summary>
        public string GetText(object o)
        {
            string s;
            SnapshotMetaNode node = (SnapshotMetaNode)o;
            if (node.Name != null)
            {
                s = node.Name;
            }
            else
            {
                if (node.ProfData.Signature.IsThread)
                {
                    s = "thread";
                }
                else
                {
                    FunctionSignature signature = node.ProfData.Signature;
                    s = signature.IsConstructor ? (signature.ClassName + "." + signature.FunctionName) : signature.FunctionName;
                    s = s + "  -  "
                        + (node.ProfData.TimeIsValid ? "" : "*") + "  -  " + PluralHelper.Calls(node.ProfData.NumberOfCalls) + "  -  " + signature.NamespaceName;
                    if (signature.NamespaceName != "") s = s + ".";
                    s = s + signature.ClassName + "." + signature.FunctionName;
                    s = s + "(" + signature.Parameters + ")";
                }
            }
            return s;
        }

        #endregion
    }
}
