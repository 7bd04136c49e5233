/*
 * Sort InfoContainer items by myRecCalls, the count of recursive calls, in ascending or descending
 * order. Items of other types make the casts in Compare throw.
 */
namespace JetBrains.dotTrace.Controls.PlainView
{
	using System.Collections;
	
	public class InfoContainerByRecCallsComparer : IComparer
	{
		public InfoContainerByRecCallsComparer()
		{
		}

		int IComparer.Compare( object o1, object o2 )
		{
			InfoContainer cont1 = (InfoContainer)o1;
			InfoContainer cont2 = (InfoContainer)o2;
			if( cont1.myRecCalls > cont2.myRecCalls )
				return 1;
			else if( cont1.myRecCalls < cont2.myRecCalls )
				return -1;
			return 0;
		}
    

	}

	public class InfoContainerByRecCallsRevComparer : IComparer
	{
		public InfoContainerByRecCallsRevComparer()
		{
		}

		/// <summary>
		/// The signs are reversed: 4 recursive calls against 0 returns -1, so the most recursive
		/// item comes first.
		/// </summary>
		int IComparer.Compare( object o1, object o2 )
		{
			InfoContainer cont1 = (InfoContainer)o1;
			InfoContainer cont2 = (InfoContainer)o2;
			if( cont1.myRecCalls > cont2.myRecCalls )
				return -1;
			else if( cont1.myRecCalls < cont2.myRecCalls )
				return 1;
			return 0;
		}
    

	}
}
