/*
 * NUnit checks for three identifier helpers. Name splits an identifier into lower-cased words and
 * renders it back with ToString. NamingUtil.GetPlural forms a plural. RenameUtil.SuggestName
 * rewrites a variable name after its type is renamed. The fixtures are independent: CompareName
 * and DoTest hold the assertions, and each test method only supplies inputs and the expected
 * output.
 */
using System;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.CodeStyle;
using NUnit.Framework;


namespace JetBrains.MelbeTra.Util.Test
{
    /// <summary>
    /// Tests various name transformations: detecting words in a name,
    /// pluralizing a noun
    /// </summary>
    [TestFixture]
    public class NamingUtilTest
    {
        [Test]
        public void testSplitWords1()
        {
            // Words come back lower-cased, whatever their case was in the identifier.
            string identifier1 = "SimpleIdentifier";
            string[] words1 = new string[] { "simple", "identifier" };

            CompareName (identifier1, words1);
        }

        [Test]
        public void testSplitWords2()
        {
            string identifier2 = "simpleIdentifier";
            string[] words2 = new string[] { "simple", "identifier" };

            CompareName (identifier2, words2);
        }

        [Test]
        public void testSplitWords3()
        {
            // A lone leading capital before a capitalized word becomes a word of its own, so
            // "IFormatter" splits into "i" and "formatter".
            string identifier3 = "IFormatter";
            string[] words3 = new string[] { "i", "formatter" };

            CompareName (identifier3, words3);
        }

        [Test]
        public void testSplitWords4()
        {
            // Only lowercase letters follow the first capital, so the whole identifier stays one
            // word.
            string identifier4 = "Singleword";
            string[] words4 = new string[] { "singleword" };

            CompareName (identifier4, words4);
        }

        [Test]
        public void testNameRestoration1()
        {
            Assertion.AssertEquals ("SimpleIdentifier", new Name ("SimpleIdentifier").ToString());
        }

        [Test]
        public void testNameRestoration2()
        {
            Assertion.AssertEquals ("SimpleIdentifier", new Name ("SimpleIdentifier").ToString());
        }

        [Test]
        public void testNameRestoration3()
        {
            Assertion.AssertEquals ("Simple", new Name ("Simple").ToString());
        }

        [Test]
        public void testNameRestoration4()
        {
            // ToString must give back the original casing, including all-capital runs such as
            // "SINGLEWORD" and "WORD", even though the split words are lower-cased.
            Assertion.AssertEquals ("SINGLEWORD", new Name ("SINGLEWORD").ToString());
        }

        [Test]
        public void testNameRestoration5()
        {
            Assertion.AssertEquals ("DoubleWORD", new Name ("DoubleWORD").ToString());
        }

        /// <summary>
        /// Checks the word count before the loop, so a wrong split fails with "Lengths do not
        /// match" instead of an index error on theName.Words inside the loop.
        /// </summary>
        private void CompareName (string identifier, params string[] words)
        {
            Name theName = new Name (identifier);
            Assertion.AssertEquals ("Lengths do not match", words.Length, theName.Words.Length);
            
            for (int i=0; i<words.Length; i++)
            {
                // The message carries the zero-based index of the first word that differs.
                Assertion.AssertEquals (String.Format ("{0}-th line doesn't match", i), 
                                        words[i], 
                                        theName.Words[i].Text);
            }
        }
    }

    /// <summary>
    /// Each case pins one ending of GetPlural: a plain "s", a final "e", a final "x" (expected as
    /// "waxs"), "ss" taking "es", "y" becoming "ies", and the irregular "mouse".
    /// </summary>
    [TestFixture]
    public class PluralTest
    {
        [Test]
        public void testPlural1()
        {
            Assertion.AssertEquals ("cats", NamingUtil.GetPlural ("cat"));
        }
        [Test]
        public void testPlural2()
        {
            Assertion.AssertEquals ("houses", NamingUtil.GetPlural ("house"));
        }
        [Test]
        public void testPlural3()
        {
            Assertion.AssertEquals ("waxs", NamingUtil.GetPlural ("wax"));
        }
        
        [Test]
        public void testPlural4()
        {
            Assertion.AssertEquals ("bosses", NamingUtil.GetPlural ("boss"));
        }
        [Test]
        public void testPlural5()
        {
            Assertion.AssertEquals ("abilities", NamingUtil.GetPlural ("ability"));
        }
        [Test]
        public void testPlural6()
        {
            Assertion.AssertEquals ("mice", NamingUtil.GetPlural ("mouse"));
        }
    }

    /// <summary>
    /// Each case gives the old type name, the new type name and the old variable name, then expects
    /// the exact new variable name from SuggestName.
    /// </summary>
    [TestFixture]
    public class RenameUtilTest
    {
        [Test]
        public void test1()
        {
            DoTest 
            (
                "CompletionContext",
                "CompletionResult",
                "completionContext",
                "completionResult"
            );
        }

        [Test]
        public void test2()
        {
            // The old type has a leading word, "Code", that the variable lacks; the variable's
            // trailing words still match and are swapped, giving "completionResult".
            DoTest 
            (
                "CodeCompletionContext",
                "CompletionResult",
                "completionContext",
                "completionResult"
            );
        }
        
        [Test]
        public void test3()
        {
            // When the variable spells out the whole old type, the expected result is the new type
            // name as written, "CompletionResult".
            DoTest 
            (
                "CodeCompletionContext",
                "CompletionResult",
                "codeCompletionContext",
                "CompletionResult"
            );
        }

        [Test]
        public void test4()
        {
            // A variable made only of the last type word is renamed word for word, from "context"
            // to "result".
            DoTest 
            (
                "CodeCompletionContext",
                "CompletionResult",
                "context",
                "result"
            );
        }

        [Test]
        public void test5()
        {
            // The words before the matched type word, "my" and "Old", are kept.
            DoTest 
            (
                "CodeCompletionContext",
                "CompletionResult",
                "myOldContext",
                "myOldResult"
            );
        }

        [Test]
        public void test6()
        {
            // The trailing words "With" and "Advances" survive, while "code" and "Context", both
            // taken from the old type, give way to "Result".
            DoTest 
            (
                "CodeCompletionContext",
                "CompletionResult",
                "codeContextWithAdvances",
                "ResultWithAdvances"
            );
        }
        
        [Test]
        public void test7()
        {
            DoTest 
            (
                "A",
                "B",
                "a",
                "b"
            );
        }
        
        [Test]
        public void test8()
        {
            // The variable holds the type word in the plural, and the new name keeps the plural:
            // "Horses" becomes "Cars".
            DoTest
            (
                "Horse",
                "Car",
                "myHorsesWithoutLegs",
                "myCarsWithoutLegs"
            );
        }
        
        [Test]
        public void test9()
        {
            // The new type only adds a word, so "myManager" gains it as "myManagerImpl".
            DoTest
            (
                "PsiManager",
                "PsiManagerImpl",
                "myManager",
                "myManagerImpl"
            );
        }

        /// <summary>
        /// Wraps all three names in Name and compares SuggestName's result through ToString, so
        /// casing is part of the check.
        /// </summary>
        private void DoTest (string oldTypeName, string newTypeName, string oldVarName, string newVarName)
        {
            Assertion.AssertEquals ("New variable name is invalid", newVarName, RenameUtil.SuggestName (new Name (oldTypeName), new Name (newTypeName), new Name (oldVarName)).ToString());
        }

    }
}
