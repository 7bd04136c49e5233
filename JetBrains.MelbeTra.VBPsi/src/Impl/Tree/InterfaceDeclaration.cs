/*
 * Interface declaration node that answers its name, name range and renaming through VBImplUtil
 * helpers applied to its Name identifier child, and passes itself to VBImplUtil to collect its
 * member declarations.
 */
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
	internal class InterfaceDeclaration : JetBrains.MelbeTra.VB.Psi.Impl.Tree.InterfaceDeclarationStub, IResolveDeclaration
	{
		internal InterfaceDeclaration()
		{
		}

		public override string DeclaredName
		{
			get { return VBImplUtil.DeclaredName(this.Name); }
		}

		public override void SetName(string name)
		{
			VBImplUtil.ReplaceIdentifier(this.Name, name);
		}

		public override TextRange GetNameRange()
		{
			IVBIdentifierNode qualifier = this.Name;

			return VBImplUtil.GetNameRange(qualifier);
		}

		public override ITypeMemberDeclaration[] MemberDeclarations
		{
			get { return VBImplUtil.GetTypeMemberDeclarations(this); }
		}
	}
}
