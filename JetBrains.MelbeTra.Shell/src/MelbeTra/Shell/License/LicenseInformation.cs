/*
 * Holds one license state: the mode, an evaluation status, the user license, the license server
 * settings and the edition. The evaluation status is an int, where the negative constants mark
 * special states and any other value is read as the number of days left. GetEvaluationLicenseInfo
 * turns that status into text, and IsEvaluationAvailable decides from it and the mode whether
 * evaluation can still be offered. Equals compares the mode and then only the fields that matter
 * for that mode.
 */
using System;
using System.Security.Cryptography;

namespace JetBrains.MelbeTra.Shell.License
{
	public class LicenseInformation : ILicenseInformation
  {
    /// <summary>
    /// These negative sentinels are the special values of myEvaluationStatus; every other value is
    /// printed as a day count.
    /// </summary>
    public const int EVALUATION_NOT_SUPPORTED = -1;
    public const int EVALUATION_ERROR = -2;
    public const int EVALUATION_NOT_STARTED = -3;
    public const int EVALUATION_EXPIRED = -4;

    private LicenseMode myLicenseMode = LicenseMode.NONE;
    private int myEvaluationStatus;
    private LicenseData myUserLicense;
    private bool myUseCustomLicenseServerUrl;
    private string myCustomLicenseServerUrl;

    /// <summary>
    /// This property is write-only, so the status is read back only through
    /// GetEvaluationLicenseInfo and IsEvaluationAvailable.
    /// </summary>
    public int EvaluationStatus
    {
      set
      {
        myEvaluationStatus = value;
      }
    }

    public LicenseMode LicenseMode
    {
      get { return myLicenseMode;  }
      set { myLicenseMode = value; }
    }

    public bool UseCustomLicenseServerUrl
    {
      get { return myUseCustomLicenseServerUrl;  }
      set { myUseCustomLicenseServerUrl = value; }
    }

    public string CustomLicenseServerUrl
    {
      get { return myCustomLicenseServerUrl;  }
      set { myCustomLicenseServerUrl = value; }
    }

    /// <summary>
    /// Returns fixed text and does not use myLicenseServerInfo.
    /// </summary>
    public string GetLicenseServerInfo()
    {
      return "License server is used";
    }

    public override bool Equals(object obj)
    {
      
      // Any ILicenseInformation can match, not only this class.
      ILicenseInformation licInfo = obj as ILicenseInformation;
      if (licInfo == null)
      {
        return false;
      }
      if (myLicenseMode != licInfo.LicenseMode)
      {
        return false;
      }
      // For modes other than USER_LICENSE and LICENSE_SERVER, equal modes are enough to count as
      // equal.
      switch (licInfo.LicenseMode)
      {
        case LicenseMode.USER_LICENSE:
          // Two null licenses are equal; otherwise the comparison goes to LicenseData.Equals.
          return (myUserLicense == null && licInfo.UserLicense == null) || (myUserLicense != null && myUserLicense.Equals(licInfo.UserLicense));
        case LicenseMode.LICENSE_SERVER:
          return myUseCustomLicenseServerUrl == licInfo.UseCustomLicenseServerUrl
            && myCustomLicenseServerUrl == licInfo.CustomLicenseServerUrl;
      }
      return true;
    }

    public string GetEvaluationLicenseInfo()
    {
      switch (myEvaluationStatus) 
      {
        case EVALUATION_ERROR:
          return "not available: installation may be corrupt";
        case EVALUATION_NOT_STARTED:
          return "not started";
        case EVALUATION_EXPIRED:
          return "expired";
        case EVALUATION_NOT_SUPPORTED:
          return "not supported";
        default:
          // For example, 1 gives "1 day left", 5 gives "5 days left" and 0 gives "0 days left".
          return (myEvaluationStatus == 1 ? "1 day" : String.Format("{0} days", myEvaluationStatus)) + " left";
      }
    }

    public bool IsEvaluationAvailable
    {
      get
      {
        // Evaluation is offered only when no license is chosen yet or the product is already in
        // evaluation.
        if (LicenseMode != LicenseMode.EVALUATION && LicenseMode != LicenseMode.NONE)
          return false;

        switch (myEvaluationStatus) 
        {
          case EVALUATION_ERROR:
          case EVALUATION_NOT_SUPPORTED:
          case EVALUATION_EXPIRED:
            return false;
          // NOT_STARTED and any day count, including 0, count as available.
          default:
            return true;
        }
      }
    }


    public LicenseData UserLicense
    {
      get { return myUserLicense; }
      set { myUserLicense = value; }
    }

    private string myLicenseServerInfo;

    public string LicenseServerInfo
    {
      get { return myLicenseServerInfo; }
      set { myLicenseServerInfo = value; }
    }

    private src.ApplicationDescriptor.ProductEdition myEdition;

    public src.ApplicationDescriptor.ProductEdition Edition
    {
      get { return myEdition; }
      set { myEdition = value; }
    }
	}
}
