/*
 * Pairs an object instance with a FieldInfo to name one field slot. The instance is null when only
 * the field is given, and ToString then shows "null".
 */
using System.Reflection;

namespace JetBrains.MelbeTra.Util.Memory
{
  public class ObjectReference
  {
    private object myObject;
    private FieldInfo myFieldInfo;

    public ObjectReference(object obj, FieldInfo fieldInfo)
    {
      myObject = obj;
      myFieldInfo = fieldInfo;
    }

    public ObjectReference(FieldInfo fieldInfo)
      : this(null, fieldInfo)
    {}

    public object Object
    {
      get { return myObject; }
    }

    public FieldInfo FieldInfo
    {
      get { return myFieldInfo; }
    }

    public override string ToString()
    {
      return "Type:" + myFieldInfo.DeclaringType.ToString() + ", instance:" + (myObject == null ? "null" : myObject.ToString()) +
        ", field:" + myFieldInfo.Name;
    }
  }
}
