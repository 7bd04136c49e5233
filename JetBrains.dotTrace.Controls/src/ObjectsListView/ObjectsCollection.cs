/*
 * Wraps an ArrayList behind IList and raises the internal CollectionChanged event after each
 * mutating call, so code in the same assembly can react to edits. Reads, lookups and enumeration
 * pass straight through without raising anything. The event fires only after the inner call
 * returns, so a call that throws, such as one with an out-of-range index, raises no event.
 */
using System;
using System.Collections;

namespace JetBrains.dotTrace.Controls.ObjectsListView {
    public class ObjectsCollection : IList {
        ArrayList myCollection = new ArrayList();

        #region event

        internal event EventHandler CollectionChanged;

        /// <summary>
        /// Sends no details of the change, so handlers must inspect the collection themselves to
        /// learn what happened.
        /// </summary>
        protected void RaiseCollectionChanged() {
            if (CollectionChanged != null) {
                CollectionChanged(this, new EventArgs());
            }
        }

        #endregion

        #region ICollection Members

        public bool IsSynchronized {
            get { return myCollection.IsSynchronized; }
        }

        public int Count {
            get { return myCollection.Count; }
        }

        public void CopyTo(Array array, int index) {
            myCollection.CopyTo(array, index);
        }

        public object SyncRoot {
            get { return myCollection.SyncRoot; }
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Changing the list while enumerating makes the ArrayList enumerator throw on its next
        /// move.
        /// </summary>
        public IEnumerator GetEnumerator() {
            return myCollection.GetEnumerator();
        }

        #endregion

        #region IList Members

        public bool IsReadOnly {
            get { return false; }
        }

        public object this[int index] {
            get { return myCollection[index]; }
            // Replacing an item also counts as a change and raises the event.
            set {
                myCollection[index] = value;
                RaiseCollectionChanged();
            }
        }

        public void RemoveAt(int index) {
            myCollection.RemoveAt(index);
            RaiseCollectionChanged();
        }

        public void Insert(int index, object value) {
            myCollection.Insert(index, value);
            RaiseCollectionChanged();
        }

        /// <summary>
        /// Raises the event even when the value was absent and nothing was removed.
        /// </summary>
        public void Remove(object value) {
            myCollection.Remove(value);
            RaiseCollectionChanged();
        }

        public bool Contains(object value) {
            return myCollection.Contains(value);
        }

        /// <summary>
        /// Fires even if the list was already empty.
        /// </summary>
        public void Clear() {
            myCollection.Clear();
            RaiseCollectionChanged();
        }

        public int IndexOf(object value) {
            return myCollection.IndexOf(value);
        }

        /// <summary>
        /// Returns the index the ArrayList gave the new item, which equals the Count before the
        /// add.
        /// </summary>
        public int Add(object value) {
            int result = myCollection.Add(value);
            RaiseCollectionChanged();
            return result;
        }

        public bool IsFixedSize {
            get { return myCollection.IsFixedSize; }
        }

        #endregion
    }
}
