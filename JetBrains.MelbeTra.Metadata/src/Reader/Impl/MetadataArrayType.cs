/*
 * Describes an array type decoded from a signature by its element type, its rank, and optional
 * per-dimension sizes and lower bounds. The sizes and bounds may cover fewer dimensions than the
 * rank. PresentableName renders the type as bracketed text.
 */
using JetBrains.MelbeTra.Metadata.Reader.API;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Metadata.Reader.Impl
{
  internal class MetadataArrayType : MetadataTypeBase, IMetadataArrayType
  {
    private IMetadataType myElementType;
    private uint myRank;
    private uint[] mySizes;
    private uint[] myLBounds;

    /// <summary>
    /// Dimension i has a size or a lower bound only when i is below the length of that array; later
    /// dimensions have neither.
    /// </summary>
    public MetadataArrayType(IMetadataType elementType, uint rank, uint[] sizes, uint[] lBounds)
    {
      Logger.Assert(elementType != null, "elementType != null");
      Logger.Assert(rank != 0, "rank > 0");
      Logger.Assert(sizes != null, "sizes != null");
      Logger.Assert(lBounds != null, "lBounds != null");
      Logger.Assert(sizes.Length <= rank, "sizes.Length <= rank");
      Logger.Assert(lBounds.Length <= rank, "lBounds.Length <= rank");

      myElementType = elementType;
      myRank = rank;
      mySizes = sizes;
      myLBounds = lBounds;
    }

    public IMetadataType ElementType
    {
      get { return myElementType; }
    }

    public uint Rank
    {
      get { return myRank; }
    }

    public uint[] Sizes
    {
      get { return mySizes; }
    }

    public uint[] LBounds
    {
      get { return myLBounds; }
    }

    /// <summary>
    /// Dimensions are comma-separated, and each shows its lower bound followed by "..", then the
    /// size, or the lower bound plus the size when both are present. For example, int with rank 2,
    /// sizes {3} and bounds {1} gives "int[1..4,]", and a decoded single-dimensional array with
    /// bound {0} gives "int[0..]".
    /// </summary>
    public override string PresentableName
    {
      get
      {
        string sizesAndBounds = "";
        for (int i = 0; i < myRank; i++)
        {
          bool hasLBounds = myLBounds.Length > i;
          bool hasSize = mySizes.Length > i;

          if (i > 0)
            sizesAndBounds += ",";
          if (hasLBounds)
            sizesAndBounds += myLBounds[i] + "..";
          if (hasSize)
          {
            if (hasLBounds)
              sizesAndBounds += (mySizes[i] + myLBounds[i]).ToString();
            else
              sizesAndBounds += mySizes[i];
          }
        }

        return myElementType.PresentableName + "[" + sizesAndBounds + "]";
      }
    }
  }
}
