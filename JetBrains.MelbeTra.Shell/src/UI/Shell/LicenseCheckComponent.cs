/*
 * Decides whether the product may run under the stored license mode: a user license that passes
 * its check and has an accepted agreement, a free evaluation measured from a recorded trial start,
 * or a floating ticket from a license server. GetLicenseInfo builds a fresh snapshot from the
 * global settings table. The license dialog edits that snapshot and the matching check runs on it.
 * SaveLicenseInformation then writes it back and calls OnLicenseChanged. An alarm re-runs
 * evaluation checks and license-server retries later, handing any dialog work to Invocator.Invoke.
 * For endless user licenses, small binary packets are multicast so that one license key used under
 * different Windows accounts can be detected.
 */
using System;
using System.Net;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;

using JetBrains.MelbeTra;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Shell.License;
using JetBrains.MelbeTra.Util;
using JetBrains.UI.Shell.LicenseServerSupport;
using JetBrains.UI.Shell.License;

using Action = JetBrains.MelbeTra.Shell.Action;
using ProductEdition = JetBrains.MelbeTra.Shell.src.ApplicationDescriptor.ProductEdition;

namespace JetBrains.UI.Shell {
public class LicenseCheckComponent: IPortListener, ILicenseCheckComponent {
    /// <summary>
    /// Keys into the global settings table; the two LICENSE_AGREEMENT keys record the user name and
    /// license type whose agreement was last accepted, so the agreement is not shown again for the
    /// same pair.
    /// </summary>
    protected const string LICENSE_MODE = "LicenseMode";
    protected const string USE_CUSTOM_LICENSE_SERVER_URL = "UseCustomLicenseServer";
    protected const string CUSTOM_LICENSE_SERVER_URL = "CustomLicenseServerUrl";
    protected const string LICENSE_AGREEMENT_SHOWN_USER = "LicenseAgreementShownToUser";
    protected const string LICENSE_AGREEMENT_SHOWN_TYPE = "LicenseAgreementShownForType";
    /// <summary>
    /// Fallback Windows account name when the current identity is null or cannot be read;
    /// GetLicenseData(byte[], ...) also starts its out value from it.
    /// </summary>
    protected const string UNKNOWN_USER = "<UNKNOWN USER>";

    /// <summary>
    /// Outcome of EnterLicense: CANCELLED when the dialog is dismissed, OK_UNCHANGED only in
    /// informational mode when the edited info equals the stored one, OK_CHANGED after a new
    /// license passed its check and was saved.
    /// </summary>
    public enum EnterLicenseResult {
      CANCELLED, OK_UNCHANGED, OK_CHANGED
    }

    /// <summary>
    /// Becomes false only after the user declines the license-conflict dialog in OnBytesReceived.
    /// </summary>
    public bool ContinueListening {
      get { return myContinueListening; }
    }

    private readonly UIApplicationShell myShell;
    /// <summary>
    /// Filled lazily by GetLicenseInfo; ShowLicenseAgreement, SaveLicenseInformation and
    /// CheckLicenseServer use it without a null check, so a GetLicenseInfo call must come first, as
    /// it does on every public path.
    /// </summary>
    private GlobalSettingsTable mySettingsTable = null;
    /// <summary>
    /// Client holding the current floating ticket; null means no ticket is held, which
    /// GetLicenseInfo reports as the server being down. Replacing or clearing it always releases
    /// the old ticket first.
    /// </summary>
    private LicenseServerClient myLicenseServerClient = null;
    private bool myContinueListening = true;
    private readonly Alarm myAlarm = new Alarm();
    /// <summary>
    /// Handle of the latest license-server retry request; each retry overwrites it, so Shutdown
    /// cancels only the one still pending.
    /// </summary>
    private AlarmActionHandle myAlarmRequestHandle = null;

    private ApplicationDescriptor Descriptor { get { return myShell.Descriptor; } }

    public LicenseCheckComponent(UIApplicationShell shell) {
      myShell = shell;
    }

