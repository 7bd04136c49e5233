/*
 * Reads and rewrites the modifier keywords in a node's modifiers list in the syntax tree. A static
 * table, built once, maps each keyword token type to a flag bit. GetSourceModifiers ORs the bits
 * of a list's token children into one mask, which the Get members test and
 * GetAccessRightsModifiers ranks. Every Set member goes through SetSourceModifiers: it removes
 * unwanted keyword tokens, skips keywords already present, creates a list when it has something to
 * add, appends new keyword leaves in table order, and deletes a list that ends up empty.
 * CompareModifierOrder ranks two modifier tokens by where their text sits in the format settings'
 * order array.
 */
using System;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Psi.Impl.Tree;

using JetBrains.MelbeTra.Lexing;
namespace JetBrains.MelbeTra.Psi.Impl
{
	/// <summary>
	/// The private constructor blocks instances, so the class is used only through its static
	/// members.
	/// </summary>
	internal sealed class ModifiersUtil
	{
		/// <summary>
		/// Represents the list of hole source modifiers
		/// </summary>
		[Flags]
		private enum SourceModifiers : uint
		{
			None        = 0x000000,

			New         = 0x000001,
			Public      = 0x000002,
			Protected   = 0x000004,
			Internal    = 0x000008,
			Private     = 0x000010,
			Abstract    = 0x000020, // 32
			Sealed      = 0x000040, // 64
			Static      = 0x000080, //128
			Readonly    = 0x000100, //256
			Virtual     = 0x000200, //512
			Override    = 0x000400, //1024
			Extern      = 0x000800, //2048
			Unsafe      = 0x001000, //4096
			
			Volatile    = 0x010000, //65536
		}

		/// <summary>
		/// Pairs a keyword token type with its flag bit, for building the lookup table and for
		/// emitting keywords.
		/// </summary>
		private struct TokenModifier
		{
			private short myTokenType;
			private SourceModifiers myModifierValue;

			public TokenModifier(short tokenType, SourceModifiers modifierValue)
			{
				myTokenType     = tokenType;
				myModifierValue = modifierValue;
			}

			public short TokenType
			{
				get { return myTokenType; }
			}

			public SourceModifiers Modifier
			{
				get { return myModifierValue; }
			}
		}

		/// <summary>
		/// Indexed directly by token type and filled by the static constructor; slots for tokens
		/// that are not modifier keywords hold None.
		/// </summary>
		private static SourceModifiers[] ourTokenToModifer;

		/// <summary>
		/// Besides seeding the lookup table, this array sets the order in which SetSourceModifiers
		/// appends new keywords. For example, adding Protected|Internal yields internal before
		/// protected, because INTERNAL comes earlier here.
		/// </summary>
		private static TokenModifier[] ourTokenModifiers = new TokenModifier[]{
				new TokenModifier(CSharpTokenType.ABSTRACT_KEYWORD, SourceModifiers.Abstract),
					new TokenModifier(CSharpTokenType.EXTERN_KEYWORD, SourceModifiers.Extern),
					new TokenModifier(CSharpTokenType.INTERNAL_KEYWORD, SourceModifiers.Internal),
					new TokenModifier(CSharpTokenType.NEW_KEYWORD, SourceModifiers.New),
					new TokenModifier(CSharpTokenType.OVERRIDE_KEYWORD, SourceModifiers.Override),
					new TokenModifier(CSharpTokenType.PRIVATE_KEYWORD, SourceModifiers.Private),
					new TokenModifier(CSharpTokenType.PROTECTED_KEYWORD, SourceModifiers.Protected),
					new TokenModifier(CSharpTokenType.PUBLIC_KEYWORD, SourceModifiers.Public),
					new TokenModifier(CSharpTokenType.READONLY_KEYWORD, SourceModifiers.Readonly),
					new TokenModifier(CSharpTokenType.SEALED_KEYWORD, SourceModifiers.Sealed),
					new TokenModifier(CSharpTokenType.STATIC_KEYWORD, SourceModifiers.Static),
					new TokenModifier(CSharpTokenType.VIRTUAL_KEYWORD, SourceModifiers.Virtual),							
					new TokenModifier(CSharpTokenType.VOLATILE_KEYWORD, SourceModifiers.Volatile),
					new TokenModifier(CSharpTokenType.UNSAFE_KEYWORD, SourceModifiers.Unsafe)
				};

		private ModifiersUtil() { }


