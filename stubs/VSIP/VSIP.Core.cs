// Stand-in for the GUID list of the Visual Studio 2003 integration SDK (VSIP) that the core's
// editor classes read: the user-data key under which a text buffer keeps its file name (moniker)
// and the C# language service. Only the members the core calls.
using System;

namespace Microsoft.VisualStudio.VSIP
{
	public sealed class GuidList
	{
		private GuidList()
		{
		}

		/// <summary>The key of IVsUserData under which a text buffer holds its moniker.</summary>
		public static readonly Guid guidVSShell = new Guid("978A8E17-4DF8-432A-9623-D530A26452BC");

		public const string guidCSharpLanguageServiceString = "694DD9B6-B865-4C5B-AD85-86356E9C88DC";
	}
}
