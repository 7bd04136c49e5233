/*
 * Base for license-server requests. Each request carries a salt, machine id ("user@domain"), host
 * name and user name, which default to the current environment through field initializers. The
 * four-argument constructor overwrites them, since it runs after the initializers. Subclasses
 * supply the action name and response type.
 */
using System;
using JetBrains.MelbeTra.Util;

namespace JetBrains.UI.Shell.LicenseServerSupport {
public abstract class AbstractRequest {
  protected AbstractRequest() {
  }

  protected AbstractRequest(long salt, string machineId, string hostName, string userName) {
    Salt = salt;
    MachineId = machineId;
    HostName = hostName;
    UserName = userName;
  }

  public readonly long Salt = Environment.TickCount;
  public readonly string MachineId = Environment.UserName + "@" + Environment.UserDomainName;
  public readonly string HostName = Environment.MachineName;
  public readonly string UserName = Environment.UserName;

  public abstract System.Type GetResponseType();
  public abstract string ActionName { get; }
}

}
