/*
 * Stores a member's modifiers as one flag word in a value type. Each boolean property tests or
 * sets one bit through GetModifier and SetModifier, while AccessRights maps the four access bits
 * to and from a single access level. ToInt and FromInt move the whole word to and from an int, and
 * the equality operators compare that word. A default instance has no bits set, so every flag
 * reads false and AccessRights reads NONE.
 */
using System;

namespace JetBrains.MelbeTra.Psi.Impl
{
  /// <summary>
  /// Member modifiers packed as bit flags; ToInt and FromInt round-trip the raw value without
  /// validation.
  /// </summary>
  internal struct MemberDecoration
  {
    [Flags]
    internal enum Modifiers
    {
      /// <summary>
      /// INITIAL is zero, so GetModifier(INITIAL) always returns false; the value only names the
      /// empty set.
      /// </summary>
      INITIAL = 0,
      ABSTRACT = 1,
      SEALED = 2,
      VIRTUAL = 4,
      OVERRIDE = 8,
      STATIC = 0x10,
      READONLY = 0x20,
      EXTERN = 0x40,
      UNSAFE = 0x80,
      VOLATILE = 0x100,
      SPECIAL_NAME = 0x200,
      /// <summary>
      /// The four access bits sit above the member flags; protected internal, for example, is
      /// stored as 0x0800 | 0x1000 = 0x1800.
      /// </summary>
      PUBLIC = 0x0400,
      PROTECTED = 0x0800,
      INTERNAL = 0x1000,
      PRIVATE = 0x2000
    };

    /// <summary>
    /// Because MemberDecoration is a struct, setting a property on a copy, such as a value returned
    /// from another property, leaves the original unchanged.
    /// </summary>
    internal Modifiers myModifiers;

    /// <summary>
    /// Equivalent to new MemberDecoration(): the flag word is zero.
    /// </summary>
    public static readonly MemberDecoration DefaultValue = new MemberDecoration();

    private MemberDecoration(Modifiers modifiers)
    {
      myModifiers = modifiers;
    }

    public int ToInt()
    {
      return (int) myModifiers;
    }

    /// <summary>
    /// Example: FromInt(0x14) yields a decoration where IsStatic (0x10) and IsVirtual (0x04) are
    /// true and all else is false.
    /// </summary>
    public static MemberDecoration FromInt(int modifiers)
    {
      return new MemberDecoration((Modifiers) modifiers);
    }

    /// <summary>
    /// Clearing uses XOR only when the bit is set, which makes clearing an unset bit a no-op.
    /// </summary>
    private void SetModifier(Modifiers modifier, bool value)
    {
      // Example: with the word at 0x14, clearing VIRTUAL gives 0x10, and clearing it again leaves
      // 0x10.
      if (value)
        myModifiers |= modifier;
      else if ((myModifiers & modifier) != 0)
        myModifiers ^= modifier;
    }

    private bool GetModifier(Modifiers modifier)
    {
      // With a mask of several bits this returns true if any one of them is set.
      return (myModifiers & modifier) != 0;
    }
    
    public bool IsAbstract
    {
      get { return GetModifier(Modifiers.ABSTRACT); }
      set { SetModifier(Modifiers.ABSTRACT, value); }
    }

    public bool IsSealed
    {
      get { return GetModifier(Modifiers.SEALED); }
      set { SetModifier(Modifiers.SEALED, value); } 
    }

    public bool IsVirtual
    {
      get { return GetModifier(Modifiers.VIRTUAL); }
      set { SetModifier(Modifiers.VIRTUAL, value); }
    }

    public bool IsOverride
    {
      get { return GetModifier(Modifiers.OVERRIDE); }
      set { SetModifier(Modifiers.OVERRIDE, value); }
    }

    public bool IsStatic
    {
      get { return GetModifier(Modifiers.STATIC); }
      set { SetModifier(Modifiers.STATIC, value); }
    }

    public bool IsReadonly
    {
      get { return GetModifier(Modifiers.READONLY); }
      set { SetModifier(Modifiers.READONLY, value); }
    }

    public bool IsExtern
    {
      get { return GetModifier(Modifiers.EXTERN); }
      set { SetModifier(Modifiers.EXTERN, value); }
    }

    public bool IsVolatile
    {
      get { return GetModifier(Modifiers.VOLATILE); }
      set { SetModifier(Modifiers.VOLATILE, value); }
    }

    public bool IsUnsafe
    {
      get { return GetModifier(Modifiers.UNSAFE); }
      set { SetModifier(Modifiers.UNSAFE, value); }
    }

    public AccessRights AccessRights
    {
      // Public and private take precedence if several access bits are set; internal with protected
      // is read back as protected internal, and no bits at all gives NONE.
      get
      {
        // Example: a word of 0x2400, with public and private both set, reads back as PUBLIC.
        if (GetModifier(Modifiers.PUBLIC) != false) return AccessRights.PUBLIC;
        if (GetModifier(Modifiers.PRIVATE) != false) return AccessRights.PRIVATE;
        bool _internal = GetModifier(Modifiers.INTERNAL);
        bool _protected = GetModifier(Modifiers.PROTECTED);
        if (_internal == true && _protected == true) return AccessRights.PROTECTED_INTERNAL;
        if (_internal == true) return AccessRights.INTERNAL;
        if (_protected == true) return AccessRights.PROTECTED;
        return AccessRights.NONE;
      }

      set
      {
        // Each case clears the other access bits so that at most the intended combination is
        // stored. NONE cannot be set and only asserts.
        switch (value)
        {
          case AccessRights.PUBLIC:
            SetModifier(Modifiers.PUBLIC, true);
            SetModifier(Modifiers.PROTECTED, false);
            SetModifier(Modifiers.INTERNAL, false);
            SetModifier(Modifiers.PRIVATE, false);
            break;
          case AccessRights.INTERNAL:
            SetModifier(Modifiers.PUBLIC, false);
            SetModifier(Modifiers.PROTECTED, false);
            SetModifier(Modifiers.INTERNAL, true);
            SetModifier(Modifiers.PRIVATE, false);
            break;
          case AccessRights.PROTECTED:
            SetModifier(Modifiers.PUBLIC, false);
            SetModifier(Modifiers.PROTECTED, true);
            SetModifier(Modifiers.INTERNAL, false);
            SetModifier(Modifiers.PRIVATE, false);
            break;
          case AccessRights.PROTECTED_INTERNAL:
            SetModifier(Modifiers.PUBLIC, false);
            SetModifier(Modifiers.PROTECTED, true);
            SetModifier(Modifiers.INTERNAL, true);
            SetModifier(Modifiers.PRIVATE, false);
            break;
          case AccessRights.PRIVATE:
            SetModifier(Modifiers.PUBLIC, false);
            SetModifier(Modifiers.PROTECTED, false);
            SetModifier(Modifiers.INTERNAL, false);
            SetModifier(Modifiers.PRIVATE, true);
            break;
          case AccessRights.NONE:
            JetBrains.MelbeTra.Util.Logger.Assert(false);
            break;
        }
      }
    }

    /// <summary>
    /// Two decorations compare equal only when every bit matches, including bits that have no
    /// property here, such as SPECIAL_NAME.
    /// </summary>
    public static bool operator == (MemberDecoration md1, MemberDecoration md2)
    {
      return md1.myModifiers == md2.myModifiers;
    }

    public static bool operator != (MemberDecoration md1, MemberDecoration md2)
    {
      return md1.myModifiers != md2.myModifiers;
    }
  }
}
