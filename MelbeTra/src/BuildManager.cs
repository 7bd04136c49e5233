/*
 * Keeps static bindings from a project name or a command name to a NAnt target, and runs the bound
 * target before or after a Visual Studio build or command. Four Hashtables hold the bindings.
 * BeforeBuild, AfterBuild, BeforeCommand and AfterCommand look up their key and hand the action's
 * target to LaunchBuild, which starts the build through NantBuildLauncher. Serialize writes all
 * four tables under one element. Deserialize clears the tables and refills them through the same
 * Add methods used at run time, so command actions also register their handlers with
 * VSConnectivity.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Xml;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Shell.VS;
using JetBrains.MelbeTra.ProjectModel;
using EnvDTE;
using Microsoft.VisualStudio.Shell.Interop;

namespace MelbeTra
{
	public class BuildManager
	{
		/// <summary>
		/// These tag names are the saved settings format; renaming any of them stops Deserialize
		/// from finding elements written earlier.
		/// </summary>
		const String MY_XML_TAG = "BuildManager";
		const String BEFORE_BUILD_TAG= "ExecuteBeforeBuild";
		const String AFTER_BUILD_TAG = "ExecuteAfterBuild";


		const String BEFORE_COMMAND_TAG = "ExecuteBeforeCommand";
		const String AFTER_COMMAND_TAG = "ExecuteAfterCommand";

		/// <summary>
		/// No instances are created; all state is static and shared by every caller.
		/// </summary>
		private BuildManager()
		{
		}


		/// <summary>
		/// Binds one project name to the target that runs before that project builds.
		/// </summary>
		public class BeforeBuildAction
		{
			public const String MY_XML_TAG = "BeforeBuildAction";

			private NantTarget nantTarget;
			private String project;

			public String Project { get { return project; } }
			public NantTarget Target { get { return nantTarget; } }

			public void Serialize(XmlDocument xmlDoc, XmlNode parent)
			{
				// The element is attached to the parent before its attributes are set, and the
				// target is written as a child element inside it.
				XmlElement el = xmlDoc.CreateElement(MY_XML_TAG); parent.AppendChild(el);

				el.SetAttribute("project", project);
				nantTarget.Serialize(xmlDoc, el);
			}

			public void Deserialize(XmlNode node)
			{
				XmlElement el = (XmlElement)node;
				project = el.GetAttribute("project");
				// Passes this action element itself, because NantTarget.Deserialize looks for its
				// own NAntTarget child inside the node it is given.
				nantTarget = new NantTarget(node);
			}

			public BeforeBuildAction(String project, NantTarget target)
			{
				this.project = project;
				this.nantTarget = target;
			}

			public BeforeBuildAction(XmlNode node)
			{
				Deserialize(node);
			}

		}


		/// <summary>
		/// Binds one project name to the target that runs after that project builds, with a flag to
		/// skip the run when the build failed.
		/// </summary>
		public class AfterBuildAction
		{
			public const String MY_XML_TAG = "AfterBuildAction";

			private NantTarget nantTarget;
			private bool executeOnlyIfSucceeded;
			private String project;

			public String Project  { get { return project; } }
			public bool ExecuteOnlyIfSucceeded { get { return executeOnlyIfSucceeded; } }
			public NantTarget Target { get { return nantTarget; } }

			public void Serialize(XmlDocument xmlDoc, XmlNode parent)
			{
				XmlElement el = xmlDoc.CreateElement(MY_XML_TAG);
				el.SetAttribute("executeOnlyIfSucceeded", executeOnlyIfSucceeded?"True":"False");
				el.SetAttribute("project", project);
				parent.AppendChild(el);
			
				nantTarget.Serialize(xmlDoc, el);
			}

			public void Deserialize(XmlNode node)
			{
				XmlElement el = (XmlElement)node;
				nantTarget = new NantTarget(el);
				// Only the exact text "True" gives true; any other value, including a missing
				// attribute, reads as false.
				executeOnlyIfSucceeded = el.GetAttribute("executeOnlyIfSucceeded").Equals("True");
				project = el.GetAttribute("project");
			}

			public AfterBuildAction(String project, NantTarget target, bool onSuccessOnly)
			{
				this.project = project;
				this.nantTarget = target;
				executeOnlyIfSucceeded = onSuccessOnly;
			}

			public AfterBuildAction(XmlNode node)
			{
				Deserialize(node);
			}

		}

		/// <summary>
		/// One class serves both the before-command table and the after-command table; which table
		/// holds it decides when it runs.
		/// </summary>
		public class CommandAction
		{
			public const String MY_XML_TAG = "CommandAction";

			private NantTarget nantTarget;
			private String commandName;
			public String CommandName { get { return commandName; } }
			public NantTarget Target { get { return nantTarget; } }

			public void Serialize(XmlDocument xmlDoc, XmlNode parent)
			{
				XmlElement el = xmlDoc.CreateElement(MY_XML_TAG); parent.AppendChild(el);

				el.SetAttribute("commandName", commandName);
				nantTarget.Serialize(xmlDoc, el);
			}

			public void Deserialize(XmlNode node)
			{
				XmlElement el = (XmlElement)node;
				commandName = el.GetAttribute("commandName");
				nantTarget = new NantTarget(node);
			}

			public CommandAction(String commandName, NantTarget target)
			{
				this.commandName = commandName;
				this.nantTarget = target;
			}

			public CommandAction(XmlNode node)
			{
				Deserialize(node);
			}
		}


		/// <summary>
		/// Keys are project names or command names. A key set with a null target stays in its table
		/// with a null value, so a lookup returns null both for an unknown key and for a cleared
		/// one.
		/// </summary>
		private static Hashtable beforeBuildActions;
		private static Hashtable afterBuildActions;
		private static Hashtable beforeCommandActions;
		private static Hashtable afterCommandActions;

		/// <summary>
		/// Runs once, before any static member is used, so the finish handler is subscribed exactly
		/// once.
		/// </summary>
		static BuildManager()
		{
			beforeBuildActions = new Hashtable();
			afterBuildActions = new Hashtable();
			beforeCommandActions = new Hashtable();
			afterCommandActions = new Hashtable();

			NantBuildLauncher.buildFinished += new BuildProcessFinishHandler(NantBuildLauncher_buildFinished);
		}

		public static void Serialize(XmlDocument xmlDoc, XmlNode parent)
		{
			XmlElement buildManagerNode = xmlDoc.CreateElement(MY_XML_TAG);
			parent.AppendChild(buildManagerNode);

			// Create four new nodes for actions
			XmlElement beforeActionsNode = xmlDoc.CreateElement(BEFORE_BUILD_TAG);
			buildManagerNode.AppendChild(beforeActionsNode);

			XmlElement afterActionsNode = xmlDoc.CreateElement(AFTER_BUILD_TAG);
			buildManagerNode.AppendChild(afterActionsNode);

			XmlElement beforeCommandNode = xmlDoc.CreateElement(BEFORE_COMMAND_TAG);
			buildManagerNode.AppendChild(beforeCommandNode);

			XmlElement afterCommandNode = xmlDoc.CreateElement(AFTER_COMMAND_TAG);
			buildManagerNode.AppendChild(afterCommandNode);

			// Cleared entries hold null values, which pass the cast that foreach applies to each
			// value. A null value is never written out.
			foreach ( BeforeBuildAction a in beforeBuildActions.Values )
			{
				// Skips cleared entries, so a cleared binding is left out of the saved settings.
				if (a != null) a.Serialize(xmlDoc, beforeActionsNode);
			}


			foreach ( AfterBuildAction a in afterBuildActions.Values )
			{
				if (a != null) a.Serialize(xmlDoc, afterActionsNode);
			}

			foreach( CommandAction a in beforeCommandActions.Values)
			{
				if (a != null) a.Serialize(xmlDoc, beforeCommandNode);
			}

			foreach( CommandAction a in afterCommandActions.Values)
			{
				if (a != null) a.Serialize(xmlDoc, afterCommandNode);
			}
	
		}

		/// <summary>
		/// Expects the same parent node that Serialize was given, and finds the BuildManager child
		/// itself. It also expects all four group elements to be present, which Serialize always
		/// writes. Clearing first replaces the current bindings rather than merging with them. If a
		/// key repeats, the later entry wins, because the Add methods assign through the indexer.
		/// </summary>
		public static void Deserialize(XmlNode node)
		{
			beforeBuildActions.Clear();
			afterBuildActions.Clear();
			beforeCommandActions.Clear();
			afterCommandActions.Clear();

			XmlElement buildManagerNode = (XmlElement)(node.SelectSingleNode(MY_XML_TAG));

			XmlElement beforeActionsNode = (XmlElement)(buildManagerNode.SelectSingleNode(BEFORE_BUILD_TAG));
			XmlElement afterActionsNode =  (XmlElement)(buildManagerNode.SelectSingleNode(AFTER_BUILD_TAG));
			XmlNodeList beforeActionNodes = beforeActionsNode.SelectNodes(BeforeBuildAction.MY_XML_TAG);
			XmlNodeList afterActionNodes = afterActionsNode.SelectNodes(AfterBuildAction.MY_XML_TAG);


			XmlElement beforeCommandNode = (XmlElement)(buildManagerNode.SelectSingleNode(BEFORE_COMMAND_TAG));
			XmlElement afterCommandNode = (XmlElement)(buildManagerNode.SelectSingleNode(AFTER_COMMAND_TAG));
			XmlNodeList beforeCommandNodes = beforeCommandNode.SelectNodes(CommandAction.MY_XML_TAG);
			XmlNodeList afterCommandNodes = afterCommandNode.SelectNodes(CommandAction.MY_XML_TAG);

			foreach(XmlNode xmlNode in beforeActionNodes)
			{
				BeforeBuildAction action = new BeforeBuildAction(xmlNode);
				AddBeforeAction(action);
			}

			foreach(XmlNode xmlNode in afterActionNodes)
			{
				AfterBuildAction action = new AfterBuildAction(xmlNode);
				AddAfterAction(action);
			}

			foreach(XmlNode xmlNode in beforeCommandNodes)
			{
				CommandAction action = new CommandAction(xmlNode);
				AddBeforeCommandAction(action);
			}

			foreach(XmlNode xmlNode in afterCommandNodes)
			{
				CommandAction action = new CommandAction(xmlNode);
				AddAfterCommandAction(action);
			}
		}

		/// <summary>
		/// Passes false, so the NAnt pane is not cleared. If a build is still running, the launcher
		/// shows a message and this target does not run.
		/// </summary>
		public static void LaunchBuild(NantTarget target)
		{
			NantBuildManager.DisplayBuildMessage("Executing NAnt build...");
			NantBuildLauncher.LaunchBuild(target, false);
		}

		/// <summary>
		/// For exit code 1, a message box reports the failure before the status line. For exit code
		/// 0, only the "finished" status line is shown.
		/// </summary>
		public static void NantBuildLauncher_buildFinished(int exitCode)
		{
			if (exitCode != 0)
			{
				MessageBox.Show("NAnt build failed. NAnt return code is:" + exitCode, "NAnt build", MessageBoxButtons.OK, MessageBoxIcon.Information);
			} 
			NantBuildManager.DisplayBuildMessage("NAnt build finished");
		}

		public static void BeforeBuild(String project)
		{
			BeforeBuildAction a = (BeforeBuildAction)beforeBuildActions[project];
			if (a!=null) LaunchBuild(a.Target);
		}

		public static void AfterBuild(String project, bool succeeded)
		{
			AfterBuildAction a = (AfterBuildAction)afterBuildActions[project];
			if (a != null)
			{
				// With ExecuteOnlyIfSucceeded false, the target runs whatever the outcome. With
				// true, it runs only when succeeded is true.
				bool execute = ! a.ExecuteOnlyIfSucceeded || succeeded;
				if (execute)
				{
					LaunchBuild(a.Target);
				}
			}
		}

		/// <summary>
		/// Registered with VSConnectivity as the handler for each bound command; it receives the
		/// command name and uses it as the lookup key.
		/// </summary>
		public static void BeforeCommand(String commandName)
		{
			CommandAction a = (CommandAction)beforeCommandActions[commandName];
			if (a!=null) LaunchBuild(a.Target);
		}

		public static void AfterCommand(String commandName)
		{
			CommandAction a = (CommandAction)afterCommandActions[commandName];
			if (a != null) LaunchBuild(a.Target);
		}

		private static void AddBeforeAction(BeforeBuildAction action)
		{
			// A null target stores null instead of removing the key; this is how a binding is
			// cleared. Every non-null entry therefore has a non-null Target.
			beforeBuildActions[action.Project] = (action.Target==null) ? null : action;
		}
			
		public static void AddBeforeAction(String project, NantTarget target)
		{
			AddBeforeAction(new BeforeBuildAction(project, target));
		}

		private static void AddAfterAction(AfterBuildAction action)
		{
			afterBuildActions[action.Project] = (action.Target==null) ? null : action;
		}

		public static void AddAfterAction(String project, NantTarget target, bool onSuccessOnly)
		{
			AddAfterAction(new AfterBuildAction(project, target, onSuccessOnly));
		}

		private static void AddBeforeCommandAction(CommandAction action)
		{
			// The handler is registered every time a binding is set, even when the null target
			// makes the stored value null.
			VSConnectivity.AddBeforeCommandAction(action.CommandName, new VSConnectivity.VSCommandEventHandler(BeforeCommand));
			beforeCommandActions[action.CommandName] = (action.Target == null) ? null : action;
		}

		public static void AddBeforeCommandAction(String commandName, NantTarget target)
		{
			AddBeforeCommandAction(new CommandAction(commandName, target));
		}

		private static void AddAfterCommandAction(CommandAction action)
		{
			VSConnectivity.AddAfterCommandAction(action.CommandName, new VSConnectivity.VSCommandEventHandler(AfterCommand));
			afterCommandActions[action.CommandName] = (action.Target == null) ? null : action;
		}

		public static void AddAfterCommandAction(String commandName, NantTarget target)
		{
			AddAfterCommandAction(new CommandAction(commandName, target));
		}


		/// <summary>
		/// Returns the before action of a project
		/// </summary>
		/// <param name="project"></param>
		/// <returns></returns>
		public static BeforeBuildAction GetBeforeBuildAction(String project)
		{
			// Returns null for an unknown project and for a cleared one. A non-null result always
			// has a non-null Target.
			return (BeforeBuildAction)beforeBuildActions[project];
		}


		/// <summary>
		/// Returns the after action of a project
		/// </summary>
		/// <param name="project"></param>
		/// <returns></returns>
		public static AfterBuildAction GetAfterBuildAction(String project)
		{
			return (AfterBuildAction)afterBuildActions[project];
		}

	}
}
