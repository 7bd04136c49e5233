/*
 * Symbol filter for parameter info that drops a constructor from the candidates when the element
 * sits in that same constructor's initializer, so a this(...) call inside a constructor does not
 * offer the constructor it is written in.
 */
using System;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Resolve;
#pragma warning disable 1591
namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions
{
	public class ParameterInfoFilter : SimpleSymbolFilter
	{
		IElement myElement;
		public ParameterInfoFilter(IElement element)
		{
			myElement = element;
		}

		public override bool Accepts(ISymbolInfo info)
		{
			if (info.DeclaredElementInfo.GetSymbolType() == DeclaredElementType.CONSTRUCTOR)
			{
				IConstructorInitializer initializer =(IConstructorInitializer)myElement.GetContainingElement(typeof (IConstructorInitializer), true);
				if (initializer != null)
				{
					IConstructorDeclaration parent =ConstructorDeclarationNavigator.GetByInitializer(initializer);
			
					if (Object.Equals(parent.DeclaredElement, info.GetDeclaredElement()))
					{
						return false;
					}
				}
			}
			// Every other symbol, and every constructor outside an initializer, is accepted.
			return true;
		}
	
		public override ResolveErrorType ErrorType
		{
			get { return ResolveErrorType.IGNORABLE; }
		}
	}
}
#pragma warning restore 1591
