/*
 * A SimpleDeclaredType built from TypeFactory.VOID that is never a legal constant type; its
 * ToString adds "Void" in front of the base text.
 */
namespace JetBrains.MelbeTra.Psi.Impl
{
	internal class VoidType : SimpleDeclaredType
	{
		internal VoidType(PsiManager manager) : base(TypeFactory.VOID, manager)
		{}

		public override bool IsLegalConstantType()
		{
			return false;
		}

		public override string ToString()
		{
			return "Void" + base.ToString();
		}
	}
}
