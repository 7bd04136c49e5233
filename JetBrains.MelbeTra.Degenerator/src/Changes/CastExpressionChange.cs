/*
 * Rewrites an expression into an explicit cast to a stored type, replacing the original node in
 * the syntax tree when Do runs.
 */
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Degenerator.Changes
{
	public class CastExpressionChange : Change<IExpression>
	{
		#region Private members

		private IType myCastingType;

		#endregion

		#region Public members

		public CastExpressionChange(IExpression expression, IType castingType) : base(expression)
		{
			this.myCastingType = castingType;
		}

		public override void Do()
		{
			// The template puts the casting type at $1 and the original expression at $0, so an
			// expression x cast to T becomes ( T )x.
			ICastExpression castExpression = (ICastExpression)Element.GetManager().ElementFactory.CreateExpression("( $1 )$0", Element, myCastingType);
			Element.ReplaceBy(castExpression);
		}

		#endregion
	}
}
