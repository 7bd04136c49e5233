/*
 * Builds a type element's member lists from metadata when the element is constructed.
 * CreateMembers turns each metadata member into an element and drops members with private,
 * assembly or family-and-assembly access. It also decides whether a method becomes an operator, a
 * destructor or a plain method, and whether a property becomes a property, an indexer or two
 * methods. The constructor then sorts the elements into one array per kind. Empty kinds stay null
 * until a getter first runs and stores an empty array.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security;
using JetBrains.MelbeTra.Util.MetaData;

namespace JetBrains.MelbeTra.Psi.Impl.Reflection {
  internal abstract class MemberOwner : TypeElement {
    protected Constant[] myConstants;

    protected Constructor[] myConstructors;

    protected IDestructor[] myDestructors;

    protected Field[] myFields;

    protected Method[] myMethods;

    protected Property[] myProperties;

    protected Indexer[] myIndexers;

    protected Event[] myEvents;

    protected TypeElement[] myNestedTypes;

    protected Operator[] myOperators;

    /// <summary>
    /// CreateMembers sets this when it drops any constructor for private, assembly or
    /// family-and-assembly access.
    /// </summary>
    protected bool myHasPrivateContructors;

    internal MemberOwner(Element parent, MDTypeInfo classType) : base(parent, classType) {
      var constants = new ArrayList();
      var ctors = new ArrayList();
      var destructors = new ArrayList();
      var fields = new ArrayList();
      var methods = new ArrayList();
      var properties = new ArrayList();
      var indexers = new ArrayList();
      var events = new ArrayList();
      var nestedTypes = new ArrayList();
      var operators = new ArrayList();
      MDMemberInfo[] memberInfos = classType.GetMembers();
      MDMemberInfo[] defaultMemberInfos = classType.GetDefaultMembers();
      // All filtering happens in CreateMembers; the loop below only sorts the elements it returns.
      Element[] members = CreateMembers(memberInfos, defaultMemberInfos, out myHasPrivateContructors);      
      // The checks are separate ifs, not else-ifs. An element that implements several of these
      // interfaces is added to every matching list.
      foreach (Element member in members) {
        if (member is IConstructor) {
          ctors.Add(member);
        }
        if (member is IEvent) {
          events.Add(member);
        }
        if (member is IConstantField) {
          constants.Add(member);
        }
        if (member is IField) {
          fields.Add(member);
        }
        if (member is IMethod) {
          methods.Add(member);
        }
        if (member is IProperty) {
          properties.Add(member);
        }
        if (member is IIndexer) {
          indexers.Add(member);
        }
        if (member is ITypeElement) {
          nestedTypes.Add(member);
        }
        if (member is IDestructor) {
          destructors.Add(member);
        }
        if (member is IOperator) {
          operators.Add(member);
        }   
      }

      // A list with no entries leaves its field null. ToArray with a concrete type throws
      // InvalidCastException if a matched element is not of that class.
      if (constants.Count > 0) myConstants = (Constant[])constants.ToArray(typeof(Constant));
      if (ctors.Count > 0) myConstructors = (Constructor[])ctors.ToArray(typeof(Constructor));
      if (destructors.Count > 0) myDestructors = (IDestructor[])destructors.ToArray(typeof(IDestructor));
      if (fields.Count > 0) myFields = (Field[])fields.ToArray(typeof(Field));
      if (methods.Count > 0) myMethods = (Method[])methods.ToArray(typeof(Method));
      if (properties.Count > 0) myProperties = (Property[])properties.ToArray(typeof(Property));
      if (indexers.Count > 0) myIndexers = (Indexer[])indexers.ToArray(typeof(Indexer));
      if (events.Count > 0) myEvents = (Event[])events.ToArray(typeof(Event));
      if (nestedTypes.Count > 0) myNestedTypes = (TypeElement[])nestedTypes.ToArray(typeof(TypeElement));
      if (operators.Count > 0) myOperators = (Operator[])operators.ToArray(typeof(Operator));
    }

    protected Element[] CreateMembers(MDMemberInfo[] memberInfos, MDMemberInfo[] defaultMemberInfos, out bool hasPrivateConstructors) { 
      hasPrivateConstructors = false;      
      var members = new ArrayList();
      // The default members are copied into a list so that Contains can pick which parameterized
      // properties become indexers.
      var indexedProperties = new ArrayList(defaultMemberInfos);
      foreach (MDMemberInfo memberInfo in memberInfos) {
        switch (memberInfo.MemberType) {
          case MemberTypes.Constructor: {
            MDConstructorInfo ctorInfo = (MDConstructorInfo) memberInfo;
            // Only public, family and family-or-assembly constructors are kept; dropping any other
            // one marks the type as having private constructors.
            if (!ctorInfo.IsPrivate && !ctorInfo.IsFamilyAndAssembly && !ctorInfo.IsAssembly)
              members.Add(new Constructor(this, ctorInfo));
            else hasPrivateConstructors = true;
            break;
          }

          case MemberTypes.Event: {
            MDEventInfo eventInfo = (MDEventInfo) memberInfo;
            members.Add(new Event(this, eventInfo));
            break;
          }

          case MemberTypes.Field: {
            MDFieldInfo propertyInfo = (MDFieldInfo) memberInfo;
            // Same access filter as constructors. Literal fields become Constant elements and all
            // others become Field elements.
            if (propertyInfo.IsPrivate || propertyInfo.IsAssembly || propertyInfo.IsFamilyAndAssembly)
              break;
            if (propertyInfo.IsLiteral) 
              members.Add(new Constant(this, propertyInfo));
            else members.Add(new Field(this, propertyInfo));
            break;
          }

          case MemberTypes.Method: {
              MDMethodInfo methodInfo = (MDMethodInfo)memberInfo;
              // A private method whose name contains a dot, such as "A.B", passes this check. Any
              // other private, assembly or family-and-assembly method is skipped.
              if (!(methodInfo.IsPrivate && methodInfo.Name.IndexOf('.') >= 0) && (methodInfo.IsAssembly || methodInfo.IsFamilyAndAssembly || methodInfo.IsPrivate))
                break;
              if (methodInfo.IsSpecialName) {
                string methodName = methodInfo.Name;
                // Operator.CreateOperator may return null; the method is then dropped, not added
                // as a plain method.
                if (methodName.StartsWith("op_")) {
                  Operator op = Operator.CreateOperator(this, methodInfo);
                  if (op != null)
                    members.Add(op);
                  break;
                }
                // Special-name accessors and ".ctor" are not added as methods. Accessors of
                // indexed properties that are not default members are added in the Property case
                // instead.
                if (methodName.StartsWith("get_") || methodName.StartsWith("set_") ||
                    methodName.StartsWith("add_") || methodName.StartsWith("remove_") ||
                    methodName.Equals(".ctor")) break;
                members.Add(new Method(this, methodInfo));
              } else {
                // A method counts as a destructor only if it is a protected, virtual, non-newslot
                // Finalize with no parameters returning System.Void. Any other Finalize becomes a
                // plain Method.
                if (methodInfo.Name == "Finalize" && methodInfo.IsFamily && methodInfo.IsVirtual && !methodInfo.IsNewSlot &&
                    methodInfo.GetParameters().Length == 0 && methodInfo.ReturnType.FullName == "System.Void")
                  members.Add(new Destructor(this, methodInfo));
                else members.Add(new Method(this, methodInfo));
              }
              break;
            }

          case MemberTypes.Property: {
            MDPropertyInfo propertyInfo = (MDPropertyInfo) memberInfo;
            try {
              // A property with no parameters becomes a Property, and a parameterized default
              // member becomes an Indexer. Any other parameterized property contributes its get
              // and set accessors as separate Methods. A SecurityException skips the rest of this
              // property, but anything already added stays.
              if (propertyInfo.GetParameters().Length == 0)
                members.Add(new Property(this, propertyInfo));
              else if (indexedProperties.Contains(memberInfo))
                members.Add(new Indexer(this, propertyInfo));
              else {
                MDMethodInfo getAccessor = propertyInfo.GetMethod;
                if (getAccessor != null) members.Add(new Method(this, getAccessor));
                MDMethodInfo setAccessor = propertyInfo.SetMethod;
                if (setAccessor != null) members.Add(new Method(this, setAccessor));
              }
            } catch (SecurityException) {
            }
            break;
          }

          case MemberTypes.NestedType:
          case MemberTypes.TypeInfo: {
            // CreateType may return null, in which case the nested type is left out.
            Element classElement = CreateType((MDTypeInfo) memberInfo);
            if (classElement != null) members.Add(classElement);
            break;
          }
        }
      }
      return (Element[]) members.ToArray(typeof(Element));
    }

    public IConstantField[] Constants {
      get
      {
        // Replaces a null field with an empty array and caches it, so this getter never returns
        // null.
        if (myConstants == null)
          myConstants = new Constant[0];
        return myConstants;
      }
    }

    public IDestructor[] Destructors {
      get
      {
        if (myDestructors == null)
          myDestructors = new IDestructor[0];
        return myDestructors;
      }
    }

    public IField[] Fields {
      get
      {
        if (myFields == null)
          myFields = new Field[0];
        return myFields;
      }
    }

    public IMethod[] Methods {
      get
      {
        if (myMethods == null)
          myMethods = new Method[0];
        return myMethods;
      }
    }

    public IProperty[] Properties {
      get
      {
        if (myProperties == null)
          myProperties = new Property[0];
        return myProperties;
      }
    }

    public IIndexer[] Indexers {
      get
      {
        if (myIndexers == null)
          myIndexers = new Indexer[0];
        return myIndexers;
      }
    }

    public IEvent[] Events {
      get
      {
        if (myEvents == null)
          myEvents = new Event[0];
        return myEvents;
      }
    }

    public ITypeElement[] NestedTypes {
      get
      {
        if (myNestedTypes == null)
          myNestedTypes = new TypeElement[0];
        // Unlike the other getters, this returns a fresh ITypeElement copy on each call instead of
        // the stored array.
        ITypeElement[] elements = new ITypeElement[myNestedTypes.Length];
        myNestedTypes.CopyTo(elements, 0);
        return elements;
      }
    }

    /// <summary>
    /// Virtual, so derived owners can supply a different operator list.
    /// </summary>
    public virtual IOperator[] Operators {
      get
      {
        if (myOperators == null)
          myOperators = new Operator[0];
        return myOperators;
      }
    }

    private static readonly MemberInfo[] EMPTY_MEMBER_INFOS = new MemberInfo[0];

    /// <summary>
    /// Deserialization goes straight to the base constructor and does not run CreateMembers.
    /// </summary>
    protected MemberOwner(SerializationInfo info, StreamingContext context) : base(info, context) { }
  }
}
