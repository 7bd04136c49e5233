/*
 * COM-visible package that reports product details to Visual Studio through IVsInstalledProduct;
 * each method fills its out parameter and returns 0 (S_OK).
 */
using System.Runtime.InteropServices;

using Microsoft.VisualStudio.Shell.Interop;

using JetBrains.VSAddin;

namespace JetBrains.MelbeTra.UnitTestRunner.VSAddin.Customization
{
  [ComVisible(true), Guid("5C71BF9B-E833-4c16-A8E1-7DEA9D6716AC")]
  public class UnitTestRunnerPkg : PackageBase, IVsInstalledProduct
  {
    public const string FULL_PRODUCT_NAME = "MelbeTra Unit Test Runner";

    #region IVsInstalledProduct Members
 
    public int IdBmpSplash(out uint pIdBmp)
    {
      pIdBmp = 101;
      return 0;
    }

    public int ProductDetails(out string pbstrProductDetails)
    {
      pbstrProductDetails = "MelbeTra Unit Test Runner add-in for " +
        "Microsoft Visual Studio. For more information about MelbeTra Test Runner, " +
        "see the product website at http://www.vendor.example/melbetra/testrunner. Copyright (c) 2006 JetBrains, Inc";
      return 0;
    }

    public int IdIcoLogoForAboutbox(out uint pIdIco)
    {
      pIdIco = 102;
      return 0;
    }

    public int ProductID(out string pbstrPID)
    {
      System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
      pbstrPID = string.Format("(build #{0})", assembly.GetName().Version.Build);
      return 0;
    }

    public int OfficialName(out string pbstrName)
    {
      pbstrName = FULL_PRODUCT_NAME;
      return 0;
    }

    #endregion
  }
}
