/*
 * Checks how the PSI reads types from compiled assemblies. ReflectionTestBase compiles a C# test
 * source into a DLL with a shared static compiler and parameter set. ReflectionTest compiles each
 * source in the project, references the DLL, dumps the library's types as text, passes the dump to
 * Check under the source name, and removes the reference again. MultiLibraryReflectionTest
 * references two framework assemblies from the runtime directory. It then requires every reference
 * found by a tree walk of each project file to resolve, and reports the first one that does not.
 */
using System.IO;
using System.CodeDom.Compiler;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Shell;
using NUnit.Framework;

using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Impl.Caches;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Test
{
    public abstract class ReflectionTestBase : BaseTestWithSingleProject
    {
        /// <summary>
        /// sourceFilePath is a name without extension: "test1" reads GetFullTestName("test1.cs")
        /// and writes GetFullTestName("test1") + ".dll". Each call overwrites OutputAssembly on the
        /// shared parameters, and the returned path comes from the compiler results.
        /// </summary>
        protected string CompileSource (string sourceFilePath)
        {
			string assemblyPath = GetFullTestName(sourceFilePath) + ".dll";
			ourCompilerParameters.OutputAssembly = assemblyPath;
			CompilerResults results = ourCodeCompiler.CompileAssemblyFromFile(ourCompilerParameters, GetFullTestName(sourceFilePath + ".cs"));
            return results.PathToAssembly;
        }
        
        public void CheckDump (string testName, string contents)
        {
            Check(testName, "Psi dump mismatch", contents);
        }

        protected override string LocalTestDataPath
        {
            get
            {
				return @"psi\reflection\csharp";
			}
		}

        /// <summary>
        /// Created once and reused by every CompileSource call; GenerateExecutable set to false
        /// makes the output a library instead of an executable.
        /// </summary>
        static ReflectionTestBase() {
            ourCodeCompiler = new Microsoft.CSharp.CSharpCodeProvider().CreateCompiler();
            ourCompilerParameters = new CompilerParameters();
            ourCompilerParameters.GenerateExecutable = false;
        }


        private static ICodeCompiler ourCodeCompiler;
        private static CompilerParameters ourCompilerParameters;
    }
    
    [TestFixture]
    public class ReflectionTest : ReflectionTestBase
    {
        protected override string LocalTestDataPath
        {
            get
            {
				return @"psi\reflection\csharp";
			}
		}

        protected override void DoTest(TestProject project)
        {
            IProjectItem[] projectItems = project.GetSubItems();
            foreach (IProjectItem fileItem in projectItems)
            {
                // The project item's file name without extension is the form CompileSource
                // expects.
                string sourceFileName = Path.GetFileNameWithoutExtension(fileItem.Location);
                string libraryFilePath = CompileSource(sourceFileName);
                IAssemblyReference libRef = project.AddAssemblyReference(libraryFilePath);
                ILibraryFile lib = ModuleManager.GetInstance(project.GetSolution()).GetLibraryFile(libRef);
                string testContents = DebugUtil.PsiToString(lib.Types); 
                CheckDump (sourceFileName, testContents);
                // Removing the reference before the next item means each iteration adds only its
                // own library.
                project.RemoveAssemblyReference(libRef);
            }
        }

        /// <summary>
        /// Passes the data path as the first argument of DoTestSolution and the test name as the
        /// second.
        /// </summary>
        protected override void DoOneTest(string testName)
        {
            DoTestSolution(LocalTestDataPath, testName);
        }

        [Test] public void test1()
        {
            DoNamedTest();
        }

        [Test] public void test2()
        {
            DoNamedTest();
        }

        [Test] public void test3()
        {
            DoNamedTest();
        }

        [Test] public void testArrays()
        {
            DoNamedTest();
        }
        
        [Test] public void testImplementations()
        {
            DoNamedTest();
        }

        [Test] public void testDestructor()
        {
            DoNamedTest();
        }
    }
    
    [TestFixture]
    public class MultiLibraryReflectionTest : ReflectionTestBase
    {
        /// <summary>
        /// Full paths built from the runtime directory of the running framework, so the test uses
        /// the installed copies of these two assemblies.
        /// </summary>
        private static string[] ourLibraryNamesForTestMulty  = {
			Path.Combine(System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory(), "system.drawing.dll"),
			Path.Combine(System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory(), "system.web.dll")
		};

        /// <summary>
        /// Both libraries are referenced before any file is checked, so references into either one
        /// can resolve.
        /// </summary>
        protected override void DoTest(TestProject project)
        {
            IProjectItem[] projectItems = project.GetSubItems();
            PsiManager manager = PsiManager.GetInstance(project.GetSolution());

            foreach (string libName in ourLibraryNamesForTestMulty)
            {
                project.AddAssemblyReference(libName);
            }

            foreach (IProjectItem fileItem in projectItems)
            {
                AllReferencesResolveTester tester = new AllReferencesResolveTester();
                bool success = tester.ProcessFile(manager.GetPsiFile(fileItem));
                // ProcessFile returns true when something fails, so the assertion demands false
                // and otherwise shows the first unresolved reference.
                Assertion.Assert (tester.ErrorMessage, !success);
            }
        }

        /// <summary>
        /// Test for reading from several library reflections.
        /// Library referenced is taken from ourLibraryNamesForTestMulty array
        /// </summary>
        [Test] public void testMulty()
        {
            DoTestSolution(LocalTestDataPath, GetFullTestName("testMultiLibraries.cs"));
        }

        /// <summary>
        /// Remembers only the first failure: once myResolveErred is set, the walk stops and
        /// ErrorMessage holds its text.
        /// </summary>
        private class AllReferencesResolveTester
        {
            private string myFirstResolutionError;
            private bool myResolveErred;

            /// <summary>
            /// Processes specific file, related to the test
            /// </summary>
            /// <param name="file">The file loaded</param>
            /// <returns>true iff test failed</returns>
            public bool ProcessFile (IFile file)
            {
                // A missing file counts as a failure with its own message.
                if (file == null)
                {
                    myFirstResolutionError = "Test data file not found";
                    return true;
                }

                // resolve all non-qualified references.
                AllNonQualifiedReferencesResolver resolver = new AllNonQualifiedReferencesResolver();
                // This resolver runs over the whole file before the walk starts.
                resolver.ProcessFile(file);

                VisitElement(file.ToTreeNode());

                return myResolveErred;
            }

            /// <summary>
            /// Post-order walk: children first, with whitespace and token nodes skipped, then the
            /// element's own references. It returns as soon as any child walk has failed.
            /// </summary>
            private void VisitElement (ITreeNode element)
            {
                // first process all child elements
                for (ITreeNode child = element.FirstChild; child != null; child = child.NextSibling)
                {
                    if (child is IWhitespaceNode || child is ITokenNode)
                    {
                        continue;
                    }
                    VisitElement (child);
                    if (myResolveErred)
                    {
                        return;
                    }
                }
                // then try to resolve all references in the element
                foreach (IReference r in element.ToElement().GetReferences())
                {
                    // A null Resolve result counts as a failure; the message gives the reference's
                    // name and range.
                    IDeclaredElement decl = r.Resolve();
                    if (decl == null)
                    {
                        myFirstResolutionError = "Could not resolve reference '" + r.GetName() + "' at " + r.GetRange() + ".";
                        myResolveErred = true;
                        return;
                    }
                }

                return;
            }

            public string ErrorMessage
            {
                get
                {
                    return myFirstResolutionError;
                }
            }
        }
    }
}
