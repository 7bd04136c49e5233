/*
 * Typed key that carries only a display text. Equality is not overridden, so two keys with the
 * same text are still distinct. The non-generic Key is shorthand for Key<object>.
 */
namespace JetBrains.MelbeTra.Util
{
  public class Key<T> where T : class
  {
    readonly string myText;

    public Key(string text)
    {
      myText = text;
    }

    public override string ToString()
    {
      return myText;
    }
  }

  public class Key: Key<object>
  {
    public Key(string text)
      :base(text)
    {}
  }
}
