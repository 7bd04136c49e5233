/*
 * Defines the data keys that actions and controls use to publish or look up objects in a data
 * context. Each key is a DataConstant built from a type. ROOT_SSNODE_COLLECTION,
 * MERGED_NODE_PROVIDER and SINGLE_NODE_PROVIDER are all built from SnapshotMetaNode, and so are
 * the two collapse keys from PlainViewControl. Keys that share a type are still separate objects.
 */
using JetBrains.dotTrace.Controls.TreeViewWithFindModel;
using JetBrains.dotTrace.Controls.PlainView;
using JetBrains.dotTrace.SnapShotTree;
using JetBrains.MelbeTra.ActionManagement;
using Utils.TreeHelper;

namespace JetBrains.dotTrace.Controls
{
  public sealed class DataConstants
  {
    /// <summary>
    /// The private constructor prevents instances; only the static keys are used.
    /// </summary>
    private DataConstants()
    {
    }
    
    #region Standart DataConstant
    public static IDataConstant ROOT_SSNODE_COLLECTION = new DataConstant(typeof(SnapshotMetaNode));
    public static IDataConstant FIND_BY_SIGNATURE_PROVIDER = new DataConstant(typeof(IFindProvider));

    public static IDataConstant MERGED_NODE_PROVIDER = new DataConstant(typeof(SnapshotMetaNode));
    public static IDataConstant SINGLE_NODE_PROVIDER = new DataConstant(typeof(SnapshotMetaNode));

    public static IDataConstant SIGNATURE_HELPER           = new DataConstant(typeof (AvaliableSignatures));
    public static IDataConstant SIGNATURE_HELPER_AVAILABLE = new DataConstant(typeof (bool));

    public static IDataConstant COLLAPSE_CALLEES_PROVIDER = new DataConstant(typeof(PlainViewControl));
    public static IDataConstant UNCOLLAPSE_CALLEES_PROVIDER = new DataConstant(typeof(PlainViewControl));

    public static IDataConstant TEXT_TREE = new DataConstant(typeof(ITextTree));
    public static IDataConstant XML_TREE = new DataConstant(typeof(IXMLTree));

        #endregion
  }
}
