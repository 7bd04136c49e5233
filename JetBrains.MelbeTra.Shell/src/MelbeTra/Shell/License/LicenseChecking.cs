/*
 * Decides at startup whether a usable license exists and makes the user enter one if it does not.
 * CheckLicense reads data from the evaluation and user-settings sources, keeps the unexpired one
 * with the latest expiration date, and collects a message for each expired one. With a license it
 * may show a near-expiry warning. Without one it reports any expired licenses, then calls
 * RequestLicenceFromUser, which repeats the entry dialog until the entered data passes Check or
 * the user cancels, and saves the result to user settings.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;

using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.License;

namespace JetBrains.MelbeTra.Shell.License
{
    internal class LicenseChecking
    {
        /// <summary>
        /// Threshold in whole days, compared with the truncated daysLeft value below.
        /// </summary>
        private const int DAYS_LEFT_FOR_EXPIRATION_WARNING = 2;

        public static void CheckLicense(ApplicationDescriptor applicationDescriptor, IWin32Window mainWindow)
        {
            // With no public key there is nothing to verify against, so the method returns without
            // any check or dialog.
            if (applicationDescriptor.LicensePublicKey == null) {
                return;
            }

            StringBuilder expirationMessage = new StringBuilder();
            LicenseData licenseData = null;
            foreach (LicenseCheck licenseCheck in GetLicenseCheckers(applicationDescriptor))
            {
                LicenseData licenseDataToCheck = licenseCheck.LicenseData;
                if (licenseDataToCheck != null)
                {
                    // Only strictly future dates count here, so a license whose expiration date
                    // equals today's date is reported as expired. Only the date is compared, and
                    // LicenseData.Check is not called for these sources.
                    if (licenseDataToCheck.ExpirationDate > DateTime.Now.Date)
                    {
                        // Keeps the later expiry when both sources are unexpired. For example, an
                        // evaluation license ending in 5 days and a user license ending in 30
                        // leads to the user license being kept.
                        if (licenseData == null ||
                            licenseDataToCheck.ExpirationDate > licenseData.ExpirationDate)
                        {
                            licenseData = licenseDataToCheck;
                        }
                    }
                    else
                    {
                        expirationMessage.Append(
                            ShellMessages.GetLicenseExpiredInfo(licenseCheck.LicenseLocation,
                                                              licenseDataToCheck.ExpirationDate) + "\n");
                    }
                }
            }

            if (licenseData != null)
            {
                // Days is the whole-day part of the span, truncated. For example, an expiry at
                // midnight two days ahead, seen at 10:00, gives 1 day 14 hours, so daysLeft is 1
                // and the warning shows.
                int daysLeft = (licenseData.ExpirationDate - DateTime.Now).Days;
                    
                bool skipExpirationWarning =
                    GlobalSettingsTable.Instance.GetBoolean("SkipExpirationWarning", false);
                if (!skipExpirationWarning && daysLeft <= DAYS_LEFT_FOR_EXPIRATION_WARNING)
                {
                    using (ExpirationWarningForm expirationWarningForm =
                        new ExpirationWarningForm(applicationDescriptor, licenseData.ExpirationDate))
                    {
                        // Only an OK result stores the dialog's checkbox choice and persists the
                        // settings through WriteToXml.
                        if (WindowUtil.ShowDialog(expirationWarningForm, mainWindow) == DialogResult.OK)
                        {
                            GlobalSettingsTable.Instance.SetBoolean(
                                "SkipExpirationWarning", expirationWarningForm.DoNotShowAgain);
                            JetBrains.MelbeTra.Shell.Shell.Instance.WriteToXml();
                        }
                    }
                }
            }
            else
            {
                // All expired sources are reported in one message box before the entry dialog, one
                // line per source.
                if (expirationMessage.ToString() != String.Empty)
                {
                    WindowUtil.ShowMessageBox(
                        ShellMessages.GetExpiredLicenseFound(applicationDescriptor.ProductName,
                                                             expirationMessage.ToString()),
                        applicationDescriptor.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                
                // RequestLicenceFromUser either returns data that passed Check or throws
                // LicenseCheckFailureException on cancel. The save therefore runs only for checked
                // data, and on cancel the exception leaves this method.
                LicenseData newLicenseData = RequestLicenceFromUser(applicationDescriptor, mainWindow);
                newLicenseData.SaveToUserSettings();
            }
        }

        /// <summary>
        /// Each pass first tests the data entered on the previous pass, so the first pass always
        /// shows the form. Entered data that fails Check brings the form back.
        /// </summary>
        public static LicenseData RequestLicenceFromUser(ApplicationDescriptor applicationDescriptor, IWin32Window mainWindow)
        {
            LicenseData licenseData = null;

            try
            {
                while (true)
                {
                    if (licenseData != null && licenseData.Check())
                        break;

                    if (licenseData != null)
                    {
                        // Only a past date gets a specific message. Data that fails Check for
                        // another reason reopens the form without one.
                        if (licenseData.ExpirationDate < DateTime.Now.Date)
                        {
                            WindowUtil.ShowMessageBox(
                                ShellMessages.GetLicenseExpired(licenseData.ExpirationDate.Date),
                                applicationDescriptor.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }

                    using (EnterLicenseForm licenseForm = new EnterLicenseForm(
                               applicationDescriptor.ProductName,
                               ShellMessages.GetGetEvaluationLicense(),
                               applicationDescriptor.EvaluationURL))
                    {
                        licenseForm.SetPublicKey(applicationDescriptor.LicensePublicKey);
                        licenseForm.Icon = applicationDescriptor.ProductIcon;
                        // Cancel ends the loop with an exception whose message depends on whether
                        // any data was entered yet.
                        if (WindowUtil.ShowDialog(licenseForm, mainWindow) == DialogResult.Cancel)
                        {
                            if (licenseData == null)
                                throw new LicenseCheckFailureException(ShellMessages.GetNoLicenseFound());
                            else
                                throw new LicenseCheckFailureException(
                                    ShellMessages.GetLicenseExpired(licenseData.ExpirationDate.Date));
                        }

                        // Built from the form's license string and user name. It is validated at
                        // the top of the next loop pass, not here.
                        licenseData = new LicenseData(applicationDescriptor.LicensePublicKey,
                                                      licenseForm.LicenseString,
                                                      licenseForm.UserName, string.Empty);
                    }
                }
            }
            catch (LicenseCheckFailureException)
            {
                // The rethrow keeps the original exception and stack trace for the caller.
                throw;
            }
                
            return licenseData;
        }

        private static LicenseCheck[] GetLicenseCheckers(ApplicationDescriptor descriptor)
        {
            ArrayList array = new ArrayList();
            // Order settles ties: when both dates are equal, the evaluation license, added first,
            // is kept, because a later candidate must have a strictly later date to replace it.
            array.Add(new EvaluationLicenseCheck(descriptor));
            array.Add(new UserSettingsLicenseCheck(descriptor));
            // ToArray with the element type turns the untyped ArrayList into a typed LicenseCheck
            // array.
            return (LicenseCheck[]) array.ToArray(typeof(LicenseCheck));
        }
    }
}
