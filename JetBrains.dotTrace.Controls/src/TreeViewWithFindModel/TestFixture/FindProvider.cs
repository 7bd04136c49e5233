/*
 * Test find provider built on FindProviderBase. It turns a function name into a chain of prefix
 * keys, which matches the test tree, where each child's text extends its parent's by one digit.
 * Find expands and navigates to each key in turn.
 */
using System.Collections;
using JetBrains.dotTrace.SnapShotTree;

namespace JetBrains.dotTrace.Controls.TreeViewWithFindModel.TestFixture
{
  public class FindProvider : FindProviderBase
  {
    #region Setup\Teardown

    public FindProvider(ITreeViewControl c) : base(c)
    {
    }
    #endregion

    #region temporary realization
    protected override bool FindAndExpandNodeWhatContain(object key)
    {
      return FindAndExpandNodeWhatContainKeyWithParent((HierarchicalKey) key);
    }

    protected override ICollection FindKeysBySignatureInternal(FunctionSignature signature)
    {
      string name = signature.FunctionName;
      // The first character becomes the root key; an empty name makes Substring throw
      // ArgumentOutOfRangeException.
      HierarchicalKey key = HierarchicalKey.CreateRootKey(name.Substring(0, 1));

      // Each longer prefix is nested under the previous one. For "921", the chain is "9", then
      // "92", then "921", and the innermost key is returned.
      for (int i = 2; i <= name.Length; i++)
        key = HierarchicalKey.CreateNestedKey(name.Substring(0, i), key);

      return new object[] { key };
    }

    #region Test
    public void Find(FunctionSignature functionSignature)
    {
      foreach (object key in FindKeysBySignatureInternal(functionSignature))
      {
        FindAndExpandNodeWhatContain(key);
        NavigateNodeWhatContain(key);
      }
    }
    #endregion

    #endregion
  }
}
