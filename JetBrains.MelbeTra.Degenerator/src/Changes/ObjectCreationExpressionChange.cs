/*
 * Points an object creation expression at a different type element and then strips its type
 * argument list, so a generic construction ends up naming the mapped type with no type arguments.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;

namespace JetBrains.MelbeTra.Degenerator.Changes
{
	class ObjectCreationExpressionChange : Change<IObjectCreationExpression>
	{
		#region Private members

		private ITypeElement myMappedTypeElement;

		#endregion

		#region Public members

		public ObjectCreationExpressionChange(IObjectCreationExpression expression, ITypeElement mappedTypeElement)
			: base(expression)
		{
			myMappedTypeElement = mappedTypeElement;
		}

		public override void Do()
		{
			Element.TypeReference.BindTo(myMappedTypeElement);
			IReferenceNameNode referenceName = (IReferenceNameNode)Element.TypeName.ToTreeNode();
			// Type arguments are removed only after rebinding; the type name node must be a
			// reference name node, or the cast above throws an InvalidCastException.
			referenceName.SetTypeArgumentList(null);
		}

		#endregion
	}
}
