/*
 * Cached VB delegate type element. Its parameters are read from the VBDelegatePart attached to it.
 * The nested collector walks the delegate's type parts and picks out the part whose
 * DeclaredElement is this delegate. Parameters and GetParameterIndex both run that search again on
 * every call, then walk the part's child sequence from FirstChild.
 */
using System;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Impl.Caches;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.VB.Psi;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Caches
{
	[Serializable]
	internal class VBDelegate : VBTypeElement, IDelegate
	{
		/// <summary>
		/// Implements ICachedElementProcessor so VisitTypeParts can feed it each cached declaration
		/// in turn. It is private, so GetTypePart is the only way to run it.
		/// </summary>
		private class DelegatePartCollector : ICachedElementProcessor
		{
			private VBDelegatePart myResult;
			private VBDelegate myDeclaredElement;

			DelegatePartCollector(VBDelegate declaredElement)
			{
				myDeclaredElement = declaredElement;
			}

			public void Process(CachedDeclarationBase cachedCompositeBase)
			{
				// Matching is by reference to the owning delegate, and a later match overwrites an
				// earlier one, so the last matching part visited wins. myResult stays null if none
				// matches.
				if (cachedCompositeBase.DeclaredElement == myDeclaredElement)
					myResult = cachedCompositeBase as VBDelegatePart;
			}

			public static VBDelegatePart GetTypePart(VBDelegate vbDelegate)
			{
				// A fresh collector is made for each lookup, so no result carries over between
				// calls.
				DelegatePartCollector processor = new DelegatePartCollector(vbDelegate);
				vbDelegate.VisitTypeParts(processor, false);
				return processor.myResult;
			}
		}

		public VBDelegate(string fullName, ProjectModel.IProject project, CacheKey key)
			: base(fullName, project, key)
		{
		}

		public override DeclaredElementType GetElementType()
		{
			return VBDeclaredElementType.DELEGATE;
		}

		public override void Accept(DeclaredElementVisitor visitor)
		{
			visitor.VisitDelegate(this);
		}

		public override IValue ToValue(ProjectModel.LanguageType language)
		{
			return null;
		}

		public override string ToString()
		{
			return "Delegate(qualifiedName:" + QualifiedName + ")";
		}

		/// <summary>
		/// This is recomputed on every access with no caching, so each Parameters or
		/// GetParameterIndex call pays for a full visit of the type parts.
		/// </summary>
		VBDelegatePart TypePart
		{
			get { return DelegatePartCollector.GetTypePart(this); }
		}
		#region Implementation of IInvocable

		public IParameter[] Parameters
		{
			// Parameters are collected in their sequence order among the part's children, starting
			// at FirstChild.
			get { return CachedElementUtil.CollectParametersInSequence(TypePart.FirstChild); }
		}

		public IType ReturnType
		{
			get { throw new NotImplementedException(); }
		}

		public InvocableSignature GetSignature(ISubstitution substitution)
		{
			return new InvocableSignature(this, substitution);
		}

		public int GetParameterIndex(IParameter parameter)
		{
			// The index comes from the same child sequence that Parameters walks, so the two stay
			// consistent.
			return CachedElementUtil.GetParameterIndexInSequence(TypePart.FirstChild, parameter);
		}

		public IInvocable ToInvocable(ProjectModel.LanguageType languageType)
		{
			return null;
		}

		#endregion

		#region IDeclaredElement Members


		public IType Type
		{
			get { throw new NotImplementedException(); }
		}

		#endregion
	}
}
