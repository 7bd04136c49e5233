/*
 * Represents a reference to a class type: a type info plus the argument types it is applied to.
 * The constructor fills in open generic arguments when none are given, and the remaining members
 * build a readable name and compare by type and arguments.
 */
namespace JetBrains.MelbeTra.Metadata.Reader.Impl
{
  using System;
  using JetBrains.MelbeTra.Metadata.Reader.API;
  using JetBrains.MelbeTra.Util;

  internal class MetadataClassType : MetadataTypeBase, IMetadataClassType
  {
    #region Fields

    private readonly IMetadataTypeInfo myType;
    private readonly IMetadataType[] myArguments;

    #endregion

    #region Constructors

    public MetadataClassType(IMetadataTypeInfo type)
      : this(type, EmptyArray<IMetadataType>.Instance)
    {
    }

    public MetadataClassType(IMetadataTypeInfo type, IMetadataType[] parameters)
    {
      Logger.Assert(type != null, "type != null");
      Logger.Assert(parameters != null, "parameters != null");

      // A generic type given no arguments is taken as open: each argument is a reference to the
      // type's own generic parameter, so a type with two parameters gets two such references.
      if (parameters.Length == 0 && type.GenericParameters.Length > 0)
      {
        parameters = new IMetadataType[type.GenericParameters.Length];
        for (int j = 0; j < type.GenericParameters.Length; j++)
        {
          IMetadataGenericArgument argument = type.GenericParameters[j];
          parameters[j] = new MetadataGenericArgumentReferenceType(argument);
        }
      }

      myType = type;
      // The argument array is stored as given, and Arguments returns that same array, so changing
      // its elements changes this type's name, hash and equality.
      myArguments = parameters;
    }
    #endregion

    #region IMetadataClassType Members

    public IMetadataTypeInfo Type
    {
      get
      {
        return myType;
      }
    }

    public IMetadataType[] Arguments
    {
      get
      {
        return myArguments;
      }
    }

    public override string PresentableName
    {
      get
      {
        // For a type with arguments A and B this yields "T[A, B]", followed by ", " and the
        // declaring assembly's full name when that name is known; each argument adds its own
        // PresentableName.
        string result = myType.FullyQualifiedName;

        if (myArguments.Length > 0)
        {
          result += "[";
          for (int j = 0; j < myArguments.Length; j++)
          {
            if (j > 0)
            {
              result += ", ";
            }

            result += myArguments[j].PresentableName;
          }

          result += "]";
        }

        if (myType.DeclaringAssemblyName != null)
        {
          result += ", " + myType.DeclaringAssemblyName.FullName;
        }

        return result;
      }
    }

    public override int GetHashCode()
    {
      // The hash adds each argument's hash times 27, so it does not depend on argument order.
      int result = myType.GetHashCode() * 23;
      for (int j = 0; j < myArguments.Length; j++)
      {
        result += myArguments[j].GetHashCode() * 27;
      }

      return result;
    }

    public override bool Equals(object obj)
    {
      IMetadataClassType classType = obj as IMetadataClassType;
      if (classType == null)
      {
        return false;
      }

      // Any IMetadataClassType can match, not only this class; the type infos must be equal and
      // the arguments must match position by position.
      return myType.Equals(classType.Type) && ArgumentsEqual(myArguments, classType.Arguments);
    }

    private static bool ArgumentsEqual(IMetadataType[] left, IMetadataType[] right)
    {
      if (right == null || left.Length != right.Length)
      {
        return false;
      }

      for (int j = 0; j < left.Length; j++)
      {
        // The static object.Equals treats two null elements as equal and a single null as unequal,
        // then falls back to the element's own Equals.
        if (!Equals(left[j], right[j]))
        {
          return false;
        }
      }

      return true;
    }

    #endregion
  }
}
