/*
 * Unit tests for StringRepresentationConverter, which turns C# literal text into plain text and
 * back. The tests check DeQuote, ConcatinateAndDeQuote, Quote, ConvertVerbatimStringToRegular and
 * DecodeFormat directly on strings, with no editor context.
 */
using System;
using System.Text;
using NUnit.Framework;
using JetBrains.MelbeTra.ContextActions.CSharp;

namespace JetBrains.MelbeTra.ContextActions
{
  [TestFixture]
  public class StringRepresentationConverterTest
  {
    [Test]
    public void Test_01()
    {
      var converter = new StringRepresentationConverter();
      String s_01_in = "\"aaaaaaaa\"";
      String s_01_out = "aaaaaaaa";

      String s_02_in = "@\"bbbbbbb\"";
      String s_02_out = "bbbbbbb";

      // The input is the literal "\n" written with a backslash and an n. DeQuote keeps those two
      // characters as written and does not unescape them.
      String s_03_in = "\"\\n\"";
      String s_03_out = "\\n";

      // A verbatim literal holding a doubled quote and a real newline. DeQuote strips only the @
      // and the outer quotes, so both quote characters stay.
      String s_04_in = "@\"\"\"\n\"";
      String s_04_out = "\"\"\n";

      Assert.AreEqual(converter.DeQuote(s_01_in), s_01_out);
      Assert.AreEqual(converter.DeQuote(s_02_in), s_02_out);
      Assert.AreEqual(converter.DeQuote(s_03_in), s_03_out);
      Assert.AreEqual(converter.DeQuote(s_04_in), s_04_out);
    }

    [Test]
    public void Test_02()
    {
      var converter = new StringRepresentationConverter();
      var buff = new StringBuilder();
      String s_01_in = "\"aaaaaaaa\"";
      String s_01_out = "aaaaaaaa";

      String s_02_in = "@\"bbbbbbb\"";
      String s_02_out = "bbbbbbb";

      converter.ConcatinateAndDeQuote(s_01_in, buff, StringType.REGULAR);
      // A verbatim source appended in REGULAR mode comes out the same here, because "bbbbbbb" has
      // no quotes or newlines to convert.
      converter.ConcatinateAndDeQuote(s_02_in, buff, StringType.REGULAR);

      Assert.AreEqual(buff.ToString(), s_01_out+s_02_out);
    }

    [Test]
    public void Test_03()
    {
      String s_04_in = "@\"\"\"\n\"";
      // The doubled quote becomes \" and the real newline becomes \n, which gives four characters:
      // \ " \ n.
      String s_04_out = "\\\"\\n";

      var converter = new StringRepresentationConverter();

      String result = converter.ConvertVerbatimStringToRegular(converter.DeQuote(s_04_in));
      Assert.AreEqual(s_04_out, result);
    }

    [Test]
    public void Test_04()
    {
      var converter = new StringRepresentationConverter();
      String s_01_in = "aaa";
      String s_02_in = "bbbb";

      String s_01_reg = converter.Quote(s_01_in, StringType.REGULAR);
      String s_02_verb = converter.Quote(s_02_in, StringType.VERBATIM);

      var buff = new StringBuilder();
      converter.ConcatinateAndDeQuote(s_02_verb, buff, StringType.VERBATIM);
      // Quote adds the delimiters for each type, and appending in VERBATIM mode removes them
      // again. The result is "bbbb" then "aaa", in the order they were appended.
      converter.ConcatinateAndDeQuote(s_01_reg, buff, StringType.VERBATIM);
      
      Assert.AreEqual(s_02_in+s_01_in, buff.ToString());
    }

    [Test]
    public void Test_05()
    {
      var converter = new StringRepresentationConverter();
      String on = "{ aaa {bbb}eeee}";
      String un = "{{ aaa {{bbb}}eeee}}";

      // Every brace is doubled, so "{bbb}" becomes "{{bbb}}". That is how composite format strings
      // escape literal braces.
      Assert.AreEqual(un, converter.DecodeFormat(on));
    }

    [Test]
    public void Test_06()
    {
      var converter = new StringRepresentationConverter();
      // Edge case of an empty literal: on holds "" and un holds @"". DeQuote must return an empty
      // string for both.
      String on = @"""""";
      String un = @"@""""";
      Assert.AreEqual("", converter.DeQuote(on));
      Assert.AreEqual("", converter.DeQuote(un));
    }
  }
}
