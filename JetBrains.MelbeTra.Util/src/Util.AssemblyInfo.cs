using System.Runtime.CompilerServices;

// JetBrains.MelbeTra.Vcs's Vcs.Diff.Impl is compiled here; its fixture DiffTest, compiled in Vcs as before, builds fragments with the
// internal FragmentBuilder.
[assembly: InternalsVisibleTo("JetBrains.MelbeTra.Vcs")]
