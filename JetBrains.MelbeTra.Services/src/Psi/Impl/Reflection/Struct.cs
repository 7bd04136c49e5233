/*
 * Represents a struct read from metadata, exposing constants, constructors, fields, methods,
 * properties, indexers, events, nested types and operators. Since a struct can always be created
 * without arguments, Constructors adds a synthetic parameterless constructor whenever the declared
 * ones lack one; that constructor is made lazily and then reused. GetMembers gathers all kinds,
 * including the synthetic constructor, into one cached array. Serialization writes each member
 * array under a one-letter key that the protected constructor reads back.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;

using JetBrains.MelbeTra.Util.MetaData;

using JetBrains.MelbeTra.Psi.Impl.Special;
using JetBrains.MelbeTra.Psi.Resolve;

using IIndexer = JetBrains.MelbeTra.Psi.IIndexer;

namespace JetBrains.MelbeTra.Psi.Impl.Reflection
{
  [Serializable]
  internal class Struct : MemberOwner, IStruct
  {
    /// <summary>
    /// Created on first use by DefaultConstructor and then shared, so repeated calls return the
    /// same object.
    /// </summary>
    private IConstructor myDefaultConstructor = null;
    internal Struct(Element parent, MDTypeInfo type) : base(parent, type)
    {}

    protected IConstructor DefaultConstructor
    {
      get
      {
        // Constructors and GetMembers lock on this too and call in here while holding it, which
        // works because a thread can re-enter a lock it already holds.
        lock (this) {
          if (myDefaultConstructor == null)
            myDefaultConstructor = new DefaultConstructor(this);
          return myDefaultConstructor;
        }
      }
    }

    #region IClass Members

    public IConstructor[] Constructors
    {
      get
      {
        lock (this) {
          // With no declared constructors the default one is the only entry.
          if (myConstructors == null)
            return new IConstructor[] {DefaultConstructor};

          // Starts true and is cleared once any declared constructor has zero parameters; while it
          // stays true the default constructor is put in front.
          bool hasConstructorWithoutArguments = true;
          foreach (IConstructor ctor in myConstructors)
            if (ctor.Parameters.Length == 0)
              hasConstructorWithoutArguments = false;

          if (hasConstructorWithoutArguments) {
            // Example: declared constructors (int) and (string) give [default, (int), (string)];
            // with a declared () as well, only the three declared ones are returned.
            IConstructor[] array = new IConstructor[myConstructors.Length + 1];
            array[0] = DefaultConstructor;
            myConstructors.CopyTo(array, 1);
            return array;
          }

          // Returns a copy, so callers cannot change myConstructors through the result.
          IConstructor[] result = new IConstructor[myConstructors.Length];
          myConstructors.CopyTo(result, 0);
          return result;
        }
      }
    }
    #endregion

    public override void Accept(DeclaredElementVisitor visitor)
    {
      visitor.VisitStruct(this);
    }

    public override DeclaredElementType GetElementType()
    {        
      return DeclaredElementType.STRUCT;
    }

    private ITypeMember[] myAllMembers = null;

    public override ITypeMember[] GetMembers()
    {
      lock (this) {
        if (myAllMembers == null) {
          ArrayList list = new ArrayList();
          list.AddRange(Constants);
          // Goes through the Constructors property, so the cached list includes the synthetic
          // default constructor whenever one was added.
          list.AddRange(Constructors);
          list.AddRange(Fields);
          list.AddRange(Methods);
          list.AddRange(Properties);
          list.AddRange(Indexers);
          list.AddRange(Events);
          list.AddRange(NestedTypes);
          list.AddRange(Operators);
          myAllMembers = (ITypeMember[]) list.ToArray(typeof (ITypeMember));
        }
        return myAllMembers;
      }
    }

    #region Serialization and deserialization
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);
      info.AddValue("B", myConstants);
      info.AddValue("C", myConstructors);
      info.AddValue("E", myFields);
      info.AddValue("F", myMethods);
      info.AddValue("G", myProperties);
      info.AddValue("H", myIndexers);
      info.AddValue("I", myEvents);
      info.AddValue("J", myNestedTypes);
      info.AddValue("T", myOperators);
    }

    protected Struct(SerializationInfo info, StreamingContext context) : base(info, context)
    {
      myConstants = (Constant[]) info.GetValue("B", typeof (Constant[]));
      myConstructors = (Constructor[]) info.GetValue("C", typeof (Constructor[]));
      myFields = (Field[]) info.GetValue("E", typeof (Field[]));
      myMethods = (Method[]) info.GetValue("F", typeof (Method[]));
      myProperties = (Property[]) info.GetValue("G", typeof (Property[]));
      myIndexers = (Indexer[]) info.GetValue("H", typeof (Indexer[]));
      myEvents = (Event[]) info.GetValue("I", typeof (Event[]));
      myNestedTypes = (TypeElement[]) info.GetValue("J", typeof (TypeElement[]));
      myOperators = (Operator[]) info.GetValue("T", typeof (Operator[]));
    }
    #endregion
  }
}
