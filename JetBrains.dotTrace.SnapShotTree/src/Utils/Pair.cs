namespace JetBrains.dotTrace.Utils
{
	/// <summary>
	/// Two values held together and set one by one, e.g. the nodes and their infos of one caller.
	/// </summary>
	public class Pair
	{
		public object First;
		public object Second;
	}
}