    /// <summary>
    /// Each call returns a new LicenseInformation, so callers may edit it freely and compare it
    /// with another snapshot. An unknown or unparsable LicenseMode string leaves the object's
    /// default mode.
    /// </summary>
    public ILicenseInformation GetLicenseInfo() {
      if (mySettingsTable == null) {
        mySettingsTable = GlobalSettingsTable.Instance;
      }

      LicenseInformation licenseInfo = new LicenseInformation();
      string modeName = mySettingsTable.GetString(LICENSE_MODE, LicenseMode.NOT_FOUND.ToString());
      try {
        licenseInfo.LicenseMode = (LicenseMode) Enum.Parse(typeof(LicenseMode), modeName);
      } catch (ArgumentException) {
      }

      // EvaluationStatus packs the trial state into one int: -1 no license support, -2 no trial
      // record, -3 trial not started, -4 expired, otherwise days left.
      ILicenseSupport licenseSupport = Descriptor.LicenseSupport;
      if (licenseSupport == null) {
        licenseInfo.EvaluationStatus = -1;
      } else {
        FreeEvaluationInfo evalInfo = FreeEvaluationInfo.GetFreeTrialInfo(licenseSupport.ProductGuid, TrialRootKeyName);

        if (evalInfo == null) {
          licenseInfo.EvaluationStatus = -2;
        } else if (evalInfo.IsNotStarted) {
          licenseInfo.EvaluationStatus = -3;
        } else {
          DateTime now = DateTime.Now;
          // TimeSpan.Days truncates, so a trial of 30 days started 9.9 days ago gives 30 - 9 = 21
          // days left. A result of 0 or less is stored as -4, not as a day count.
          int daysLeft = licenseSupport.FreeTrialPeriod - (now - evalInfo.TrialStart).Days;
          if (daysLeft <= 0) {
            licenseInfo.EvaluationStatus = -4;
          } else {
            licenseInfo.EvaluationStatus = daysLeft;
          }
        }
      }

      if (licenseSupport != null) { licenseInfo.UserLicense = licenseSupport.LoadLicense(mySettingsTable); }
      licenseInfo.CustomLicenseServerUrl = mySettingsTable.GetString(CUSTOM_LICENSE_SERVER_URL, "");
      licenseInfo.UseCustomLicenseServerUrl = mySettingsTable.GetBoolean(USE_CUSTOM_LICENSE_SERVER_URL, false);
      licenseInfo.LicenseServerInfo = myLicenseServerClient == null
                                        ? "License server is down. Trying to reconnect"
                                        : string.Format("License server at {0} is used", myLicenseServerClient.LicenseServerUrl);
      // The edition comes from the user license only in USER_LICENSE mode; every other mode gets a
      // default ProductEdition.
      if (licenseInfo.LicenseMode == LicenseMode.USER_LICENSE && licenseInfo.UserLicense != null) {
        licenseInfo.Edition = licenseInfo.UserLicense.Edition;
      } else {
        licenseInfo.Edition = new ProductEdition();
      }
      return licenseInfo;
    }

    /// <summary>
    /// Returns true without a dialog when the mode is not USER_LICENSE, when the same user name and
    /// license type were already accepted, or when the product has no agreement text for that type.
    /// Otherwise the user must press OK.
    /// </summary>
    private bool ShowLicenseAgreement(ILicenseInformation licenseInfo) {
      if (licenseInfo.LicenseMode != LicenseMode.USER_LICENSE) { return true; }
      LicenseData licenseData = licenseInfo.UserLicense;
      Logger.Assert(licenseData != null, "userLicense != null");

      string prevUserName = mySettingsTable.GetString(LICENSE_AGREEMENT_SHOWN_USER);
      string prevLicenseType = mySettingsTable.GetString(LICENSE_AGREEMENT_SHOWN_TYPE);
      if (prevUserName == licenseData.UserName && prevLicenseType == licenseData.LicenseType.ToString()) {
        return true;
      }

      string agreement = Descriptor.LicenseSupport.GetLicenseAgreement(licenseData.LicenseType);
      if (agreement == null) { return true; }

      using (LicenseAgreementForm frmAgreement = new LicenseAgreementForm(Descriptor, licenseData.LicenseType, agreement)) {
        return frmAgreement.ShowDialog(myShell.MainWindow) == DialogResult.OK;
      }
    }