		static ModifiersUtil()
		{
			// The table is indexed by raw token type and reaches the largest modifier keyword;
			// ModifierOf answers None for any token type past its end.
			int size = 0;
			// If the largest keyword token type were N, the table gets N + 1 slots, so index N is
			// valid.
			for (int i = 0; i < ourTokenModifiers.Length; i++)
				size = Math.Max(size, ourTokenModifiers[i].TokenType + 1);
			ourTokenToModifer = new SourceModifiers[size];
			for (int i = 0; i < ourTokenToModifer.Length; i++)
			{
				ourTokenToModifer[i] = SourceModifiers.None;
			}

			// If two entries shared a token type, the later entry would win.
			for (int i = 0; i < ourTokenModifiers.Length; i++)
			{
				ourTokenToModifer[ourTokenModifiers[i].TokenType] = ourTokenModifiers[i].Modifier;
			}
		}


		private static SourceModifiers ModifierOf(short tokenType)
		{
			// The lower bound matters because token types are shorts and can be negative.
			if (tokenType < 0 || tokenType >= ourTokenToModifer.Length)
				return SourceModifiers.None;
			return ourTokenToModifer[tokenType];
		}

		/// <summary>
		/// A null list yields None. The list is cast to CompositeElement, so an implementation of
		/// another kind fails the cast. Non-token children are skipped, and a repeated keyword
		/// collapses into a single bit.
		/// </summary>
		private static SourceModifiers GetSourceModifiers(IModifiersListNode modifiersList)
		{
			SourceModifiers result = SourceModifiers.None;
			if (modifiersList != null)
			{
				CompositeElement compositeElement = (CompositeElement) modifiersList;
				TreeElement modifierNode = compositeElement.GetNextFilteredChild(null);

				while (modifierNode != null)
				{
					if (modifierNode is ITokenNode)
					{
						result |= ModifierOf(((ITokenNode) modifierNode).GetTokenType());
					}
                    
					modifierNode = compositeElement.GetNextFilteredChild(modifierNode);
				}
			}
			
			return result;
		}

		private static bool HasSourceModifiers(IModifiersListNode modifiersList, SourceModifiers mods)
		{
			if (modifiersList != null)
			{
				// Clears every requested bit that the list contains; whatever survives is missing.
				// Example: mods = Abstract|Sealed with a list holding only abstract leaves Sealed,
				// so the result is false.
				mods &= ~GetSourceModifiers(modifiersList);
			}

			// With a null list, this is true only when nothing was requested.
			return mods == SourceModifiers.None;
		}


		/// <summary>
		/// Requires the add and remove sets to be disjoint. A null node, or a missing list with
		/// nothing to add, returns with no tree change. A missing list with a non-empty add set
		/// gets a fresh list first.
		/// </summary>
		private static void SetSourceModifiers(IModifiersListOwnerNode node, SourceModifiers modsToAdd, SourceModifiers modsToRemove)
		{
			if (node == null)
				return;
			
			Logger.Assert((modsToAdd & modsToRemove) == 0);
			
			if (node.ModifiersList == null)
			{
				if (modsToAdd == SourceModifiers.None)
				{
					return;
				}

				node.SetModifiersList(new ModifiersList());
			}

			IModifiersListNode modifiersList = node.ModifiersList;

			// An existing keyword in the remove set is deleted. Any other keyword clears its own
			// bit from modsToAdd, so a keyword already present is never added twice.
			foreach (ITokenNode modifier in modifiersList.Modifiers)
			{
				short tokenType = modifier.GetTokenType();

				if ((modsToRemove & ModifierOf(tokenType)) != 0)
				{
					modifiersList.RemoveModifier(modifier);
				}
				else
				{
					modsToAdd &= ~(ModifierOf(tokenType));
				}
			}

			// With nothing left to add, a list emptied by the removals is itself deleted. This
			// runs under a write lock created from the node's physical flag and released in the
			// finally block even if the deletion throws.
			if (modsToAdd == SourceModifiers.None)
			{
				if (modifiersList.Modifiers.Length == 0)
				{
					WriteLockCookie writeLockCookie = WriteLockCookie.Create(node.ToElement().IsPhysical());
					try
					{
						ModifyUtil.DeleteChild(modifiersList);
					}
					finally
					{
						writeLockCookie.Dispose();
					}
				}
				
				return;
			}

			// New keywords are appended in ourTokenModifiers order, not in the format settings'
			// MODIFIERS_ORDER.
			for (int i = 0; i < ourTokenModifiers.Length; i++)
			{
				if ((modsToAdd & ourTokenModifiers[i].Modifier) != 0)
				{
					modifiersList.AddModifier((ITokenNode) TreeElementFactory.CreateLeafElement(ourTokenModifiers[i].TokenType));
				}
			}
		}

