
/*
 * Finds the label statement that declares a given label. The label's parent must be a
 * LabelStatementStub that holds it under the CSHARP_LABEL_NAME role; in every other case,
 * including a null input, the method returns null.
 */
namespace JetBrains.MelbeTra.Psi
{
	public sealed class LabelStatementNavigator
	{
		private LabelStatementNavigator()
		{
		}

		public static ILabelStatement GetByLabel(ILabelDeclaration param)
		{
			if (param == null)
				return null;
			Psi.Impl.Tree.CompositeElement target = (Psi.Impl.Tree.CompositeElement) param;
			if (target.parent is Psi.Impl.Tree.LabelStatementStub) 
			{
				if (target.parent.GetChildRole(target) != Psi.Impl.Tree.ChildRole.CSHARP_LABEL_NAME)
					return null;
				target = target.parent;
			}
			else
				return null;
			return (ILabelStatement) target;
		}
	}
}
