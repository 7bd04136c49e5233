/*
 * Builds and parses the XML messages exchanged with a license server. Each outgoing message has a
 * root element named after its message type, carrying a protocol version and an id attribute. The
 * document is saved through a StringWriter and encoded as UTF-16 bytes with Encoding.Unicode.
 * Incoming bytes are decoded with Encoding.Default and parsed with no XML resolver. A parse
 * failure yields null, and the decoders then return false. A license travels as a child element
 * with name and key attributes.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;

using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Shell.License
{
  internal class LicenseServerMessage
  {
    /// <summary>
    /// The default DecodeLicense passes to ReadAttribute for a missing name or key attribute.
    /// </summary>
    public static String NO_LICENSE_AVAILABLE = "NO_LICENSE_AVAILABLE";
    public static String LICENSE_USED = "U";
    // for compatibility with older versions
    public static String LICENSE_USED_OLD = "licenseUsed";
    public static String LICENSE_UNUSED = "licenseUnused";
    public static String LICENSE_REQUEST = "licenseRequest";
    public static String LICENSE_POLL = "licensePoll";
    public static String SERVER_POLL = "serverPoll";
    public static String SERVER_RESPONSE = "serverResponse";
    public static String LICENSE = "L";
    // for compatibility with older versions
    public static String LICENSE_OLD = "license";
    public static String ID = "i";
    public static String TAG_OLD = "tag";
    public static String LICENSE_RESPONSE = "licenseResponse";
    public static String NAME = "n";
    public static String NAME_OLD = "name";
    public static String KEY = "k";
    public static String KEY_OLD = "key";
    public static String VERSION = "v";
    public static String APP_VERSION = "appVersion";
    public static String PRODUCT_ID = "productId";
    /// <summary>
    /// Written as the version attribute on every root element built by CreateRootElement.
    /// </summary>
    public static int PROTOCOL_VERSION = 3;

    /// <summary>
    /// The appVersion and productId child elements hold the numbers as decimal text; for example, a
    /// productId of 7 is written as "7".
    /// </summary>
    public static byte[] CreateLicenseRequest( String id , int productId , int appVersion )
    {
      XmlElement root = CreateRootElement( LICENSE_REQUEST , id );
      XmlUtil.CreateLeafElementWithValue( root , APP_VERSION , Convert.ToString( appVersion ) );
      XmlUtil.CreateLeafElementWithValue( root , PRODUCT_ID , Convert.ToString( productId ) );
      return CreateBytes( root );
    }

    /// <summary>
    /// A fresh XmlDocument is used per message; CreateBytes later saves the root's OwnerDocument,
    /// so the root must belong to this document.
    /// </summary>
    private static XmlElement CreateRootElement( String elementName , String id )
    {
      XmlDocument messageRoot = new XmlDocument();
      XmlElement root = XmlUtil.CreateElement( messageRoot , elementName );
      XmlUtil.CreateAttributeWithValue( root , VERSION , Convert.ToString( PROTOCOL_VERSION ) );
      XmlUtil.CreateAttributeWithValue( root , ID , id );
      return root;
    }

    private static byte[] CreateBytes( XmlElement element )
    {
      XmlDocument message = element.OwnerDocument;
      StringWriter stringWriter = new StringWriter();
      message.Save( stringWriter );
      String xml = stringWriter.GetStringBuilder().ToString();
      return System.Text.Encoding.Unicode.GetBytes( xml );
    }

    private static XmlDocument DecodeReceivedBytes( byte[] receivedBytes )
    {
      String receivedStr = new String( System.Text.Encoding.Default.GetChars( receivedBytes ) );
      try
      {
        XmlDocument messageRoot = new XmlDocument();
        // With no resolver, LoadXml does not fetch external DTDs or entities that the received
        // text refers to.
        messageRoot.XmlResolver = null;
        messageRoot.LoadXml( receivedStr );
        return messageRoot;
      }
      catch ( XmlException )
      {
        // ignore
      }
      return null;
    }

    /// <summary>
    /// Returns false with both outputs left empty when the bytes do not parse, the root is not
    /// licenseResponse, or no license child is found. Only the short element and attribute names
    /// are read, not the _OLD variants.
    /// </summary>
    public static bool DecodeLicense( byte[] receivedBytes , out String userName , out String licenseKey )
    {
      userName = String.Empty;
      licenseKey = String.Empty;
      XmlDocument messageRoot = DecodeReceivedBytes( receivedBytes );
      if ( messageRoot == null )
        return false;
      XmlElement root = messageRoot.DocumentElement;
      if ( root == null || root.Name != LICENSE_RESPONSE )
        return false;
      XmlElement licenseElement = XmlUtil.SelectElement( root , LICENSE );
      if ( licenseElement == null )
        return false;

      userName = XmlUtil.ReadAttribute( licenseElement , NAME , NO_LICENSE_AVAILABLE );
      licenseKey = XmlUtil.ReadAttribute( licenseElement , KEY , NO_LICENSE_AVAILABLE );
      return true;
    }

    /// <summary>
    /// Same shape as CreateLicenseUnusedMessage; only the root element name differs.
    /// </summary>
    public static byte[] CreateLicenseUsedMessage( String id , LicenseData licenseData )
    {
      XmlElement root = CreateRootElement( LICENSE_USED , id );
      XmlElement license = XmlUtil.CreateElement( root , LICENSE );
      XmlUtil.CreateAttributeWithValue( license , NAME , licenseData.UserName );
      XmlUtil.CreateAttributeWithValue( license , KEY , licenseData.LicenseKey );
      return CreateBytes( root );
    }

    public static byte[] CreateLicenseUnusedMessage( String id , LicenseData licenseData )
    {
      XmlElement root = CreateRootElement( LICENSE_UNUSED , id );
      XmlElement license = XmlUtil.CreateElement( root , LICENSE );
      XmlUtil.CreateAttributeWithValue( license , NAME , licenseData.UserName );
      XmlUtil.CreateAttributeWithValue( license , KEY , licenseData.LicenseKey );
      return CreateBytes( root );
    }

    /// <summary>
    /// True only when the bytes parse and the root is licensePoll; attributes and children are not
    /// inspected.
    /// </summary>
    public static bool DecodeLicensePoll( byte[] receivedBytes )
    {
      XmlDocument messageRoot = DecodeReceivedBytes( receivedBytes );
      if ( messageRoot == null )
        return false;
      XmlElement root = messageRoot.DocumentElement;
      return root != null && root.Name == LICENSE_POLL;
    }
  }
}
