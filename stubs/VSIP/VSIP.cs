// Stand-in for the helper classes of the Visual Studio 2003 integration SDK (VSIP): the service
// provider over the host object, connection-point cookies, unmanaged buffers and constants. Only
// the members the add-in and its core call. Windows calls are done through managed code.
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;

namespace Microsoft.VisualStudio
{
	public sealed class VSConstants
	{
		private VSConstants() {}

		public const int S_OK = 0;
		public const int E_NOTIMPL = unchecked((int)0x80004001);
	}
}

namespace Microsoft.VisualStudio.Shell
{
	/// <summary>Item ids of a hierarchy that stand for no item, the root, or the selection.</summary>
	public enum VSITEMID
	{
		NIL = -1,
		ROOT = -2,
		SELECTION = -3
	}
}

namespace Microsoft.VisualStudio.VSIP
{
	public sealed class NativeMethods
	{
		private NativeMethods() {}

		public const int S_OK = 0;
		public const int E_NOTIMPL = unchecked((int)0x80004001);

		/// <summary>The primary view of a document (its default editor view).</summary>
		public static readonly Guid LOGVIEWID_Primary = Guid.Empty;

		/// <summary>Makes the window of child a child of the window of newParent; both must be this
		/// process's controls. Returns the old parent's handle.</summary>
		public static IntPtr SetParent(IntPtr child, IntPtr newParent)
		{
			Control childControl = Control.FromHandle(child);
			if (childControl == null)
				return IntPtr.Zero;
			IntPtr oldParent = childControl.Parent == null ? IntPtr.Zero : childControl.Parent.Handle;
			childControl.Parent = Control.FromHandle(newParent);
			return oldParent;
		}

		/// <summary>
		/// Advises sink on the connection point of source for the given event interface; Disconnect
		/// unadvises it.
		/// </summary>
		public class ConnectionPointCookie : IDisposable
		{
			private IConnectionPoint myConnectionPoint;
			private int myCookie;

			public ConnectionPointCookie(object source, object sink, Type eventInterface)
			{
				IConnectionPointContainer container = source as IConnectionPointContainer;
				if (container == null)
					throw new ArgumentException("The source is no connection point container", "source");
				Guid iid = eventInterface.GUID;
				container.FindConnectionPoint(ref iid, out myConnectionPoint);
				if (myConnectionPoint == null)
					throw new ArgumentException("The source has no connection point for " + eventInterface.FullName, "eventInterface");
				myConnectionPoint.Advise(sink, out myCookie);
			}

			public void Disconnect()
			{
				if (myConnectionPoint != null)
				{
					myConnectionPoint.Unadvise(myCookie);
					myConnectionPoint = null;
				}
			}

			public void Dispose()
			{
				Disconnect();
			}
		}
	}

	/// <summary>Unmanaged memory holding a Guid or a buffer of the given size, freed on Dispose.</summary>
	public class UnmanagedAllocWrapper : IDisposable
	{
		private IntPtr myPointer;

		public UnmanagedAllocWrapper(int size)
		{
			myPointer = Marshal.AllocCoTaskMem(size);
		}

		public UnmanagedAllocWrapper(Guid guid)
		{
			myPointer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(Guid)));
			Marshal.StructureToPtr(guid, myPointer, false);
		}

		public IntPtr Pointer
		{
			get { return myPointer; }
		}

		public void Dispose()
		{
			if (myPointer != IntPtr.Zero)
				Marshal.FreeCoTaskMem(myPointer);
			myPointer = IntPtr.Zero;
		}
	}
}

namespace Microsoft.VisualStudio.VSIP.Helper
{
	/// <summary>
	/// Asks the host object for its services. A managed host answers through System.IServiceProvider;
	/// a COM host through the OLE IServiceProvider, keyed by the service type's GUID.
	/// </summary>
	public class ServiceProvider : System.IServiceProvider, IDisposable
	{
		private object myProvider;

		public ServiceProvider(object provider)
		{
			myProvider = provider;
		}

		public object GetService(Type serviceType)
		{
			if (myProvider == null)
				return null;
			System.IServiceProvider managed = myProvider as System.IServiceProvider;
			if (managed != null)
				return managed.GetService(serviceType);
			Microsoft.VisualStudio.OLE.Interop.IServiceProvider ole = myProvider as Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
			if (ole == null)
				return null;
			Guid service = serviceType.GUID;
			Guid iunknown = new Guid("00000000-0000-0000-C000-000000000046");
			IntPtr unknown;
			if (ole.QueryService(ref service, ref iunknown, out unknown) != 0 || unknown == IntPtr.Zero)
				return null;
			try
			{
				return Marshal.GetObjectForIUnknown(unknown);
			}
			finally
			{
				Marshal.Release(unknown);
			}
		}

		public void Dispose()
		{
			myProvider = null;
		}
	}
}
