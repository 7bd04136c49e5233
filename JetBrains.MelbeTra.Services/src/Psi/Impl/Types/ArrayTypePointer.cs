using System;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Types;

namespace JetBrains.MelbeTra.Psi.Impl.Types
{
	/// <summary>
	/// Handle that restores an array type by restoring its element type and building the array of
	/// the same rank again.
	/// </summary>
	public class ArrayTypePointer : ITypeDecorator
	{
		public ArrayTypePointer(IArrayType arrayType)
		{
			myRank = arrayType.Rank;
			myTypePointer = TypePointerFactory.CreatePointer(arrayType.ElementType);
		}

		public IType Type
		{
			// A new array type is built on each read from the restored element type; null when the
			// element type can no longer be restored.
			get
			{
				if (myTypePointer == null)
					return null;
				IType elementType = myTypePointer.Type;
				if (elementType == null)
					return null;
				return TypeFactory.CreateArrayType(elementType, myRank);
			}
		}

		public ITypePointer TypePointer
		{
			get { return myTypePointer; }
			set { myTypePointer = value; }
		}

		private ITypePointer myTypePointer;
		private int myRank;
	}
}
