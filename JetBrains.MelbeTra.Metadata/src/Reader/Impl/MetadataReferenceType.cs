/*
 * Wraps an element type as a by-reference type; its presentable name is the element's name with
 * "&" appended, so "int" becomes "int&".
 */
using JetBrains.MelbeTra.Metadata.Reader.API;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Metadata.Reader.Impl
{
	class MetadataReferenceType: MetadataTypeBase, IMetadataReferenceType
	{
    private IMetadataType myType;

    /// <summary>
    /// The element type must be non-null, since PresentableName reads it on every call.
    /// </summary>
    public MetadataReferenceType(IMetadataType type) : base()
    {
      Logger.Assert(type != null, "type != null");
      myType = type;
    }

    #region IMetadataReferenceType Members

    public IMetadataType Type
    {
      get { return myType; }
    }

    #endregion

    public override string PresentableName
    {
      get { return myType.PresentableName + "&"; }
    }
  }
}
