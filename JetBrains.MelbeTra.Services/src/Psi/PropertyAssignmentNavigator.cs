
/*
 * Climbs from an assigned value to the property assignment that holds it, one parent level up;
 * anything else returns null.
 */
namespace JetBrains.MelbeTra.Psi
{
	public sealed class PropertyAssignmentNavigator
	{
		private PropertyAssignmentNavigator()
		{
		}

		/// <summary>
		/// Only the assigned value, the second operand slot, matches.
		/// </summary>
		public static IPropertyAssignment GetBySource(IExpression param)
		{
			if (param == null)
				return null;
			// The cast throws for input that is not a CompositeElement instead of returning null.
			Psi.Impl.Tree.CompositeElement target = (Psi.Impl.Tree.CompositeElement) param;
			if (target.parent is Psi.Impl.Tree.PropertyAssignmentStub) 
			{
				if (target.parent.GetChildRole(target) != Psi.Impl.Tree.ChildRole.CSHARP_OP2)
					return null;
				target = target.parent;
			}
			else
				return null;
			return (IPropertyAssignment) target;
		}
	}
}
