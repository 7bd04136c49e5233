/*
 * Hosts the MelbeTra add-in inside Visual Studio through the IDTExtensibility2 and
 * IDTCommandTarget interfaces. OnConnection stores the host objects in VSConnectivity and runs
 * Setup, which starts the Shell, initialises NantBuildManager and, in internal mode, hooks build
 * and solution events. Host command queries and executions are mapped to action IDs by stripping
 * the command prefix and are handed to the ActionManager. OnDisconnection reverses startup. The
 * startup flag is shared with QueryStatus so that commands stay hidden while the Shell is still
 * starting.
 */
using System;
using EnvDTE;
using System.IO;
using System.Xml.XPath;
using System.Runtime.InteropServices;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Shell.VS;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Editor;
using Command = EnvDTE.Command;

namespace MelbeTra
{
	/// <summary>The object for implementing an Add-in.</summary>
	/// <seealso class='IDTExtensibility2' />
	[GuidAttribute("A5EDD323-B991-4601-9E72-0E2D0E585C67"), ProgId("MelbeTra"), ComVisible(true)]
	public class Connect : Extensibility.IDTExtensibility2, IDTCommandTarget
	{
		/// <summary>
		/// Prefix that GetActionIDByCommandName strips from host command names to get action IDs.
		/// </summary>
		static string ourCommandNamePrefix = "MelbeTra";
		EnvDTE._DTE applicationObject;
		EnvDTE.AddIn addInInstance;
		
		/// <summary>
		/// Set only while Setup runs. While it is true, QueryStatus leaves every command Unhandled,
		/// so the host hides it.
		/// </summary>
		private bool myIsStartupInProgress = false;
		
		/// <summary>Implements the constructor for the Add-in object. Place your initialization code within this method.</summary>
		public Connect()
		{
		}
		
		
		private void Setup()
		{
			myIsStartupInProgress = true;
			
			// Reads the host objects from VSConnectivity, so OnConnection must assign them before
			// DoStartup runs.
			Shell.InitVSModel(VSConnectivity.ApplicationObject, VSConnectivity.AddInInstance);
			Shell.Instance.Startup();
			
			
			NantBuildManager.Init();
			// Build and solution handlers are attached, and persisted state is loaded, only in
			// internal mode. Shutdown detaches them under the same condition.
			if (Shell.Instance.IsInternalMode)
			{
				JetBrains.MelbeTra.ProjectModel.BuildManager.Instance.ProjectBuildBegin += new ProjectBuildBeginEventHandler(BuildManager_ProjectBuildBegin);
				JetBrains.MelbeTra.ProjectModel.BuildManager.Instance.ProjectBuildDone += new ProjectBuildDoneEventHandler(BuildManager_ProjectBuildDone);
				
				Shell.Instance.ProjectManager.SolutionOpened += new SolutionOpenedEventHandler(ProjectManager_ProjectOpened);
				Shell.Instance.ProjectManager.SolutionBeforeClose += new SolutionBeforeCloseEventHandler(ProjectManager_ProjectClosing);
				PersistenceManager.Deserialize();
			}
			myIsStartupInProgress = false;
		}

		private void OutputCommandList()
		{
			StreamWriter sw = new StreamWriter(@"C:\temp\VSCommands.txt");
			foreach (Command c in VSConnectivity.ApplicationObject.Commands)
				sw.WriteLine("ID:{0} Name:{1} Guid:{2}", c.ID, c.Name, c.Guid);
			sw.Close();				
		}
		
		
		private void Shutdown(bool vsShutdown)
		{
			// The lookup uses the IActionManager interface, but control unregistration needs the
			// VS-specific type; a different implementation gives null and is skipped.
			VSActionManager actionManager = ((IComponentContainer)Shell.Instance).GetComponent(typeof(IActionManager)) as VSActionManager;
			if (actionManager != null)
				actionManager.UnregisterControls(vsShutdown);

			NantBuildManager.HideAll(vsShutdown);

			if (Shell.Instance.IsInternalMode)
			{
				// A new delegate built from the same target and method compares equal, so -=
				// removes the handler added in Setup.
				JetBrains.MelbeTra.ProjectModel.BuildManager.Instance.ProjectBuildBegin -= new ProjectBuildBeginEventHandler(BuildManager_ProjectBuildBegin);
				JetBrains.MelbeTra.ProjectModel.BuildManager.Instance.ProjectBuildDone -= new ProjectBuildDoneEventHandler(BuildManager_ProjectBuildDone);
				Shell.Instance.ProjectManager.SolutionOpened -= new SolutionOpenedEventHandler(ProjectManager_ProjectOpened);
				Shell.Instance.ProjectManager.SolutionBeforeClose -= new SolutionBeforeCloseEventHandler(ProjectManager_ProjectClosing);
			}
		}

		private void RemoveCommands()
		{
			try
			{
				Commands commands = VSConnectivity.ApplicationObject.Commands;
				foreach (Command c in commands)
				{
					if (c != null && c.Name != null && c.Name.StartsWith("MelbeTra"))
					{
						c.Delete();
					}
				}
			}
			catch (Exception)
			{
				// do nothing.
			}
		}

		private void CreateCommands()
		{
		}

		private void DoStartup()
		{
			try
			{
				// A failed license check unloads the add-in as if the user had closed it, so
				// Shutdown gets false for vsShutdown. Any other exception is only logged and the
				// add-in stays connected.
				Setup();
			}
			catch (LicenseCheckFailureException)
			{
				Array custom = null;
				OnDisconnection(Extensibility.ext_DisconnectMode.ext_dm_UserClosed, ref custom);
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
			}
		}
		
