/*
 * Gives a type parameter declaration its name handling: reading, replacing and finding the
 * identifier's range each pass the Name node to the matching VBImplUtil helper.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
	internal class TypeParameterDeclaration : TypeParameterDeclarationStub
	{
		internal TypeParameterDeclaration()
		{
		}

		public override string DeclaredName => VBImplUtil.DeclaredName(Name);
		public override void SetName(string name)
		{
			VBImplUtil.ReplaceIdentifier(Name, name);
		}
		public override TextRange GetNameRange()
		{
			return VBImplUtil.GetNameRange(Name);
		}
	}
}
