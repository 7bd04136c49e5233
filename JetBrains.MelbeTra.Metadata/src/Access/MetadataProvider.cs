using System;
using System.Runtime.InteropServices;
using JetBrains.MelbeTra.Metadata.Access.Impl;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Metadata.Access
{
	/// <summary>
	/// Factory class for creating <see cref="IMetadataAccess"/> interfaces to the meta data.
	/// </summary>
	/// <remarks>
	/// Access to the COM dlls is thread safe.
	/// </remarks>
	public sealed class MetadataProvider
	{
		/// <summary>
		/// Every use of the unmanaged metadata dispenser in this class runs under this one lock, so
		/// a single dispenser is created, used and released at a time.
		/// </summary>
		private static object ourLock = new object ();

		private MetadataProvider()
		{
		}

		/// <summary>
		/// Gets <see cref="IMetadataAccess"/> interface to the meta data for
		/// the specified dll file.
		/// </summary>
		/// <param name="path">Path to the .NET module to create
		/// interface for.</param>
		/// <returns>If the module contains no meta data or given file
		/// doesn't exists <b>null</b> is returned. Otherwise
		/// <see cref="IMetadataAccess"/>.</returns>
		public static IMetadataAccess GetFromFile (string path)
		{
			// The dispenser is created and released inside the lock for every call, so no COM
			// object is shared between threads.
			lock (ourLock)
			{
				IMetaDataDispenserEx dispenser = (IMetaDataDispenserEx)new CorMetaDataDispenserExClass ();

				Logger.Assert (path != null, "path != null");
				Logger.Assert (path.Length > 0, "path.Length > 0");

        IMetadataImport import = null;
				Guid IidImport = Constants.IID_IMetaDataImport;
        object import2 = null;
				try
				{
					try
					{
						// Open failures are logged and swallowed, leaving import2 null so the
						// method returns null, not throwing.
						dispenser.OpenScope (path, 0, ref IidImport, out import2);
					}
					catch (InvalidCastException ex)
					{
						Logger.LogExceptionSilently (ex);
					}
					catch (COMException ex)
					{
						Logger.LogExceptionSilently (ex);
					}
					catch (Exception ex)
					{
						// sometimes we get File Access Denied exception
						Logger.LogExceptionSilently (ex);
					}
        
          import = (IMetadataImport) import2;

          if (import != null)
					{
						return MetadataProvider.GetFromImport (import);
					}
					else
					{
						return null;
					}
				}
				finally
				{
					// Only the dispenser is released; the import it handed out stays alive for the
					// MetadataAccess that wraps it.
					ReleaseComObject (dispenser);
				}
			}
		}

		private static void ReleaseComObject (object comObject)
		{
			// Drops every runtime-callable-wrapper reference at once, so the COM object is
			// released at this point and not left for finalization. The managed dispenser of
			// stubs/CorMetaData is no COM object: disposing frees it.
			if (!Marshal.IsComObject (comObject))
			{
				(comObject as IDisposable)?.Dispose ();
				return;
			}
			while (Marshal.ReleaseComObject (comObject) > 0)
				;
		}

		/// <summary>
		/// Gets <see cref="IMetadataAccess"/> interface for given
		/// unmanaged interface meta data.
		/// </summary>
		private static IMetadataAccess GetFromImport (IMetadataImport import)
		{
			return new MetadataAccess (import);
		}
	}
}
