/*
 * Shell for unit tests in which components are fixed instances set in code, not listed by XML.
 * Both constructors register them. The first LoadAssemblies call, made by Startup, also brings in
 * components marked by attribute. Read and write locks are no-ops that always allow access. Debug
 * failures and logged exceptions are turned into thrown exceptions, so they fail the running test.
 * TearDown clears per-test document, editor and MDBuilder state; Shutdown and Dispose do nothing.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Xml;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Impl.Reflection;

using JetBrains.MelbeTra.CodeInsight.Editor.Actions;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.Test;
using JetBrains.MelbeTra.CodeInsight.Highlighting;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.Impl.RangeMarkers;
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;
using JetBrains.MelbeTra.Settings;
using JetBrains.MelbeTra.Settings.Impl;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.UI.Fonts;

using JetBrains.MelbeTra.Util;

#region Using directives
#endregion

namespace JetBrains.MelbeTra.Shell.Test
{
  public class TestShell : ShellBase
  {
    /// <summary>
    /// Created in RegisterComponents with this shell, so it is set before either constructor
    /// returns.
    /// </summary>
    private TestProjectManager myProjectManager;
    /// <summary>
    /// Only stored and returned through PersistCaches; nothing else in this class reads it.
    /// </summary>
    private bool myPersistCachesFlag;

    private TestDocumentManager myDocumentManager = new TestDocumentManager();
    private TestEditorManager myEditorManager = new TestEditorManager();
    /// <summary>
    /// Installed as a Debug listener by Startup; it throws on Fail.
    /// </summary>
    private TraceListener myTraceListener = new MyTraceListener();
    /// <summary>
    /// Appended to the Logger by Startup; it rethrows each exception the logger reports.
    /// </summary>
    private MyLogEventsListener myLogEventsListener = new MyLogEventsListener();

    public TestShell()
    {
      RegisterComponents();
    }

    /// <summary>
    /// A test shell of a program whose assemblies the configuration assembly lists (a resource
    /// as its shell names it), so their attributed components are found too.
    /// </summary>
    public TestShell(System.Reflection.Assembly configurationAssembly, string assembliesListResourceName)
      : base(new CommandLine(new string[0]), configurationAssembly, assembliesListResourceName, null, null)
    {
      RegisterComponents();
    }

    private void RegisterComponents()
    {
      StartupEvent += DummyHandler;
      ShutdownEvent += DummyHandler;

      myProjectManager = new TestProjectManager( this );

      SetInstance( typeof (RangeMarkersManager), new RangeMarkersManager() );
      SetInstance( typeof (CodeCompletionController), new CodeCompletionController() );
      SetInstance( typeof (CodeStyleSettingsComponent), new CodeStyleSettingsComponent() );
      SetInstance( typeof (HighlightingSettingsManager), new HighlightingSettingsManager() );
      SetInstance( typeof (TemplateManager), new TemplateManagerImpl() );
      SetInstance( typeof (IParameterInfoPopupController), new TestParameterInfoPopupController() );
      SetInstance( typeof (ITypeOracleSettings), new TypeOracleSettings() );
      // TestCommandProcessor runs command actions directly, with no undo bookkeeping.
      SetInstance( typeof (CommandProcessor), new TestCommandProcessor() );
      SetInstance( typeof (SystemLibrariesContainer), new SystemLibrariesContainerImpl() );
      SetInstance( typeof (ElementPointerManager), new ElementPointerManager() );      
      SetInstance( typeof (IModelIconsManager), new ModelIconsManager() );      
      SetInstance( typeof (FontsManager), new FontsManagerImpl() );
      SetInstance( typeof (GlobalSettingsProvider), new GlobalSettingsComponent() );      

      // Set only after every SetInstance call above has run.
      myComponentsInstantiated = true;
    }

    /// <summary>
    /// No XML lists this shell's components, so the container finds no element for TypeOracleSettings
    /// and the template manager; they get the TypeOracle element of the embedded VSShell.xml and the
    /// built-in templates (LiveTemplates.xml), as the add-in's shell gives them. With no host, the
    /// completion controller reads no saved settings (their first reading saves the host's completion
    /// settings), as the engine's own container gave a test shell's components none.
    /// </summary>
    protected override void InitializeComponent( JetBrains.MelbeTra.Component.IComponent component, XmlElement configurationElement )
    {
      if( component is CodeCompletionController && VS.VSConnectivity.ApplicationObject == null )
      {
        component.Init();
        return;
      }
      if( component is TypeOracleSettings )
      {
        XmlDocument configuration = new XmlDocument();
        using( System.IO.Stream stream = Resources.ResourceLoader.GetFileAsStream( "VSShell.xml" ) )
          configuration.Load( stream );
        configurationElement = (XmlElement) configuration.SelectSingleNode( "VSShell/Configuration/TypeOracle" );
      }
      else if( component is TemplateManagerImpl && configurationElement == null )
      {
        XmlDocument templates = new XmlDocument();
        using( System.IO.Stream stream = Resources.ResourceLoader.GetFileAsStream( "LiveTemplates.xml" ) )
          templates.Load( stream );
        configurationElement = templates.DocumentElement;
      }
      base.InitializeComponent( component, configurationElement );
    }

    /// <summary>
    /// Dispose and Shutdown are empty in this class, so this is where the document manager, editor
    /// manager and MDBuilder drop their state between tests.
    /// </summary>
    public void TearDown()
    {
      myDocumentManager.TearDown();
      myEditorManager.TearDown();

      MDBuilder.TearDown();
    }

    public override IProjectManager ProjectManager
    {
      get { return myProjectManager; }
    }

    public override IEditorManager EditorManager
    {
      get { return myEditorManager; }
    }

    public override IDocumentManager DocumentManager
    {
      get { return myDocumentManager; }
    }

    public override IModelIconsManager ModelIconsManager
    {
      // Looked up on every get rather than cached in a field.
      get { return (IModelIconsManager)GetComponent(typeof(IModelIconsManager)); }
    }

    /// <summary>
    /// The engine's own assembly is loaded, as a started program loads its assembly list, so its
    /// attributed components (solution components among them) register.
    /// </summary>
    public override void Startup()
    {
      // Loading this assembly runs LoadAssemblies below, which joins the attributed components
      // first. The log listener is appended only afterwards, so anything logged while loading does
      // not reach it.
      Logger.Init();
      LoadAssemblies(typeof (TestShell).Assembly);
      
      Logger.AppendListener( myLogEventsListener );
      // Removing the "Default" listener sends Debug failures to MyTraceListener, which throws,
      // instead of the default listener. The Contains check keeps a repeated Startup from adding
      // the listener twice.
      Debug.Listeners.Remove( "Default" );
      if( !Debug.Listeners.Contains( myTraceListener ) )
        Debug.Listeners.Add( myTraceListener );
    }

    /// <summary>
    /// The first assemblies a test loads bring the shell components marked by attribute in them
    /// (and in those loaded later) in beside the ones this shell sets.
    /// </summary>
    public override void LoadAssemblies( params System.Reflection.Assembly[] assemblies )
    {
      // InitializeComponents runs once, before the first base load, however many times this is
      // called. Startup's call with this assembly triggers it; a later call with another assembly
      // only loads.
      if( !myAttributedComponentsJoined )
      {
        myAttributedComponentsJoined = true;
        InitializeComponents();
      }
      base.LoadAssemblies( assemblies );
    }

    /// <summary>
    /// Becomes true on the first LoadAssemblies call and never resets.
    /// </summary>
    private bool myAttributedComponentsJoined;


    public override void Shutdown()
    {
    }


    public override bool IsTestShell
    {
      get { return true; }
    }

    public override bool IsInternalMode
    {
      get { return true; }
    }

    public override bool IsInAutomationMode
    {
      get { return false; }
    }

    /// <summary>
    /// No locking: read and write access are always allowed, and the assert methods never fail.
    /// </summary>
    public override void AcquireReadLock()
    {}

    public override void AcquireWriteLock()
    {}

    public override void ReleaseReadLock()
    {}

    public override void ReleaseWriteLock()
    {}

    public override bool IsReadAccessAllowed
    {
      get { return true; }
    }

    public override bool IsWriteAccessAllowed
    {
      get { return true; }
    }

    public override void AssertReadAccessAllowed()
    {}

    public override void AssertWriteAccessAllowed()
    {}

    public override void GrantWriteAccess( Thread thread )
    {}

    public override void RevokeWriteAccess( Thread thread )
    {}

    /// <summary>
    /// Subscribed to StartupEvent and ShutdownEvent in RegisterComponents so both events have a
    /// handler.
    /// </summary>
    private static void DummyHandler()
    {}

    public override void Dispose()
    {}

    public bool PersistCaches
    {
      get { return myPersistCachesFlag; }
      set { myPersistCachesFlag = value; }
    }

    /// <summary>
    /// The cast works only while the container instance is the SystemLibrariesContainerImpl
    /// registered above; any other type throws InvalidCastException.
    /// </summary>
    public void CleanSystemAssembliesCache()
    {
      ((SystemLibrariesContainerImpl)SystemLibrariesContainer.GetInstance()).Clean();
    }
    
    private class MyTraceListener : TraceListener
    {
      public override void Fail( string message )
      {
        throw new ApplicationException(message);
      }

      /// <summary>
      /// Joins both parts; Fail("a", "b") throws with the message "a\nDetails:\nb".
      /// </summary>
      public override void Fail( string message, string detailMessage )
      {
        throw new ApplicationException( message + "\nDetails:\n" + detailMessage );
      }

      /// <summary>
      /// WriteLine output is dropped, while Write output goes to the Logger.
      /// </summary>
      public override void WriteLine( string message )
      {}

      public override void Write( string message )
      {
        Logger.LogMessage( message );
      }
    }

    class MyLogEventsListener : ILogEventListener
    {
      #region ILogEventListener Members

      public void OnException( Exception e )
      {
        // Throws the reported exception into whoever logged it, so a logged exception fails the
        // test instead of being recorded.
        throw e;
      }

      public void OnError( string error )
      {}

      public void OnMessage( string message )
      {}

      #endregion
    }
  }
}
