/*
 * Immutable, non-empty cookie name. It keeps reference equality, so the registry finds a cookie
 * only through the same name object it was registered with.
 */
namespace JetBrains.MelbeTra.Util
{
  public sealed class BlackBoxCookieName
  {
	#region Constructors

    public BlackBoxCookieName (string name)
    {
		if (name == null)
			throw new System.ArgumentNullException ("name");
		if (name.Length <= 0)
			throw new System.ArgumentException ("name.Length > 0");

      myName = name;
    }

	#endregion

	#region Methods

	public override string ToString ()
	{
		return myName;
	}

	#endregion

	#region Initialization

    private string myName;

	#endregion

	#region Properties

    public string Name
    {
      get
      {
        return myName;
      }
    }

	#endregion
	}
}
