using System.Runtime.CompilerServices;

// The add-in's older explorer (MelbeTra ExploreStackTraceAction, its parser fixture) uses the trace parser, the links and
// HyperlinkNavigator built here.
[assembly: InternalsVisibleTo("JetBrains.MelbeTra")]
