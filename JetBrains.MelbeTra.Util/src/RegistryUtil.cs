/*
 * Returns the value of the first node matching an XPath under /registry in a RegistryNavigator, or
 * null when nothing matches; for example, GetValue("a/b") selects /registry/a/b.
 */
using System.Xml.XPath;

namespace JetBrains.MelbeTra.Util
{
  public sealed class RegistryUtil
  {
    private RegistryUtil()
    {
    }
    public static string GetValue(string xpath)
    {
      RegistryNavigator navigator = new RegistryNavigator();
      XPathNodeIterator selection = navigator.Select("/registry/" + xpath);
      if (!selection.MoveNext())
        return null;
      XPathNavigator node = selection.Current;
      return node.Value;
    }
  }
}