		/// <summary>Implements the OnConnection method of the IDTExtensibility2 interface. Receives notification that the Add-in is being loaded.</summary>
		/// <param term='application'>Root object of the host application.</param>
		/// <param term='connectMode'>Describes how the Add-in is being loaded.</param>
		/// <param term='addInInst'>Object representing this Add-in.</param>
		/// <seealso class='IDTExtensibility2' />
		public void OnConnection(object application, Extensibility.ext_ConnectMode connectMode, object addInInst, ref Array custom)
		{
			applicationObject = (EnvDTE._DTE)application;
			addInInstance = (EnvDTE.AddIn)addInInst;
			VSConnectivity.ApplicationObject = applicationObject;
			VSConnectivity.AddInInstance = addInInstance;

			DoStartup();
		}
		
		/// <summary>Implements the OnDisconnection method of the IDTExtensibility2 interface. Receives notification that the Add-in is being unloaded.</summary>
		/// <param term='disconnectMode'>Describes how the Add-in is being unloaded.</param>
		/// <param term='custom'>Array of parameters that are host application specific.</param>
		/// <seealso class='IDTExtensibility2' />
		public void OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode, ref Array custom)
		{
			try 
			{
				if (Shell.Instance != null)
				{
					// Order matters: the Shell shuts down first, then the add-in's own controls
					// and handlers are removed, and only then are the Shell and VSConnectivity
					// released.
					Shell.Instance.Shutdown();

					// Only a host shutdown passes true, which both UnregisterControls and
					// NantBuildManager.HideAll receive.
					Shutdown(disconnectMode == Extensibility.ext_DisconnectMode.ext_dm_HostShutdown);
					
					Shell.Release();
					VSConnectivity.Clear();
				}
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
			}
		}

		public void OnAddInsUpdate(ref Array custom)
		{
		}

		public void OnStartupComplete(ref Array custom)
		{
		}

		public void OnBeginShutdown(ref Array custom)
		{
		}

		private string GetActionIDByCommandName(string commandName)
		{
			if (commandName.StartsWith(ourCommandNamePrefix))
				return commandName.Substring(ourCommandNamePrefix.Length+1);
			return null;
		}

		#region IDTCommandTarget Members

		public void QueryStatus(string commandName, vsCommandStatusTextWanted neededText, ref vsCommandStatus status, ref object commandText)
		{
			// Status is computed only when no text is requested. Text queries leave status
			// untouched.
			if (neededText == vsCommandStatusTextWanted.vsCommandStatusTextWantedNone)
			{
				UIStatus uiStatus = UIStatus.Unhandled;
				if (!myIsStartupInProgress)
				{
					try
					{
						IActionManager actionMgr = ActionManager.Instance;
						string actionID = GetActionIDByCommandName(commandName);
						if (actionMgr != null)
							uiStatus = actionMgr.GetActionUIStatusInCurrentContext(actionID);
					}
					catch (Exception ex)
					{
						Logger.LogException(ex);
					}
				}
				
				// Supported is always set. An Unhandled result also marks the command invisible
				// and unsupported, Enabled adds Enabled, and Pressed shows the command latched.
				status |= vsCommandStatus.vsCommandStatusSupported;
				if ((uiStatus & UIStatus.Unhandled) == UIStatus.Unhandled)
					status |= vsCommandStatus.vsCommandStatusInvisible | vsCommandStatus.vsCommandStatusUnsupported;
				if ((uiStatus & UIStatus.Enabled) == UIStatus.Enabled)
					status |= vsCommandStatus.vsCommandStatusEnabled;
				if ((uiStatus & UIStatus.Pressed) == UIStatus.Pressed)
					status |= vsCommandStatus.vsCommandStatusLatched;
			}
		}

		public void Exec(string commandName, vsCommandExecOption executeOption, ref object varIn, ref object varOut, ref bool handled)
		{
			handled = false;
			// Only the default execute option runs an action. Any other option leaves handled
			// false so the host treats the command as not handled.
			if (executeOption == vsCommandExecOption.vsCommandExecOptionDoDefault)
			{
				IActionManager actionMgr = ActionManager.Instance;
				handled = actionMgr.ExecuteActionInCurrentContext(GetActionIDByCommandName(commandName));
			}
		}
		#endregion
		
		#region BuildManager handlers
		
		void BuildManager_ProjectBuildBegin(IProject project)
		{
			try
			{
				// Forwards to the MelbeTra.BuildManager class, not to the ProjectModel
				// BuildManager that raised the event. Exceptions are logged so they do not reach
				// the host's build.
				MelbeTra.BuildManager.BeforeBuild(project.Name);
			}
			catch(Exception ex)
			{
				Logger.LogException(ex);
			}
		}

		void BuildManager_ProjectBuildDone(IProject project, bool buildSucceeded)
		{
			try
			{
				MelbeTra.BuildManager.AfterBuild(project.Name, buildSucceeded);
			}
			catch(Exception ex)
			{
				Logger.LogException(ex);
			}
		}
		#endregion

		#region ProjectManager handlers
		void ProjectManager_ProjectOpened(ISolution solution, ISolutionVisitor solutionVisitor)
		{
			// Each opened solution reloads persisted state, and it is saved again just before the
			// solution closes.
			PersistenceManager.Deserialize();
		}

		void ProjectManager_ProjectClosing(ISolution solution)
		{
			PersistenceManager.Serialize();
		}

		private void Application_Idle(object sender, EventArgs e)
		{
			// do nothing
		}
		#endregion
	}
}
