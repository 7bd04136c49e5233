/*
 * Compiles the current macro sources into an assembly file on disk, then runs that assembly in the
 * current application domain. StartCompile runs CompileRoutine on a new thread. CompileRoutine
 * compiles only when the macro is out of date or its assembly file is missing, and reports the
 * outcome through CompilationErrors and CompilationFinished. Run loads the file's bytes, fills the
 * generated object's Context fields from a MacrosContext by reflection, calls its Run method and
 * passes the returned text to ExecutionFinished. The myIsRunning flag is set when compiling starts
 * and cleared at the end of Run, and it decides whether assembly resolution is routed to the
 * namespaces manager.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Specialized;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.CSharp;
using System.Reflection;
using JetBrains.MacrosEditor.CodeStructure;
using System.IO;

namespace JetBrains.MacrosEditor
{
    public class MacrosCompiler
    {
        /// <summary>
        /// Held around each compilation, so compile threads started from this instance write the
        /// output assembly one at a time.
        /// </summary>
        private Mutex   myCompileMutex = new Mutex();
        /// <summary>
        /// True from the start of CompileRoutine until the end of Run. While it is true,
        /// CurrentDomain_AssemblyResolve answers assembly loads the runtime could not resolve.
        /// </summary>
        private bool    myIsRunning    = false;

        public MacrosCompiler()
        {
            // The handler is added once per instance and is not removed anywhere in this class.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler( CurrentDomain_AssemblyResolve );
        }

        public event CompilationErrorsHandler CompilationErrors;
        public event ExecutionFinishedHandler ExecutionFinished;
        public event CompilationFinishedHandler CompilationFinished;
        
        [MTAThread]
        public void CompileRoutine()
        {
            myIsRunning = true;
                // Compilation is skipped when the macro is up to date and its assembly file
                // exists. CompilationFinished is still raised in that case, so listeners can go on
                // to Run.
                if( !MacrosManager.Instance.Macros.IsUpToDate() || !File.Exists( MacrosManager.Instance.Macros.GetAssemblyPath() ) )
                {
                    myCompileMutex.WaitOne();
					string[] imports = GetImports();
                    string[] sources = MacrosManager.Instance.Macros.ConstructSources();
          
                    System.CodeDom.Compiler.ICodeCompiler cc = new Microsoft.CSharp.CSharpCodeProvider().CreateCompiler();
                    CompilerParameters cp = new CompilerParameters();

                    // The imports are passed as referenced assemblies, so each entry of
                    // NamespacesManager.Imports must be an assembly name or path the compiler can
                    // find.
                    cp.ReferencedAssemblies.AddRange(imports);

                    cp.GenerateInMemory = false;
                    
                    // Written to the macro's assembly path so that Run and the up-to-date check
                    // above can find it on disk.
                    cp.OutputAssembly = MacrosManager.Instance.Macros.GetAssemblyPath();
                    
                    CompilerResults cr = cc.CompileAssemblyFromSourceBatch( cp, sources);
                 
                    // prepare error list
                    CompilerErrorCollection err = cr.Errors;
                    // Warnings and errors arrive in the same collection. Listeners get the whole
                    // collection plus a flag that is true only if at least one entry is not a
                    // warning.
                    if (err.Count > 0)
                    {
                        bool errorExists = false;
                        string errorList = "There were errors during compilation: ";
                        foreach (CompilerError ce in err)
                        {
                            if( !ce.IsWarning ) errorExists = true;
                            errorList += ce.ErrorText + "\n";
                        }
                        if( CompilationErrors != null )
                            CompilationErrors( err, errorExists );      
                        // Any non-warning error ends the routine without raising
                        // CompilationFinished. Releasing the mutex here as well as below keeps
                        // every exit from the compile block balanced with the WaitOne above.
                        if( errorExists )
                        {
                            myCompileMutex.ReleaseMutex();
                            return;
                        }
                    }
                    myCompileMutex.ReleaseMutex();
                }
                if( CompilationFinished != null )
                    CompilationFinished();
        }

        public void StartCompile()
        {
            // CompileRoutine runs on a separate thread, so CompilationErrors and
            // CompilationFinished are raised on that thread and not on the caller's.
            ThreadStart ts = new ThreadStart( CompileRoutine );
            Thread thread = new Thread( ts );
            thread.Start();
        }
        
        public void Run( MacrosContext context )
        {
            try
            {
                {
                    byte[] assemblyBytes = null;
                    // The assembly is read into memory and loaded from the bytes, not from its
                    // path.
                    using( FileStream stream = new FileStream( MacrosManager.Instance.Macros.GetAssemblyPath(), FileMode.Open, FileAccess.Read ) )
                    {
                        assemblyBytes = new byte[ stream.Length ];
                        stream.Read( assemblyBytes, 0, (int)stream.Length );
                        stream.Close();
                    }

                    if( assemblyBytes != null )
                    {
                        // The generated assembly must define GeneratedNamespace.GeneratedClass
                        // with a public field Context and a public parameterless Run method that
                        // returns a StringBuilder. If any of these is missing, the resulting
                        // exception is caught below and shown to the user.
                        Assembly macroAssembly = AppDomain.CurrentDomain.Load( assemblyBytes );
                        object resultObj = macroAssembly.CreateInstance("GeneratedNamespace.GeneratedClass");

                        Type objType = resultObj.GetType();
                        FieldInfo info = objType.GetField("Context");
                        Type contextType = info.FieldType;
                        object contextObject = info.GetValue(resultObj);

                        // Each field of the context object is looked up by name and set from the
                        // matching MacrosContext property. A name missing from the generated
                        // context type gives a null FieldInfo, and the SetValue call then throws.
                        FieldInfo solutionField = contextType.GetField("Solution");
                        solutionField.SetValue( contextObject, context.Solution );
                        FieldInfo EditorField = contextType.GetField("Editor");
                        EditorField.SetValue( contextObject, context.Editor );
                        FieldInfo TextControlField = contextType.GetField("TextControl");
                        TextControlField.SetValue( contextObject, context.TextControl );
                        FieldInfo PopupWindowContextField = contextType.GetField("PopupWindowContext");
                        PopupWindowContextField.SetValue( contextObject, context.PopupWindowContext );
                        FieldInfo ProjectModelElementField = contextType.GetField("ProjectModelElement");
                        ProjectModelElementField.SetValue( contextObject, context.ProjectModelElement );
                        FieldInfo ProjectModelElementsField = contextType.GetField("ProjectModelElements");
                        ProjectModelElementsField.SetValue( contextObject, context.ProjectModelElements );
                        FieldInfo DeclaredElementField = contextType.GetField("DeclaredElement");
                        DeclaredElementField.SetValue( contextObject, context.DeclaredElement );
                        FieldInfo TypeOrTypeMemberField = contextType.GetField("TypeOrTypeMember");
                        TypeOrTypeMemberField.SetValue( contextObject, context.TypeOrTypeMember );
                        FieldInfo ReferenceField = contextType.GetField("Reference");
                        ReferenceField.SetValue( contextObject, context.Reference );
                        
                        MethodInfo methodInfo = objType.GetMethod("Run");

                        StringBuilder result = (StringBuilder)methodInfo.Invoke(resultObj, null);
                        if( ExecutionFinished != null )
                            ExecutionFinished( result.ToString() );
                    }
                }
            }
            catch( Exception e )
            {
                // Every failure while reading, loading or running the macro ends here. Execution
                // then falls through and clears myIsRunning.
                MessageBox.Show( "Executing macros failed: " + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
            }
            myIsRunning = false;
        }

		/// <summary>
		/// Get namespaces imported in the macros code
		/// </summary>
		/// <returns>array of strings that contains namespace names</returns>
		private string[] GetImports()
		{
			// The names are copied into a new array, so later changes to the collection do not
			// reach compiler parameters that are already built.
			StringCollection imports = MacrosManager.Instance.NamespacesManager.Imports;
			string[] names = new string[imports.Count];
			imports.CopyTo( names, 0);
			return names;
		}

        private Assembly CurrentDomain_AssemblyResolve( object sender, ResolveEventArgs args )
        {
            // Outside a compile-and-run cycle the handler returns null and leaves the load
            // unresolved by this handler.
            if( myIsRunning )
                return MacrosManager.Instance.NamespacesManager.ResolveAssembly( args.Name );
            else 
                return null;
        }
    }
}
