using System;
using System.Collections;

namespace JetBrains.MelbeTra.ActionManagement
{
	/// <summary>
	/// Represent a named element in DataContext. Such values as IEnumerable, etc...
	/// </summary>
	public sealed class DataConstant : IDataConstant
	{
		/// <summary>
		/// Set once in the constructor and never changed, so the described type is fixed for the
		/// life of the constant.
		/// </summary>
		private Type myType;


		/// <summary>
		/// Returns constant data type.
		/// </summary>
		public Type Type
		{
			get
			{
				return myType;
			}
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="type"> Data type. </param>
		public DataConstant( Type type )
		{
			myType = type;
		}
	}
}
