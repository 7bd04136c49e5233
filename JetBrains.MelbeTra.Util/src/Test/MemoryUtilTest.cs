/*
 * Calls MemoryUtil.GetReachingPath to find the chain of references from a root object to a target,
 * then prints each ObjectReference on its own line. Neither test asserts anything, so each passes
 * as long as the call completes.
 */
using System.Collections;
using System.Text;
using JetBrains.MelbeTra.Util.Memory;
using NUnit.Framework;

using Console=System.Console;

namespace JetBrains.MelbeTra.Util.Test
{
  [TestFixture]
  public class MemoryUtilTest
  {
    /// <summary>
    /// This gives Test2 a root that reaches its target only through a field holding a list.
    /// </summary>
    private class MyClass
    {
      public ArrayList List = new ArrayList();
    }

    private static string GetPathRepr(ObjectReference[] objectReferences) {
      StringBuilder result = new StringBuilder();
      foreach(ObjectReference objRef in objectReferences) {
        result.Append(objRef.ToString() + "\n");
      }
      return result.ToString();
    }

    [Test]
    public void Test1() {
      ArrayList list = new ArrayList(3);
      string str = "Foo";
      list.Add(str);
        
      ObjectReference[] objRefs = MemoryUtil.GetReachingPath(str, list);
      ConsoleHelper.WriteLine(GetPathRepr(objRefs));            
    }

    [Test]
    public void Test2() {
      object testObject = new object();
      MyClass obj = new MyClass();
      obj.List.Add(testObject);

      ObjectReference[] result = MemoryUtil.GetReachingPath(testObject, obj);
      ConsoleHelper.WriteLine(GetPathRepr(result));
    }
  }
}
