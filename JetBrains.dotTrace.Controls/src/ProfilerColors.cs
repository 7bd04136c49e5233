/*
 * Holds one static grey color, 160 in each channel; it cannot be instantiated.
 */
using System.Drawing;

namespace JetBrains.dotTrace.Controls
{
	public class ProfilerColors
	{
		private ProfilerColors()
		{
		}

		public static readonly Color FilteredNode = Color.FromArgb(160,160,160);
	}
}
