/*
 * Tests LowLevelFileChangePerformer, which queues insert and delete changes against offsets of the
 * original text. ApplyChangesToWriter then writes the changed text to a StringWriter. The cases
 * cover inserts at the start, middle and end, deletes, several inserts at one offset, and an
 * insert and a delete at the same offset.
 */
using System.IO;
using JetBrains.MelbeTra.Util.DataStructures;
using JetBrains.MelbeTra.Util.FileChange;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Util.Test
{
  [TestFixture]
  public class FileChangeManagerTest
  {
    [Test]    
    public void Test_01_Insert() {
      string original = "This is test string";
      string gold = "|This is ||test string|||";
      LowLevelFileChangePerformer changer = new LowLevelFileChangePerformer();

      changer.AppendInsertChange(0, 0, "|");
      changer.AppendInsertChange(original.IndexOf("test"), 0, "||");
      // An offset equal to the text length appends at the end.
      changer.AppendInsertChange(original.Length, 0, "|||");

      StringWriter result = new StringWriter();

      changer.ApplyChangesToWriter(result, original.ToCharArray());

      Assert.AreEqual(result.ToString(), gold);
    }
        
    public void Test_02_Delete() {
      string original = "This is _string \"fff\" $to delete";
      string gold = "This is  \"fff\"  delete";
      LowLevelFileChangePerformer changer = new LowLevelFileChangePerformer();

      changer.AppendDeleteChange(original.IndexOf("_"), "_string".Length);
      // This removes "$to" and leaves the space before "delete", just as the first delete leaves
      // both spaces around "_string".
      changer.AppendDeleteChange(original.IndexOf("$"), 3);

      StringWriter result = new StringWriter();

      changer.ApplyChangesToWriter(result, original.ToCharArray());

      Assert.AreEqual(result.ToString(), gold);
    }
    
    public void Test_03_MultiInsert() {
      string original = "";
      string gold = "4321";
      LowLevelFileChangePerformer changer = new LowLevelFileChangePerformer();

      changer.AppendInsertChange(0, 3, "3");
      changer.AppendInsertChange(0, 1, "1");
      changer.AppendInsertChange(0, 4, "4");
      // All four inserts share offset 0. The expected "4321" puts the insert with the larger
      // second argument first, whatever order the inserts were appended in.
      changer.AppendInsertChange(0, 2, "2");

      StringWriter result = new StringWriter();

      changer.ApplyChangesToWriter(result, original.ToCharArray());

      Assert.AreEqual(result.ToString(), gold);
    }        

    public void Test_04_InsertDelete() {
      string original = "please insert _ here";
      string gold = "please insert 'ere here";
      LowLevelFileChangePerformer changer = new LowLevelFileChangePerformer();

      changer.AppendInsertChange(original.IndexOf("_"), 3, "'ere");
      // The insert and the delete start at the same offset, and the expected text keeps the
      // inserted "'ere" and drops the underscore.
      changer.AppendDeleteChange(original.IndexOf("_"), 1);

      StringWriter result = new StringWriter();

      changer.ApplyChangesToWriter(result, original.ToCharArray());

      Assert.AreEqual(result.ToString(), gold);
    }
  }
}
