/*
 * Handles a structure declaration's name and member list. Reading, renaming and locating the name
 * each pass the Name node to a VBImplUtil helper, and members are gathered from this node.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
	internal class StructureDeclaration : StructureDeclarationStub, IResolveDeclaration
	{
		internal StructureDeclaration()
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

		/// <summary>
		/// The member array is fetched through VBImplUtil on each access.
		/// </summary>
		public override ITypeMemberDeclaration[] MemberDeclarations => VBImplUtil.GetTypeMemberDeclarations(this);
	}
}
