/*
 * Holds one product's evaluation state (trial start, whether feedback was requested, and when
 * expiry was last notified) and round-trips it through an encrypted registry value. The three
 * fields are joined with '@' using invariant-culture text, encrypted, and stored under the product
 * GUID; reading reverses this and yields null when any part is malformed. Reads and writes both go
 * through GetTrialRootKey, which tries the current-user hive and then the local-machine hive,
 * stopping at the first key whose callback reports success.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

using Microsoft.Win32;

using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;


namespace JetBrains.UI.Shell
{
  public class FreeEvaluationInfo
  {
    private const char SEPARATOR = '@';

    /// <summary>
    /// A trial start equal to this sentinel means the trial has not begun, which is what
    /// IsNotStarted checks.
    /// </summary>
    public static readonly DateTime INSTALLER_TIME = DateTime.Parse("7/16/1976", DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None);
    public static readonly string ROOT_GUID = "A7787DEF-F89A-449C-AA5E-97E678401CFA";
    public static readonly string ROOT_KEY = @"Software\JetBrains.com\TrialEvaluations\" + ROOT_GUID;
    public DateTime TrialStart;
    public bool IsFeedbackRequested;
    public DateTime RecentExipartionNotification;

    public bool IsNotStarted
    {
      get { return TrialStart == INSTALLER_TIME; }
    }

    private FreeEvaluationInfo(DateTime trialStart, bool isFeedbackRequested, DateTime recentExipartionNotification)
    {
      TrialStart = trialStart;
      IsFeedbackRequested = isFeedbackRequested;
      RecentExipartionNotification = recentExipartionNotification;
    }

    public static FreeEvaluationInfo CreateInfo(string registryValue)
    {
      if (registryValue == null)
        return null;
      string decrypted = EncryptionUtil.Decrypt(registryValue);
      string[] split = decrypted.Split(SEPARATOR);
      // Exactly three parts are required, so any other count, such as a value with an extra '@',
      // yields null instead of throwing.
      if (split.Length != 3)
        return null;
      DateTime timeBegin;
      try
      {
        // Parsing uses invariant culture to match GetRegistryString, and a FormatException in any
        // part discards the whole value.
        timeBegin = DateTime.Parse(split[0], DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None);
      }
      catch (FormatException)
      {
        return null;
      }
      bool isFeedbackRequested;
      try
      {
        isFeedbackRequested = bool.Parse(split[1]);
      }
      catch (FormatException)
      {
        return null;
      }
      DateTime lastNotification;
      try
      {
        lastNotification = DateTime.Parse(split[2], DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None);
      }
      catch (FormatException)
      {
        return null;
      }
      return new FreeEvaluationInfo(timeBegin, isFeedbackRequested, lastNotification);
    }

    protected string GetRegistryString()
    {
      // Argument 3 is the separator, giving start@flag@notification; the flag formats as "True" or
      // "False", which bool.Parse accepts when reading back.
      string s = string.Format("{0}{3}{1}{3}{2}",
        TrialStart.ToString(DateTimeFormatInfo.InvariantInfo), IsFeedbackRequested,
        RecentExipartionNotification.ToString(DateTimeFormatInfo.InvariantInfo), SEPARATOR);
      return EncryptionUtil.Encrypt(s);
    }

    public static FreeEvaluationInfo GetFreeTrialInfo(string productGuid, string rootKeyName)
    {
      FreeEvaluationInfo result = null;
      GetTrialRootKey(false,
        delegate(RegistryKey rootKey)
        {
          try
          {
            string registryValue = rootKey.GetValue(productGuid) as string;
            result = FreeEvaluationInfo.CreateInfo(registryValue);
            // A missing, malformed or unreadable value returns false so the local-machine hive is
            // tried next; result holds the last attempt and stays null if neither hive yields a
            // value.
            return result != null;
          }
          catch
          {
            return false;
          }
        }, rootKeyName);
      return result;
    }

    public static void SetFreeTrialInfo(string productGuid, FreeEvaluationInfo info, string rootKeyName)
    {
      // CreateSubKey is used for writing, so the value normally lands in the current-user hive,
      // and the local-machine hive is tried only if that write fails.
      GetTrialRootKey(true,
        delegate(RegistryKey rootKey)
        {
          try
          {
            rootKey.SetValue(productGuid, info.GetRegistryString());
            return true;
          }
          catch (Exception e)
          {
            Logger.LogExceptionSilently(e);
          }
          return false;
        }, rootKeyName);
    }

    protected delegate bool TrialRootKeyDelegate(RegistryKey rootKey);

    protected static bool GetTrialRootKey(bool forWrite, TrialRootKeyDelegate @do, string rootKeyName)
    {
      foreach (RegistryKey regRoot in new RegistryKey[] {Registry.CurrentUser, Registry.LocalMachine})
      {
        RegistryKey rootKey = null;
        try
        {
          // An exception while opening, such as denied access, is logged and handled like a
          // missing key, moving on to the next hive.
          rootKey = forWrite ? regRoot.CreateSubKey(rootKeyName) : regRoot.OpenSubKey(rootKeyName);
        }
        catch (Exception e)
        {
          Logger.LogExceptionSilently(e);
        }

        if (rootKey == null)
          continue;
        // The key is disposed after the callback whether or not it succeeds, so a callback must
        // not keep the key.
        using (rootKey)
          if (@do.Invoke(rootKey))
            return true;
      }
      return false;
    }
  }
}
