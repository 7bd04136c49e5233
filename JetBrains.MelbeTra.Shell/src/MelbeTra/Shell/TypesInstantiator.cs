/*
 * Keeps one instance of each reported type, created through its public parameterless constructor.
 * It registers with the shell as a type-loading handler on construction, naming its attribute
 * through AttributeTypes, and it unregisters on Dispose. Loaded and unloaded types add or remove
 * instances and raise InstancesChanged. Instances returns them sorted by full type name, cached
 * until the next change.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Shell
{
  public class TypesInstantiator<T> : ITypeLoadingHandler, IDisposable
  {
    private Dictionary<Type, T> myInstances = new Dictionary<Type, T>();
    private T[] myCachedInstancesArray;
    private Type myAttributeType;

    public TypesInstantiator(Type attributeType)
    {
      if (attributeType == null)
        throw new ArgumentNullException("attributeType");

      myAttributeType = attributeType;
      Shell.Instance.RegisterTypeLoadingHandler(this);
    }

    public void Dispose()
    {
      Shell.Instance.UnregisterTypeLoadingHandler(this);
    }

    public T[] Instances
    {
      get
      {
        if (myCachedInstancesArray == null)
        {
          List<T> instancesSet = new List<T>(myInstances.Values);
          // Sorting by full type name gives an order that does not depend on the dictionary, for
          // example A.X before B.Y.
          instancesSet.Sort(delegate(T x, T y) { return x.GetType().FullName.CompareTo(y.GetType().FullName); });
          myCachedInstancesArray = instancesSet.ToArray();
        }
        return myCachedInstancesArray;
      }
    }

    public event EventHandler InstancesChanged;

    public Type[] AttributeTypes
    {
      get { return new Type[] {myAttributeType}; }
    }

    void ITypeLoadingHandler.TypesLoaded(ICollection<Assembly> assemblies, ICollection<Type> types)
    {
      foreach (Type type in types)
      {
        // Types not assignable to T are logged and skipped, not instantiated.
        if (!typeof(T).IsAssignableFrom(type))
        {
          Logger.LogError("Type {0} should be subtype of {1}", type.FullName, typeof(T).FullName);
          continue;
        }

        // Dictionary.Add throws if the same type is reported as loaded twice.
        myInstances.Add(type, (T) Activator.CreateInstance(type));
      }

      if (types.Count > 0)
      {
        myCachedInstancesArray = null;
        InvokeInstancesChanged();
      }
    }

    void ITypeLoadingHandler.TypesUnloaded(ICollection<Assembly> assemblies, ICollection<Type> types)
    {
      if (types.Count > 0)
      {
        foreach (Type type in types)
          myInstances.Remove(type);

        myCachedInstancesArray = null;
        InvokeInstancesChanged();
      }
    }

    private void InvokeInstancesChanged()
    {
      if (InstancesChanged != null)
        InstancesChanged(this, EventArgs.Empty);
    }
  }
}
