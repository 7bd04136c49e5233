/*
 * Checks that NamingUtil.GetBestCorellated returns the zero-based position, in the choice array,
 * of the candidate that equals the probe exactly.
 */
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Progress;

using NUnit.Framework;

using JetBrains.MelbeTra.Psi.CodeStyle;

namespace JetBrains.MelbeTra.Util.Test 
{
	/// <summary>
	/// выводится наиболее коррелированная с заданной строкой	
	/// </summary>
	[TestFixtureAttribute]
	public class CorellationTest
	{
		[TestAttribute]
		public void testCorellation1() {
			int expected = 2;
			string probe = "offset";
			string[] choice = {"dog", "official", "offset"};
			Assertion.AssertEquals(expected, NamingUtil.GetBestCorellated(probe, choice));
		}

		[TestAttribute]
		public void testCorellation2() {
			int expected = 3;
			string probe = "advancedOffset";
			string[] choice = {"dog", "official", "offset", "advancedOffset"};
			Assertion.AssertEquals(expected, NamingUtil.GetBestCorellated(probe, choice));
		}

		[TestAttribute]
		public void testCorellation3() {
			// "offsetAdvanced" and "advancedOffset" contain the same two words, so the expected 4
			// requires the exact word order to beat the earlier candidate at index 3.
			int expected = 4;
			string probe = "advancedOffset";
			string[] choice = {"dog", "official", "offset", "offsetAdvanced", "advancedOffset"};
			Assertion.AssertEquals(expected, NamingUtil.GetBestCorellated(probe, choice));
		}
	}
}
