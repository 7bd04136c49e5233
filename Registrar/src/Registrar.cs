/*
 * Installs or uninstalls a Visual Studio add-in from the command line. Main first has
 * ParseArguments set the static option fields, then loads the services assembly to read its
 * embedded XML configuration and finds the program and Visual Studio install folders in the
 * registry. Uninstall disables the add-in, deletes its commands through a DTE instance, runs
 * RegAsm /unregister and removes the VSRegistry keys. Register or setup clears the add-in CLSID,
 * runs RegAsm /codebase, writes the VSRegistry keys and invokes VSShell.Register. The files listed
 * under Assemblies are then copied or deleted, and several failures during uninstall still return
 * 0 instead of -1.
 */
using System;
using System.IO;
using System.Xml;
using System.Diagnostics;
using System.Reflection;
using System.Collections;
using System.Windows.Forms;
using Microsoft.Win32;
using Microsoft.Office.Core;
using EnvDTE;
using System.Runtime.InteropServices;
using Process = System.Diagnostics.Process;

public class Registrar
{
	/// <summary>
	/// HKLM key whose InstallPath value gives the program folder when /sourcedir is not given.
	/// </summary>
	private const string ourRegKey = @"Software\JetBrains\MelbeTra";
	private const string ourAssemblyName   = "JetBrains.MelbeTra.dll";
	private const string ourServicesAssemblyName   = "JetBrains.MelbeTra.Services.dll";
	/// <summary>
	/// Subfolder of the Visual Studio InstallDir that receives the assemblies when /targetdir is
	/// not given.
	/// </summary>
	private const string ourVSInstallSubfolder = @"PrivateAssemblies";
	/// <summary>
	/// Its tree under HKCR\CLSID is deleted before registering, and any error from that delete is
	/// ignored.
	/// </summary>
	private const string ourGUID = "{A5EDD323-B991-4601-9E72-0E2D0E585C67}";
	/// <summary>
	/// Appended to the Visual Studio registry root and passed to VSShell.Register as VSROOT;
	/// /rootSuffix= replaces it.
	/// </summary>
	private static string ourVSRootSuffix = "7.1";
	private static bool ourDoUninstall = false;
	private static bool ourDoCopy = false;
	private static bool ourDoRegister = false;
	private static bool ourBeSilent = false;
	private static string ourAssemblyDirectory = null;
	private static string ourTargetAssemblyDirectory = null;
	/// <summary>
	/// Also forced on by /register at the end of ParseArguments.
	/// </summary>
	private static bool ourDoVsSetup = false;

	private const string ourCaption = "Registrar";

	/// <summary>
	/// Upper-cases both sides, so /SILENT and /silent both match.
	/// </summary>
	private static bool IsEqual( string arg, string value )
	{
		return arg.ToUpper() == value.ToUpper();
	}

	/// <summary>
	/// Prefix match, so "/rootSuffix=Exp" is recognised as the /rootSuffix option.
	/// </summary>
	private static bool StartsWith( string arg, string value )
	{
		return arg.ToUpper().StartsWith( value.ToUpper() );
	}

	/// <summary>
	/// Returns the text after the first '=': "/targetdir=C:\x" gives "C:\x", an option with no '='
	/// gives null, and "/a=b=c" gives only "b".
	/// </summary>
	private static string GetArgument( string cmdLineOption )
	{
		string[] splitted = cmdLineOption.Split( new char[] {'='} );
		if ( splitted.Length > 1 )
			return splitted[1];
		else
			return null;
	}

	/// <summary>
	/// Both overloads print only when /silent has been seen.
	/// </summary>
	private static void WriteLine( string format, object[] args )
	{
		if ( !ourBeSilent )
			Console.WriteLine( format, args );
	}

	private static void WriteLine( object arg )
	{
		if ( !ourBeSilent )
			Console.WriteLine( arg );
	}
	
	private static string GetVSRoot()
	{
		return @"Software\Microsoft\VisualStudio\" + ourVSRootSuffix;
	}