    private void SaveLicenseInformation(ILicenseInformation licenseInfo) {
      ILicenseSupport licenseSupport = Descriptor.LicenseSupport;

      // Every field is written before OnLicenseChanged runs, because OnLicenseChanged reads the
      // mode and license back through GetLicenseInfo.
      mySettingsTable.SetString(LICENSE_MODE, licenseInfo.LicenseMode.ToString());
      LicenseData licenseData = licenseInfo.UserLicense;
      if (licenseSupport != null && licenseData != null) {
        licenseSupport.SaveLicense(licenseData, mySettingsTable);
        // Recording the user and type here is what lets ShowLicenseAgreement skip the dialog next
        // time.
        mySettingsTable.SetString(LICENSE_AGREEMENT_SHOWN_USER, licenseData.UserName);
        mySettingsTable.SetString(LICENSE_AGREEMENT_SHOWN_TYPE, licenseData.LicenseType.ToString());
      }
      mySettingsTable.SetString(CUSTOM_LICENSE_SERVER_URL, licenseInfo.CustomLicenseServerUrl);
      mySettingsTable.SetBoolean(USE_CUSTOM_LICENSE_SERVER_URL, licenseInfo.UseCustomLicenseServerUrl);
      OnLicenseChanged();
    }

    /// <summary>
    /// On cancel, licenseInfo is left untouched and false is returned. On OK the mode, edition and
    /// server URL settings are copied in, but a new UserLicense is built only when both user name
    /// and license string are non-empty; otherwise the earlier UserLicense stays.
    /// </summary>
    private bool RequestLicenseFromUser(string reason, LicenseInformation licenseInfo, bool evalationEnabled) {
      using (LicenseInformationForm frmLicense = new LicenseInformationForm(myShell.Descriptor, reason, licenseInfo, evalationEnabled)) {
        if (frmLicense.ShowDialog(myShell.MainWindow) != DialogResult.OK) {
          return false;
        }
        licenseInfo.LicenseMode = frmLicense.LicenseMode;
        licenseInfo.Edition = frmLicense.Edition;

        string licenseString = frmLicense.LicenseString;
        string userName = frmLicense.UserName;
        if (userName != null && userName.Length > 0 && licenseString != null && licenseString.Length > 0) {
          licenseInfo.UserLicense = Descriptor.LicenseSupport.CreateLicenseData(licenseString, userName, string.Empty);
        }

        licenseInfo.CustomLicenseServerUrl  = frmLicense.CustomServerUrl;
        licenseInfo.UseCustomLicenseServerUrl = frmLicense.UseCustomServerUrl;
      }
      return true;
    }

    /// <summary>
    /// Returns false with a reason when the trial is unavailable, its record is missing, or it has
    /// expired. The first successful call starts the trial at the current time. Later calls may
    /// show an expiration notice or a feedback request, each persisted so it is not repeated.
    /// </summary>
    public bool CheckEvaluation(out string rejectReason) {
      ILicenseSupport licenseSupport = Descriptor.LicenseSupport;
      if (licenseSupport == null || licenseSupport.FreeTrialPeriod <= 0) {
        rejectReason = "No free evaluation period available";
        return false;
      }

      DateTime now = DateTime.Now;
      FreeEvaluationInfo trialInfo = FreeEvaluationInfo.GetFreeTrialInfo(licenseSupport.ProductGuid, TrialRootKeyName);

      if (trialInfo == null) {
        rejectReason = "No free evaluation period available.\nInstallation may be corrupted";
        return false;
      }

      if (trialInfo.IsNotStarted) { // trial was not started, setting trial start to current time. Mean that trial starts from now
        trialInfo.TrialStart = now;
        FreeEvaluationInfo.SetFreeTrialInfo(licenseSupport.ProductGuid, trialInfo, TrialRootKeyName);
      } else {
        int daysGone = (now - trialInfo.TrialStart).Days;
        // With FreeTrialPeriod 30, the trial is rejected once 30 whole days have passed since
        // TrialStart.
        if (daysGone >= licenseSupport.FreeTrialPeriod) { // trial is expired
          rejectReason = "Free evaluation period has expired.";
          return false;
        }
        // With FreeTrialPeriod 30 and LeftDaysNotification 5, notices begin at daysGone 25 (5 days
        // left). Comparing only the Date parts limits them to one per calendar day. The feedback
        // request is only considered before that window, and only once.
        if (licenseSupport.FreeTrialPeriod - licenseSupport.LeftDaysNotification <= daysGone) {
          if (!now.Date.Equals(trialInfo.RecentExipartionNotification.Date)) {
            NotifyOfExpiration(licenseSupport.FreeTrialPeriod - daysGone);
            trialInfo.RecentExipartionNotification = now;

            FreeEvaluationInfo.SetFreeTrialInfo(licenseSupport.ProductGuid, trialInfo, TrialRootKeyName);
          }
        } else if (daysGone >= licenseSupport.FeedbackRequestPeriod && !trialInfo.IsFeedbackRequested) {
          myShell.RequestFeedback(daysGone);
          trialInfo.IsFeedbackRequested = true;
          FreeEvaluationInfo.SetFreeTrialInfo(licenseSupport.ProductGuid, trialInfo, TrialRootKeyName);
        }
      }
      
      // Every successful check adds another alarm request, and RecheckEvaluation calls this method
      // again, so rechecks keep going while the evaluation stays valid.
      myAlarm.AddRequest(new Action(RecheckEvaluation), 1000 * 60 * 24);
      
      rejectReason = null;
      return true;
    }

