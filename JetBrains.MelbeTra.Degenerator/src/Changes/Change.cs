/*
 * Base for a deferred edit on one C# element: the target is captured at construction, and each
 * subclass applies its edit when Do is called.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;

namespace JetBrains.MelbeTra.Degenerator.Changes
{
    public abstract class Change<T> : IChange where T : ICSharpElement
    {
        #region Private members

        private T element;

        #endregion

        #region Public members

        public abstract void Do();

        public Change(T element)
        {
            this.element = element;
        }

		/// <summary>
		/// Exposes the target as a plain ICSharpElement through the IChange interface, while the
		/// public Element property keeps the typed form.
		/// </summary>
		ICSharpElement IChange.Element
		{
			get { return element; }
		}

		public T Element
		{
			get { return element; }
		}

		#endregion
	}
}
