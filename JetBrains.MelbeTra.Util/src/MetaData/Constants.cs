/*
 * Holds GUID constants named after metadata interface and class identifiers. They are static
 * readonly, so each string is parsed into a Guid once, when the class is first used.
 */
using System;

namespace JetBrains.MelbeTra.Util.MetaData
{
	public class Constants
	{
		public static readonly Guid IID_IMetaDataEmit = new Guid("BA3FEE4C-ECB9-4e41-83B7-183FA41CD859");
		public static readonly Guid IID_IMetaDataImport = new Guid("7DAC8207-D3AE-4c75-9B67-92801A497D44");
		public static readonly Guid CLSID_CorMetadataRuntime = new Guid("000e5007-0000-0000-c000-000000000046");
		public static readonly Guid IID_IMetaDataAssemblyImport = new Guid("EE62470B-E94B-424e-9B7C-2F00C9249F93");
		public static readonly Guid IID_IMetaDataAssemblyEmit = new Guid("211EF15B-5317-4438-B196-DEC87B887693");
	}
}
