/*
 * Implements a variable declaration's name operations by handing its Name identifier to
 * VBImplUtil. That covers the bracket-stripped declared name, renaming the name token, and that
 * token's text range.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.VB.Psi.Impl;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
	internal class VariableDeclaration : VariableDeclarationStub, IResolveDeclaration
	{
		internal VariableDeclaration()
		{
		}

		public override string DeclaredName
		{
			get { return VBImplUtil.DeclaredName(Name); }
		}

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
