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

    private IParameter myCallbackParameter;
    private IParameter myStateParameter;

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
        // The two Parameter objects are made once, so a parameter from one call is found in another.
        if (myCallbackParameter == null)
        {
          myCallbackParameter = new Parameter (this, type.AsyncCallback); 
          myStateParameter = new Parameter(this, type.Object);
        }
        result[parameters.Length] = myCallbackParameter;
        result[parameters.Length + 1] = myStateParameter;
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
