using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Util;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
	/// <summary>
	/// Local variable node whose name is the identifier child.
	/// </summary>
	internal class LocalVariableDeclaration : LocalVariableDeclarationStub, IResolveDeclaration
	{
		internal LocalVariableDeclaration()
		{
		}

		public override DeclaredElementType GetElementType()
		{
			return ResolveElementType.VARIABLE;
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
	}
}