    /// <summary>
    /// Maps the license's own Check result to a user-facing reason. A null license or
    /// LICENSE_INVALID names the folder that was searched, expiry names the date, and any other
    /// non-valid result uses the enum name. The result is true only for LICENSE_VALID.
    /// </summary>
    private static bool CheckLicense(LicenseData data, string licenseLocation, out string rejectReason) {
      LicenseCheckResult checkResult;
      if (data == null || (checkResult = data.Check()) == LicenseCheckResult.LICENSE_INVALID) {
        rejectReason = string.Format("{0} at {1}", ShellMessages.GetNoLicenseFound(), licenseLocation);
        return false;
      } else if (checkResult == LicenseCheckResult.LICENSE_EXPIRED) {
        rejectReason = string.Format("User license expired on {0}", data.ExpirationDate);
        return false;
      } else if (checkResult != LicenseCheckResult.LICENSE_VALID) {
        rejectReason = checkResult.ToString();
        return false;
      }
      rejectReason = null;
      return true;
    }

    /// <summary>
    /// Returns null when the product has no license support. Otherwise it loops: it checks the
    /// current mode and, on failure, shows the license dialog with the reason and checks the edited
    /// info again. Leaving the dialog throws LicenseCheckFailureException; success saves the info
    /// and returns its edition.
    /// </summary>
    public virtual ProductEdition CheckLicense() {
      ILicenseSupport licenseSupport = Descriptor.LicenseSupport;
      if (licenseSupport == null) {
        return null;
      }

      LicenseInformation licenseInfo = (LicenseInformation)GetLicenseInfo();
      bool evalationEnabled = licenseInfo.IsEvaluationAvailable;
      string reason = null;

      while (true) {
        reason = null;
        switch (licenseInfo.LicenseMode) {
          case LicenseMode.NOT_FOUND:
            reason = "Choose type of license to use";
            break;
          case LicenseMode.USER_LICENSE:
            // When the license passes but the agreement is declined, reason is still null from the
            // check and gets its own message. When the license fails, reason already holds the
            // check's message.
            if (CheckLicense(licenseInfo.UserLicense, myShell.UserSettingsFolderPath, out reason)) {
              if (ShowLicenseAgreement(licenseInfo)) {
                goto done;
              }
              if (reason == null) {
                reason = "License agreement is not accepted";
              }
            }
            break;
          case LicenseMode.EVALUATION:
            if (CheckEvaluation(out reason)) {
              goto done;
            }
            break;
          case LicenseMode.LICENSE_SERVER:
            DateTime lastAccessTime = LicenseServerSupport.LicenseServerClient.GetLicenseServerAccessTime();
            // A server contact within the last 48 hours lets the product start without reaching
            // the server now. DateTime.MinValue is excluded because it means there is no recorded
            // access, which would otherwise count as recent. A retry is then scheduled every 15
            // minutes (1000 * 60 * 15 ms) to obtain a ticket.
            if ((DateTime.Now - lastAccessTime).TotalHours < 48 && lastAccessTime != DateTime.MinValue)
            {
              myAlarmRequestHandle = myAlarm.AddRequest(new Action(delegate() { RetryAccessToLicenseServer(licenseInfo, 1000 * 60 * 15); }), 1000 * 60 * 15);
              goto done;
            }

            LicenseServerSupport.LicenseServerClient client = CheckLicenseServer(licenseInfo, out reason);
            if (client != null) {
              myLicenseServerClient = client;
              goto done;
            }
            break;
        }
        Logger.Assert(reason != null, "reason != null");
        // RequestLicenseFromUser edits licenseInfo in place, so the next pass of the loop checks
        // whatever mode and license the user chose.
        if (!RequestLicenseFromUser(reason, licenseInfo, evalationEnabled))
        {
          throw new LicenseCheckFailureException(ShellMessages.GetNoLicenseFound());
        }
      }
      done:

      SaveLicenseInformation(licenseInfo);
      return licenseInfo.Edition;
    }
    
