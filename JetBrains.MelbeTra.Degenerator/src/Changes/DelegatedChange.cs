/*
 * A change whose edit is supplied as a callback: Do passes the stored element to the performer
 * given at construction, so a one-off edit can be queued like any other change.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;

namespace JetBrains.MelbeTra.Degenerator.Changes
{
    class DelegatedChange<T> :Change<T> where T : ICSharpElement
    {
        public delegate void ChangePerformer(T sourceElement);
        private readonly ChangePerformer performer;

        public DelegatedChange(T element,ChangePerformer performer) : base(element)
        {
            this.performer = performer;
        }

        public override void Do()
        {
            performer(Element);
        }
    }
}
