/*
 * Checks where InsertAnanymousMethodSignatureAction is offered, one input file per test, through
 * the inherited availability harness and the InsertAnanymousMethodSignature folder.
 */
using System;
using JetBrains.MelbeTra.ContextActions.CSharp;
using NUnit.Framework;

namespace JetBrains.MelbeTra.ContextActions
{
	[TestFixture()]
	public class InsertAnanymousMethodSignatureAvailabilityTest : ContextActionAvailabilityTestBase
	{
		protected override ICSharpContextAction CreateContextAction(ICSharpContextActionDataProvider provider)
		{
			return new InsertAnanymousMethodSignatureAction(provider);
		}

    protected override string ExtraPath
    {
      get
      {
        return "InsertAnanymousMethodSignature";
      }
    }

    [Test()]
		public void Test_01()
		{
			// On a runtime whose major version is below 2, the test returns at once and passes
			// without checking anything.
			if (Environment.Version.Major < 2)
        return;

			DoTestOneFile("a_test01.cs");
		}
		[Test()]
		public void Test_02()
		{
			if (Environment.Version.Major < 2)
        return;

      DoTestOneFile("a_test02.cs");
		}
	}
}
