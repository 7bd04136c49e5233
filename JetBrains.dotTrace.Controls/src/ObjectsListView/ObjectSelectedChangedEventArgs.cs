/*
 * Carries the previously and newly selected objects of one selection change, fixed at
 * construction. Nothing here checks either of them for null.
 */
using System;

namespace JetBrains.dotTrace.Controls.ObjectsListView {
    public class ObjectSelectedChangedEventArgs : EventArgs {
        readonly object newO;
        readonly object lastO;

        /// <summary>
        /// Takes the previous object first and the new one second.
        /// </summary>
        public ObjectSelectedChangedEventArgs(object lastO, object newO) {
            this.lastO = lastO;
            this.newO = newO;
        }

        public object NewSelectedObject {
            get { return newO; }
        }

        public object PrevSelectedObject {
            get { return lastO; }
        }
    }
}
