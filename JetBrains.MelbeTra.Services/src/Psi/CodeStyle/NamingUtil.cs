/*
 * Builds identifier suggestions and base names for C# declarations from their types, initializer
 * expressions and the code-style prefix and suffix settings, and also provides simple English
 * pluralization and a word-overlap score. Static tables filled once by the static constructor hold
 * aliases, reserved words, verb prefixes, and plural and singular maps read from a resource; every
 * method reads them. SuggestNamesAt finds the declaration at an offset, collects context names
 * from initializers, foreach collections or catch clauses, then adds type-based names. Those names
 * come from GetBaseNameFromType or GetBaseNameFromExpression and pass through
 * SuggestVariableNames, which applies the entity kind's casing and affixes, merges the typed
 * prefix and filters reserved words. GetBaseName and GetCanonicalForm strip the configured affixes
 * to recover a bare name.
 */
using System;
using System.Collections;
using System.IO;
using JetBrains.MelbeTra.Lexing;

using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.CodeStyle
{
  /// <summary>
  /// Static-only helper: the private constructor blocks instances, and all state lives in the
  /// static tables below.
  /// </summary>
  public sealed class NamingUtil
  {
    private NamingUtil()
    {
    }

    /// <summary>
    /// Whole suggestions that SuggestVariableNames drops, in addition to C# keywords; matched
    /// case-sensitively after alias mapping.
    /// </summary>
    private static ArrayList ourReservedNames = new ArrayList();
    /// <summary>
    /// Whole-name aliases: a suggestion exactly equal to a key is replaced by its short form, so
    /// "string" becomes "s"; "string" and "short" both map to "s".
    /// </summary>
    private static Hashtable ourNamesMap = new Hashtable();
    /// <summary>
    /// Lower-case first words that GetBaseNameFromExpression removes from a member name, so
    /// GetItems yields Items.
    /// </summary>
    private static ArrayList ourVerbPrefixes = new ArrayList();
    private static Hashtable ourPlurals = new Hashtable();
    private static Hashtable ourSingulars = new Hashtable();
    
    /// <summary>
    /// Runs once before first use. If a line of the plural resource has no space, Substring gets a
    /// negative length and throws, which fails the type initializer, so later calls into NamingUtil
    /// throw as well.
    /// </summary>
    static NamingUtil()
    {
      // Fill aliases
      ourNamesMap.Add("object", "o");
      ourNamesMap.Add("int", "i");
      ourNamesMap.Add("string", "s");
      ourNamesMap.Add("bool", "b");
      ourNamesMap.Add("short", "s");
      ourNamesMap.Add("uint", "u");
      ourNamesMap.Add("double", "d");
      ourNamesMap.Add("float", "f");
      ourNamesMap.Add("long", "l");
      ourNamesMap.Add("namespace", "ns");

      // Fill reserved names
      ourReservedNames.Add("int");
      ourReservedNames.Add("uint");
      ourReservedNames.Add("namespace");
      ourReservedNames.Add("object");
      ourReservedNames.Add("EventArgs");
      ourReservedNames.Add("class");
      ourReservedNames.Add("struct");
      ourReservedNames.Add("event");
      ourReservedNames.Add("delegate");
      ourReservedNames.Add("string");
      ourReservedNames.Add("interface");

      // Fill verb prefixes
      ourVerbPrefixes.Add("get");
      ourVerbPrefixes.Add("create");
     
      // Fill plurals
      using (StreamReader reader = new StreamReader( Resources.ResourceLoader.GetFileAsStream("plural.txt")))
      {
        while (true)
        {
          string s = reader.ReadLine();
          if (s==null)
            break;

          // Each line is split at its first space into the singular and the plural that follows
          // it, so a line "child children" fills both maps.
          string singular = s.Substring(0, s.IndexOf(" "));
          string plural = s.Substring(s.IndexOf(" ")+1, s.Length - singular.Length - 1);
          
          // Only the first mapping for a key is kept in each direction, so later duplicates in the
          // file are ignored.
          if (!ourPlurals.Contains(singular))
            ourPlurals.Add(singular, plural);
          if (!ourSingulars.Contains(plural))
            ourSingulars.Add(plural, singular);
        }
      }
    }
    
    /// <summary>
    /// Looks up the lower-cased word and returns the table entry as stored, so listed words lose
    /// the input's capitalization. Otherwise case-sensitive suffix rules apply: "box" gives
    /// "boxes", "city" gives "cities", and "item" gives "items".
    /// </summary>
    public static string GetPlural(string singular)
    {
      string pluralToSingular = (string) ourPlurals[ singular.ToLower() ];
      if (pluralToSingular != null)
        return pluralToSingular;
      
      if (singular.EndsWith("s") || singular.EndsWith("x"))
        return singular + "es";

      if (singular.EndsWith("y"))
        return singular.Substring(0, singular.Length -1) + "ies";

      return singular + "s";
    }

    /// <summary>
    /// Uses the same lower-cased table lookup. Otherwise a word not ending in "s" comes back
    /// unchanged, "cities" gives "city", "classes" gives "class" (two letters dropped after "ses"
    /// or "zes"), and "items" gives "item".
    /// </summary>
    public static string GetSingular(string plural)
    {
      string singularToPlural = (string) ourSingulars[ plural.ToLower() ];
      if (singularToPlural != null)
        return singularToPlural;
      
      if (!plural.EndsWith("s"))
        return plural;
      if (plural.EndsWith("ies"))
        return plural.Substring(0, plural.Length -3) + "y";
      if (plural.EndsWith("ses") || plural.EndsWith("zes"))
        return plural.Substring( 0, plural.Length - 2);
      return plural.Substring(0, plural.Length -1);
    }

    private static Name[] SuggestNameForFieldOrProperty(IType type, NamingEntityKind entityKind, string prefix)
    {
      // Only fields and static fields get the field-or-property choice; every other kind goes
      // straight to SuggestVariableNames.
      if (entityKind != NamingEntityKind.Field && entityKind != NamingEntityKind.StaticField)
        return SuggestVariableNames(type, entityKind, prefix);

      // With nothing typed, field-style names come first, followed by property-style names for the
      // same type.
      if (prefix.Length == 0)
      {
        ArrayList ss = new ArrayList(SuggestVariableNames(type, entityKind, prefix));
        ss.AddRange(SuggestVariableNames(type, NamingEntityKind.Property, prefix));
        return (Name[]) ss.ToArray(typeof(Name));
      }
      else
      {
        string fieldPrefix = "";
        if (entityKind == NamingEntityKind.Field)
        {
          fieldPrefix = CodeStyleSettingsComponent.Instance.CodeStyleSettings.FieldNameSettings.Prefix;
        }
        else
        {
          fieldPrefix = CodeStyleSettingsComponent.Instance.CodeStyleSettings.StaticFieldNameSettings.Prefix;
        }

        // The typed text picks the style. Text that starts with the configured prefix, or with a
        // lower-case letter such as "fo", keeps field naming; text such as "Fo" switches to
        // property naming. An empty configured prefix makes StartsWith true, so field naming is
        // then always used.
        if (prefix.StartsWith(fieldPrefix) || char.IsLower(prefix, 0))
        {
          return SuggestVariableNames(type, entityKind, prefix);
        }

        return SuggestVariableNames(type, NamingEntityKind.Property, prefix);
      }
    }


    /// <summary>
    /// "void" yields "", and an empty base gives no names.
    /// </summary>
    public static Name[] SuggestVariableNames(IType type, NamingEntityKind entityKind, string prefix)
    {
      string baseName = NamingUtil.GetBaseNameFromType(type);

      return SuggestVariableNames(baseName, entityKind, prefix);
    }

    public static string GetBaseNameFromExpression( IExpression expression )
    {
      // A call is named after the invoked member, so foo.GetItems() is handled like foo.GetItems.
      IInvocationExpression invocationExpression = expression as IInvocationExpression;
      if (invocationExpression != null)
        expression = invocationExpression.InvokedExpression;
      
      IReferenceExpression referenceExpression = expression as IReferenceExpression;
      if (referenceExpression != null)
      {
        IReference reference = referenceExpression.Reference;
        string baseName = reference.GetName();
        
        // An event read through a qualifier reference gets "qualifier_On" in front, so
        // button.Click gives "button_OnClick".
        if (reference.Resolve() is IEvent)
        {
          IReferenceExpression qualifierExpression = referenceExpression.QualifierExpression as IReferenceExpression;
          if (qualifierExpression != null)
            baseName = qualifierExpression.Reference.GetName() + "_On" + baseName;
        }

        Name name = new Name(baseName);
        
        IDeclaredElement element = reference.Resolve();
        
        // A first word of "get" or "create", compared case-insensitively, is cut, so GetItems
        // gives Items; this happens even when the reference does not resolve.
        if (name.Words.Length > 0 && ourVerbPrefixes.Contains(name.Words[0].Text.ToLower()))
          name = name.CutFirstWord();

        // Only resolved references are canonicalized: the affixes configured for the element's
        // kind are stripped and every word is recased.
        if (element!=null)
          name = GetCanonicalForm(name, GetNamingEntityKind(element));
        
        return name.ToString();
      }
      
      ICastExpression castExpression = expression as ICastExpression;
      // Casts are transparent: (Foo)bar.Items has the same base name as bar.Items.
      if (castExpression!=null)
        return GetBaseNameFromExpression(castExpression.Op);
      
      IElementAccessExpression elementAccessExpression = expression as IElementAccessExpression;
      if (elementAccessExpression != null)
      {
        // Indexing names one element of the operand, so items[i] gives the singular of the
        // operand's base name; an operand with no base name falls through to "".
        string operandBaseName = GetBaseNameFromExpression(elementAccessExpression.Operand);
        if (operandBaseName != "")
          return GetSingular(operandBaseName);
      }

      // Any other expression, such as a literal, gives "", which SuggestVariableNames turns into
      // no suggestions.
      return "";
    }

    public static string GetBaseName(string name, NamingEntityKind namingEntityKind)
    {
      // The name is required to be non-empty. The kind's configured prefix and suffix are removed
      // only when present, with case-sensitive matching, so a field prefix "my" turns "myCount"
      // into "Count"; kinds with no settings, such as Property, come back unchanged.
      Logger.Assert(name!=null, "name != null");
      Logger.Assert(name.Length>0, "name.Length > 0" );

      string prefix;
      string suffix;
      GetPrefixAndSuffix(namingEntityKind, out prefix, out suffix);
      
      if (prefix.Length > 0 && name.StartsWith(prefix))
        name = name.Substring(prefix.Length);
      
      if (suffix.Length > 0 && name.EndsWith(suffix))
        name = name.Substring(0, name.Length - suffix.Length);
      return name;
   }

    public static string GetBaseNameFromType(IType type)
    {
      bool plural = false;
      // Every array level is unwrapped, so int[][] is named after int and pluralized only once.
      while (type is IArrayType)
      {
        IArrayType arrayType = type as IArrayType;
        plural = true;
        type = arrayType.ElementType;
      }

      if (type.PresentableName.ToLower() == "void")
        return "";

      Name name = GetBaseNameFromTypeName(type.PresentableName);
      if (plural)
        name = name.ToPlural();
      return name.ToString();
    }

    public static Name GetBaseNameFromTypeName(string typeName)
    {
      // A first word whose text equals "i" exactly is dropped; the comparison is case-sensitive,
      // and all other words are kept.
      Name name = new Name( typeName );
      if (name.Words.Length>0)
        if (name.Words[0].Text.Equals("i"))
          name = name.CutFirstWord();
      return name;
     }
     
    public static Name GetCanonicalForm(Name name, NamingEntityKind kind)
    {
      string prefix;
      string suffix;
      string s = name.ToString();

      // The out arguments come in swapped order, so the local called suffix receives the kind's
      // configured prefix and is stripped from the front, while prefix holds the configured suffix
      // and is stripped from the end.
      GetPrefixAndSuffix(kind, out suffix, out prefix);
      
      if (s.StartsWith(suffix))
        s = s.Substring(suffix.Length);
      if (s.EndsWith(prefix))
        s = s.Substring(0, s.Length - prefix.Length);
      
      name = new Name(s);
      // Every word, the first included, is set to WordCase.CamelCase whatever the kind.
      Word[] words = new Word[name.Words.Length];
      for(int i=0; i < name.Words.Length; ++i)
      {        
        Word word = name.Words[i];
        words[i] = word.ChangeCase(WordCase.CamelCase);
      }
      return new Name( words );      
    }

    /// <summary>
    /// Only Field, LocalVariable, Parameter and StaticField read settings; every other kind,
    /// Property and Constant included, gets empty strings.
    /// </summary>
    private static void GetPrefixAndSuffix(NamingEntityKind kind, out string prefix, out string suffix)
    {
      prefix = "";
      suffix = "";

      switch (kind)
      {
        case NamingEntityKind.Field:
          prefix = CodeStyleSettingsComponent.Instance.CodeStyleSettings.FieldNameSettings.Prefix;
          suffix = CodeStyleSettingsComponent.Instance.CodeStyleSettings.FieldNameSettings.Suffix;
          break;
        case NamingEntityKind.LocalVariable:
          prefix = CodeStyleSettingsComponent.Instance.CodeStyleSettings.LocalVariableNameSettings.Prefix;
          suffix = CodeStyleSettingsComponent.Instance.CodeStyleSettings.LocalVariableNameSettings.Suffix;
          break;
        case NamingEntityKind.Parameter:
          prefix = CodeStyleSettingsComponent.Instance.CodeStyleSettings.ParameterNameSettings.Prefix;
          suffix = CodeStyleSettingsComponent.Instance.CodeStyleSettings.ParameterNameSettings.Suffix;
          break;
        case NamingEntityKind.StaticField:
          prefix = CodeStyleSettingsComponent.Instance.CodeStyleSettings.StaticFieldNameSettings.Prefix;
          suffix = CodeStyleSettingsComponent.Instance.CodeStyleSettings.StaticFieldNameSettings.Suffix;
          break;
        //NamingEntityKind.Property не заменяется...
      }
    }

    public static Name[] SuggestVariableNames(string baseName, NamingEntityKind entityKind, string prefix)
    {
      // An empty base gives an empty array, not null.
      if (baseName == "" )
        return new Name[0];
      
      string addPrefix = "";
      string addSuffix = "";
      // These defaults stay for kinds the switch does not list: no affixes, a lower-case first
      // word and camel-case words after it.
      WordCase firstWordCase = WordCase.LowerCase;
      WordCase intermediateWordCase = WordCase.CamelCase;

      switch (entityKind)
      {
        case NamingEntityKind.Field:
          addPrefix = CodeStyleSettingsComponent.Instance.CodeStyleSettings.FieldNameSettings.Prefix;
          addSuffix = CodeStyleSettingsComponent.Instance.CodeStyleSettings.FieldNameSettings.Suffix;
          firstWordCase = WordCase.LowerCase;
          intermediateWordCase = WordCase.CamelCase;
          break;
        case NamingEntityKind.StaticField:
          addPrefix = CodeStyleSettingsComponent.Instance.CodeStyleSettings.StaticFieldNameSettings.Prefix;
          addSuffix = CodeStyleSettingsComponent.Instance.CodeStyleSettings.StaticFieldNameSettings.Suffix;
          firstWordCase = WordCase.LowerCase;
          intermediateWordCase = WordCase.CamelCase;
          break;
        case NamingEntityKind.Property:
          addPrefix = "";
          addSuffix = "";
          firstWordCase = WordCase.CamelCase;
          intermediateWordCase = WordCase.CamelCase;
          break;
        case NamingEntityKind.LocalVariable:
          addPrefix = CodeStyleSettingsComponent.Instance.CodeStyleSettings.LocalVariableNameSettings.Prefix;
          addSuffix = CodeStyleSettingsComponent.Instance.CodeStyleSettings.LocalVariableNameSettings.Suffix;
          firstWordCase = WordCase.LowerCase;
          intermediateWordCase = WordCase.CamelCase;
          break;
        case NamingEntityKind.Parameter:
          addPrefix = CodeStyleSettingsComponent.Instance.CodeStyleSettings.ParameterNameSettings.Prefix;
          addSuffix = CodeStyleSettingsComponent.Instance.CodeStyleSettings.ParameterNameSettings.Suffix;
          firstWordCase = WordCase.LowerCase;
          intermediateWordCase = WordCase.CamelCase;
          break;
        case NamingEntityKind.Constant:
          addPrefix = "";
          addSuffix = "";
          firstWordCase = WordCase.UpperCase;
          intermediateWordCase = WordCase.UpperCase;
          break;
      }
      
      Name baseWordsName = new Name(baseName);
      ArrayList baseWords = new ArrayList(baseWordsName.Words);
      ArrayList suggestedNames = new ArrayList();

      foreach(Word baseWord in baseWords)
        baseWord.ChangeCase( intermediateWordCase);

      // Reconciles the typed prefix with the configured one. With "my" configured, typed "myFo" is
      // reduced to "Fo"; typed "m" is cleared because it is a start of "my". The configured prefix
      // is added later only if the typed text was empty or compatible in one of these ways.
      bool prefixIsZeroOrConcatedWithField = prefix.Length == 0 || prefix.StartsWith(addPrefix) || addPrefix.StartsWith(prefix);
      if (prefix.StartsWith(addPrefix)) prefix = prefix.Substring(addPrefix.Length);
      if (addPrefix.StartsWith(prefix)) prefix = "";

      // Both flags are set if any candidate matches, and are then applied to every candidate.
      bool startWithIntersection = false;
      bool startWithPrefix = false;
      
      ArrayList names = new ArrayList();

      // Builds one candidate for each tail of the word list, longest first, recasing the new first
      // word each time: words [Foo, Bar, Baz] give fooBarBaz, barBaz and baz for a local.
      for (int i = baseWordsName.Words.Length - 1; i >= 0; i--)
      {
        baseWords[0] = ((Word) baseWords[0]).ChangeCase(firstWordCase);
        Name name = new Name((Word[]) baseWords.ToArray(typeof(Word)));
        
        //bababa --> ababa
        if (Intersects(prefix.ToLower(), name.ToString().ToLower()))
          startWithIntersection = true;

        //ba --> bababa
        if (name.ToString().ToLower().StartsWith(prefix.ToLower()))
          startWithPrefix = true;

        names.Add(name);
        baseWords.RemoveAt(0);
      }

      foreach(Name name in names)
      {
        // When no candidate overlaps the typed text, the whole typed text is put in front of each
        // candidate.
        if (!startWithIntersection)
        {
          name.AddPrefix( prefix, firstWordCase, intermediateWordCase);
        }
        else if (!startWithPrefix)
        {
          int crossPoint;
          // When candidates overlap but none starts with the whole typed text, only the part
          // before the overlap is added. Typed "fooB" and candidate "barBaz" overlap on "b" at
          // index 3, which gives "foo" plus "BarBaz"; a candidate with no overlap gets nothing. If
          // some candidate starts with the whole typed text, no typed text is added to any
          // candidate.
          Intersects(prefix.ToLower(), name.ToString().ToLower(), out crossPoint);

          if (crossPoint > -1)
            name.AddPrefix( prefix.Substring(0, crossPoint), firstWordCase, intermediateWordCase);
        }

        if (prefixIsZeroOrConcatedWithField)
        {
          // A configured prefix ending in "_", such as "m_", is added in lower case instead of in
          // the name's casing.
          if (!addPrefix.EndsWith("_"))
            name.AddPrefix(addPrefix, firstWordCase, intermediateWordCase);
          else
            name.AddPrefix(addPrefix, WordCase.LowerCase, WordCase.LowerCase);
        }

        name.AddSuffix(addSuffix, WordCase.CamelCase);

        Name suggestedName = name;
        // The alias is applied before the reserved check, so a candidate "int" becomes "i" and is
        // kept, while "EventArgs" is removed.
        if (ourNamesMap.Contains(suggestedName.ToString()))
          suggestedName = new Name((string)ourNamesMap[suggestedName.ToString()]);
        if (!ourReservedNames.Contains(suggestedName.ToString()) &&
            !CSharpLexer.IsKeyword(suggestedName.ToString()))
          suggestedNames.Add(suggestedName);
      }
      // The final order comes from NameComparer.INSTANCE, not from the tail-generation order.
      suggestedNames.Sort(NameComparer.INSTANCE);
      return (Name[]) suggestedNames.ToArray( typeof(Name) );
    }

    private static bool Intersects(string s1, string s2)
    {
      int offset;
      return Intersects(s1, s2, out offset);
    }

    /// <summary>
    /// Tries tails of s1 from shortest to longest, the whole s1 included, and returns the start
    /// index of the first tail that s2 begins with: "abc" and "cde" give 2. An empty s1 gives false
    /// with position -1.
    /// </summary>
    private static bool Intersects(string s1, string s2, out int position)
    {
      position = -1;

      for (int i = s1.Length - 1; i >= 0; i--)
      {
        if (s2.StartsWith(s1.Substring(i)))
        {
          position = i;
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Trailing digits are trimmed, then words are compared right-aligned from the end up to the
    /// shorter length, and the lengths of equal words are summed case-insensitively. Words [old,
    /// Foo, Name] and [new, Foo, Name] score 4 + 3 = 7; a mismatch does not stop the scan.
    /// </summary>
    public static int GetCorellation(string identifier1, string identifier2)
    {
      identifier1 = identifier1.TrimEnd( '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' );
      identifier2 = identifier2.TrimEnd( '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' );

      Name name1 = new Name(identifier1);
      Name name2 = new Name(identifier2);

      int result = 0;
      for (int i = name1.Words.Length - 1, j=  name2.Words.Length - 1 ; i >= 0 && j >= 0; i--, j--)
      {
        string w1 = name1.Words[i].Text.ToLower();
        string w2 = name2.Words[j].Text.ToLower();
        if (w1.Equals(w2))
          result += w1.Length;
      }
      return result;
    }
    
    /// <summary>
    /// Returns the index of the first identifier with the highest score; ties keep the earlier
    /// index. Scores are never negative, so any non-empty array gives a valid index and an empty
    /// one gives -1.
    /// </summary>
    public static int GetBestCorellated(string identifier, string[] identifiers)
    {
      int bestCorellation = -1;
      int result = - 1;

      for(int i=0; i < identifiers.Length; i++)
      {
        int correllation = GetCorellation(identifier, identifiers[i]);
        if (correllation > bestCorellation)
        {
          bestCorellation = correllation;
          result = i;
        }
      }
      return result;
    }

    public static Name[] SuggestNamesAt( ITreeNode treeNode, int offset, string prefix )
    {
      ITreeNode node = SourceDeclarationNavigator.GetDeclarationByOffsetInName(treeNode, offset);
      // Returns null, not an empty array, when no declaration is found at the offset.
      if (node==null || !(node is IDeclarationNode) )
        return null;

      // Local and field declarators are replaced by their enclosing multiple declaration, which
      // holds the type usage; if none is found, node becomes null and nothing is suggested.
      if (node is ILocalVariableDeclarationNode || node is IFieldDeclarationNode)
        do
        {
          node = node.Parent;
        } while(node!=null && !(node is IMultipleDeclarationNode) );

      IType type = null;
      NamingEntityKind entityKind = NamingEntityKind.LocalVariable;
      // Becomes false only for fields declared in an interface, which are then named like
      // properties.
      bool isClass = true;

      ArrayList suggestionList = new ArrayList();


      IParameterDeclarationNode parameterDeclaration = node as IParameterDeclarationNode;
      if (parameterDeclaration!=null)
      {
        type = TypeFactory.CreateType(parameterDeclaration.TypeUsage);
        entityKind = NamingEntityKind.Parameter;
      }
      else
      {
        IMultipleLocalVariableDeclarationNode localVariableDeclaration = node as IMultipleLocalVariableDeclarationNode;
        if (localVariableDeclaration != null)
        {
          type = TypeFactory.CreateType(localVariableDeclaration.TypeUsage);
          entityKind = NamingEntityKind.LocalVariable;
          IDeclarationStatement declStatement= (IDeclarationStatement) localVariableDeclaration.ToElement().GetContainingElement( typeof (IDeclarationStatement), false);
          // Context analysis runs only for a single-declarator statement; names from its
          // initializer come before the type-based names, and they ignore the typed prefix.
          if (declStatement != null && declStatement.VariableDeclarations.Length == 1)
          {
            // контекстный анализ.
            ILocalVariableDeclaration localVariable = declStatement.VariableDeclarations[0];
            IExpressionInitializer exprInit = localVariable.Initial as IExpressionInitializer;
           
            if (exprInit!=null)
            {
              Name[] names = SuggestVariableNames( GetBaseNameFromExpression(exprInit.Value), NamingEntityKind.LocalVariable, "");
              suggestionList.AddRange( names );
            }
          }
        }
        else
        {
          IMultipleFieldDeclarationNode fieldDeclaration = node as IMultipleFieldDeclarationNode;
          
          if (fieldDeclaration != null)
          {
            ITypeElement typeElement = fieldDeclaration.ToElement().GetContainingTypeDeclaration().DeclaredElement;
            if (typeElement is IInterface)
              isClass = false;

            type = TypeFactory.CreateType(fieldDeclaration.TypeUsage);

            // The static modifier selects the static-field naming settings.
            if ( fieldDeclaration.ModifiersList !=null && fieldDeclaration.ModifiersList.HasModifier(CSharpTokenType.STATIC_KEYWORD))
              entityKind = NamingEntityKind.StaticField;
            else
              entityKind = NamingEntityKind.Field;
          }
          else
          {
            IForeachVariableDeclarationNode foreachVariableDeclaration = node as IForeachVariableDeclarationNode;
            if (foreachVariableDeclaration != null)
            {
              IForeachVariableDeclaration foreachVariable = (IForeachVariableDeclaration) foreachVariableDeclaration.ToElement();
              IForeachStatement foreachStatement = ForeachStatementNavigator.GetByIteratorDeclaration(foreachVariable);
              IExpression collectionExpression = foreachStatement.Collection;

              if (collectionExpression != null)
              {
                // A foreach variable is named after one element of the collection, so a loop over
                // items suggests item before the type-based names.
                Name exprName = new Name( GetBaseNameFromExpression( collectionExpression ));
                Name[] names = SuggestVariableNames( exprName.ToSingular().ToString(), NamingEntityKind.LocalVariable, "");
                suggestionList.AddRange( names );
              }

              type = ((IVariable) foreachVariable.DeclaredElement).Type;
              entityKind = NamingEntityKind.LocalVariable;
            }
            else
            {
              ICatchVariableDeclarationNode catchVariableDeclaration = node as ICatchVariableDeclarationNode;
              if ( catchVariableDeclaration!=null)
              {
                // A catch variable gets only the configured default exception name, because type
                // stays null and no type-based names are added.
                suggestionList.Add(new Name(CodeStyleSettingsComponent.Instance.CodeStyleSettings.DefaultExceptionName));
                type = null;
                entityKind = NamingEntityKind.LocalVariable;                
              }
            }
          }
        }
      }
      // Type-based names, which use the typed prefix, are appended after any context names.
      if (node != null && type!=null)
      {
        if (!isClass)
        {
          if (entityKind == NamingEntityKind.Field || entityKind == NamingEntityKind.StaticField)
          {
            entityKind = NamingEntityKind.Property;
          }
        }

        suggestionList.AddRange(SuggestNameForFieldOrProperty(type, entityKind, prefix));
      }
      if (suggestionList.Count == 0) return null;              
      return (Name[]) suggestionList.ToArray( typeof (Name) );
    }

    /// <summary>
    /// A static property maps to StaticField; anything other than a field, property, parameter or
    /// local maps to Unknown, which gets no affixes.
    /// </summary>
    public static NamingEntityKind GetNamingEntityKind(IDeclaredElement element)
    {
      if (element is IField)
      {
        if (!((IField) element).IsStatic)
          return NamingEntityKind.Field;
        else
          return NamingEntityKind.StaticField;
      }
      else if (element is IProperty)
      {
        if (!((IProperty) element).IsStatic)
         return NamingEntityKind.Property;
        return NamingEntityKind.StaticField;
      }
      else if (element is IParameter)
        return NamingEntityKind.Parameter;
      else if (element is ILocalVariable)
        return NamingEntityKind.LocalVariable;
      else
        return NamingEntityKind.Unknown;
    }
  }
}