	/// <summary>
	/// Arguments are handled in order, so a warning for an unknown argument placed before /silent
	/// is still printed.
	/// </summary>
	private static void ParseArguments( string[] args )
	{
		for ( int i = 0; i < args.Length; i++ )
		{
			string arg = args[i];

			if ( IsEqual( arg, "/uninstall") )
				ourDoUninstall = true;
			else if ( IsEqual( arg, "/copy") )
				ourDoCopy = true;
			else if ( IsEqual( arg, "/register") )
				ourDoRegister = true;
			else if ( IsEqual( arg, "/setupVS") )
				ourDoVsSetup = true;
			else if ( IsEqual( arg, "/silent") )
				ourBeSilent = true;
			else if ( StartsWith( arg, "/rootSuffix") )
				ourVSRootSuffix = GetArgument( arg );
			else if ( StartsWith( arg, "/sourcedir") )
				ourAssemblyDirectory = GetArgument( arg );
			else if ( StartsWith( arg, "/targetdir") )
				ourTargetAssemblyDirectory = GetArgument( arg );
			else
				WriteLine( "Warning: unknown command-line argument " + arg );
		}

		// /register implies /setupVS, so registering always writes the VSRegistry keys and calls
		// VSShell.Register as well.
		if ( ourDoRegister )
			ourDoVsSetup = true;
	}

	public static void DisplayStartupBanner()
	{
		WriteLine( "MelbeTra installation/uninstallation utility" );
		WriteLine( "Copyright (C) 2003-2004 JetBrains, Inc." );
	}

	/// <summary>
	/// RegAsm.exe is taken from the running runtime's directory; its output is not redirected, and
	/// the call blocks until the tool exits.
	/// </summary>
	private static void RunRegAsm( string args )
	{
		string runtimeDir = System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory();
		string regAsm = Path.Combine( runtimeDir, "RegAsm.exe" );
		Process process = new Process();
		process.StartInfo.FileName = regAsm;
		process.StartInfo.Arguments = args;
		process.StartInfo.UseShellExecute = false;
		process.StartInfo.CreateNoWindow = false;
		process.StartInfo.RedirectStandardOutput = false;
		
		process.Start();
		process.WaitForExit();
	}

	/// <summary>
	/// Mirrors one XML key element into the registry under parentKey. The default attribute sets
	/// the unnamed value, each value child sets a named string from its text, and nested key
	/// elements recurse with this subkey as parent. A delete attribute, or a delete flag inherited
	/// from an ancestor, selects CreateSubKey instead of OpenSubKey.
	/// </summary>
	private static void RegisterKey( RegistryKey parentKey, XmlElement key, bool delete )
	{
		string name = key.GetAttribute("name");
		bool shouldDelete = key.HasAttribute( "delete" );
		shouldDelete |= delete;

		RegistryKey subKey;
		if ( !shouldDelete )
			subKey = parentKey.OpenSubKey( name, true );
		else
			subKey = parentKey.CreateSubKey( name );
		
		string defaultValue = key.GetAttribute( "default" );
		// HasAttribute is checked because GetAttribute returns an empty string for a missing
		// attribute, so an absent default cannot be told apart from an empty one.
		if ( key.HasAttribute( "default" ) )
		{
			// when set with null as a name, sets the default value
			subKey.SetValue( null, defaultValue );
		}
			
		foreach (XmlElement value in key.SelectNodes("value"))
		{
			string valueName = value.GetAttribute("name");
			subKey.SetValue( valueName, value.InnerText );
		}

		foreach (XmlElement param in key.SelectNodes("key"))
			RegisterKey( subKey, param, shouldDelete );

		// Closed only after the children, which used it as their parent key.
		subKey.Close();
	}

	/// <summary>
	/// Walks the same XML tree for removal. A key marked delete loses its whole tree, while
	/// unmarked keys are only opened to reach marked descendants. Their values are left in place.
	/// </summary>
	private static void UnregisterKey( RegistryKey parentKey, XmlElement key )
	{
		string name = key.GetAttribute( "name" );
		if ( !key.HasAttribute("delete") )
		{
			RegistryKey subKey = parentKey.OpenSubKey( name, true );
			foreach ( XmlElement param in key.SelectNodes("key") )
				UnregisterKey( subKey, param );
		}
		else
		{
			parentKey.DeleteSubKeyTree( name );
		}
	}