    /// <summary>
    /// Alarm callback. It acts only while the stored mode is still EVALUATION. When the trial no
    /// longer passes, it offers the license dialog, and the shell is stopped unless a different
    /// license is entered.
    /// </summary>
    private void RecheckEvaluation() {
      ILicenseInformation licenseInfo = GetLicenseInfo();
      if (licenseInfo.LicenseMode != LicenseMode.EVALUATION) {
        return;
      }

      string rejectReason;
      if (!CheckEvaluation(out rejectReason)) {
        Invocator.Invoke(delegate()
                           {
                             EnterLicenseResult result = UIApplicationShell.Instance.EnterLicense(false, rejectReason);
                             if (result != EnterLicenseResult.OK_CHANGED) {
                               myShell.StopShell();
                             }
                           });
      }
    }

    private static ProductEdition GetProductEdition(string edition) {
      return new ProductEdition();
    }

    /// <summary>
    /// On success it keeps the client and saves the info, which also triggers OnLicenseChanged. On
    /// failure it prompts only once 48 hours have passed since the last server access, and
    /// otherwise re-arms itself with the same delay, replacing the stored handle.
    /// </summary>
    private void RetryAccessToLicenseServer(LicenseInformation licenseInfo, int delay) {
      string rejectReason;
      LicenseServerClient client = CheckLicenseServer(licenseInfo, out rejectReason);
      if (client != null) {
        myLicenseServerClient = client;
        SaveLicenseInformation(licenseInfo);
      }
      else {
        DateTime lastAccessTime = LicenseServerSupport.LicenseServerClient.GetLicenseServerAccessTime();

        if ((DateTime.Now - lastAccessTime).TotalHours >= 48) {
          Invocator.Invoke(delegate()
                             {
                               EnterLicenseResult result = EnterLicense(false, "No license server found");
                               // Cancel stops the shell. Keeping the same license only re-runs
                               // OnLicenseChanged. A changed license was already saved by
                               // EnterLicense.
                               if (result == EnterLicenseResult.CANCELLED) {
                                 myShell.StopShell();
                               }
                               if (result == EnterLicenseResult.OK_UNCHANGED) {
                                 OnLicenseChanged();
                               }
                             });
        } else {
          myAlarmRequestHandle = myAlarm.AddRequest(new Action(delegate()
                                                                 {
                                                                   RetryAccessToLicenseServer(licenseInfo, delay);
                                                                 }), delay);
        }
      }
    }

    /// <summary>
    /// Two steps, both required: locate a server (the custom URL only when the flag is set,
    /// otherwise detection), then obtain a floating ticket for this product family, version and
    /// edition. The message from the last step taken becomes rejectReason; the client is returned
    /// only when both steps succeed.
    /// </summary>
    private LicenseServerClient CheckLicenseServer(ILicenseInformation licenseInfo, out string rejectReason) {
      LicenseServerClient client = new LicenseServerClient(mySettingsTable);
      ILicenseSupport licenseSupport = Descriptor.LicenseSupport;
      Logger.Assert(licenseSupport != null, "licenseSupport != null");
      LiceseServerResult result = licenseInfo.UseCustomLicenseServerUrl
             ? client.DetectLicenseServer(licenseInfo.CustomLicenseServerUrl)
             : client.DetectLicenseServer();
      if (!result.Successful) {
        rejectReason = result.Message;
        return null;
      }
      result = client.ObtainFloatingTicket(licenseSupport.ProductFamily, licenseSupport.Version, licenseSupport.GetLicenseServerEdition(licenseInfo.Edition));
      rejectReason = result.Message;
      if (!result.Successful) {
        return null;
      }
      return client;
    }

