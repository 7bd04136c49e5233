/*
 * Answers an AppDomain's assembly-resolve requests. It first returns any already loaded assembly
 * with the same simple name, ignoring case; otherwise it loads each .dll and then each .exe in the
 * test assembly's directory until one matches. Install and Uninstall attach and detach both
 * handlers, and every type-resolve request is answered with this library's own assembly.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;

namespace JetBrains.MelbeTra.Util
{
    public class AssemblyResolver
    {
        private static readonly string[] ourPatterns = new String[]
        {
            "*.dll",
            "*.exe"
        };

        private string myTestAssemblyPath;

        public AssemblyResolver(string testAssemblyPath)
        {
            // Only the directory of the given path is kept; it is the folder searched for
            // candidate files.
            myTestAssemblyPath = Path.GetDirectoryName(testAssemblyPath);
        }

        private bool Match(Assembly candidateAssembly, AssemblyName requiredName)
        {
            // Only simple names are compared; version, culture and token are ignored, so a request
            // for Foo 2.0 is satisfied by a loaded Foo 1.0.
            AssemblyName candidateName = candidateAssembly.GetName(false);

            if (candidateName.Name.ToUpper(System.Globalization.CultureInfo.InvariantCulture)
                != requiredName.Name.ToUpper(System.Globalization.CultureInfo.InvariantCulture))
            {
                return false;
            }

            return true;
        }

        private Assembly Resolve(Object sender, ResolveEventArgs args)
        {                                                                
            AssemblyName name = AssemblyIdentity.ParseAssemblyName(args.Name);

            Assembly[] loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies();

            foreach (Assembly loadedAssembly in loadedAssemblies)
            {
                if (Match(loadedAssembly, name))
                {
                    return loadedAssembly;
                }
            }

            foreach(string pattern in ourPatterns)
            {
                // Each file is loaded with LoadFrom before its name is checked, so one search can
                // load several non-matching assemblies into the domain; files that fail to load
                // are logged and skipped.
                foreach(string file in Directory.GetFiles(myTestAssemblyPath, pattern))
                {
                    Assembly assembly = null;

                    try
                    {
                        assembly = Assembly.LoadFrom(file);
                    }
                    catch(Exception e)
                    {
                        Logger.LogExceptionSilently(e);
                    }

                    if (assembly != null && Match(assembly, name))
                    {
                        return assembly;
                    }
                }
            }

            // Returning null tells the runtime that this handler could not resolve the name.
            return null;
        }

        private Assembly ResolveType(Object sender, ResolveEventArgs args)
        {
            // The requested type name is not examined; every request gets this assembly.
            return typeof (AssemblyResolver).Assembly;
        }

        public void Install(AppDomain appDomain)
        {
            // The handlers are bound to this instance, so Uninstall detaches them only when called
            // on the same resolver.
            appDomain.AssemblyResolve += Resolve;
            appDomain.TypeResolve += ResolveType;
        }

        public void Uninstall(AppDomain appDomain)
        {
            appDomain.AssemblyResolve -= Resolve;
            appDomain.TypeResolve -= ResolveType;
        }
    }
}
