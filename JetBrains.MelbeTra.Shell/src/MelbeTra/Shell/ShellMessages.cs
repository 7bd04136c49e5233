/*
 * Looks up localized shell strings from the ShellResources resource set in this assembly,
 * formatting those that take arguments. The resource manager is created once in the static
 * constructor, and a failure there is only logged.
 */
namespace JetBrains.MelbeTra.Shell
{
  using System;
  using System.Resources;
  using System.Reflection;

  using JetBrains.MelbeTra.Util;

  ///<summary>
  ///A strongly-typed resource class, for looking up localized strings, etc.
  ///</summary>
  internal sealed class ShellMessages
  {
    private static ResourceManager ourResourceManager;

    static ShellMessages()
    {
      try
      {
        ourResourceManager = new ResourceManager("JetBrains.MelbeTra.Shell.ShellResources", Assembly.GetExecutingAssembly());
      }
      catch (Exception e)
      {
        Logger.LogException(e);
      }
    }

    private ShellMessages()
    {
    }

    /// <summary>
    /// Each getter reads its resource for the current UI culture and fills the {0}, {1}
    /// placeholders in order with its arguments through string.Format.
    /// </summary>
    public static string GetProcessingItem(object param0)
    {
      return string.Format(ourResourceManager.GetString("ProcessingItem"), param0 );
    }

    public static string GetExpiredLicenseFound(object param0, object param1)
    {
      return string.Format(ourResourceManager.GetString("ExpiredLicenseFound"), param0, param1 );
    }

    public static string GetLicenseExpiredInfo(object param0, object param1)
    {
      return string.Format(ourResourceManager.GetString("LicenseExpiredInfo"), param0, param1 );
    }

    public static string GetGetEvaluationLicense()
    {
      return ourResourceManager.GetString("GetEvaluationLicense");
    }

    public static string GetLicenseExpired(object param0)
    {
      return string.Format(ourResourceManager.GetString("LicenseExpired"), param0 );
    }

    public static string GetNoLicenseFound()
    {
      return ourResourceManager.GetString("NoLicenseFound");
    }

    /// <summary>
    /// Returns the unformatted string for any resource name; ResourceManager.GetString yields null
    /// for a name that is not present.
    /// </summary>
    public static string GetStringByResourceID(string id)
    {
      return ourResourceManager.GetString(id);
    }
  }
}
