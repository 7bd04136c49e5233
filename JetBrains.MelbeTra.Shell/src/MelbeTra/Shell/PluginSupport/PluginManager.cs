/*
 * Finds, loads and tracks plugins and saves whether each one is enabled in the XML settings.
 * LoadPlugins scans each subfolder of the common and user "plugins" directories, then any "plugin"
 * command-line values. Each scanned folder or command-line value becomes one Plugin. The saved
 * enabled state is read in ReadFromXml and applied as each plugin loads. ReadFromXml must run
 * before LoadPlugins, because it creates the id-to-state map that LoadPlugin reads. Setting
 * Plugin.Enabled calls back into the manager, which loads or unloads that plugin's assemblies
 * through the shell.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Shell.PluginSupport
{
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple=false)]
	public class PluginTitleAttribute : Attribute
	{
		private readonly string myText;

		public PluginTitleAttribute(string text)
		{
			myText = text;
		}

		public string Text
		{
			get { return myText; }
		}
	}

	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple=false)]
	public class PluginDescriptionAttribute : Attribute
	{
		private readonly string myText;

		public PluginDescriptionAttribute(string text)
		{
			myText = text;
		}

		public string Text
		{
			get { return myText; }
		}
	}

	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple=false)]
	public class PluginVendorAttribute : Attribute
	{
		private readonly string myText;

		public PluginVendorAttribute(string text)
		{
			myText = text;
		}

		public string Text
		{
			get { return myText; }
		}
	}

	/// <summary>
	/// Groups the assemblies of one plugin. Title, description, vendor and version come from the
	/// main assembly: the first one with a PluginTitleAttribute, otherwise the first in the array.
	/// </summary>
	public class Plugin
	{
		private readonly string myName;

		private readonly Assembly myMainAssembly;
		private Assembly[] myAssemblies;
		/// <summary>
		/// LoadPlugin writes this field directly so the saved state can be applied without the
		/// Enabled setter loading or unloading assemblies.
		/// </summary>
		internal bool myEnabled = true;

		public Plugin(string name, Assembly[] assemblies)
		{
			myName = name;
			myAssemblies = assemblies;
			foreach (Assembly assembly in myAssemblies)
			{
				object[] attributes = assembly.GetCustomAttributes(typeof(PluginTitleAttribute), false);
				if (attributes.Length > 0)
				{
					myMainAssembly = assembly;
					break;
				}
			}
			if (myMainAssembly == null)
				myMainAssembly = myAssemblies[0];
		}

		public Assembly[] Assemblies
		{
			get { return myAssemblies; }
		}

		public string Title
		{
			get
			{
				object[] attributes = myMainAssembly.GetCustomAttributes(typeof(PluginTitleAttribute), false);
				if (attributes.Length > 0)
				{
					string text = ((PluginTitleAttribute)attributes[0]).Text;
					if (text != null && text.Length > 0)
						return text;
				}

				// An empty or missing title falls back to the plugin name and then to the main
				// assembly's simple name.
				return myName ?? myMainAssembly.GetName().Name;
			}
		}

		public string Description
		{
			get
			{
				object[] attributes = myMainAssembly.GetCustomAttributes(typeof(PluginDescriptionAttribute), false);
				return attributes.Length > 0 ? ((PluginDescriptionAttribute)attributes[0]).Text : null;
			}
		}

		public string Vendor
		{
			get
			{
				object[] attributes = myMainAssembly.GetCustomAttributes(typeof(PluginVendorAttribute), false);
				return attributes.Length > 0 ? ((PluginVendorAttribute)attributes[0]).Text : null;
			}
		}

		public string Version
		{
			get
			{
				return myMainAssembly.GetName().Version.ToString();
			}
		}

		public bool Enabled
		{
			get
			{
				return myEnabled;
			}
			set
			{
				if (myEnabled != value)
				{
					myEnabled = value;
					// The manager is told only when the value actually changes, so setting the
					// current value again does not load or unload anything.
					PluginManager.Instance.UpdatePluginState(this);
				}
			}
		}

		internal string Id
		{
			get
			{
				// Plugins from the command line have no name, so their settings key is the main
				// assembly's simple name. Plugins from a directory use the folder name.
				return myName ?? myMainAssembly.GetName().Name;
			}
		}
	}

	[ShellComponentInterface(ProgramConfigurations.STANDALONE | ProgramConfigurations.VS_ADDIN)]
	[ShellComponentImplementation]
	public class PluginManager : IXmlExternalizableShellComponent
	{
		private readonly List<Plugin> myPlugins = new List<Plugin>();
		private Dictionary<string, bool> myPluginIdToStateMap;

		public static PluginManager Instance
		{
			// Looked up from the shell's component registry on every access rather than cached
			// here.
			get { return (PluginManager)Shell.Instance.GetComponent(typeof(PluginManager)); }
		}

		internal void LoadPlugins()
		{
			if (CommonPluginsDirectory != null)
				LoadPluginsFromDirectory(CommonPluginsDirectory);
			if (UserPluginsDirectory != null)
				LoadPluginsFromDirectory(UserPluginsDirectory);
			// The order is common directory, then user directory, then command line.
			LoadPluginsFromCommandLine();
		}

		private string CommonPluginsDirectory
		{
			get
			{
				UIApplicationShell shell = UIApplicationShell.Instance;
				string installPath = shell.InstallPath;
				if (installPath == null)
					return null;

				return Path.Combine(installPath, "plugins");
			}
		}

		private string UserPluginsDirectory
		{
			get
			{
				IShell shell = Shell.Instance;
				string settingsDir = shell.UserSettingsFolderPath;
				if (settingsDir == null)
					return null;

				return Path.Combine(settingsDir, "plugins");
			}
		}

		public Plugin[] Plugins
		{
			get { return myPlugins.ToArray(); }
		}

		private void LoadPluginsFromDirectory(string dirPath)
		{
			if (!Directory.Exists(dirPath))
				return;

			string[] pluginDirs = Directory.GetDirectories(dirPath);
			foreach (string pluginDirectory in pluginDirs)
			{
				// Only .dll files directly inside a plugin folder are loaded. A folder with none
				// is skipped.
				string[] assemblies = Directory.GetFiles(pluginDirectory, "*.dll");
				if (assemblies.Length > 0)
					LoadPlugin(Path.GetFileName(pluginDirectory), assemblies);
			}
		}

		private void LoadPluginsFromCommandLine()
		{
			string[] plugins = Shell.Instance.CommandLine.GetKeyValues("plugin", false);
			foreach (string parameter in plugins)
			{
				// One command-line value may name several assemblies separated by ';', and all of
				// them form one plugin.
				string[] assemblyNames = parameter.Split(';');
				LoadPlugin(null, assemblyNames);
			}
		}

		private void LoadPlugin(string id, string[] assemblyNames)
		{
			UIApplicationShell shell = UIApplicationShell.Instance;
			Assembly[] assemblies = new Assembly[assemblyNames.Length];
			for (int i = 0; i < assemblyNames.Length; i++)
			{
				string assemblyName = assemblyNames[i];
				try
				{
					assemblies[i] = Assembly.LoadFrom(assemblyName);
				}
				catch (FileNotFoundException)
				{
					string message = string.Format("Could not find assembly {0}", assemblyName);
					MessageBox.Show(shell.MainWindow, message, shell.Descriptor.ProductName);
					// If any assembly fails to load, the user is told and the whole plugin is
					// dropped: it is never added to myPlugins, so it is not saved in settings
					// either.
					return;
				}
				catch (BadImageFormatException e)
				{
					string message = string.Format("Could not load assembly {0}: {1}", assemblyName, e.Message);
					MessageBox.Show(shell.MainWindow, message, shell.Descriptor.ProductName);
					return;
				}
				catch (IOException e)
				{
					string message = string.Format("Could not load assembly {0}: {1}", assemblyName, e.Message);
					MessageBox.Show(shell.MainWindow, message, shell.Descriptor.ProductName);
					return;
				}
			}

			Plugin newPlugin = new Plugin(id, assemblies);
			myPlugins.Add(newPlugin);

			bool isEnabled;
			// Ids with no saved state default to enabled. The entry is removed once used, so a
			// later plugin with the same Id also defaults to enabled.
			if (!myPluginIdToStateMap.TryGetValue(newPlugin.Id, out isEnabled))
				isEnabled = true;
			myPluginIdToStateMap.Remove(newPlugin.Id);
			newPlugin.myEnabled = isEnabled;

			if (isEnabled)
			{
				// While the assemblies load, the shell's own log listener is replaced by a
				// capturing one, so errors that are only logged still count as load failures. The
				// shell listener is put back on both the success path and the exception path.
				Logger.RemoveListener(shell.LogEventsListener);
				MyLogListener logListener = new MyLogListener();
				Logger.AppendListener(logListener);
				try
				{
					shell.LoadAssemblies(assemblies);
					Logger.RemoveListener(logListener);
					Logger.AppendListener(shell.LogEventsListener);
					if (logListener.Error != null)
					{
						ReportPluginLoadingError(newPlugin, logListener.Error);
						return;
					}
				}
				catch (Exception pluginLoadFailure)
				{
					Logger.RemoveListener(logListener);
					Logger.AppendListener(shell.LogEventsListener);
					// An error captured from the log takes priority over the thrown exception,
					// because it is usually the first thing that went wrong.
					if (logListener.Error != null)
					{
						ReportPluginLoadingError(newPlugin, logListener.Error);
						return;
					}

					ReportPluginLoadingError(newPlugin, pluginLoadFailure);
				}
			}
		}

		private static void ReportPluginLoadingError(Plugin plugin, object error)
		{
			string text = error is Exception ? error.ToString() : (string)error;
			string message = string.Format("Error occured when loading plugin \"{0}\":\r\n{1}", plugin.Title, text);
			MessageBox.Show(UIApplicationShell.Instance.MainWindow, message, UIApplicationShell.Instance.Descriptor.ProductName);
			// Disabling through the property unloads the assemblies via UpdatePluginState, and the
			// disabled state is saved with the settings.
			plugin.Enabled = false;
		}

		/// <summary>
		/// Records only the first exception or error message it receives, so Error is either an
		/// Exception or a string. Plain messages are ignored.
		/// </summary>
		private class MyLogListener : ILogEventListener
		{
			private object myError;

			public object Error
			{
				get
				{
					return myError;
				}
			}

			public void OnMessage(string message)
			{
			}

			public void OnException(Exception e)
			{
				if (myError == null)
					myError = e;
			}

			public void OnError(string error)
			{
				if (myError == null)
					myError = error;
			}
		}

		public void Init()
		{
		}

		public void Dispose()
		{
		}

		public string TagName
		{
			get { return "PluginManager"; }
		}

		public bool WriteToXml(XmlElement element)
		{
			// Only plugins loaded in this session are written, so saved states for ids that were
			// not found this time are dropped on the next save.
			foreach (Plugin plugin in myPlugins)
			{
				XmlElement root = XmlUtil.CreateElement(element, "plugin");
				root.SetAttribute("id", plugin.Id);
				XmlUtil.CreateLeafElementWithValue(root, "enabled", plugin.Enabled ? "true" : "false");
			}

			return true;
		}

		public void ReadFromXml(XmlElement element)
		{
			// The map is created even when there is no saved element, so that LoadPlugin can still
			// look up states.
			myPluginIdToStateMap = new Dictionary<string, bool>();
			if (element == null)
				return;

			XmlNodeList nodeList = element.GetElementsByTagName("plugin");
			foreach (XmlElement nodeElement in nodeList)
			{
				string id = nodeElement.GetAttribute("id");
				string enabledValue = XmlUtil.ReadLeafElementValue(nodeElement, "enabled");
				// Only the exact value "true" means enabled. Dictionary.Add throws if two saved
				// entries have the same id.
				myPluginIdToStateMap.Add(id, (enabledValue == "true"));
			}
		}

		internal void UpdatePluginState(Plugin plugin)
		{
			if (plugin.Enabled)
				Shell.Instance.LoadAssemblies(plugin.Assemblies);
			else
				Shell.Instance.UnloadAssemblies(plugin.Assemblies);
		}

		public ShellComponentExternalizationScope ExternalizationScope
		{
			get { return ShellComponentExternalizationScope.SETTINGS; }
		}
	}
}
