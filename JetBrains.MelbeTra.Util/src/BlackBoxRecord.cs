/*
 * Immutable entry holding a time, an optional key, the text and a stack trace. Equality and the
 * hash cover time, key and text but not the stack, so two records that differ only in stack are
 * equal.
 */
using System;

namespace JetBrains.MelbeTra.Util
{
	public class BlackBoxRecord
	{
  #region Constructors

	public BlackBoxRecord (DateTime dateTime, object key, string text, string stack)
	{
      myDateTime = dateTime;
      myKey = key;
      myText = text;
      myStack = stack;
	}

    /// <summary>
    /// Leaves key and stack null.
    /// </summary>
    public BlackBoxRecord (DateTime dateTime, string text)
    {
      myDateTime = dateTime;
      myText = text;
    }
    
    #endregion

    #region Methods

    public override string ToString()
	{
		// A null key prints as empty brackets, as in "[] : text".
		return string.Format ("{0} [{1}] : {2}", myDateTime, myKey, myText);
	}

      public override bool Equals (object obj)
      {
        BlackBoxRecord other = obj as BlackBoxRecord;
        return other != null && 
          this.myDateTime.Equals (other.myDateTime) &&
          object.Equals (this.myKey, other.myKey) &&
          this.myText == other.myText;
      }

      public override int GetHashCode ()
      {
        // Weights the time by 23 and the text by 12, then adds the key's hash, or 0 when the key
        // is null.
        return this.myDateTime.GetHashCode()*23 + this.myText.GetHashCode()*12 +
          (this.myKey != null ? this.myKey.GetHashCode() : 0);
      }

    #endregion

    #region Properties

    public DateTime DateTime
	{
		get
		{
			return myDateTime;
		}
	}

	public object Key
	{
		get
		{
			return myKey;
		}
	}

	public string Text
	{
		get
		{
			return myText;
		}
	}

	#endregion

	#region Initialization

	private DateTime myDateTime;

	private object myKey;

	private string myText;
	
	private string myStack;

	#endregion
}	
}
