/*
 * Keeps a pointer to a pointer type's element type and builds a new pointer type from it on every
 * read. The setter replaces the inner pointer that later reads use.
 */
using System;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Types;

namespace JetBrains.MelbeTra.Psi.Impl.Types
{
	public class PointerTypePointer : ITypeDecorator
	{	
		public PointerTypePointer(IPointerType pointerType)
		{
			myTypePointer = TypePointerFactory.CreatePointer(pointerType.ElementType);
		}

		public IType Type
		{
			get { return TypeFactory.CreatePointerType(myTypePointer.Type); }
		}

		public ITypePointer TypePointer
		{
			get { return myTypePointer; }
			set { myTypePointer = value; }
		}

		private ITypePointer myTypePointer;
	}
}
