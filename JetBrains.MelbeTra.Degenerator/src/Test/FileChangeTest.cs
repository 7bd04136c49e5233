/*
 * Tests FileChangeManager by queueing insert and delete changes at character offsets, then writing
 * the changed text to a StringWriter through ApplyChangesToWriter. The last two arguments of
 * ApplyChangesToWriter are the start and end offsets of the given text, in the same coordinates
 * the changes use.
 */
using System;
using System.IO;

using JetBrains.MelbeTra.Shell;

using NUnit.Framework;

using JetBrains.MelbeTra.Degenerator.FileChanges;

namespace JetBrains.MelbeTra.Degenerator.Test
{
  [TestFixture]
  public class FileChangeTest
  {
    [Test]
    public void Test_01_Insert()
    {
      string input = "This is test string";
      // Offsets 0, 8 (where "test" starts) and 19 (the string length) receive "|", "||" and "|||",
      // so an insert at the end offset is still written.
      string waitedOutput = "|This is ||test string|||";

      FileChangeManager fcm = new FileChangeManager();
      fcm.AppendInsertChange(0, 0, "|");
      fcm.AppendInsertChange(input.IndexOf("test"), 0, "||");
      fcm.AppendInsertChange(input.Length, 0, "|||");

      StringWriter output = new StringWriter();
      fcm.ApplyChangesToWriter(output, input.ToCharArray(), 0, input.Length);

      Assert.AreEqual(output.ToString(), waitedOutput);
    }

    public void Test_02_Delete()
    {
      string input = "This is _string \"fff\" $to delete";
      string waitedOutput = "This is  \"fff\"  delete";

      FileChangeManager fcm = new FileChangeManager();
      // "_" is at offset 8, so "_string" (7 chars) is removed; "$" is at 22, so "$to" is removed,
      // leaving the spaces on both sides of it.
      fcm.AppendDeleteChange(input.IndexOf("_"), "_string".Length);
      fcm.AppendDeleteChange(input.IndexOf("$"), 3);

      StringWriter output = new StringWriter();
      fcm.ApplyChangesToWriter(output, input.ToCharArray(), 0, input.Length);

      Assert.AreEqual(output.ToString(), waitedOutput);
    }

    public void Test_03_MultiInsert()
    {
      string input = "";
      // With empty input all four inserts share offset 0; the expected "4321" shows the second
      // argument ordering them, with higher values written first.
      string waitedOutput = "4321";

      FileChangeManager fcm = new FileChangeManager();
      fcm.AppendInsertChange(0, 3, "3");
      fcm.AppendInsertChange(0, 1, "1");
      fcm.AppendInsertChange(0, 4, "4");
      fcm.AppendInsertChange(0, 2, "2");

      StringWriter output = new StringWriter();
      fcm.ApplyChangesToWriter(output, input.ToCharArray(), 0, input.Length);

      Assert.AreEqual(output.ToString(), waitedOutput);
    }

    public void Test_04_InsertDelete()
    {
      string input = "please insert _ here";
      string waitedOutput = "please insert 'ere here";

      FileChangeManager fcm = new FileChangeManager();
      // Insert and delete both sit at offset 14; the expected text keeps the inserted "'ere" while
      // the delete removes only the original "_".
      fcm.AppendInsertChange(input.IndexOf("_"), 3, "'ere");
      fcm.AppendDeleteChange(input.IndexOf("_"), 1);

      StringWriter output = new StringWriter();
      fcm.ApplyChangesToWriter(output, input.ToCharArray(), 0, input.Length);

      Assert.AreEqual(output.ToString(), waitedOutput);
    }

    public void Test_05_Offsets()
    {
      string full = "code $start: please insert _ here; the *end!!!";
      string addedText = "please insert _ here";
      string waitedOutput = "please insert 'ere here";

      FileChangeManager fcm = new FileChangeManager();

      fcm.AppendInsertChange(full.IndexOf("$"), 3, "bad");
      fcm.AppendDeleteChange(full.IndexOf("$"), 1);

      fcm.AppendInsertChange(full.IndexOf("*"), 3, "bad");
      fcm.AppendDeleteChange(full.IndexOf("*"), 1);

      fcm.AppendInsertChange(full.IndexOf("_"), 4, "'ere");
      fcm.AppendDeleteChange(full.IndexOf("_"), 1);

      StringWriter output = new StringWriter();
      // begin is 13 and the slice ends at 33, so the changes at "$" (5) and "*" (39) fall outside
      // it and must leave no trace. Only the pair at "_" (27) applies.
      int begin = full.IndexOf(addedText);
      fcm.ApplyChangesToWriter(output, addedText.ToCharArray(), begin, begin + addedText.Length);

      Assert.AreEqual(output.ToString(), waitedOutput);
    }
  }
}
