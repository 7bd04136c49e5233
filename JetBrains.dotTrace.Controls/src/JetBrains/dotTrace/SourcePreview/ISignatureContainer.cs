using System;
using JetBrains.dotTrace.SnapShotTree;

namespace JetBrains.dotTrace.SourcePreview
{
  /// <summary>
  /// A view with a current function (its focused row), which tells when it changes.
  /// </summary>
  public interface ISignatureContainer
  {
    event EventHandler SignatureChanged;
    FunctionSignature Signature { get; }
  }
}
