/*
 * Holds the COM GUIDs used to ask the metadata dispenser for its interfaces. GetFromFile passes
 * IID_IMetaDataImport to OpenScope so that the opened scope comes back as the import interface.
 */
using System;

namespace JetBrains.MelbeTra.Metadata.Access
{
	/// <summary>
	/// Constants
	/// </summary>
	public class Constants
	{
		public static readonly Guid IID_IMetaDataEmit = new Guid ("BA3FEE4C-ECB9-4e41-83B7-183FA41CD859");
		public static readonly Guid  IID_IMetaDataImport = new Guid ("7DAC8207-D3AE-4c75-9B67-92801A497D44");
    public static readonly Guid CLSID_CorMetadataRuntime = new Guid("005023CA-72B1-11D3-9FC4-00C04F79A0A3");
    public static readonly Guid IID_IMetaDataAssemblyImport = new Guid("EE62470B-E94B-424e-9B7C-2F00C9249F93");
    public static readonly Guid IID_IMetaDataAssemblyEmit = new Guid("211EF15B-5317-4438-B196-DEC87B887693");  
	}
}
