using System;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;

namespace JetBrains.MelbeTra.PsiViewer
{
    public partial class FindModel
    {
        /// <summary>
        /// A node matches when the text it shows holds the text to find, in any case unless MatchCase.
        /// </summary>
        private static bool MatchWithNode(IAbstractTreeNode node, FindArgs args) {
            IPresentableTreeNode presentable = node as IPresentableTreeNode;
            if (presentable == null || presentable.RichText == null)
                return false;
            return presentable.RichText.Text.IndexOf(args.TextToFind, args.MatchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