		/// <summary>
		/// Private takes precedence over every other access keyword, so the text "public private"
		/// reports PRIVATE. Internal together with protected gives PROTECTED_INTERNAL. A null node,
		/// or a list with no access keyword, gives NONE.
		/// </summary>
		public static AccessRights GetAccessRightsModifiers(IModifiersListOwnerNode node)
		{
			if (node != null)
			{
				SourceModifiers sourceModifiers = GetSourceModifiers(node.ModifiersList);

				if ((sourceModifiers & SourceModifiers.Private) != 0)
				{
					return AccessRights.PRIVATE;
				}

				if ((sourceModifiers & SourceModifiers.Internal) != 0)
				{
					if ((sourceModifiers & SourceModifiers.Protected) == 0)
					{
						return AccessRights.INTERNAL;
					}
					else
					{
						return AccessRights.PROTECTED_INTERNAL;
					}
				}
				if ((sourceModifiers & SourceModifiers.Protected) != 0)
				{
					return AccessRights.PROTECTED;
				}
				if ((sourceModifiers & SourceModifiers.Public) != 0)
				{
					return AccessRights.PUBLIC;
				}
			}
			
			return AccessRights.NONE;
		}

		/// <summary>
		/// Each case adds the wanted access keywords and removes the other ones among public,
		/// protected, internal and private. NONE removes all four and can therefore delete the
		/// whole list. Any AccessRights value without a case leaves the node unchanged.
		/// </summary>
		public static void SetAccessRightsModifiers(IModifiersListOwnerNode node, AccessRights rights)
		{
			if (node == null)
				return;
			
			switch (rights)
			{
				case AccessRights.PUBLIC:
					SetSourceModifiers(node, SourceModifiers.Public, SourceModifiers.Protected | SourceModifiers.Internal | SourceModifiers.Private);
					break;
				case AccessRights.INTERNAL:
					SetSourceModifiers(node, SourceModifiers.Internal, SourceModifiers.Public | SourceModifiers.Protected | SourceModifiers.Private);
					break;
				case AccessRights.PROTECTED:
					SetSourceModifiers(node, SourceModifiers.Protected, SourceModifiers.Public | SourceModifiers.Internal | SourceModifiers.Private);
					break;
				case AccessRights.PROTECTED_INTERNAL:
					SetSourceModifiers(node, SourceModifiers.Protected | SourceModifiers.Internal, SourceModifiers.Public | SourceModifiers.Private);
					break;
				case AccessRights.PRIVATE:
					SetSourceModifiers(node, SourceModifiers.Private, SourceModifiers.Public | SourceModifiers.Protected | SourceModifiers.Internal);
					break;
				case AccessRights.NONE:
					SetSourceModifiers(node, SourceModifiers.None, SourceModifiers.Public | SourceModifiers.Protected | SourceModifiers.Internal | SourceModifiers.Private);
					break;
			}
		}

		/// <summary>
		/// A null node, a missing list or a missing keyword all give false. The other
		/// single-keyword getters below follow the same pattern.
		/// </summary>
		public static bool GetAbstract(IModifiersListOwnerNode node)
		{
			if (node == null)
				return false;
			
			return HasSourceModifiers(node.ModifiersList, SourceModifiers.Abstract);
		}

		/// <summary>
		/// True adds the keyword only if it is absent; false removes it. Setting false on a node
		/// with no list changes nothing. The other setters below work the same way.
		/// </summary>
		public static void SetAbstract(IModifiersListOwnerNode node, bool value)
		{
			SetSourceModifiers(node, value ? SourceModifiers.Abstract : SourceModifiers.None, value ? SourceModifiers.None : SourceModifiers.Abstract);
		}

		public static bool GetSealed(IModifiersListOwnerNode node)
		{
			if (node == null)
				return false;
			
			return HasSourceModifiers(node.ModifiersList, SourceModifiers.Sealed);
		}

		public static void SetSealed(IModifiersListOwnerNode node, bool value)
		{
			SetSourceModifiers(node, value ? SourceModifiers.Sealed : SourceModifiers.None, value ? SourceModifiers.None : SourceModifiers.Sealed);
		}
		
		/// <summary>
		/// Tests only the virtual keyword itself; an abstract or override member is not reported
		/// here, unlike in GetOverridable.
		/// </summary>
		public static bool GetVirtual(IModifiersListOwnerNode node)
		{
			if (node == null)
				return false;
			
			return HasSourceModifiers(node.ModifiersList, SourceModifiers.Virtual);
		}

		public static void SetVirtual(IModifiersListOwnerNode node, bool value)
		{
			SetSourceModifiers(node, value ? SourceModifiers.Virtual : SourceModifiers.None, value ? SourceModifiers.None : SourceModifiers.Virtual);
		}

