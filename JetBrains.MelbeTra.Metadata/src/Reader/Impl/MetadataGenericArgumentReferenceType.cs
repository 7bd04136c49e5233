/*
 * Represents a reference to a generic parameter used as a type, holding the parameter it points
 * to. Its presentable name is the parameter's own name, such as T.
 */
using JetBrains.MelbeTra.Metadata.Reader.API;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Metadata.Reader.Impl
{
  public class MetadataGenericArgumentReferenceType : MetadataTypeBase, IMetadataGenericArgumentReferenceType
  {
    private IMetadataGenericArgument myArgument;

    public MetadataGenericArgumentReferenceType(IMetadataGenericArgument argument)
    {
      Logger.Assert(argument != null, "argument != null");
      myArgument = argument;
    }

    public IMetadataGenericArgument Argument
    {
      get { return myArgument; }
    }

    public override string PresentableName
    {
      get { return myArgument.Name; }
    }
  }
}
