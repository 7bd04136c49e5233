/*
 * A single cursor, myPosition, moves forward through the name. Parse resets it and checks that
 * nothing is left over. ParseType reads one name with its bracket groups and calls itself for each
 * argument. A double-bracketed argument passes true, so its trailing ", assembly" joins the name
 * handed to the provider. Any bad input ends in an ArgumentException that records the cursor
 * position.
 */
using System;
using System.Collections.Generic;
using JetBrains.MelbeTra.Metadata.Reader.Impl;

namespace JetBrains.MelbeTra.Metadata.Reader.API
{
  /// <summary>
  /// Parses a type name as reflection writes it ("Ns.B`2[[Ns.A`1[X], asm],Ns.C][,], asm") into a
  /// class type with its arguments and array suffixes; the types are looked up by their names
  /// through the provider. An argument in double brackets carries its own assembly; one in single
  /// brackets does not. Suffixes wrap the type last-written innermost, so "T[][,]" is shown "T[,][]".
  /// </summary>
  public class TypeNameParser
  {
    private readonly string myName;
    private readonly ITypeInfoByNameProvider myProvider;
    private readonly bool mySearchReferencedAssemblies;
    /// <summary>
    /// Index of the next unread character, shared by every helper; nothing here moves it backwards.
    /// </summary>
    private int myPosition;

    public TypeNameParser(string qualifiedName, ITypeInfoByNameProvider provider, bool searchReferencedAssemblies)
    {
      myName = qualifiedName;
      myProvider = provider;
      mySearchReferencedAssemblies = searchReferencedAssemblies;
    }

    /// <summary>Throws ArgumentException when the name is malformed.</summary>
    public IMetadataType Parse()
    {
      myPosition = 0;
      IMetadataType type = ParseType(true);
      if (myPosition != myName.Length)
        throw Malformed();
      return type;
    }

    private IMetadataType ParseType(bool assemblyQualified)
    {
      int start = myPosition;
      // Stops at the first bracket or comma, so a name cannot contain those characters.
      // Surrounding spaces are trimmed below.
      while (myPosition < myName.Length && "[],".IndexOf(myName[myPosition]) < 0)
        myPosition++;
      string typeName = myName.Substring(start, myPosition - start).Trim();
      if (typeName.Length == 0)
        throw Malformed();

      List<IMetadataType> arguments = new List<IMetadataType>();
      List<uint> ranks = new List<uint>();
      while (Peek(0) == '[')
      {
        // Only a first group that opens with neither ']' nor ',' holds arguments. In "T[][X]" the
        // "[X]" goes to the rank branch and fails at Expect.
        if (arguments.Count == 0 && ranks.Count == 0 && Peek(1) != ']' && Peek(1) != ',')
        {
          myPosition++;
          char next;
          do
          {
            SkipSpaces();
            if (Peek(0) == '[')
            {
              myPosition++;
              arguments.Add(ParseType(true));
              Expect(']');
            }
            else
              arguments.Add(ParseType(false));
            SkipSpaces();
            next = Peek(0);
            // Steps past whatever separator was read; the check after the loop rejects anything
            // but ']', including the '\0' returned at the end.
            myPosition++;
          } while (next == ',');
          if (next != ']')
            throw Malformed();
        }
        else
        {
          myPosition++;
          uint rank = 1;
          // Each comma adds a dimension: "[]" gives rank 1 and "[,,]" gives rank 3.
          for (; Peek(0) == ','; myPosition++)
            rank++;
          Expect(']');
          ranks.Add(rank);
        }
      }

      // For a single-bracketed argument this comma separates arguments, so it is left to the
      // caller's loop.
      if (assemblyQualified && Peek(0) == ',')
      {
        // The assembly part runs to the next ']' or to the end. For "A, asm]" the name becomes "A,
        // asm" and the cursor stays on ']' for Expect.
        int end = myName.IndexOf(']', myPosition);
        if (end < 0)
          end = myName.Length;
        typeName += ", " + myName.Substring(myPosition + 1, end - myPosition - 1).Trim();
        myPosition = end;
      }

      IMetadataType result = new MetadataClassType(myProvider.GetTypeInfoFromQualifiedName(typeName, mySearchReferencedAssemblies), arguments.ToArray());
      // Wraps from the last suffix to the first: for "T[][,]" rank 2 wraps T first, then rank 1
      // wraps that.
      for (int i = ranks.Count - 1; i >= 0; i--)
        result = new MetadataArrayType(result, ranks[i], new uint[0], new uint[0]);
      return result;
    }

    private char Peek(int offset)
    {
      // Returns '\0' past the end, which matches no character the parser tests for, so lookahead
      // needs no bounds checks.
      return myPosition + offset < myName.Length ? myName[myPosition + offset] : '\0';
    }

    private void SkipSpaces()
    {
      while (Peek(0) == ' ')
        myPosition++;
    }

    private void Expect(char c)
    {
      if (Peek(0) != c)
        throw Malformed();
      myPosition++;
    }

    private ArgumentException Malformed()
    {
      return new ArgumentException(string.Format("Malformed type name '{0}' at position {1}", myName, myPosition));
    }
  }
}
