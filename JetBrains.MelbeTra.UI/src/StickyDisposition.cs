/*
 * Keeps an ordered list of Anchoring2D dispositions, which can be replaced whole or reordered by
 * promoting one to the front, so the most recently promoted disposition leads the order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using JetBrains.UI;

namespace JetBrains.MelbeTra.UI.src
{
  public class StickyDisposition
  {
    /// <summary>
    /// Promote reorders this list in place, and the setter replaces it with a copy.
    /// </summary>
    protected List<Anchoring2D> myDispositions;

    public StickyDisposition(ICollection<Anchoring2D> dispositions)
    {
      if (dispositions == null)
        throw new ArgumentNullException("dispositions");
      Dispositions = dispositions;
    }

    public StickyDisposition() : this(Anchoring2D.AnchorBottomOrTop)
    {
    }

    public ICollection<Anchoring2D> Dispositions
    {
      // The read-only view wraps the live list, so it reflects later Promote calls, but callers
      // cannot change the list through it.
      get { return myDispositions.AsReadOnly(); }

      set
      {
        if (value == null)
          throw new ArgumentNullException("value");
        // Copying keeps later changes to the caller's collection out of this list.
        myDispositions = new List<Anchoring2D>((value));
      }
    }

    /// <summary>
    /// Moves the <c>disposition</c> to the head of the list of its dispositions.
    /// </summary>
    /// <param name="disposition">The disposition to move to the head of the list of its dispositions.</param>
    public void Promote(Anchoring2D disposition)
    {
      int index = myDispositions.IndexOf(disposition);
      if (index < 0)
        throw new ArgumentException(
          string.Format("The disposition {0} cannot be promoted because it's not among the dispositions list {1}.", 
            disposition, this)
        );
      // Removing and then inserting keeps the others in the same relative order, so promoting C in
      // [A, B, C] gives [C, A, B]; if there are duplicates, only the first match moves.
      myDispositions.RemoveAt(index);
      myDispositions.Insert(0, disposition);
    }

    public override string ToString()
    {
      var result = new StringBuilder();
      result.Append(GetType().Name);
      result.Append('{');
      var initialLength = result.Length;
      foreach (Anchoring2D disposition in myDispositions)
      {
        // An unchanged length means nothing has been appended yet, so no separator goes before the
        // first item; an empty list yields "Name{}".
        if (result.Length != initialLength)
          result.Append(", ");
        result.Append(disposition.ToString());
      }
      result.Append('}');
      return result.ToString();
    }
  }
}
