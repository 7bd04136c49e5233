using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("JetBrains MelbeTra Services")]
[assembly: AssemblyDescription(".NET Development Tools for Visual Studio .NET.")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("JetBrains Inc.")]
[assembly: AssemblyProduct("JetBrains MelbeTra")]

[assembly: AssemblyCopyright("© 2000-2008 JetBrains Inc.")]
[assembly: AssemblyTrademark("JetBrains MelbeTra")]
[assembly: AssemblyCulture("")]

[assembly: AssemblyDelaySign(false)]
[assembly: AssemblyKeyFile("")]
[assembly: AssemblyKeyName("")]

[assembly: InternalsVisibleTo("JetBrains.MelbeTra.Engine")]
[assembly: InternalsVisibleTo("JetBrains.MelbeTra.Shell")]
[assembly: InternalsVisibleTo("JetBrains.MelbeTra.Editor")]
[assembly: InternalsVisibleTo("JetBrains.MelbeTra.Debugger")]
[assembly: InternalsVisibleTo("Tk2007")]
[assembly: InternalsVisibleTo("JetBrains.MelbeTra.Services.Tests")]
