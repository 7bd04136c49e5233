/*
 * Registry of named cookies that collect debug records, with a builder that turns them into an XML
 * report. One instance keeps a Hashtable from BlackBoxCookieName to cookie. BlackBoxCookieName
 * does not override Equals or GetHashCode, so a lookup only matches the same name object. The
 * indexer returns a shared do-nothing cookie for unknown names, so callers need no null checks.
 */
using System.Collections;
using System.Xml;

namespace JetBrains.MelbeTra.Util
{
  public sealed class BlackBox
  {
  	#region Constructors

    private BlackBox()
    {
    }

    #endregion

	#region Methods

	public BlackBoxCookie this[BlackBoxCookieName name]
	{
      get
      {
        BlackBoxCookie cookie = (BlackBoxCookie) myCookies [name];
        return cookie != null ? cookie : FakeBlackBoxCookie.Instance;
      }
	}

	public void RegisterCookie (BlackBoxCookie cookie)
	{
		if (cookie == null)
			throw new System.ArgumentNullException("cookie");

		myCookies [cookie.Name] = cookie;
	}

	public void UnregisterCookie (BlackBoxCookie cookie)
	{
		if (cookie == null)
			throw new System.ArgumentNullException("cookie");

		BlackBoxCookie storedCookie = (BlackBoxCookie) myCookies [cookie.Name];
		// Removes the entry only when it is this exact cookie, so disposing a cookie that was
		// replaced under its name leaves the newer one registered.
		if (storedCookie == cookie)
			myCookies.Remove (cookie.Name); 
	}

	public string BuildReport ()
	{
		ObjectIdBuilder idBuilder = new ObjectIdBuilder ();
		System.Xml.XmlDocument doc = new XmlDocument ();
		System.Xml.XmlElement reportElement = XmlUtil.CreateElement (doc, "Report");
		bool somethingAdded = false;

		// Hashtable enumeration order is unspecified, so cookie order in the report is not fixed;
		// cookies without records are skipped.
		foreach (BlackBoxCookie cookie in myCookies.Values)
		{
			System.Collections.ICollection records = cookie.Records;
			if (records.Count > 0)
			{
				somethingAdded = true;
				System.Xml.XmlElement cookieElement = XmlUtil.CreateElement (reportElement, "Cookie");
				XmlUtil.CreateAttributeWithValue (cookieElement, "name", cookie.Name.Name);

				foreach (BlackBoxRecord record in records)
				{
					System.Xml.XmlElement recordElement = XmlUtil.CreateElement (cookieElement, "Record");
					// Milliseconds since local midnight today: a record made at 09:30:00 gives
					// 34200000, and one from yesterday gives a negative value.
					XmlUtil.CreateAttributeWithValue (recordElement, "timestamp", record.DateTime.Subtract (System.DateTime.Today).TotalMilliseconds.ToString ());
					if (record.Key != null)
						XmlUtil.CreateAttributeWithValue (recordElement, "key", idBuilder.GetObjectId (record.Key));
					recordElement.InnerText = record.Text;
				}
			}
		}

		// Returns an empty string, not an empty Report element, when no cookie had records.
		if (somethingAdded)
			return doc.InnerXml;
		else
			return string.Empty;
	}

    #endregion

    #region Fields

    private System.Collections.Hashtable myCookies = new System.Collections.Hashtable();

    #endregion

    #region Static Stuff

    public static BlackBox Instance
    {
      get
      {
        return ourInstance;
      }
    }

    private static BlackBox ourInstance = new BlackBox();

    #endregion
  }
}
