/*
 * Adapts the Visual Studio object browser as the IObjectBrowser that NavigationUtil asks about
 * elements without declarations. Init fetches the IVsObjBrowser service from the shell's service
 * provider. GetNavigationResult then describes a compiled element as a VSOBJECTINFO record, and
 * the nested result passes that record to the browser's NavigateTo when shown. The fixed library
 * GUID is copied into unmanaged memory once per instance, so each record can point at it.
 */
using System;

using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Shell;

using JetBrains.MelbeTra.ProjectModel;

using JetBrains.MelbeTra.Psi;

using JetBrains.UI.Interop;
using JetBrains.MelbeTra.Shell.VS;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.VSIP;

namespace IDE.VS
{
	internal class VSObjectBrowser : IObjectBrowser, IShellComponent, IComponent, IDisposable
	{
		private IVsObjBrowser myObjectBrowser = null;
		
		private static Guid ourCSharpLibraryManagerGuid = new Guid("430D13D1-5838-4021-904F-D96E50003674");
		/// <summary>
		/// Owns the unmanaged copy of the GUID; every VSOBJECTINFO built by this instance stores
		/// only its Pointer, not the GUID itself.
		/// </summary>
		private UnmanagedAllocWrapper myCSharpLibraryManagedGuidPtr = null;

		private static DeclaredElementPresenter ourDeclaredElementPresenter = CreateMemberNamePresenter();

		/// <summary>
		/// Writes a member as the completion list shows it: its name and its parameter types.
		/// </summary>
		private static DeclaredElementPresenter CreateMemberNamePresenter()
		{
			DeclaredElementPresenter presenter = new DeclaredElementPresenter();
			presenter.ShowParameterTypes = true;
			return presenter;
		}
		
		public VSObjectBrowser(IShell shell)
		{
			myCSharpLibraryManagedGuidPtr = new UnmanagedAllocWrapper(ourCSharpLibraryManagerGuid);
		}
		
		public INavigationResult GetNavigationResult(IDeclaredElement declaredElement)
		{
			ICompiledElement compiledElement = declaredElement as ICompiledElement;

			string classQualifiedName = null;
			string memberName = null;

			ITypeElement typeElement = declaredElement as ITypeElement;
			ITypeMember typeMember = declaredElement as ITypeMember;
			IInvocable invocable = declaredElement as IInvocable;
			// For a type element, the class name is set and the member name is empty. For a
			// member, the class name is the containing type's qualified name, and the member name
			// is the formatted signature for invocables or the short name otherwise. A member
			// without a containing type leaves the class name null, so the method returns null.
			if(typeElement != null)
			{
				classQualifiedName = typeElement.QualifiedName;
				memberName = "";
			}
			else if(typeMember != null)
			{
				ITypeElement member = typeMember.GetContainingType();
				if(member != null)
				{
					classQualifiedName = member.QualifiedName;

					if(invocable != null)
						memberName = ourDeclaredElementPresenter.Format(invocable);
					else
						memberName = typeMember.ShortName;
				}
			}
			else
				classQualifiedName = memberName = "";

			// Only compiled elements produce a result; source elements and members without a
			// containing type give null.
			if(compiledElement != null && classQualifiedName != null)
			{
				IModule module = compiledElement.GetContainingModule();

				VSOBJECTINFO voi = new VSOBJECTINFO();
				voi.pszClassName = classQualifiedName;
				// The library name is the assembly's name; any other module is cast to a project
				// and its name is used.
				voi.pszLibName = module is IAssembly ? ((IAssembly)module).Name : ((IProject)module).Name;
				voi.pszMemberName = memberName;
				voi.pszNspcName = "";
				voi.dwCustom = 0;
				voi.pguidLib = myCSharpLibraryManagedGuidPtr.Pointer;

				return new MyNavigationResult(myObjectBrowser, voi);					
			}
			
			return null;
		}

		#region IShellComponent implementation
		public void OnShellStartup()
		{}
		#endregion

		#region IComponent implementation
		/// <summary>
		/// Init assigns the browser service that each result created later captures.
		/// </summary>
		public void Init()
		{
			shell_StartupEvent();
		}

		public void Dispose()
		{
			shell_ShutdownEvent();
		}
		#endregion

		private void shell_StartupEvent()
		{
			Microsoft.VisualStudio.VSIP.Helper.ServiceProvider sp = VSConnectivity.GetServiceProvider();
			myObjectBrowser = (IVsObjBrowser)sp.GetService(typeof (SVsObjBrowser));
		}
		
		private void shell_ShutdownEvent()
		{}

		#region MyNavigationResult
		private class MyNavigationResult : INavigationResult
		{
			private VSOBJECTINFO myObjectInfo;
			private IVsObjBrowser myObjectBrowser;

			public MyNavigationResult(IVsObjBrowser objectBrowser, VSOBJECTINFO objectInfo)
			{
				myObjectBrowser = objectBrowser;
				myObjectInfo = objectInfo;
			}

			public bool Equals(INavigationResult other)
			{
				MyNavigationResult myOther = other as MyNavigationResult;
				if (myOther == null)
				{
					return false;
				}
				else
				{
					return myObjectInfo.Equals(myOther.myObjectInfo);
				}
			}

			public void Show()
			{
				myObjectBrowser.NavigateTo(new VSOBJECTINFO[] {myObjectInfo}, 0);
			}
		}
		#endregion
	}
}
