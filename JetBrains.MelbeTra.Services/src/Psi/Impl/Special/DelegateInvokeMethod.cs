namespace JetBrains.MelbeTra.Psi.Impl.Special
{
  /// <summary>
  /// <c>DelegateInvokeMethod</c> represents the method <TT>Invoke</TT> of a delegate type.
  /// </summary>
  internal class DelegateInvokeMethod : DelegateMethod
  {
    /// <summary>
    /// [C]
    /// </summary>
    public DelegateInvokeMethod(IDelegate holder)
      :base(holder)
    {
    }

    public override IParameter[] Parameters
    {
      get
      {
        // The same parameters and return type as the delegate itself.
        return myDelegate.Parameters;
      }
    }

    public override IType ReturnType
    {
      get
      {
        return myDelegate.ReturnType;
      }
    }

    public override string ShortName
    {
      get
      {
        return "Invoke";
      }
    }
  }
}
