/*
 * An immutable set of modal forms. AddForm and RemoveForm return new instances, which lets
 * Invocator replace its current state with a single assignment, and Dominates decides whether a
 * queued action may run.
 */
using System;
using System.Windows.Forms;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Shell
{
    public class ModalityState
    {
        private Form[] myForms;

        private ModalityState(Form[] forms)
        {
            myForms = forms;
        }

        public static ModalityState Current
        {
            get { return Invocator.CurrentModalityState; }
        }

        public ModalityState AddForm(Form form)
        {
            if (Contains(form))
                return this;

            // Adds the new form at the end, keeping the order of the existing forms.
            Form[] newForms = new Form[myForms.Length + 1];
            Array.Copy(myForms, newForms, myForms.Length);
            newForms[newForms.Length - 1] = form;

            return new ModalityState(newForms);
        }

        public ModalityState RemoveForm(Form form)
        {
            int i = Array.IndexOf(myForms, form);
            // The caller must pass a form that is present. Invocator checks Contains before
            // calling this.
            Logger.Assert(i >= 0);

            Form[] newForms = new Form[myForms.Length - 1];
            Array.Copy(myForms, newForms, i);
            // Example: for [A, B, C], removing B gives i = 1. A is copied, then C moves from index
            // 2 to index 1, giving [A, C].
            Array.Copy(myForms, i + 1, newForms, i, newForms.Length - i);

            return new ModalityState(newForms);
        }

        public bool Contains(Form form)
        {
            return Array.IndexOf(myForms, form) >= 0;
        }

        /// <summary>
        /// True when every form in other is also here. Anything dominates EMPTY, and EMPTY
        /// dominates only EMPTY.
        /// </summary>
        public bool Dominates(ModalityState other)
        {
            foreach (Form form in other.myForms)
            {
                if (!Contains(form))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The starting state that Invocator uses when no form is modal.
        /// </summary>
        public static ModalityState EMPTY = new ModalityState(new Form[0]);
    }
}