	/// <summary>
	/// The VSRegistry section is applied under the writable HKLM Visual Studio root. Any exception,
	/// including a missing root key, is printed rather than thrown, so keys processed before the
	/// failure stay changed.
	/// </summary>
	private static void RegisterUnderVSRoot( XmlDocument xmlConfigFile, bool register )
	{
		try
		{
			XmlElement keysSection = (XmlElement)xmlConfigFile.DocumentElement.SelectSingleNode( "VSRegistry" );
			RegistryKey vsRootKey = Registry.LocalMachine.OpenSubKey( GetVSRoot(), true );
			if ( keysSection != null )
			{
				foreach ( XmlElement param in keysSection.SelectNodes("key") )
				{
					if ( register )
						RegisterKey( vsRootKey, param, false );
					else
						UnregisterKey( vsRootKey, param );
				}
			}
			vsRootKey.Close();
		}
		catch ( Exception e )
		{
			WriteLine( "An exception has occurred during registration. Details:" + e );
		}
	}

	/// <summary>
	/// The class registered under the ProgID. Where the runtime cannot activate COM classes (Mono),
	/// a managed class is found as RegAsm registers it: HKCR\ProgID\CLSID names the class id, whose
	/// InprocServer32 key holds the Class and its CodeBase (or Assembly).
	/// </summary>
	private static Type GetTypeFromProgID( string progId )
	{
		try
		{
			Type type = Type.GetTypeFromProgID( progId );
			if ( type != null )
				return type;
		}
		catch ( NotImplementedException )
		{
		}
		// Fallback when the ProgID does not resolve or activation is not implemented.
		RegistryKey progIdKey = Registry.ClassesRoot.OpenSubKey( progId + @"\CLSID" );
		if ( progIdKey == null )
			return null;
		string clsid = (string)progIdKey.GetValue( null );
		progIdKey.Close();
		RegistryKey serverKey = Registry.ClassesRoot.OpenSubKey( @"CLSID\" + clsid + @"\InprocServer32" );
		if ( serverKey == null )
			return null;
		string className = (string)serverKey.GetValue( "Class" );
		string codeBase = (string)serverKey.GetValue( "CodeBase" );
		string assemblyName = (string)serverKey.GetValue( "Assembly" );
		serverKey.Close();
		Assembly assembly = codeBase != null ? Assembly.LoadFrom( new Uri( codeBase ).LocalPath ) : Assembly.Load( assemblyName );
		return assembly.GetType( className );
	}

	/// <summary>
	/// Returns 0 on success and -1 on failure; ParseArguments must run first because every later
	/// step reads the static options.
	/// </summary>
	public static int Main(string[] args)
	{
		ParseArguments( args );

		DisplayStartupBanner();
	
		// parse resource XML file
		XmlDocument xmlConfigFile = new XmlDocument();
		Assembly assembly;
		try
		{
			// With /sourcedir the file is loaded by path, otherwise by name through normal
			// probing.
			if ( ourAssemblyDirectory != null )
				assembly = Assembly.LoadFrom( Path.Combine( ourAssemblyDirectory, ourServicesAssemblyName ) );
			else
				assembly = Assembly.Load( Path.GetFileNameWithoutExtension( ourServicesAssemblyName ) );
		}
		catch ( System.IO.IOException )
		{
			assembly = null;
		}

		if ( assembly == null )
		{
			WriteLine( "Failed to load assembly:" + ourServicesAssemblyName );
			return ourDoUninstall ? 0 : -1;
		}

		// The embedded configuration supplies both the VSRegistry section and the Assemblies list
		// used below.
		Stream stream = assembly.GetManifestResourceStream( "JetBrains.resources.MelbeTra.xml" );
		if ( stream == null )
		{
			WriteLine( "Cannot find embedded configuration file, bailing out" );
			return -1;
		}
		xmlConfigFile.Load( stream );

		stream.Close();

		// /sourcedir wins; otherwise InstallPath from the HKLM key is used.
		string programDir = ourAssemblyDirectory;
		RegistryKey hklmKey;
		if ( programDir == null )
		{
			hklmKey = Registry.LocalMachine.OpenSubKey( ourRegKey );
			if ( hklmKey == null )
			{
				WriteLine( "Failed to retrieve registry key " + ourRegKey + ", bailing out" );
				return ourDoUninstall ? 0 : -1;
			}
			programDir = hklmKey.GetValue( "InstallPath" ).ToString();
			hklmKey.Close();
		}

		string pathToDLL = Path.Combine( programDir, ourAssemblyName );
		string pathToServicesDLL = Path.Combine( programDir, ourServicesAssemblyName );

		RegistryKey vsRegKey = Registry.LocalMachine.OpenSubKey( GetVSRoot() );
		if ( vsRegKey == null )
		{
			WriteLine( "Failed to retrieve registry key " + GetVSRoot() + ", bailing out" );
			return ourDoUninstall ? 0 : -1;
		}
		// Default copy target when /targetdir is absent.
		string vsInstallDir = Path.Combine( vsRegKey.GetValue("InstallDir").ToString(), ourVSInstallSubfolder );
		vsRegKey.Close();

		if ( ourDoUninstall )
		{
			DTE dte = null;

			try 
			{
				// LoadBehavior 0 is written before Visual Studio is started; any error here is
				// ignored.
				RegistryKey key = Registry.LocalMachine.OpenSubKey( GetVSRoot() + @"\AddIns\MelbeTra", true );
				if ( key != null)
					key.SetValue("LoadBehavior", 0);
			}
			catch 
			{
			}

			try
			{
				// When the type cannot be resolved, CreateInstance receives null and throws, and
				// the catch below ends the uninstall with 0.
				dte = (DTE)Activator.CreateInstance( GetTypeFromProgID( "VisualStudio.DTE.7.1" ), true );
			}
			catch ( Exception e )
			{
				WriteLine( "Can't create instance of VS.NET, bailing out. Details:" );
				WriteLine( e );
				return ourDoUninstall ? 0 : -1;
			}
		
			// remove menu command
			if ( dte != null )
			{
				try 
				{
					Commands commands = dte.Commands;
					foreach ( Command command in commands ) 
					{
						try 
						{
							// For each command named with the add-in prefix, a control is added to
							// the Tools bar and the command is deleted; a failure skips only that
							// command.
							if ( command != null && command.Name != null && command.Name.StartsWith("MelbeTra") )
							{
								command.AddControl( ((_CommandBars)dte.CommandBars)["Tools"], 1 );
								command.Delete();
							}
						}
						catch
						{
						}
					}
				}
				catch 
				{
				}
				finally
				{
					// no matter what, close VS.NET
					dte.Quit();
					// Drops the COM reference after Quit so the Visual Studio process can end.
					if ( Marshal.IsComObject( dte ) )
						Marshal.ReleaseComObject( dte );
				}
			}
			else
			{
				WriteLine( "Can't create instance of VS.NET, bailing out." );
				return ourDoUninstall ? 0 : -1;
			}

			// Unregisters the main assembly before the services assembly, the reverse of the
			// registration order, and only after Visual Studio has been closed.
			RunRegAsm( "/unregister \"" + pathToDLL + "\"" );
			RunRegAsm( "/unregister \"" + pathToServicesDLL + "\""  );
			RegisterUnderVSRoot( xmlConfigFile, false );
		}
		else
		{
			if ( ourDoRegister || ourDoVsSetup )
			{
				// delete addin key under HKEY_CLASSES_ROOT\CLSID
				try 
				{
					// Opened writable so the add-in CLSID tree can be deleted; a missing CLSID
					// subtree is ignored by the inner catch.
					RegistryKey classesKey = Registry.ClassesRoot.OpenSubKey( "CLSID", true );
					if ( classesKey != null )
					{
						try 
						{
							classesKey.DeleteSubKeyTree( ourGUID );
						}
						catch ( Exception )
						{
						}

						classesKey.Close();
					}
				}
				catch ( Exception )
				{
					WriteLine( @"Failed to open HKEY_CLASSES_ROOT\CLSID key with write permissions" );
				}

				if ( ourDoRegister )
				{
					// The services assembly is registered before the main one.
					RunRegAsm( "/codebase \"" + pathToServicesDLL + "\"" );
 					RunRegAsm( "/codebase \"" + pathToDLL + "\"" );
				}

				if ( ourDoVsSetup )
				{
					RegisterUnderVSRoot( xmlConfigFile, true );

					// The type is looked up in the services assembly loaded at startup.
					Type vsShellType = assembly.GetType( "JetBrains.MelbeTra.Shell.VS.VSShell" );
					if ( vsShellType == null )
					{
						WriteLine( "Failed to get VSShell type from assembly:" + assembly.GetName().Name );
						return ourDoUninstall ? 0 : -1;
					}

					MethodInfo registerMethod = vsShellType.GetMethod( "Register" );
					if ( registerMethod == null )
					{
						WriteLine( "Failed to get Register method from type:" + vsShellType.Name );
						return ourDoUninstall ? 0 : -1;
					}

					try 
					{
						Hashtable hash = new Hashtable();
						hash.Add( "VSROOT", ourVSRootSuffix );
						// Called as a static method with a single Hashtable argument carrying the
						// VSROOT suffix.
						registerMethod.Invoke( null, new Hashtable[] { hash } );
					}
					catch ( Exception e )
					{
						WriteLine( "An exception has occurred during registration. Details:" + e );
					}
				}
			}
		}

		if ( ourDoCopy || ourDoUninstall )
		{
			// Console.Write ignores /silent; when both /copy and /uninstall are given, files are
			// copied.
			Console.Write( ourDoCopy ? "Copying assemblies..." : "Deleting assemblies..." );	

			// copy assembly files
			XmlElement assembliesSection = (XmlElement) xmlConfigFile.DocumentElement.SelectSingleNode("Assemblies");
			if ( assembliesSection == null )
			{
				WriteLine( "Cannot find <Assemblies> tag in the embedded configuration file" );
				return -1;
			}

			string targetDir = ourTargetAssemblyDirectory == null ? vsInstallDir : ourTargetAssemblyDirectory;
			foreach ( XmlElement assemblyElement in assembliesSection.SelectNodes("Assembly") )
			{
				string fileName = assemblyElement.GetAttribute("file");
				
				try
				{
					// The symbol file uses the same relative name with a .pdb extension, in both
					// the source and target folders.
					string pdbFileName = Path.ChangeExtension( fileName, ".pdb" );
					string srcAssemblyPath = Path.Combine( programDir, fileName );
					string srcSymbolPath = Path.Combine( programDir, pdbFileName );
					string dstAssemblyPath = Path.Combine( targetDir, fileName );
					string dstSymbolPath = Path.Combine( targetDir, pdbFileName );

					if ( ourDoCopy )
					{
						// A file in a subfolder (plugins/Cvs/A.dll) gets its folder.
						Directory.CreateDirectory( Path.GetDirectoryName( dstAssemblyPath ) );
						File.Copy( srcAssemblyPath, dstAssemblyPath, true );
						// Symbols are optional, so a missing source .pdb is skipped.
						if ( File.Exists( srcSymbolPath ) )
							File.Copy( srcSymbolPath, dstSymbolPath, true );
					}
					else
					{
						if ( File.Exists( dstAssemblyPath ) )
							File.Delete( dstAssemblyPath );
						if ( File.Exists( dstSymbolPath ) )
							File.Delete( dstSymbolPath );
						// The subfolders the file leaves empty go too (plugins/Cvs, then plugins).
						for ( string dir = Path.GetDirectoryName( fileName ); dir != ""; dir = Path.GetDirectoryName( dir ) )
							if ( Directory.Exists( Path.Combine( targetDir, dir ) ) && Directory.GetFileSystemEntries( Path.Combine( targetDir, dir ) ).Length == 0 )
								Directory.Delete( Path.Combine( targetDir, dir ) );
					}
				}
				catch ( Exception e )
				{
					// Copy errors appear in a message box and abort with -1; delete errors are
					// printed and the loop moves on to the next file.
					if ( !ourBeSilent )
						if ( ourDoCopy )
							MessageBox.Show( "An exception has occurred during assembly copying. Please make sure that VS.NET is not currently running. Details:" + "\n" + e.Message, ourCaption, MessageBoxButtons.OK, MessageBoxIcon.Stop );
						else
							WriteLine( "An exception has occurred during assembly deleting." + "\nDetails:" + e );

					if ( ourDoCopy )
						return -1;
				}
			}

			WriteLine( "done" );
		}

		// Reached also when some deletions failed, since those errors do not stop the run.
		return 0;
	}
}
