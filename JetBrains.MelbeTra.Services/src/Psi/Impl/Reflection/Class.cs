/*
 * Models a class read from metadata as a declared element. The constructor turns the metadata's
 * abstract and sealed flags into modifier bits, and the per-kind member arrays inherited from
 * MemberOwner supply the member lists. GetMembers joins those lists once, under a lock on the
 * instance, and caches the result. Constructors falls back to a synthesized default constructor
 * when none were recorded and the private-constructor flag is clear. The serialization constructor
 * must read each array and that flag back under the same single-letter keys GetObjectData writes
 * them with.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;

using JetBrains.MelbeTra.Util.MetaData;

namespace JetBrains.MelbeTra.Psi.Impl.Reflection
{
  [Serializable]
  internal class Class: MemberOwner, IClass
  {
    /// <summary>
    /// Filled by the first GetMembers call and never reset, so later changes to the member arrays
    /// do not show up in the result.
    /// </summary>
    private ITypeMember[] myAllMembers = null;
    /// <summary>
    /// Created lazily so repeated reads of Constructors return the same default constructor
    /// instance.
    /// </summary>
    private IConstructor myDefaultConstructor = null;
    
    internal Class(Element parent, MDTypeInfo classType): base(parent, classType)
    {
      if(classType.IsAbstract)
      {
        myDecoration.myModifiers |= MemberDecoration.Modifiers.ABSTRACT;
      }

      if(classType.IsSealed)
      {
        myDecoration.myModifiers |= MemberDecoration.Modifiers.SEALED;
      }
    }

    public override void Accept(DeclaredElementVisitor visitor)
    {
      visitor.VisitClass(this);
    }

    public override DeclaredElementType GetElementType()
    {
      return DeclaredElementType.CLASS;
    }

    public override ITypeMember[] GetMembers()
    {
      // Locking on the instance makes the null check and the fill one step, so concurrent callers
      // share one array.
      lock(this)
      { 
        if(myAllMembers == null)
        {
          ArrayList allMembers = new ArrayList();

          // The order here fixes the order of the result, from constants first to operators last.
          // Constructors goes through the property below, so a class with no recorded and no
          // private constructors contributes the synthesized default constructor.
          allMembers.AddRange(Constants);
          allMembers.AddRange(Constructors);
          allMembers.AddRange(Destructors);
          allMembers.AddRange(Fields);
          allMembers.AddRange(Methods);
          allMembers.AddRange(Properties);
          allMembers.AddRange(Indexers);
          allMembers.AddRange(Events);
          allMembers.AddRange(NestedTypes);
          allMembers.AddRange(Operators);

          myAllMembers = (ITypeMember[])allMembers.ToArray(typeof(ITypeMember));
        }

        return myAllMembers;
      }
    }

    protected IConstructor DefaultConstructor
    {
      get
      {
        lock(this)
        {
          if(myDefaultConstructor == null)
          {
            myDefaultConstructor = new Psi.Impl.Special.DefaultConstructor(this);
          }

          return myDefaultConstructor;
        }
      }
    }
    
    public IConstructor[] Constructors 
    { 
      get
      { 
        if(myConstructors != null && myConstructors.Length > 0)
        {
          return myConstructors; 
        }

        // With no constructors recorded, a default constructor is assumed unless the flag says
        // private constructors exist. In that case the class shows none.
        if(!myHasPrivateContructors)
        {
          return new IConstructor[] { DefaultConstructor };
        }

        return EmptyArray.CONSTRUCTOR; 
      }
    }
    
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    { 
      base.GetObjectData(info, context);

      info.AddValue("B", myConstants);
      info.AddValue("C", myConstructors);
      info.AddValue("D", myDestructors);
      info.AddValue("E", myFields);
      info.AddValue("F", myMethods);
      info.AddValue("G", myProperties);
      info.AddValue("H", myIndexers);
      info.AddValue("I", myEvents);
      info.AddValue("J", myNestedTypes);
      info.AddValue("T", myOperators);

      info.AddValue("1", myHasPrivateContructors);
    }

    protected Class(SerializationInfo info, StreamingContext context): base(info, context)
    {
      myConstants = (Constant[])info.GetValue("B", typeof(Constant[]));
      myConstructors = (Constructor[])info.GetValue("C", typeof(Constructor[]));
      myDestructors = (IDestructor[])info.GetValue("D", typeof(IDestructor[]));
      myFields = (Field[])info.GetValue("E", typeof(Field[]));
      myMethods = (Method[])info.GetValue("F", typeof(Method[]));
      myProperties = (Property[])info.GetValue("G", typeof(Property[]));
      myIndexers = (Indexer[])info.GetValue("H", typeof(Indexer[]));
      myEvents = (Event[])info.GetValue("I", typeof(Event[]));
      myNestedTypes = (TypeElement[])info.GetValue("J", typeof(TypeElement[]));
      myOperators = (Operator[])info.GetValue("T", typeof(Operator[]));

      myHasPrivateContructors = info.GetBoolean("1");
    }
  }
}
