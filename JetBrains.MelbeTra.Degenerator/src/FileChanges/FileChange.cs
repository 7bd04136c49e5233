/*
 * Holds simple change records and a manager that commits each adapter's pending changes to an
 * output file. ApplyChange commits at once when the adapter is not waiting on changes. Otherwise
 * it remembers the file and output per adapter and listens to the adapter's WaitUpdated event. It
 * commits and drops the entry on the first update after NeedWaitChanges turns false.
 */
using System.Collections.Generic;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Degenerator.FileChanges
{
    class FileChange
    {
        /// <summary>
        /// Position where the change applies.
        /// </summary>
        protected int myOffset;
        public FileChange(int myOffset)
        {
            this.myOffset = myOffset;
        }

        public int Offset
        {
            get { return myOffset; }
        }
    }
    class DeleteFileChange:FileChange
    {
        /// <summary>
        /// Number of characters removed from Offset.
        /// </summary>
        private int myLength;
        public DeleteFileChange(int offset, int length):base(offset)
        {            
            myLength=length;           
        }

        public int Length
        {
            get { return myLength; }
        }
    }

    public class FileChangeApplyManager
    {
        private struct Item
        {
            public readonly IElement Element;
            public readonly string OutputFile;

            public Item(IElement element,string outputFileName)
            {
                Element = element;
                OutputFile = outputFileName;
            }

            public void CommitChanges(FileChangeManagerAdapter adapter)
            {
                adapter.CommitChanges(OutputFile, Element);
            }
        }

        /// <summary>
        /// One pending commit per adapter; a second ApplyChange on a still-waiting adapter replaces
        /// the first entry.
        /// </summary>
        private Dictionary<FileChangeManagerAdapter, Item> myAdapterRunInfos = new Dictionary<FileChangeManagerAdapter, Item>();

        private void ProcessItem(FileChangeManagerAdapter adapter, Item item)
        {
            if (!adapter.NeedWaitChanges)
            {
                item.CommitChanges(adapter);
                return;
            }

            // Each call also subscribes again, so after two calls one update runs WaitChanged
            // twice: the first run commits and removes the entry, the second finds nothing.
            myAdapterRunInfos[adapter] = item;
            // The handler is never removed after the commit, so later updates will find no entry
            // and are ignored.
            adapter.WaitUpdated += WaitChanged;
        }

        private void WaitChanged(FileChangeManagerAdapter adapter)
        {            
            Item item;
            // An update while the adapter still needs to wait does nothing, leaving the entry for
            // a later update.
            if (!adapter.NeedWaitChanges && myAdapterRunInfos.TryGetValue(adapter, out item))
            {
                item.CommitChanges(adapter);
                myAdapterRunInfos.Remove(adapter);
            }
        }

        public void ApplyChange(FileChangeManagerAdapter adapter, IElement file, string outputFile)
        {
            Item item = new Item(file, outputFile);
            ProcessItem(adapter, item);
        }
    }
}
