/*
 * Runs XmlRegistrar over an inline registry description with one string parameter, registering and
 * then unregistering it. The test asserts nothing, so it passes as long as construction and both
 * calls finish without an exception.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Xml;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Util
{
  [TestFixture]
  public class XmlRegistrarTest
  {
    /// <summary>
    /// Nested key elements carry names, val elements carry name, value and sometimes type or
    /// condition attributes, and brace-delimited markers such as {Suffix}, {Condition} and
    /// {Conditon} appear in names, values and conditions.
    /// </summary>
    public const string TEST1 = "\r\n    <Registry>\r\n      <key name = \"HKLM\">\r\n        <key name = \"Software\">\r\n          <key name = \"Microsoft\">\r\n            <key name = \"VisualStudio\">\r\n              <key name = \"7.1{Suffix}\">\r\n                <key name = \"AddIns\">\r\n                  <key name = \"MelbeTra\">\r\n                    <val name = \"Description\" value = \"A Tool That Is {Suffix}ed\"/>\r\n                    <val name = \"ID\" value = \"0x00000001\" type=\"DWORD\"/>\r\n                    <key name = \"SubKey\"> \r\n                      <val name = \"Value\" value = \"String\" condition = \"{Condition}\"/>\r\n                    </key>\r\n                  </key>\r\n                </key>\r\n              </key>                    \r\n            </key>\r\n          </key>\r\n        </key>\r\n      </key>    \r\n      <key name = \"HKCU\">\r\n        <key name = \"Software\">\r\n          <key name = \"Microsoft\">\r\n            <key name = \"VisualStudio\">\r\n              <key name = \"7.1{Suffix}\">\r\n                <key name = \"AddIns\">\r\n                  <key name = \"MelbeTra\" condition = \"{Conditon}\">\r\n                    <val name = \"Text\" value = \"Parameter Value Is {Suffix}ed\"/>\r\n                  </key>\r\n                </key>\r\n              </key>                    \r\n            </key>\r\n          </key>\r\n       </key>                        \r\n    </key>\r\n  </Registry>\r\n";

    [Test]
    public void Test1()
    {
      StringDictionary parameters = new StringDictionary();
      // Only Suffix gets a value; no entry is added for the condition markers.
      parameters.Add("Suffix", "Test");
      // Both calls run inside the using block, so the StringReader beneath the XmlTextReader stays
      // open while the registrar works.
      using (StringReader reader = new StringReader(TEST1))
      {
        XmlRegistrar registrar = new XmlRegistrar(parameters, new XmlTextReader(reader));
        registrar.Register();
        registrar.Unregister();
      }
    }
  }
}
