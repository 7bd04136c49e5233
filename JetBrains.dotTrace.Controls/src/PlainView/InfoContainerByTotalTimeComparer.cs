/*
 * Sort InfoContainer items by the float myTotalTime, in ascending or descending order. Items of
 * other types make the casts in Compare throw.
 */
namespace JetBrains.dotTrace.Controls.PlainView
{
	using System.Collections;

	public class InfoContainerByTotalTimeComparer : IComparer
	{
		public InfoContainerByTotalTimeComparer()
		{
		}

		int IComparer.Compare( object o1, object o2 )
		{
			InfoContainer cont1 = (InfoContainer)o1;
			InfoContainer cont2 = (InfoContainer)o2;
			if( cont1.myTotalTime > cont2.myTotalTime )
				return 1;
			else if( cont1.myTotalTime < cont2.myTotalTime )
				return -1;
			return 0;
		}
    

	}

	public class InfoContainerByTotalTimeRevComparer : IComparer
	{
		public InfoContainerByTotalTimeRevComparer()
		{
		}

		/// <summary>
		/// The signs are reversed: a total time of 10 against 7 returns -1, so the slowest item is
		/// listed first. Equal times return 0.
		/// </summary>
		int IComparer.Compare( object o1, object o2 )
		{
			InfoContainer cont1 = (InfoContainer)o1;
			InfoContainer cont2 = (InfoContainer)o2;
			if( cont1.myTotalTime > cont2.myTotalTime )
				return -1;
			else if( cont1.myTotalTime < cont2.myTotalTime )
				return 1;
			return 0;
		}
    

	}
}
