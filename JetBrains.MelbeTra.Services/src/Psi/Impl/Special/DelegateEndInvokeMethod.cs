/*
 * Models a delegate's EndInvoke. Its parameters are the delegate's ref and out parameters in their
 * original order, followed by one IAsyncResult parameter, and it returns whatever the delegate
 * returns. For delegate int D(int a, ref string b, out bool c), this gives EndInvoke(ref string b,
 * out bool c, IAsyncResult) returning int.
 */
using System.Collections;

namespace JetBrains.MelbeTra.Psi.Impl.Special
{
  /// <summary>
  /// <c>DelegateEndInvokeMethod</c> represents the method <TT>EndInvoke</TT> of a delegate type.
  /// </summary>
  internal class DelegateEndInvokeMethod : DelegateMethod
  {
    /// <summary>
    /// [C]
    /// </summary>
    public DelegateEndInvokeMethod(IDelegate holder)
      :base(holder)
    {
    }

    private IParameter myAsyncResultParameter;

    public override IParameter[] Parameters
    {
      get
      {
        ArrayList result = new ArrayList();
        // The delegate's own parameter objects are reused, so index lookups agree with the
        // delegate's parameters.
        foreach(IParameter parameter in myDelegate.Parameters)
        {
          ParameterKind kind = parameter.Kind;
          if(kind == ParameterKind.REFERENCE || kind == ParameterKind.OUTPUT)
          {
            result.Add(parameter);
          }
        }
        // Created on first use and then kept, so every array built by the getter ends with the
        // same object.
        if (myAsyncResultParameter == null)
          myAsyncResultParameter = new Parameter(this, Predefined.GetInstance(GetManager().Solution).Type.IAsyncResult);
        result.Add(myAsyncResultParameter);
        return (IParameter[])result.ToArray(typeof(IParameter));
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
        return myDelegate.ReturnType;
      }
    }

    public override string ShortName
    {
      get
      {
        return "EndInvoke";
      }
    }
  }
}
