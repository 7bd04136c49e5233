/*
 * A placeholder instruction that does nothing. It counts as matching code only once at least one
 * element has been added, and CodeElements returns a new array on each call.
 */
using System.Collections;

namespace JetBrains.MelbeTra.Psi.ControlFlow.Impl
{
  internal class EmptyInstruction : SimpleInstruction
  {
    ArrayList myElements = new ArrayList();

    public void AddCodeElement(IElement codeElement)
    {
      myElements.Add(codeElement);
    }

    public override bool CorrespondsToCodeElement { get { return myElements.Count > 0; } }

    public override IElement[] CodeElements { get { return (IElement[])myElements.ToArray(typeof(IElement)); } }

    public override string ToString()
    {
      return "EMPTY";
    }
  }
}