    /// <summary>
    /// Reads the stored info twice to get two separate snapshots. oldLicenseIinfo stays as the
    /// baseline, while licenseInfo is edited by the dialog. The loop repeats the dialog until a
    /// chosen mode passes its check or the user cancels.
    /// </summary>
    public EnterLicenseResult EnterLicense(bool isInformational, string reason) {
      ILicenseInformation oldLicenseIinfo = GetLicenseInfo();
      bool evalationEnabled = oldLicenseIinfo.IsEvaluationAvailable;
      LicenseInformation licenseInfo = (LicenseInformation)GetLicenseInfo();
      string message = reason == null || reason.Length == 0 ? "Modify license information" : reason;

      if (isInformational && message.Length > 0) {
        switch(licenseInfo.LicenseMode) {
          case LicenseMode.EVALUATION:
            message = String.Format("Using free evaluation, {0}", licenseInfo.GetEvaluationLicenseInfo());
            break;
          case LicenseMode.USER_LICENSE:
            message = "Using valid license for specified user name";
            break;
          case LicenseMode.LICENSE_SERVER:
            message = "Using valid license from license server";
            break;
        }
      }

      LicenseServerClient serverClient = null;
      while (true) {
        if (!RequestLicenseFromUser(message, licenseInfo, evalationEnabled)) {
          return EnterLicenseResult.CANCELLED;   // License was not changed
        }

        if (isInformational) {
          if (oldLicenseIinfo.Equals(licenseInfo)) {
            return EnterLicenseResult.OK_UNCHANGED; // License was not changed
          }
        } else {
          // In non-informational mode, re-entering the very same user license is refused, so the
          // user must supply a different key or switch mode.
          if (oldLicenseIinfo.LicenseMode == licenseInfo.LicenseMode
              && oldLicenseIinfo.LicenseMode == LicenseMode.USER_LICENSE 
              && oldLicenseIinfo.UserLicense != null
              && oldLicenseIinfo.UserLicense.Equals(licenseInfo.UserLicense))
          {
            message = "You have to enter another license or switch to license server"; // Force user to change license or mode
            continue; // Force user to change license or mode
          }
        }

        // A mode that fails its check leaves its reason in message, which becomes the prompt of
        // the next dialog. NOT_FOUND matches no case and simply shows the dialog again.
        switch (licenseInfo.LicenseMode) {
          case LicenseMode.USER_LICENSE:
            if (CheckLicense(licenseInfo.UserLicense, myShell.UserSettingsFolderPath, out message)) {
              if (ShowLicenseAgreement(licenseInfo)) {
                goto done;
              }
              if (message == null) {
                message = "License agreement is not accepted";
              }
            }
            break;
          case LicenseMode.LICENSE_SERVER:
            serverClient = CheckLicenseServer(licenseInfo, out message);
            if (serverClient != null) {
              goto done;
            }
            break;
          case LicenseMode.EVALUATION:
            if (CheckEvaluation(out message)) {
              goto done;
            }
            break;
        }
      }
    done:

      if (myLicenseServerClient != null) {
        myLicenseServerClient.ReleaseFloatingTicket();
      }
      myLicenseServerClient = serverClient;

      SaveLicenseInformation(licenseInfo);
      // A changed or null edition restarts the shell so that it runs with the new edition.
      if (licenseInfo.Edition == null || !licenseInfo.Edition.Equals(oldLicenseIinfo.Edition)) {
        Invocator.Invoke(delegate { myShell.StopShell(); myShell.StartShell(); });
      }
      return EnterLicenseResult.OK_CHANGED;
    }

    public void Shutdown() {
      if (myAlarmRequestHandle != null) {
        myAlarm.CancelRequest(myAlarmRequestHandle);
        myAlarmRequestHandle = null;
      }
      if (myLicenseServerClient != null) {
        myLicenseServerClient.ReleaseFloatingTicket();
        myLicenseServerClient = null;
      }
    }

    public LicenseData GetLicenseData() {
      ILicenseInformation licenseInfo = GetLicenseInfo();
      LicenseMode licenseMode = licenseInfo.LicenseMode;
      return licenseMode != LicenseMode.USER_LICENSE ? null : licenseInfo.UserLicense;
    }

