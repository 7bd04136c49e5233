/*
 * List models for the go-to-inheritors popup, both sorted on construction. The delegate model
 * passes an extra true flag to GotoBaseModel; the other keeps the immediate inheritors or
 * implementations in a set and shows those descriptors in bold.
 */
using System.Collections;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra;

namespace MelbeTra
{
	internal class GotoInheritorsOfDelegateModel : GotoBaseModel
	{
		public GotoInheritorsOfDelegateModel(object[] elements, string caption)
			: base(elements, caption, true)
		{
			Sort();
		}
	}

  internal class GotoInheritorsModel : GotoBaseModel
  {
    private HashSet myImmediateInheritors;

    public GotoInheritorsModel(object[] elements, string caption, ICollection immediateInheritors)
      : base(elements, caption)
    {
      // The set is built only when a collection is given.
      if (immediateInheritors != null)
        myImmediateInheritors = new HashSet(immediateInheritors);
      Sort();
    }

    protected override NameListItemDescriptor MakeDescriptor(IOverridableMember overridableMember)
    {
      NameListItemDescriptor item = base.MakeDescriptor(overridableMember);
      // Bold marks a member found among the immediate implementations.
      item.IsBold = myImmediateInheritors.Contains(overridableMember);
      return item;
    }

    protected override NameListItemDescriptor MakeDescriptor(ITypeElement typeElement)
    {
      NameListItemDescriptor item = base.MakeDescriptor(typeElement);
      item.IsBold = myImmediateInheritors.Contains(typeElement);
      return item;
    }
  }
}
