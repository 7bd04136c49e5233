/*
 * Holds a declared type so that it can be rebuilt later. It keeps an element pointer when the type
 * resolved at creation, and the type object itself when it did not.
 */
using System;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Types;

namespace JetBrains.MelbeTra.Psi.Impl.Types
{
	public class DeclaredTypePointer : ITypePointer
	{
		public DeclaredTypePointer(IDeclaredType declaredType)
		{
			Logger.Assert(declaredType != null);
			myDeclaredType = declaredType;
			// A type that is unresolved at creation has no element pointer, so the original object
			// is returned as it is.
			ITypeElement typeElement = declaredType.GetTypeElement();
			if(typeElement != null)
				myElementPointer = ElementPointerFactory.CreatePointer(typeElement);
		}

		public IType Type
		{
			get
			{
				if(myElementPointer != null)
				{
					ITypeElement typeElement = (ITypeElement) myElementPointer.DeclaredElement;
					// If the pointed element can no longer be found, the predefined Unknown type
					// is returned instead of null.
					if(typeElement != null)
						return TypeFactory.CreateType(typeElement);
					else
						return Predefined.GetInstance(myDeclaredType.GetManager().Solution).Type.Unknown;
				}
				else
					return myDeclaredType;
			}
		}
	
		private IElementPointer myElementPointer;
		private IDeclaredType myDeclaredType;
	}
}