		/// <summary>
		/// True only for the literal override keyword; sealed next to it does not change the
		/// answer.
		/// </summary>
		public static bool GetOverride(IModifiersListOwnerNode node)
		{
			if (node == null)
				return false;
			
			return HasSourceModifiers(node.ModifiersList, SourceModifiers.Override);
		}

		public static void SetOverride(IModifiersListOwnerNode node, bool value)
		{
			SetSourceModifiers(node, value ? SourceModifiers.Override : SourceModifiers.None, value ? SourceModifiers.None : SourceModifiers.Override);
		}

		/// <summary>
		/// Only this node's own list is read; the modifiers of the enclosing declarations are not
		/// consulted.
		/// </summary>
		public static bool GetStatic(IModifiersListOwnerNode node)
		{
			if (node == null)
				return false;
			
			return HasSourceModifiers(node.ModifiersList, SourceModifiers.Static);
		}

		public static void SetStatic(IModifiersListOwnerNode node, bool value)
		{
			SetSourceModifiers(node, value ? SourceModifiers.Static : SourceModifiers.None, value ? SourceModifiers.None : SourceModifiers.Static);
		}

		public static bool GetReadonly(IModifiersListOwnerNode node)
		{
			if (node == null)
				return false;
			
			return HasSourceModifiers(node.ModifiersList, SourceModifiers.Readonly);
		}

		public static void SetReadonly(IModifiersListOwnerNode node, bool value)
		{
			SetSourceModifiers(node, value ? SourceModifiers.Readonly : SourceModifiers.None, value ? SourceModifiers.None : SourceModifiers.Readonly);
		}

		public static bool GetExtern(IModifiersListOwnerNode node)
		{
			if (node == null)
				return false;
			
			return HasSourceModifiers(node.ModifiersList, SourceModifiers.Extern);
		}

		public static void SetExtern(IModifiersListOwnerNode node, bool value)
		{
			SetSourceModifiers(node, value ? SourceModifiers.Extern : SourceModifiers.None, value ? SourceModifiers.None : SourceModifiers.Extern);
		}
		
		public static bool GetUnsafe(IModifiersListOwnerNode node)
		{
			if (node == null)
				return false;
			
			return HasSourceModifiers(node.ModifiersList, SourceModifiers.Unsafe);
		}
		
		public static void SetUnsafe(IModifiersListOwnerNode node, bool value)
		{
			SetSourceModifiers(node, value ? SourceModifiers.Unsafe : SourceModifiers.None, value ? SourceModifiers.None : SourceModifiers.Unsafe);
		}
		
		/// <summary>
		/// As with the other getters, duplicate volatile tokens still count as a single present
		/// keyword.
		/// </summary>
		public static bool GetVolatile(IModifiersListOwnerNode node)
		{
			if (node == null)
				return false;
			
			return HasSourceModifiers(node.ModifiersList, SourceModifiers.Volatile);
		}

		public static void SetVolatile(IModifiersListOwnerNode node, bool value)
		{
			SetSourceModifiers(node, value ? SourceModifiers.Volatile : SourceModifiers.None, value ? SourceModifiers.None : SourceModifiers.Volatile);
		}

		/// <summary>
		/// True when any one of abstract, virtual or override appears. For example, "sealed
		/// override" still returns true, because sealed is not tested.
		/// </summary>
		public static bool GetOverridable(IModifiersListOwnerNode node)
		{
			if (node == null)
				return false;
			
			SourceModifiers sourceModifiers = GetSourceModifiers(node.ModifiersList);
			return ((sourceModifiers & (SourceModifiers.Abstract | SourceModifiers.Virtual | SourceModifiers.Override)) != 0);
		}

		/// <summary>
		/// Compares the exact token text against MODIFIERS_ORDER and returns the difference of the
		/// two positions. It is negative when mod1 comes first and zero for equal text, so it can
		/// serve as a sort comparison. Example: with the order ["public", "static"], public against
		/// static gives 0 - 1 = -1.
		/// </summary>
		public static int CompareModifierOrder(ITokenNode mod1, ITokenNode mod2, FormatSettings settings)
		{
			int i1 = Array.IndexOf(settings.MODIFIERS_ORDER, mod1.GetText());
			int i2 = Array.IndexOf(settings.MODIFIERS_ORDER, mod2.GetText());
			// Both texts are expected in the order array. If execution continues past a failed
			// assertion, a missing text has index -1 and sorts ahead of every listed keyword.
			Logger.Assert(i1 >= 0 && i2 >= 0);
			return i1 - i2;
		}
	}
}
