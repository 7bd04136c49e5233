namespace JetBrains.MelbeTra.Psi.Impl.Special
{
  /// <summary>
  /// <c>DelegateBeginInvokeMethod</c> represents the method <TT>BeginInvoke</TT> of a delegate type.
  /// </summary>
  internal class DelegateBeginInvokeMethod : DelegateMethod
  { 
    /// <summary>
    /// [C]
    /// </summary>
    public DelegateBeginInvokeMethod(IDelegate holder)
      :base(holder)
    {
    }

    public override IParameter[] Parameters
    {
      get
      {
        // The delegate's parameters come first, followed by an AsyncCallback and an object state
        // parameter. For a delegate with 2 parameters the result has 4.
        IParameter[] parameters = myDelegate.Parameters;
        IParameter[] result = new IParameter[parameters.Length + 2 ];
        parameters.CopyTo(result, 0);
        PredefinedType type = Predefined.GetInstance(GetManager().Solution).Type;
        // New Parameter objects are created on each call, so a parameter from one call is not
        // found in another.
        result[parameters.Length] = new Parameter (this, type.AsyncCallback); 
        result[parameters.Length + 1] = new Parameter(this, type.Object);
        return result;
      }
    }

    public override int GetParameterIndex(IParameter parameter)
    {
      return System.Array.IndexOf(Parameters, parameter);
    }

    public override IType ReturnType
    {
      get
      {
        return Predefined.GetInstance(GetManager().Solution).Type.IAsyncResult;
      }
    }

    public override string ShortName
    {
      get
      {
        return "BeginInvoke";
      }
    }
  }
}
