namespace JetBrains.MelbeTra.Util; 

using System;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Maps types onto client-defined elements. Knows about type hierarchy. If a Foo element
/// is registered, an Object element will also return the Foo element, unless it has been
/// registered specifically.
///
/// The map does not contain information about mscorlib type, <see cref="System.Object"/>
/// handled as special case.
/// </summary>
public class TypeHierarchyMap<TElement>
  : IEnumerable<KeyValuePair<Type, TElement>>
  where TElement : class {
  /// <summary>
  /// Keys are unique; Add throws on a type that is already registered.
  /// </summary>
  private Dictionary<Type, TElement> myElements = new Dictionary<Type, TElement>();

  public TypeHierarchyMap() {
  }

  private TElement FindElement(Type type) {
    // find by superclasses
    Type currentType = type;
    // The class walk stops at the first framework type, leaving currentType pointing at it; the
    // Object pass below resumes from there so framework registrations lose to any interface match.
    while (currentType != null) {
      // We do not care about types from the framework assembly
      if (currentType.Assembly.Equals(typeof(object).Assembly))
        break;

      if (myElements.ContainsKey(currentType))
        return myElements[currentType];

      currentType = currentType.BaseType;
    } // while ...

    // find by interfaces
    Pair<Type, TElement> interfaceMatch = new Pair<Type, TElement>(null, null);

    foreach (Type iface in type.GetInterfaces()) {
      if (!myElements.ContainsKey(iface)) continue;

      // Replaces the current match only with a more derived interface; between unrelated
      // interfaces the first one returned by GetInterfaces wins, and that order is not guaranteed.
      if (interfaceMatch.First == null || interfaceMatch.First.IsAssignableFrom(iface))
        interfaceMatch = new Pair<Type, TElement>(iface, myElements[iface]);
    }

    if (interfaceMatch.First != null)
      return interfaceMatch.Second;

    // case <see cref="System.Object"/>
    while (currentType != null) {
      if (myElements.ContainsKey(currentType))
        return myElements[currentType];

      currentType = currentType.BaseType;
    }

    return null;
  }

  /// <summary>
  /// Mirrors FindElement step for step and must stay in sync with it, so that the returned type is
  /// the key whose element the indexer gives.
  /// </summary>
  private Type FindRegisteredType(Type type) {
    // find by superclasses
    Type currentType = type;
    while (currentType != null) {
      // We do not care about types from the framework assembly
      if (currentType.Assembly.Equals(typeof(object).Assembly))
        break;

      if (myElements.ContainsKey(currentType))
        return currentType;

      currentType = currentType.BaseType;
    } // while ...

    // find by interfaces
    Type bestMatch = null;

    foreach (Type iface in type.GetInterfaces()) {
      if (!myElements.ContainsKey(iface)) continue;

      if (bestMatch == null || bestMatch.IsAssignableFrom(iface))
        bestMatch = iface;
    }

    if (bestMatch != null)
      return bestMatch;

    // case <see cref="System.Object"/>
    while (currentType != null) {
      if (myElements.ContainsKey(currentType))
        return currentType;

      currentType = currentType.BaseType;
    }

    return null;
  }

  public virtual void Add(Type type, TElement element) {
    myElements.Add(type, element);
  }

  public virtual void Remove(Type type) {
    myElements.Remove(type);
  }

  /// <summary>
  /// Get element for <paramref name="type"/>. Climbs inheritance hierarchy if
  /// element is not matched against the exact type given. Examines interfaces
  /// last.
  /// </summary>
  public TElement this [Type type] {
    get { return GetElement(type); }
  }

  protected virtual TElement GetElement(Type type) {
    return FindElement(type);
  }

  public virtual Type GetRegisteredType(Type type) {
    return FindRegisteredType(type);
  }

  public IEnumerator<KeyValuePair<Type,TElement>> GetEnumerator() {
    return myElements.GetEnumerator();
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return GetEnumerator();
  }
}

/// <summary>
/// <see cref="TypeHierarchyMap{TElement}"/> with a cache. Cache is discarded upon adding or
/// removing types.
/// </summary>
public class CachedTypeHierarchyMap<TElement> : TypeHierarchyMap<TElement> where TElement : class {
  private Dictionary<Type, TElement> myElementCache = new Dictionary<Type, TElement>();
  private Dictionary<Type, Type> myTypeCache = new Dictionary<Type, Type>();

  /// <summary>
  /// Any registration can change the answer for cached types, so both caches are dropped after
  /// every change.
  /// </summary>
  public override void Add(Type type, TElement element) {
    base.Add(type, element);
    myElementCache.Clear();
    myTypeCache.Clear();
  }

  public override void Remove(Type type) {
    base.Remove(type);
    myElementCache.Clear();
    myTypeCache.Clear();
  }

  public override Type GetRegisteredType(Type type) {
    if (myTypeCache.ContainsKey(type))
      return myTypeCache[type];

    Type result = base.GetRegisteredType(type);
    // Null results are not cached, so lookups of unregistered types repeat the full walk each
    // time.
    if (result != null)
      myTypeCache.Add(type, result);

    return result;
  }

  protected override TElement GetElement(Type type) {
    if (myElementCache.ContainsKey(type))
      return myElementCache[type];

    TElement element = base.GetElement(type);
    // Null elements are never cached, whether the type was unregistered or registered with null.
    if (element != null)
      myElementCache.Add(type, element);

    return element;
  }
}
