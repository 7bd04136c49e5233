/*
 * Declares the shell-wide store of persistent PSI for assemblies: lookup, presence check, storing
 * and the list of known assemblies.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Reflection
{
    using System.Collections;
    using JetBrains.MelbeTra.Component;
    using JetBrains.MelbeTra.Shell;
    using JetBrains.MelbeTra.Util;
    using JetBrains.MelbeTra.Psi.Impl.Caches;

    /// <summary>
    /// Keeps persistent psi for system libraries
    /// </summary>
    internal abstract class SystemLibrariesContainer
    {
        public static SystemLibrariesContainer GetInstance()
        {
            // Returns the component the shell holds under this type.
            return (SystemLibrariesContainer)Shell.Instance.GetComponent(typeof(SystemLibrariesContainer));
        }

        public abstract ICollection KnownAssemblies { get; }

        public abstract bool HasPsiForAssembly(Assembly assembly);
        public abstract ILibraryFile GetAssemblyPsi(Assembly assembly);
        /// <summary>
        /// Returns whether the PSI was accepted for storage.
        /// </summary>
        public abstract bool SetAssemblyPsi(Assembly assembly, AssemblyPsiInfo psiInfo);
    }
}
