/*
 * Turns syntax tree elements into offset-based edits for one FileChangeManager and later applies
 * them to an element's text. Each append reads the node's tree text range: inserts before use its
 * start, inserts after use its end, and deletes use its start and length. Important appends and
 * every rewrite set a flag exposed by ChangeNeeded. Rewrites whose NeedWait is true are held in a
 * pending set and watched through their WaitUpdated event. When an update empties that set, the
 * adapter raises its own WaitUpdated.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Degenerator.FileChanges
{
    public class FileChangeManagerAdapter
    {
        private FileChangeManager myManager;
        public event NeedWaitChanges WaitUpdated;
        /// <summary>
        /// Set by any important append and never cleared by this class.
        /// </summary>
        private bool myIsChangeNeeded;

        readonly HashSet myWaitChanges = new HashSet();

        public FileChangeManagerAdapter()
        {
            myManager = new FileChangeManager();
        }

        /// <summary>
        /// Creates or overwrites the file with the element's rewritten text.
        /// </summary>
        public void CommitChanges(string fileName, IElement element)
        {
            using (System.IO.TextWriter tw = System.IO.File.CreateText(fileName))
            {
                string elementText = CommitChanges(element);
                tw.Write(elementText);
            }
        }

        /// <summary>
        /// The buffer is the element's text and the range gives its absolute offsets, so the
        /// manager's buffer[i - startOffset] indexing lines up. Changes outside the range are left
        /// out.
        /// </summary>
        public string CommitChanges(IElement element)
        {
            TextRange range = element.GetTreeTextRange();
            char[] buffer = element.GetText().ToCharArray();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            myManager.ApplyChangesToWriter(sb, buffer, range.StartOffset, range.EndOffset);
            return sb.ToString();
        }

        /// <summary>
        /// Overloads without isImportant treat the change as important.
        /// </summary>
        public void AppendInsertChangeBefore<T>(T element, string toInsert) where T : IElement
        {
            AppendInsertChangeBeforeNode(element.ToTreeNode(), toInsert, true);
        }

        public void AppendInsertChangeBefore<T>(T element, string toInsert, bool isImportant) where T : IElement
        {
            AppendInsertChangeBeforeNode(element.ToTreeNode(), toInsert, isImportant);
        }

        public void AppendInsertChangeBeforeNode<T>(T node, string toInsert) where T : ITreeNode
        {
            AppendInsertChangeBeforeNode(node, toInsert, true);
        }

        /// <summary>
        /// With isImportant false the insert is still recorded; only ChangeNeeded stays untouched.
        /// </summary>
        public void AppendInsertChangeBeforeNode<T>(T node, string toInsert, bool isImportant) where T : ITreeNode
        {
            if (isImportant)
                myIsChangeNeeded = true;
            TextRange range = node.GetTreeTextRange();
            myManager.AppendInsertChange(range.StartOffset, range.Length, toInsert);
        }

        public void AppendInsertChangeAfter<T>(T element, string toInsert) where T : IElement
        {
            AppendInsertChangeAfter(element, toInsert, true);
        }

        public void AppendInsertChangeAfter<T>(T element, string toInsert, bool isImportant) where T : IElement
        {
            AppendInsertChangeAfterNode(element.ToTreeNode(), toInsert, isImportant);
        }

        public void AppendInsertChangeAfterNode<T>(T node, string toInsert) where T : ITreeNode
        {
            AppendInsertChangeAfterNode(node, toInsert, true);
        }

        public void AppendInsertChangeAfterNode<T>(T node, string toInsert, bool isImportant) where T : ITreeNode
        {
            if (isImportant)
                myIsChangeNeeded = true;
            TextRange range = node.GetTreeTextRange();
            // The node's length goes along to order this insert against others ending at the same
            // offset.
            myManager.AppendInsertChange(range.EndOffset, range.Length, toInsert);
        }

        public void AppendDeleteChange<T>(T element) where T : IElement
        {
            AppendDeleteChange(element, true);
        }

        public void AppendDeleteChange<T>(T element, bool isImportant) where T : IElement
        {
            AppendDeleteChangeNode(element.ToTreeNode(), isImportant);
        }

        public void AppendDeleteChangeNode<T>(T node) where T : ITreeNode
        {
            AppendDeleteChangeNode(node, true);
        }

        public void AppendDeleteChangeNode<T>(T node, bool isImportant) where T : ITreeNode
        {
            if (isImportant)
                myIsChangeNeeded = true;
            TextRange range = node.GetTreeTextRange();
            myManager.AppendDeleteChange(range.StartOffset, range.Length);
        }

        /// <summary>
        /// Unlike the other appends, a rewrite always marks a change as needed, whatever its
        /// NeedWait.
        /// </summary>
        public void AppendOffsetAfterChange(OffsetAfterChange change)
        {
            myIsChangeNeeded = true;
            if (change.NeedWait)
            {
                myWaitChanges.Add(change);
                change.WaitUpdated += StateUpdate;
            }
            myManager.AppendAfterChange(change);
        }

        public bool NeedWaitChanges
        {
            get { return myWaitChanges.Count != 0; }
        }

        public bool ChangeNeeded
        {
            get { return myIsChangeNeeded; }
        }

        /// <summary>
        /// A change that still needs waiting stays in the set. Otherwise it is dropped, and the
        /// adapter's event fires only when that removal leaves nothing pending.
        /// </summary>
        private void StateUpdate(OffsetAfterChange change)
        {
            if (change.NeedWait)
            {
                myWaitChanges.Add(change);
                return;
            }
            myWaitChanges.Remove(change);
            if (myWaitChanges.Count == 0)
                FireWaitUpdate();
        }

        private void FireWaitUpdate()
        {
            if (WaitUpdated != null)
                WaitUpdated(this);
        }

        public int ChangesCount
        {
            get { return myManager.ChangesCount; }
        }
    }
}
