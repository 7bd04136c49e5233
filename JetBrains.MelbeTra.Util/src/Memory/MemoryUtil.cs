/*
 * Finds a chain of field references leading to one target object, starting from the given roots
 * or, failing that, from the static fields of every loaded type. The scanner's constructor does
 * the whole depth-first walk by reflection: Scan reads the fields of a type or object, and
 * ScanObject tests each value against the target and recurses into it. A hit throws
 * TargetReachedException, which unwinds the recursion while each ScanObject frame prepends its
 * reference, so the path runs from root to target. Visited objects and visited types are shared
 * across all roots.
 */
#region Using directives

using System;
using System.Reflection;
using System.Collections;


#endregion

namespace JetBrains.MelbeTra.Util.Memory
{
  public sealed class MemoryUtil
  {
    private MemoryUtil()
    {
    }

    /// <summary>
    /// The result is empty when no path exists; otherwise its last entry names the field that holds
    /// obj.
    /// </summary>
    public static ObjectReference[] GetReachingPath(object obj, object[] roots)
    {
      ObjectGraphScanner objectGraphScanner = new ObjectGraphScanner(obj, roots);
      return objectGraphScanner.GetPath();
    }

    /// <summary>
    /// The form with a single root.
    /// </summary>
    public static ObjectReference[] GetReachingPath(object obj, object root)
    {
      return GetReachingPath(obj, new object[] { root });
    }

    private class TargetReachedException : ApplicationException
    {
      public TargetReachedException() : base()
      {
      }
    }

    private class ObjectGraphScanner : IHashCodeProvider, IComparer
    {
      #region Instance fields

      /// <summary>
      /// The scanner serves as its own comparer, which reports equal only for the same reference,
      /// so each distinct object is walked once even where Equals would match it to another.
      /// </summary>
      private HashSet myVisitedObjects;
      private HashSet myVisitedTypes = new HashSet();
      private object[] myRoots;
      private object myTarget;
      private ArrayList myPath = new ArrayList();

      #endregion

      #region Static invariants

      static readonly MethodInfo ourObjectGetHashCode;
      static readonly HashSet ourTypesToSkip;

      /// <summary>
      /// Strings, object, the listed primitives, pointers, weak references and type handles are
      /// never walked; ShouldSkipType also skips every other value type.
      /// </summary>
      static ObjectGraphScanner()
      {
        ourTypesToSkip = new HashSet();
        ourTypesToSkip.Add(typeof (WeakReference));
        ourTypesToSkip.Add(typeof (Pointer));
        ourTypesToSkip.Add(typeof (string));
        ourTypesToSkip.Add(typeof (object));
        ourTypesToSkip.Add(typeof (short));
        ourTypesToSkip.Add(typeof (int));
        ourTypesToSkip.Add(typeof (long));
        ourTypesToSkip.Add(typeof (ushort));
        ourTypesToSkip.Add(typeof (uint));
        ourTypesToSkip.Add(typeof (ulong));
        ourTypesToSkip.Add(typeof (bool));
        ourTypesToSkip.Add(typeof (float));
        ourTypesToSkip.Add(typeof (double));
        ourTypesToSkip.Add(typeof (char));
        ourTypesToSkip.Add(typeof (byte));
        ourTypesToSkip.Add(typeof (IntPtr));
        ourTypesToSkip.Add(typeof (RuntimeTypeHandle));
        ourObjectGetHashCode = typeof(object).GetMethod("GetHashCode");
      }

      #endregion

      public ObjectGraphScanner(object target, object[] roots)
      {
        myVisitedObjects = new HashSet(this, this);
        myRoots = roots;
        myTarget = target;

        // Roots are walked first, so a path through a root wins over one through static fields.
        foreach(object root in myRoots)
          try
          {
            Scan(root.GetType(), root);
          }
          catch(TargetReachedException)
          {
            return;
          }
        // An assembly whose types fail to load still contributes the types that did load; any
        // other failure skips the assembly.
        Assembly[] assems = AppDomain.CurrentDomain.GetAssemblies();
        foreach(Assembly assem in assems)
        {
          Type[] types = null;
          try
          {
            types = assem.GetTypes();
          }
          catch(ReflectionTypeLoadException rtle)
          {
            types = rtle.Types;
          }
          catch(Exception)
          {}

          if (types == null)
            continue;

          foreach(Type type in types)
            try
            {
              Scan(type, null);
            }
            catch(TargetReachedException)
            {
              return;
            }
        }
      }

