/*
 * Base class for decoded types that holds their optional and required custom modifiers, which are
 * set after construction through internal setters and stay null until then.
 */
using JetBrains.MelbeTra.Metadata.Reader.API;

namespace JetBrains.MelbeTra.Metadata.Reader.Impl
{
  public abstract class MetadataTypeBase : IMetadataType
  {
    private IMetadataTypeInfo[] myOptionalModifiers;
    private IMetadataTypeInfo[] myRequiredModifiers;

    public abstract string PresentableName { get; }
    public IMetadataTypeInfo[] OptionalModifiers { get { return myOptionalModifiers; } }
    public IMetadataTypeInfo[] RequiredModifiers { get { return myRequiredModifiers; } }

    /// <summary>
    /// The array is stored as given, with no copy or null check.
    /// </summary>
    internal void SetOptionalModifiers(IMetadataTypeInfo[] optionalModifiers)
    {
      myOptionalModifiers = optionalModifiers;
    }

    internal void SetRequiredModifiers(IMetadataTypeInfo[] requiredModifiers)
    {
      myRequiredModifiers = requiredModifiers;
    }
  }
}