    /// <summary>
    /// Only an endless user license, on a product that asks for reuse checks, joins the multicast
    /// ports and announces itself; any other state stops listening. A held server ticket is
    /// released when the stored mode is no longer LICENSE_SERVER.
    /// </summary>
    public virtual void OnLicenseChanged() {
        LicenseData userLicense = GetLicenseData();
        if (userLicense != null && userLicense.IsEndless && Descriptor.DoCheckLicenseReuseOverNetwork) {
            SocketManager.Instance.AddPortListener(this, SocketManager.MULTICAST_ADDRESS, SocketManager.MULTICAST_PORTS);
            SocketManager.Instance.Send(CreateLicensePackage(userLicense));
        } else {
            SocketManager.Instance.RemovePortListener(this);
        }
      if (GetLicenseInfo().LicenseMode != LicenseMode.LICENSE_SERVER && myLicenseServerClient != null) {
        myLicenseServerClient.ReleaseFloatingTicket();
        myLicenseServerClient = null;
      }
    }

    /// <summary>
    /// Packets sent by this instance are ignored, and only an endless, non-classroom local license
    /// is compared. A conflict needs the same license user name and key under a different Windows
    /// account, compared case-insensitively. The dialog is shown through Invocator; anything but OK
    /// stops listening and stops the shell.
    /// </summary>
    public void OnBytesReceived(IPEndPoint from, byte[] data) {
        if (SocketManager.IsFromUs(from)) { return; }
        LicenseData userLicense = GetLicenseData();
        if (userLicense == null || !userLicense.IsEndless || userLicense.LicenseType == LicenseType.CLASSROOM) return;

        string windowsUserName;
        LicenseData receivedLicense = GetLicenseData(data, out windowsUserName);
        
        if (receivedLicense != null && receivedLicense.UserName == userLicense.UserName
            && receivedLicense.LicenseKey == userLicense.LicenseKey
            && String.Compare(windowsUserName, GetWindowsUserName(), true) != 0) {
            
            Invocator.Invoke(delegate
                               { using (LicenseConflictForm frmConflict = new LicenseConflictForm(from.Address, myShell.Descriptor)) {
                                    DialogResult dialogResult = frmConflict.ShowDialog(myShell.MainWindow);
                                    if (dialogResult != DialogResult.OK) {
                                      myContinueListening = false;
                                      myShell.StopShell();
                                    }
                                 }
                               });
        }
    }

    /// <summary>
    /// Strips a domain prefix, so an identity named "DOMAIN\name" yields "name"; a name without a
    /// backslash is returned whole. Any exception yields UNKNOWN_USER.
    /// </summary>
    protected static string GetWindowsUserName() {
      try {
        WindowsIdentity windowsIdentity = WindowsIdentity.GetCurrent();
        if (windowsIdentity == null) { return UNKNOWN_USER; }
        string name = windowsIdentity.Name;
        int pos = name.IndexOf('\\');
        return (pos == -1 || pos == name.Length) ? name : name.Substring(pos + 1);
      }
      catch (Exception) {
        return UNKNOWN_USER;
      }
    }

    /// <summary>
    /// Layout: 4 header bytes with ProductId in byte 0 and three zero bytes, then three
    /// length-prefixed UTF-16 fields: encrypted key, license user name and Windows user name. The
    /// 16 extra bytes cover the header and the three 4-byte prefixes. For example, fields of 10, 6
    /// and 8 bytes give 40 bytes, with prefixes at offsets 4, 18 and 28.
    /// </summary>
    protected byte[] CreateLicensePackage(LicenseData localLicense) {
        byte[] licenseKey = Encoding.Unicode.GetBytes(EncryptionUtil.Encrypt(localLicense.LicenseKey));
        byte[] userName = Encoding.Unicode.GetBytes(localLicense.UserName);
        byte[] windowsUserName = Encoding.Unicode.GetBytes(GetWindowsUserName());
        byte[] data = new byte[licenseKey.Length + userName.Length + windowsUserName.Length + 16];
        data[0] = ProductId;
        int pos = 4;
        CopyArray(data, ref pos, licenseKey);
        CopyArray(data, ref pos, userName);
        CopyArray(data, ref pos, windowsUserName);
        return data;
    }

