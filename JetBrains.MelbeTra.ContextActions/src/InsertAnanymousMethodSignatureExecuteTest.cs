/*
 * Runs InsertAnanymousMethodSignatureAction on six input files through the inherited execute
 * harness. Every test first reads the runtime version and hands its file to DoTestOneFile only on
 * major version 2 or later.
 */
using System;
using JetBrains.MelbeTra.ContextActions.CSharp;
using NUnit.Framework;

namespace JetBrains.MelbeTra.ContextActions
{
	[TestFixture()]
	public class InsertAnanymousMethodSignatureExecuteTest : ContextActionExecuteTestBase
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
      // Returning early makes the case pass rather than skip on an older runtime, so a green
      // result there proves nothing.
      if (Environment.Version.Major < 2)
        return;

			DoTestOneFile("test01.cs");
		}
		[Test()]
		public void Test_02()
		{
      if (Environment.Version.Major < 2)
        return;

      DoTestOneFile("test02.cs");
		}
		[Test()]
		public void Test_03()
		{
			if (Environment.Version.Major < 2)
        return;

      DoTestOneFile("test03.cs");
		}
		[Test()]
		public void Test_04()
		{
			if (Environment.Version.Major < 2)
        return;

      DoTestOneFile("test04.cs");
		}
		[Test()]
		public void Test_05()
		{
			if (Environment.Version.Major < 2)
        return;

      DoTestOneFile("test05.cs");
		}
		[Test()]
		public void Test_06()
		{
			if (Environment.Version.Major < 2)
        return;

      // Same version guard as every other case in this fixture.
      DoTestOneFile("test06.cs");
		}



	}
}
