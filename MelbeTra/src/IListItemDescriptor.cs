using System.Drawing;
using JetBrains.UI.RichText;

namespace MelbeTra
{
  public interface IListItemDescriptor
  {
    /// <summary>
    /// The text displayed to the user.
    /// </summary>
    RichText RichText
    {
      get;
    }

    /// <summary>
    /// The text matched against the user's quick-search filter.
    /// </summary>
    string SearchText
    {
      get;
    }

    /// <summary>
    /// The qualified search string (if this is a member of a type, for example).
    /// </summary>
    string QualifiedText
    {
      get;
    }

    /// <summary>
    /// An object returned when the user selects this option.
    /// </summary>
    object Tag
    {
      get;
    }

    /// <summary>
    /// The icon displayed next to the text.
    /// </summary>
    Image Image
    {
      get;
    }

  }
}
