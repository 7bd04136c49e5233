/*
 * Represents a non-generic class type built straight from a type info, with an always-empty
 * argument list. Equality and hashing follow that type info, and Equals also accepts any other
 * class type whose type info matches and which has no arguments.
 */
using JetBrains.MelbeTra.Metadata.Reader.API;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Metadata.Reader.Impl
{
  internal class MetadataInternalClassType : MetadataTypeBase, IMetadataClassType
  {
    private IMetadataTypeInfo myType;

    public MetadataInternalClassType(IMetadataTypeInfo type)
    {
      Logger.Assert(type != null, "type != null");
      myType = type;
    }

    public IMetadataTypeInfo Type
    {
      get { return myType; }
    }

    public IMetadataType[] Arguments
    {
      get { return EmptyArray<IMetadataType>.Instance; }
    }

    public override string PresentableName
    {
      get { return myType.FullyQualifiedName; } 
    }

    public override int GetHashCode()
    {
      // The hash depends only on the type info, since there are never any arguments to include.
      return myType.GetHashCode() * 23;
    }

    public override bool Equals(object obj)
    {
      IMetadataClassType type = obj as IMetadataClassType;
      if (type == null)
        return false;

      // Compares the type info and also needs zero arguments, so a generic instance of the same
      // type info is not equal.
      return myType.Equals(type.Type) && type.Arguments.Length == 0;
    }
  }
}
