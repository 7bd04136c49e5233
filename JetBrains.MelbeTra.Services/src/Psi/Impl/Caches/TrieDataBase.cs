/*
 * Base for entries stored in the qualified-names trie. Each entry holds a qualified name, its
 * short name and a TypePart with the element kind, modifier decoration and base-type short names.
 * Kind and modifiers are filled lazily: accessors call EnsureValidData, which resolves the
 * declared element through the subclass on first use and copies its data into the TypePart.
 * Persistence runs in a fixed order. Hibernate replaces the qualified name and base names with
 * integer codes from the persistence manager, GetObjectData writes those codes, the deserializing
 * constructor reads them, and WakeUp turns them back into strings, returning true when any code is
 * unknown.
 */
using System;
using System.Runtime.Serialization;
using System.Collections;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Psi.Impl.Caches
{
  [Serializable]
  abstract class TrieDataBase : ISerializable, ICloneable
  {
    /// <summary>
    /// One shared instance serves as both the Comparer and the HashCodeProvider.
    /// </summary>
    private static TrieDataComparer ourComparer = new TrieDataComparer();

    class TrieDataComparer : IComparer, IHashCodeProvider
    {
      /// <summary>
      /// Orders by qualified name first. With equal names, two namespaces are equal and a namespace
      /// sorts before any type entry, so the later branches only see type entries with the same
      /// name.
      /// </summary>
      public int Compare(object x, object y)
      {
        TrieDataBase tdata = (TrieDataBase) x;
        TrieDataBase yData = (TrieDataBase) y;
        int result = string.Compare(tdata.QualifiedName, yData.QualifiedName);
        if (result!=0)
          return result;
        if (!tdata.NotNamespace && !yData.NotNamespace)
          return 0;
        if (!tdata.NotNamespace)
          return -1;
        if (!yData.NotNamespace)
          return 1;
        // A source entry sorts before every non-source entry, and two source entries compare by
        // their project locations.
        SourceTrieData source = tdata as SourceTrieData;
        SourceTrieData ySource = yData as SourceTrieData;
        if (source != null)
        {
          if (ySource != null)
            return string.Compare(((IProject) source.Module).Location, ((IProject) ySource.Module).Location);
          else
            return -1;
        }
        // A compiled entry on the left sorts after any non-compiled entry and compares with
        // another compiled entry by project location.
        CompiledTrieData compiled = tdata as CompiledTrieData;
        CompiledTrieData yCompiled = y as CompiledTrieData;
        if (compiled != null)
        {
          if (yCompiled != null)
            return string.Compare(((IProject) compiled.Module).Location, ((IProject) yCompiled.Module).Location);
          else
            return 1;
        }
        // Here the left side is a plain library entry. A right side that is not a library entry,
        // such as a source entry, makes it sort after; otherwise the assembly locations decide.
        LibraryTrieData library = (LibraryTrieData) tdata;
        LibraryTrieData yLibrary = y as LibraryTrieData;
        if (yLibrary == null)
        {
          if (yData is CompiledTrieData)
            return -1;
          else
            return 1;
        }
        return String.Compare(((IAssembly) library.Module).Location, ((IAssembly) yLibrary.Module).Location);
      }

      public int GetHashCode(object obj)
      {
        // Hashes by qualified name only, which stays consistent with Compare, since a result of 0
        // requires equal names.
        return ((TrieDataBase) obj).QualifiedName.GetHashCode();
      }
    }

    public static IHashCodeProvider HashCodeProvider
    {
      get { return ourComparer; }
    }

    public static IComparer Comparer
    {
      get { return ourComparer; }
    }


    /// <summary>
    /// Per-entry kind and modifier data plus the distinct short names of base types. The serialized
    /// form stores base names as integer codes, so Hibernate must run before GetObjectData.
    /// </summary>
    [Serializable]
    protected class TypePart : ISerializable, ICloneable
    {
      private const string MY_TYPE = "1";
      private const string MY_DECORATION = "2";
      private const string MY_IS_DECLARATION = "3";
      private const string MY_BASE_SHORT_ = "t";
      private const string I0 = "t0";
      private const string I1 = "t1";
      private const string I2 = "t2";
      private const string I3 = "t3";
      private const string I4 = "t4";
      private const string I5 = "t5";
      private const string I6 = "t6";
      private const string I7 = "t7";
      
      private DeclaredElementType myType = DeclaredElementType.NONE;
      private MemberDecoration myDecoration = MemberDecoration.DefaultValue;
      private ArrayList myBaseShortNames = null;
      private bool myIsDeclaration = false;

      public TypePart(MemberDecoration decoration, DeclaredElementType type, bool isDeclaration)
      {
        myDecoration = decoration;
        myType = type;
        myIsDeclaration = isDeclaration;
      }

      public TypePart()
      {
      }

      public MemberDecoration Decoration
      {
        get { return myDecoration; }
      }

      public DeclaredElementType Type
      {
        get { return myType; }
        set { myType = value; }
      }

      /// <summary>
      /// Returns a new empty list when no names were stored, so anything added to that result is
      /// lost; use Add instead.
      /// </summary>
      public ArrayList BaseShortNames
      {
        get
        {
          if (myBaseShortNames != null)
            return myBaseShortNames;
          else
            return new ArrayList();
        }
      }

      /// <summary>
      /// Appends only names not already present and keeps the order in which they were first added.
      /// </summary>
      public void Add(string shortName)
      {
        if (myBaseShortNames == null)
        {
          myBaseShortNames = new ArrayList();
          myBaseShortNames.Add(shortName);
        }
        else
        {
          if (!myBaseShortNames.Contains(shortName))
            myBaseShortNames.Add(shortName);
        }
      }

      /// <summary>
      /// The static flag is set even when typeMember is null. This makes the decoration differ from
      /// DefaultValue, so IsValid becomes true and the lookup is not repeated. A type written without
      /// an access modifier (NONE) leaves the access bits clear, which the decoration reads as NONE.
      /// </summary>
      public void CopyModifiers(ITypeMember typeMember)
      {
        if (typeMember != null)
        {
          if (typeMember.GetAccessRights() != AccessRights.NONE)
            myDecoration.AccessRights = typeMember.GetAccessRights();
          myDecoration.IsAbstract = typeMember.IsAbstract;
          myDecoration.IsExtern = typeMember.IsExtern;
          myDecoration.IsOverride = typeMember.IsOverride;
          myDecoration.IsReadonly = typeMember.IsReadonly;
          myDecoration.IsSealed = typeMember.IsSealed;
          myDecoration.IsUnsafe = typeMember.IsUnsafe;
          myDecoration.IsVolatile = typeMember.IsVolatile;
        }
        myDecoration.IsStatic = true;
      }

      public bool IsDeclaration
      {
        get { return myIsDeclaration; }
        set { myIsDeclaration = value;}
      }

      /// <summary>
      /// EnsureValidData reads this to decide whether the declared element still has to be looked
      /// up.
      /// </summary>
      public bool IsValid
      {
        get { return myDecoration != MemberDecoration.DefaultValue; }
      }

      public void GetObjectData(SerializationInfo info, StreamingContext context)
      {
        info.AddValue(MY_TYPE, (int) myType);
        info.AddValue(MY_DECORATION, myDecoration.ToInt());
        info.AddValue(MY_IS_DECLARATION, myIsDeclaration);
        // A null list is written as a count of zero, and deserialization then leaves the list
        // null.
        if (myBaseShortNames == null)
          info.AddValue(MY_BASE_SHORT_, 0);
        else
        {
          int size = myBaseShortNames.Count;
          info.AddValue(MY_BASE_SHORT_, size);
          if (size > 0)
          {
            for (int i = 0; i < size; i++)
            {
              string pattern;
              // Keys are t followed by the index. The first eight are constants, and the default
              // branch builds the same form for larger indexes, so index 9 gives t9. The values
              // written are whatever the list holds, which after Hibernate are integer codes.
              switch (i)
              {
                case 0:
                  pattern = I0;
                  break;
                case 1:
                  pattern = I1;
                  break;
                case 2:
                  pattern = I2;
                  break;
                case 3:
                  pattern = I3;
                  break;
                case 4:
                  pattern = I4;
                  break;
                case 5:
                  pattern = I5;
                  break;
                case 6:
                  pattern = I6;
                  break;
                case 7:
                  pattern = I7;
                  break;
                default:
                  pattern = MY_BASE_SHORT_+i.ToString();
                  break;
              }
              info.AddValue(pattern, myBaseShortNames[i]);
            }
          }
        }
      }

      public TypePart(SerializationInfo info, StreamingContext context)
      {
        myType = (DeclaredElementType) info.GetInt32(MY_TYPE);
        myDecoration = MemberDecoration.FromInt(info.GetInt32(MY_DECORATION));
        myIsDeclaration = info.GetBoolean(MY_IS_DECLARATION);
        // Base names are read back as integer codes and stay codes until WakeUp maps them to
        // strings.
        int size = info.GetInt32(MY_BASE_SHORT_);
        if (size > 0)
        {
          myBaseShortNames = new ArrayList(size);
          for (int i = 0; i < size; i++)
          {
            string pattern;
            switch (i)
            {
              case 0:
                pattern = I0;
                break;
              case 1:
                pattern = I1;
                break;
              case 2:
                pattern = I2;
                break;
              case 3:
                pattern = I3;
                break;
              case 4:
                pattern = I4;
                break;
              case 5:
                pattern = I5;
                break;
              case 6:
                pattern = I6;
                break;
              case 7:
                pattern = I7;
                break;
              default:
                pattern = MY_BASE_SHORT_ + i.ToString();
                break;
            }
            myBaseShortNames.Add(info.GetInt32(pattern));
          }
        }
      }

      /// <summary>
      /// Replaces each base short name with the manager's integer code for it, keeping the order.
      /// </summary>
      public void Hibernate(IPersistenceManager manager)
      {
        if (myBaseShortNames!=null)
        {
          ArrayList newShortNames = new ArrayList(myBaseShortNames.Count);
          foreach (string shortName in myBaseShortNames)
          {
            newShortNames.Add(manager.GetCode(shortName));
          }
          myBaseShortNames = newShortNames;
        }
      }

      /// <summary>
      /// Maps codes back to names. If any code has no symbol, all base names are dropped and true
      /// marks the entry stale; otherwise it returns false.
      /// </summary>
      public bool WakeUp(IPersistenceManager manager)
      {
        if (myBaseShortNames!=null)
        {
          ArrayList newShortNames = new ArrayList(myBaseShortNames.Count);
          foreach (int  shortName in myBaseShortNames)
          {
            string name = manager.GetSymbol(shortName);
            if (name==null)
            {
              myBaseShortNames = null;
              return true;
            }
            else
              newShortNames.Add(name);
          }
          myBaseShortNames = newShortNames;
        }
        return false;
      }

      public object Clone()
      {
        // Copies the list itself, so later Add calls on the clone leave this part untouched.
        TypePart clone = new TypePart(myDecoration, myType, myIsDeclaration);
        if (myBaseShortNames!=null)
        {
          clone.myBaseShortNames = new ArrayList();
          foreach (string type in myBaseShortNames)
          {
            clone.myBaseShortNames.Add(type);
          }
        }
        return clone;
      }
    }

    private const string MY_QUALIFIED_NAME = "A";
    private string myQualifiedName;
    private string myShortName;
    private TypePart myMainPart;
    /// <summary>
    /// Integer code of the qualified name. It is set by Hibernate or by deserialization and is
    /// written instead of the name.
    /// </summary>
    private int myCode;

    /// <summary>
    /// Leaves the TypePart at its defaults, so kind and modifiers are resolved from the declared
    /// element on first access.
    /// </summary>
    protected TrieDataBase(string qualifiedName)
    {
      myQualifiedName = qualifiedName;
      myShortName = StringUtil.ShortName(myQualifiedName);
      myMainPart = new TypePart();
    }

    protected TrieDataBase(string qualifiedName, DeclaredElementType type, MemberDecoration decoration, bool isDeclaration)
    {
      myQualifiedName = qualifiedName;
      myShortName = StringUtil.ShortName(myQualifiedName);
      myMainPart = new TypePart(decoration, type, isDeclaration);
    }

    public abstract IDeclaredElement GetDeclaredElement();
    public abstract object Clone();

    public string ShortName
    {
      get { return myShortName; }
    }

    public string QualifiedName
    {
      get { return myQualifiedName; }
    }

    public bool IsTypeMember
    {
      // Any non-namespace kind counts; IsTypeElement below uses the same test.
      get { return GetSymbolType() != DeclaredElementType.NAMESPACE; }
    }

    public bool IsTypeElement
    {
      get { return GetSymbolType() != DeclaredElementType.NAMESPACE; }
    }

    public bool IsVariable
    {
      get { return false; }
    }

    public bool IsInvocable
    {
      get { return GetSymbolType() == DeclaredElementType.DELEGATE; }
    }

    public DeclaredElementType GetSymbolType()
    {
      // Resolves lazily. If no declared element can be found, it returns the stored kind, which is
      // NONE for a default TypePart.
      EnsureValidData();
      return myMainPart.Type;
    }

    public AccessRights GetAccessRights()
    {
      EnsureValidData();
      // Namespaces always report public; other entries report the access rights from the stored
      // decoration.
      if (myMainPart.Type != DeclaredElementType.NAMESPACE)
      {
        return myMainPart.Decoration.AccessRights;
      }
      else
        return AccessRights.PUBLIC;
    }

    public bool IsAbstract
    {
      get
      {
        EnsureValidData();
        return myMainPart.Decoration.IsAbstract;
      }
    }

    public bool IsSealed
    {
      get
      {
        EnsureValidData();
        return myMainPart.Decoration.IsSealed;
      }
    }

    public bool IsVirtual
    {
      get
      {
        EnsureValidData();
        return myMainPart.Decoration.IsVirtual;
      }
    }

    public bool IsOverride
    {
      get
      {
        EnsureValidData();
        return myMainPart.Decoration.IsOverride;
      }
    }

    public bool IsStatic
    {
      get
      {
        // Reports true for every entry without consulting the decoration.
        return true;
      }
    }

    public bool IsReadonly
    {
      get
      {
        EnsureValidData();
        return myMainPart.Decoration.IsReadonly;
      }
    }

    public bool IsExtern
    {
      get
      {
        EnsureValidData();
        return myMainPart.Decoration.IsExtern;
      }
    }

    public bool IsUnsafe
    {
      get
      {
        EnsureValidData();
        return myMainPart.Decoration.IsUnsafe;
      }
    }

    public bool IsVolatile
    {
      get
      {
        EnsureValidData();
        return myMainPart.Decoration.IsVolatile;
      }
    }

    public bool IsOverridable
    {
      get
      {
        EnsureValidData();
        // Derived only from the sealed flag: anything not sealed counts as overridable.
        return !myMainPart.Decoration.IsSealed;
      }
    }

    protected TypePart MainPart
    {
      get { return myMainPart; }
      set { myMainPart = value; }
    }

    internal bool NotNamespace
    {
      get { return myMainPart.Type != DeclaredElementType.NAMESPACE; }
    }


    protected void EnsureValidData()
    {
      // When the element cannot be resolved, nothing is copied, so the part stays invalid and the
      // next accessor retries the lookup. Type is set before CopyModifiers, which marks the
      // decoration valid.
      if (!myMainPart.IsValid)
      {
        IDeclaredElement symbol = GetDeclaredElement();
        if (symbol == null)
          return;
        myMainPart.Type = symbol.GetElementType();
        myMainPart.CopyModifiers(symbol as ITypeMember);
      }
    }

    #region ISerializable Members

    public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      // The name is written as its code, so Hibernate must have run before this for myCode to
      // match the current name.
      info.AddValue(MY_QUALIFIED_NAME, myCode);
      myMainPart.GetObjectData(info, context);
    }

    protected TrieDataBase(SerializationInfo info, StreamingContext context)
    {
      myCode = info.GetInt32(MY_QUALIFIED_NAME);
      myMainPart = new TypePart(info, context);
    }

    #endregion

    public virtual void Hibernate(IPersistenceManager manager)
    {
      myCode = manager.GetCode(myQualifiedName);
      myMainPart.Hibernate(manager);
    }

    public virtual bool WakeUp(IPersistenceManager manager, Map map)
    {
      // The short name is recomputed from the restored name. True means this name or one of the
      // base names had no symbol for its code.
      myQualifiedName = manager.GetSymbol(myCode);
      myShortName = StringUtil.ShortName(myQualifiedName);
      return myMainPart.WakeUp(manager) || myQualifiedName==null;
    }

    public virtual bool IsEmpty()
    {
      return false;
    }
  }
}
