/*
 * Models an interface read from assembly metadata as a declared element. Its members are only
 * methods, properties, indexers and events, gathered once into a cached array. The super-type list
 * given to callers always starts with the predefined object type, while GetSuperTypesInternal
 * gives the metadata list alone. A CoClass attribute found at construction sets a flag that makes
 * the interface report one synthetic default constructor. Binary serialization writes the member
 * arrays and that flag under short keys, and the protected constructor reads them back.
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
  internal class Interface : MemberOwner, IInterface
  {
    private TypeAttributes myTypeAttributes = TypeAttributes.NONE;

    internal Interface(Element parent, MDTypeInfo type) : base(parent, type)
    {
      // The flag is set here from the metadata and is otherwise only restored by deserialization.
      if (type.HasCustomAttribute("System.Runtime.InteropServices.CoClassAttribute"))
        myTypeAttributes |= TypeAttributes.IS_COCLASS;
    }

    internal IDeclaredType[] GetSuperTypesInternal()
    {
      return base.GetSuperTypes();
    }

    public override IDeclaredType[] GetSuperTypes()
    {
      IDeclaredType[] result = base.GetSuperTypes();
      // Example: an interface whose metadata lists IDisposable yields [object, IDisposable]; with
      // no bases it yields just [object].
      IDeclaredType[] result2 = new IDeclaredType[result.Length + 1];
      result2[0] = Predefined.GetInstance(GetManager().Solution).Type.Object;
      Array.Copy(result, 0, result2, 1, result.Length);
      return result2;
    }

    public override void Accept(DeclaredElementVisitor visitor)
    {
      visitor.VisitInterface(this);
    }

    public override DeclaredElementType GetElementType()
    {        
      return DeclaredElementType.INTERFACE;
    }

    private ITypeMember[] myAllMembers = null;

    public override ITypeMember[] GetMembers()
    {
      // Locking on this lets concurrent first calls build the cache only once; later calls return
      // the same shared array.
      lock (this) {
        if (myAllMembers == null) {
          ArrayList list = new ArrayList();
          list.AddRange(Methods);
          list.AddRange(Properties);
          list.AddRange(Indexers);
          list.AddRange(Events);
          myAllMembers = (ITypeMember[]) list.ToArray(typeof (ITypeMember));
        }
        return myAllMembers;
      }
    }

    #region IClass Members

    public IConstructor[] Constructors
    {
      get
      {
        // Only interfaces marked as coclasses can be instantiated, and each call gives a fresh
        // default constructor.
        if (!CanBeInstantiated)
          return EmptyArray.CONSTRUCTOR;
        else
          return new IConstructor[] { new DefaultConstructor(this) };
      }
    }

    #endregion

    #region Serialization and deserialization
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);      
      
      info.AddValue("F", myMethods);
      info.AddValue("G", myProperties);
      info.AddValue("H", myIndexers);
      info.AddValue("I", myEvents);
      // Stored as an int; the deserialization constructor casts it back after GetInt32.
      info.AddValue("1", (int) myTypeAttributes);
    }

    protected Interface(SerializationInfo info, StreamingContext context) : base(info, context)
    {
      myMethods = (Method[]) info.GetValue("F", typeof (Method[]));
      myProperties = (Property[]) info.GetValue("G", typeof (Property[]));
      myIndexers = (Indexer[]) info.GetValue("H", typeof (Indexer[]));
      myEvents = (Event[]) info.GetValue("I", typeof (Event[]));
      myTypeAttributes = (TypeAttributes) info.GetInt32("1");
    }
    #endregion

    public bool CanBeInstantiated
    {
      get
      {
        return (myTypeAttributes & TypeAttributes.IS_COCLASS) == TypeAttributes.IS_COCLASS;
      }
    }
  }

  /// <summary>
  /// What the metadata says of an interface beyond its members.
  /// </summary>
  [Flags]
  internal enum TypeAttributes
  {
    NONE = 0,
    IS_COCLASS = 1
  }
}
