/*
 * Checks that references in C# test sources resolve with the expected error codes. ResolveTestBase
 * strips '$' marks out of a source file, records where each declaration and reference mark stood
 * and any expected result text, and writes the stripped text to a temporary file. DoTestOneFile
 * runs that preprocessing and then hands the file to DoTestSolution. ResolveProblemTest's DoTest
 * reads the filled arrays, finds the reference at each recorded offset, compares the text of
 * CheckResolveResult with the expected text, and reports every mismatch in one assertion.
 */
using System;
using System.IO;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Editor;

using JetBrains.MelbeTra.Util;
using NUnit.Framework;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Resolve.Test
{
    [TestFixture]
    public abstract class ResolveTestBase : BaseTestWithSingleProject
    {
        /// <summary>
        /// Offsets of declaration mark n and reference mark n, counted in the text with all marks
        /// removed; -1 means the mark was not seen.
        /// </summary>
        protected int[] myDeclarationPositions;
        protected int[] myReferencePositions;
        /// <summary>
        /// Expected CheckResolveResult text, taken from the "=..." part of declaration mark n and
        /// compared against reference n; it stays null where a mark has no such part.
        /// </summary>
        protected string[] myExternalReferences;

		protected string TemporaryFileName
		{
			get
			{
				return GetFullTestName ("resolveTestFile.cs");
			}
		}

		/// <summary>
		/// Mark syntax: "$n$" marks reference n, "${n}$" marks declaration n, and "${n}=text$" also
		/// sets the expected text for number n. Numbers must lie in 0..testNumber-1, each may
		/// appear once per kind, and every reference number must appear. int.Parse throws if a mark
		/// holds no number.
		/// </summary>
		protected void preprocessFile ( string fileName, int testNumber )
		{
			StreamReader reader = new TextStreamReader (GetFullTestName(fileName));
			string fileContent = reader.ReadToEnd();
			reader.Close();

			myDeclarationPositions = new int[testNumber];
			myReferencePositions = new int[testNumber];
            myExternalReferences = new string[testNumber];
			// -1 marks an empty slot, so the duplicate and completeness checks can tell it apart
			// from offset 0.
			for (int i = 0; i < testNumber; i++)
			{
				myDeclarationPositions[i] = -1;
				myReferencePositions[i] = -1;
			}

			// Each pass handles and removes the first mark left, so later offsets are already in
			// stripped-text terms. Example: "a$0$b$1$c" records reference 0 at 1, the text becomes
			// "ab$1$c", then reference 1 is recorded at 2 and the text ends as "abc".
			while (fileContent.IndexOf('$') >= 0)
			{
                // find declaration or reference mark
				int openPos = fileContent.IndexOf('$');
                int closePos = fileContent.IndexOf('$', openPos+1);
                Assertion.Assert (fileName + ": $ symbol does not start special mark", closePos >= 0);

                int declarationNumber, referenceNumber;
                if (fileContent[openPos+1] == '{')
                {
                    // declaration/external reference mark - extract the number, put it to the appropriate array
                    int openBracePos = fileContent.IndexOf('}', openPos+1);
                    Assertion.Assert (fileName + ": '{' without '}' in special mark", 
                                        openBracePos > openPos && openBracePos < closePos);
                    // The number sits between "${" and "}", so "${3}=x$" gives 3.
                    declarationNumber = int.Parse(fileContent.Substring(openPos+2, openBracePos-openPos-2));
                    Assertion.Assert (fileName + ": declaration number " + declarationNumber + " is out of range",
                                        declarationNumber >= 0 && declarationNumber < testNumber);
                    Assertion.Assert (fileName + ": duplicate declaration number " + declarationNumber,
                                        myDeclarationPositions[declarationNumber] == -1);
                    myDeclarationPositions[declarationNumber] = openPos;
                    // Any text between '}' and the closing '$' must start with '='; the rest, up
                    // to the '$', is the expected result, so "${3}=Foo$" stores "Foo".
                    if (openBracePos != closePos - 1)
                    {
                        // there is something besides number - an external reference description
                        Assertion.Assert (fileName + ": external reference description without '=' sign", fileContent[openBracePos+1] == '=');
                        myExternalReferences[declarationNumber] = fileContent.Substring(openBracePos+2, closePos-openBracePos-2);
                    }                
                }
                else
                {
                    // reference mark - extract its number, save some info
                    referenceNumber = int.Parse(fileContent.Substring(openPos+1, closePos-openPos-1));
                    Assertion.Assert (fileName + ": reference number " + referenceNumber + " is out of range",
                                        referenceNumber >= 0 && referenceNumber < testNumber);
                    Assertion.Assert (fileName + ": duplicate reference number " + referenceNumber,
                                        myReferencePositions[referenceNumber] == -1);
                    myReferencePositions[referenceNumber] = openPos;
                }
				// Removing the whole mark, both '$' signs included, leaves only the code that will
				// be parsed.
				fileContent = fileContent.Remove(openPos, closePos - openPos + 1);                
			}

            // assure all references have been defined
            for ( int i = 0; i < testNumber; i++ )
            {
                Assertion.Assert ("Reference " + i + " is not defined in text.", myReferencePositions[i] > -1);
            }
			// The stripped text goes to TemporaryFileName, which DoTest later finds in the project
			// by its file name.
			StreamWriter writer = new StreamWriter (TemporaryFileName);
			writer.Write (fileContent);
			writer.Close();
		}

        protected void DoTestOneFile (string fileName, int testNumber) 
		{
			preprocessFile (fileName, testNumber);
            // The count travels as the first argument in string form; DoTest parses the solution's
            // SolutionFilePath as this count.
            DoTestSolution(testNumber.ToString(), TemporaryFileName);
		}
	}

   
    /// <summary>
    /// Test for error detection mechanism of IDeclaredElement finder and resolver.
    /// </summary>
    [TestFixture]
    public class ResolveProblemTest : ResolveTestBase
    {
        protected override string LocalTestDataPath
        {
            get
            {
                return @"psi\resolveProblem";
            }
        }

        [Test]
        public void testConstructorInitializer()
        {
            DoTestOneFile("testConstructorInitializer.cs", 5);
        }

        [Test]
        public void testField()
        {
            DoTestOneFile("testField.cs", 13);
        }

        [Test]
        public void testIncorrectMethodOrFieldUse()
        {
            DoTestOneFile("testIncorrectMethodOrFieldUse.cs", 7);
        }

        [Test]
        public void testMethod()
        {
            DoTestOneFile("testMethod.cs", 9);
        }

        [Test]
        public void testProtected()
        {
            DoTestOneFile("testProtected.cs", 14);
        }

        [Test]
        public void testStaticProtected()
        {
            DoTestOneFile("testStaticProtected.cs", 14);
        }
      
        /// <summary>
        /// For reference j, it looks up the reference one character past the mark's offset, inside
        /// the marked token, and expects CheckResolveResult's text to equal the text from
        /// declaration mark j.
        /// </summary>
        protected override void DoTest (TestProject project)
        {
			IProjectItem testFile = project.GetSubItem (Path.GetFileName (TemporaryFileName));
			Assertion.Assert (testFile != null);
			string fileLocation = testFile.Location;
			ITreeNode tree = PsiManager.GetInstance (project.GetSolution()).GetPsiFile (testFile).ToTreeNode();
            string outText = "";

			// i is the number of reference marks, read back from the solution path string, and j
			// walks through them.
			for (int i = Int32.Parse(project.GetSolution().SolutionFilePath), j = 0; j < i; j++)
			{
                // Failures are caught and collected for each reference, so one run lists every
                // wrong reference rather than only the first.
                try
                {
				    IReference r = tree.FindReferenceAt(myReferencePositions[j]+1);
				    Assertion.Assert ("reference mark " + j + " does not mark any reference", r != null);
				    Assertion.Assert ("incorrect error code found for reference " + j, r.CheckResolveResult().ToString() == myExternalReferences[j]);
                }
                catch (AssertionException ex)
                {
                    outText += "\n" + ex.Message;
                }
			}

			// An empty outText means every reference passed; otherwise the message gives the file
			// location and all collected failures.
			Assertion.Assert(fileLocation + ": " + outText, outText.Length == 0);
			File.Delete (TemporaryFileName);
		}
    }
}
