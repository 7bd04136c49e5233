/*
 * Named collector of timestamped text records, which the BlackBox registry reads when it builds
 * its report. CreateAndRegister creates a cookie and adds it to the registry, and Dispose removes
 * it again.
 */
using System.Collections;
using System.Diagnostics;

namespace JetBrains.MelbeTra.Util
{
  public class BlackBoxCookie : System.IDisposable
  {
    #region Constructors

    public BlackBoxCookie (BlackBoxCookieName name)
    {
      myName = name;
    }

    #endregion

    #region Properties

    public BlackBoxCookieName Name
	{ get { return myName; } }

	internal System.Collections.ICollection Records
	{ get { return myRecords; } }

	#endregion

	#region Methods

	public void Record (string text)
	{
		Record (text, null);
	}

	public void Record (string text, object key)
	{
	}

    /// <summary>
    /// Marked Conditional on DEBUG, so calls compiled without that symbol are dropped. Text must be
    /// non-empty. The stack trace is captured only when recordStack is true; otherwise an empty
    /// string is stored.
    /// </summary>
    [System.Diagnostics.ConditionalAttribute ("DEBUG")]
    public virtual void Record (string text, object key, bool recordStack)
    {
      if (text == null)
        throw new System.ArgumentNullException ("text");
      if (text.Length <= 0)
        throw new System.ArgumentException ("text.Length > 0");

      string stack = recordStack ? System.Environment.StackTrace : string.Empty; 
      myRecords.Add (new BlackBoxRecord (System.DateTime.Now, key, text, stack));
    }

	public static BlackBoxCookie CreateAndRegister (BlackBoxCookieName name)
	{
		BlackBoxCookie cookie = new BlackBoxCookie (name);
		BlackBox.Instance.RegisterCookie (cookie);
		return cookie;
	}

	#endregion

	#region IDisposable Members

	public void Dispose()
	{
          BlackBox.Instance.UnregisterCookie (this);
	}

	#endregion

    #region Initialization

    private BlackBoxCookieName myName;

    private System.Collections.ArrayList myRecords = new System.Collections.ArrayList();
	
    #endregion
  }
}