      public ObjectReference[] GetPath()
      {
        return (ObjectReference[])myPath.ToArray(typeof(ObjectReference));
      }

      #region Utility methods

      static bool ShouldSkipType(Type t)
      {
        if (ourTypesToSkip.Contains(t))
          return true;
        if (t.IsSubclassOf(typeof(ValueType)))   // no need to scan value types other than primitives
          return true;
        return false;
      }

      #endregion

      void Scan(Type type, object from)
      {
        Logger.Assert(type != null);

        if (ShouldSkipType(type))
          return;
        // A null from means a static scan, which is recorded per type; an instance scan records
        // the object, so cycles end.
        if (from != null)
        {
          if (!type.IsValueType)
          {
            if (myVisitedObjects.Contains(from))
              return;
            myVisitedObjects.Add(from);
          }
        }
        else
        {
          if (myVisitedTypes.Contains(type))
            return;
          myVisitedTypes.Add(type);
        }

        FieldInfo[] fields = type.GetFields(BindingFlags.Public|BindingFlags.NonPublic|BindingFlags.Static|BindingFlags.Instance);
        if (from != null)
        {
          ArrayList fieldList = new ArrayList(fields);
          // GetFields leaves out private fields declared on base classes, so those are added here
          // to reach every field the object holds.
          for (Type baseType = type.BaseType; baseType != null; baseType = baseType.BaseType)
            foreach(FieldInfo baseField in baseType.GetFields(BindingFlags.NonPublic|BindingFlags.Instance|BindingFlags.DeclaredOnly))
              if (baseField.IsPrivate)
                fieldList.Add(baseField);
          fields = (FieldInfo[])fieldList.ToArray(typeof(FieldInfo));
        }

        foreach(FieldInfo fi in fields)
        {
          object passFrom = fi.IsStatic ? null : from;

          object fieldValue = null;
          
          // A field that cannot be read counts as null and is skipped.
          try
          {
            fieldValue = fi.GetValue(passFrom);
          }
          catch
          {
          }

          // Through array covariance any reference-type array matches here, and each non-null
          // element is reported as held by this field.
          object[] fieldValueArray = fieldValue as object[];
          
          if (fieldValueArray != null)
          {
            foreach(object o in fieldValueArray)
              if (o != null)
                ScanObject(passFrom, fi, o);
          }
          else if (fieldValue != null)
            ScanObject(passFrom, fi, fieldValue);
        }
      }

      void ScanObject(object from, FieldInfo fieldInfo, object fieldValue)
      {
        // Example: root R holds A in field f, and A holds the target in field g; the inner call
        // adds (A, g) and throws, then the (R, f) frame inserts at the front, giving [(R, f), (A,
        // g)].
        if (fieldValue == myTarget)
        {
          myPath.Add(new ObjectReference(from, fieldInfo));
          throw new TargetReachedException();
        }
        
        try
        {
          Scan(fieldValue.GetType(), fieldValue);
        }
        catch(TargetReachedException)
        {
          myPath.Insert(0, new ObjectReference(from, fieldInfo));
          throw;
        }
      }
      
      #region IHashCodeProvider Members

      /// <summary>
      /// Falls back to 0 when the reflective call throws, so hashing an object never stops the
      /// scan.
      /// </summary>
      public int GetHashCode(object obj)
      {
        int ret = 0;
        try
        {
          ret = (int) ourObjectGetHashCode.Invoke(obj, null);
        }
        catch(Exception)
        {
        }
        return ret;
      }

      #endregion

      #region IComparer Members

      public int Compare(object x, object y)
      {
        if (!object.ReferenceEquals(x, y))
          return -1;
        return 0;
      }

      #endregion
    }
  }
}
