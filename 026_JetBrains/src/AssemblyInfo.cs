using System.Runtime.CompilerServices;

// The add-in's older explorer (009 ExploreStackTraceAction, HyperlinkNavigator, its parser fixture) uses the trace parser
// and the links built here.
[assembly: InternalsVisibleTo("JetBrains.MelbeTra")]
