/*
 * Sort InfoContainer items by the float myOwnTime, in ascending or descending order. Items of
 * other types make the casts in Compare throw.
 */
namespace JetBrains.dotTrace.Controls.PlainView
{
	using System.Collections;
	
	public class InfoContainerByOwnTimeComparer : IComparer
	{
		public InfoContainerByOwnTimeComparer()
		{
		}

		int IComparer.Compare( object o1, object o2 )
		{
			InfoContainer cont1 = (InfoContainer)o1;
			InfoContainer cont2 = (InfoContainer)o2;
			if( cont1.myOwnTime > cont2.myOwnTime )
				return 1;
			else if( cont1.myOwnTime < cont2.myOwnTime )
				return -1;
			return 0;
		}
    

	}

	public class InfoContainerByOwnTimeRevComparer : IComparer
	{
		public InfoContainerByOwnTimeRevComparer()
		{
		}

		/// <summary>
		/// The signs are reversed: an own time of 2.5 against 1.0 returns -1, so the larger time
		/// sorts first.
		/// </summary>
		int IComparer.Compare( object o1, object o2 )
		{
			InfoContainer cont1 = (InfoContainer)o1;
			InfoContainer cont2 = (InfoContainer)o2;
			if( cont1.myOwnTime > cont2.myOwnTime )
				return -1;
			else if( cont1.myOwnTime < cont2.myOwnTime )
				return 1;
			return 0;
		}
    

	}
}
