/*
 * Common contract of semantic elements: visiting, finding the containing file, type, member and
 * namespace, text and range, copying, validity, and data stored and read by Key.
 */
using System;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi
{
	public interface IElement : CSharp.ICSharpElement
	{
		void Accept(ElementVisitor visitor);
		PsiManager GetManager();
		IFile GetContainingFile();
		IReference[] GetReferences();
		ITypeDeclaration GetContainingTypeDeclaration();
		ITypeMemberDeclaration GetContainingTypeMemberDeclaration();
		INamespaceDeclaration GetContainingNamespaceDeclaration();
		void ProcessDescendants(IRecursiveElementProcessor processor);
		/// <summary>
		/// Links an element to its syntax node, the layer the interfaces ending in Node describe.
		/// </summary>
		ITreeNode ToTreeNode();
		
		IElement GetContainingElement(Type t, bool returnThis);
		/// <summary>
		/// The element's text and its range in the tree's text.
		/// </summary>
		string GetText();
		TextRange GetTreeTextRange();
		bool IsPhysical();
		IElement Copy();
		
		bool IsValid();
		
		void PutPersistentData(Key key, object val);
		
		object GetPersistentData(Key key);
	}
}