    /// <summary>
    /// Reverses CreateLicensePackage. Because bytes 1 to 3 of the header are zero, reading bytes 0
    /// to 3 as an int equals ProductId. Every length must be non-negative and fit in the bytes that
    /// remain, and BytesToInt returns -1 past the end, so a short or foreign packet yields null.
    /// With the 40-byte example, the fields are read at offsets 8, 22 and 32.
    /// </summary>
    protected LicenseData GetLicenseData(byte[] data, out string windowsUserName) {
        windowsUserName = UNKNOWN_USER;
        int productId = BytesToInt(data, 0);
        if (productId != ProductId) { return null; }
        int licenseLength = BytesToInt(data, 4);
        if (licenseLength < 0 || licenseLength > data.Length - 8) { return null; }
        string licenseKeyEnc = Encoding.Unicode.GetString(data, 8, licenseLength);
        string licenseKey = EncryptionUtil.Decrypt(licenseKeyEnc);

        int userNameLength = BytesToInt(data, licenseLength + 8);
        if (userNameLength < 0 || userNameLength > data.Length - licenseLength - 12) { return null; }
        string userName = Encoding.Unicode.GetString(data, licenseLength + 12, userNameLength);

        int offset = licenseLength + 12 + userNameLength;
        int windowsUserNameLength = BytesToInt(data, offset);
        if (windowsUserNameLength < 0 || windowsUserNameLength > data.Length - offset - 4) { return null; }
        windowsUserName = Encoding.Unicode.GetString(data, offset + 4, windowsUserNameLength);
        return new LicenseData(null, licenseKey, userName, null);
    }

    /// <summary>
    /// Writes a 4-byte little-endian length and then the bytes, advancing pos past both; dst must
    /// have room for 4 + data.Length bytes from pos.
    /// </summary>
    protected static void CopyArray(byte[] dst, ref int pos, byte[] data) {
        int length = data.Length;
        Array.Copy(IntToBytes(length), 0, dst, pos, 4);
        Array.Copy(data, 0, dst, pos + 4, length);
        pos += 4 + length;
    }


    /// <summary>
    /// Little-endian: 300 (0x12C) becomes 0x2C, 0x01, 0x00, 0x00.
    /// </summary>
    private static byte[] IntToBytes(int i) {
        byte[] result = new byte[4];
        result[0] = (byte) (i & 0xFF);
        result[1] = (byte) ((i >> 8) & 0xFF);
        result[2] = (byte) ((i >> 16) & 0xFF);
        result[3] = (byte) ((i >> 24) & 0xFF);
        return result;
    }

    /// <summary>
    /// Returns -1 when fewer than 4 bytes remain, which the length checks in GetLicenseData treat
    /// as invalid.
    /// </summary>
    private static int BytesToInt(byte[] data, int pos) {
        if (data.Length < pos + 4) return -1;
        return
            ((int) data[pos + 0]) & 0xFF |
            (((int) data[pos + 1]) & 0xFF) << 8 |
            (((int) data[pos + 2]) & 0xFF) << 16 |
            (((int) data[pos + 3]) & 0xFF) << 24;
    }

    /// <summary>
    /// Subclasses override this to tag their packets. Packets whose header holds another value are
    /// dropped on receipt.
    /// </summary>
    protected virtual byte ProductId { get { return 0; } }

    /// <summary>
    /// Registry root passed to every FreeEvaluationInfo call, so subclasses can keep separate trial
    /// records.
    /// </summary>
    protected virtual string TrialRootKeyName { get { return FreeEvaluationInfo.ROOT_KEY; } }

    /// <summary>
    /// Modal notice of the days left; pressing OK starts the purchase through the shell.
    /// </summary>
    private void NotifyOfExpiration(int daysLeft) {
      using (EvaluationExpirationForm frm = new EvaluationExpirationForm(daysLeft)) {
        DialogResult result = frm.ShowDialog(UIApplicationShell.Instance.MainWindow);
        if (result == DialogResult.OK)
          myShell.Buy();
      }
    }

    /// <summary>
    /// Returns 0 without license support or a trial record. Otherwise it gives FreeTrialPeriod
    /// minus whole days since TrialStart, unclamped, so an expired trial yields 0 or a negative
    /// number.
    /// </summary>
    public int GetFreeTrialDaysLeft() {
      ILicenseSupport licenseSupport = Descriptor.LicenseSupport;
      if(licenseSupport == null)
      return 0;
      FreeEvaluationInfo trialInfo = FreeEvaluationInfo.GetFreeTrialInfo(licenseSupport.ProductGuid, TrialRootKeyName);
      if(trialInfo == null)
        return 0;
      DateTime now = DateTime.Now;
      int daysGone = (now - trialInfo.TrialStart).Days;
      int daysLeft = licenseSupport.FreeTrialPeriod - daysGone;
      return daysLeft;
    }
}
} // namespace JetBrains.UI.Shell
