using System;
using System.Collections;
	
namespace JetBrains.MelbeTra.Util
{
	/// <summary>
	/// Orders versions by Major, then Minor, Build and Revision. Both arguments must be Version
	/// instances, or the casts throw.
	/// </summary>
	public sealed class VersionComparer : IComparer
	{
		public int Compare(Object x, Object y)
		{
			Version v1 = (Version)x;
			Version v2 = (Version)y;
			if(v1.Major == v2.Major)
			{
				if(v1.Minor == v2.Minor)
				{
					if(v1.Build == v2.Build) return v1.Revision - v2.Revision;
					else return v1.Build - v2.Build;
				} else return v1.Minor - v2.Minor;	
			} else return v1.Major - v2.Major;
		}
	}
}
