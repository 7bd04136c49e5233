/*
 * Sort InfoContainer items by myCalls, in ascending or descending order. Each comparer casts both
 * arguments, so items of other types make Compare throw.
 */
namespace JetBrains.dotTrace.Controls.PlainView
{
	using System.Collections;
	
	public class InfoContainerByCallsComparer : IComparer
	{
		public InfoContainerByCallsComparer()
		{
		}

		int IComparer.Compare( object o1, object o2 )
		{
			InfoContainer cont1 = (InfoContainer)o1;
			InfoContainer cont2 = (InfoContainer)o2;
			if( cont1.myCalls > cont2.myCalls )
				return 1;
			else if( cont1.myCalls < cont2.myCalls )
				return -1;
			return 0;
		}
    

	}

	public class InfoContainerByCallsRevComparer : IComparer
	{
		public InfoContainerByCallsRevComparer()
		{
		}

		/// <summary>
		/// The signs are reversed compared with the ascending comparer: 5 calls against 3 returns
		/// -1, so 5 sorts first. Equal counts return 0.
		/// </summary>
		int IComparer.Compare( object o1, object o2 )
		{
			InfoContainer cont1 = (InfoContainer)o1;
			InfoContainer cont2 = (InfoContainer)o2;
			if( cont1.myCalls > cont2.myCalls )
				return -1;
			else if( cont1.myCalls < cont2.myCalls )
				return 1;
			return 0;
		}
    

	}
}
