/*
 * Shared null-object cookie that the BlackBox indexer returns for unregistered names. Its Record
 * override discards everything, so its record list stays empty.
 */
namespace JetBrains.MelbeTra.Util
{
  internal class FakeBlackBoxCookie : BlackBoxCookie
  {
	#region Constructors

	private FakeBlackBoxCookie()
        : base(ourBlackBoxCookieName)
	{
	}

	#endregion

	#region BlackBoxCookie Members

	public override void Record (string text, object key, bool recordStack)
	{
	}

	#endregion

	#region Static

	private static BlackBoxCookieName ourBlackBoxCookieName = new BlackBoxCookieName("Fake cookie");

	public static FakeBlackBoxCookie Instance
	{
      get
      {
        return ourInstance;
      }
	}

	private static FakeBlackBoxCookie ourInstance = new FakeBlackBoxCookie();

	#endregion
	}
}
