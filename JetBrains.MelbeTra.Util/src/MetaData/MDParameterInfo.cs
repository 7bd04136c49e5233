/*
 * Wraps one metadata parameter row. The constructor reads the position, name and flags with
 * GetParamProps and looks for ParamArrayAttribute on the row; the parameter's type comes from the
 * caller, taken from the method signature. The properties turn the stored ParameterAttributes bits
 * into booleans or into a filtered enum value.
 */
using System.Runtime.InteropServices;

namespace JetBrains.MelbeTra.Util.MetaData {
  public class MDParameterInfo : MDEntityInfo {
    const string PARAM_ARRAY_ATTR_NAME = "System.ParamArrayAttribute";

    public MDTypeInfo ParameterType;
    public MDMemberInfo Member;
    public string Name;
    public int Position;
    /// <summary>
    /// Set once in the constructor, according to whether ParamArrayAttribute is found on the row.
    /// </summary>
    bool myIsParamArray;

    public bool IsIn => (this.myFlags & (uint) System.Reflection.ParameterAttributes.In) == (uint) System.Reflection.ParameterAttributes.In;
    public bool IsOut => (this.myFlags & (uint) System.Reflection.ParameterAttributes.Out) == (uint) System.Reflection.ParameterAttributes.Out;
    public bool IsParamArray => myIsParamArray;

    /// <summary>
    /// Copies only selected bits: In, Out, HasDefault, HasFieldMarshal, Optional and ReservedMask.
    /// Any others are dropped; for example, flags 0x0009 (In and Retval) give just In, and 0x3001
    /// gives In, HasDefault and HasFieldMarshal.
    /// </summary>
    public System.Reflection.ParameterAttributes ParameterAttributes
    {
      get
      {
        System.Reflection.ParameterAttributes fStatus = (System.Reflection.ParameterAttributes) 0;

        if ((myFlags & (uint) System.Reflection.ParameterAttributes.In) == (uint) System.Reflection.ParameterAttributes.In)
          fStatus |= System.Reflection.ParameterAttributes.In;
        if ((myFlags & (uint) System.Reflection.ParameterAttributes.Out) == (uint) System.Reflection.ParameterAttributes.Out)
          fStatus |= System.Reflection.ParameterAttributes.Out;
        if ((myFlags & (uint) System.Reflection.ParameterAttributes.HasDefault) == (uint) System.Reflection.ParameterAttributes.HasDefault)
          fStatus |= System.Reflection.ParameterAttributes.HasDefault;
        if ((myFlags & (uint) System.Reflection.ParameterAttributes.HasFieldMarshal) == (uint) System.Reflection.ParameterAttributes.HasFieldMarshal)
          fStatus |= System.Reflection.ParameterAttributes.HasFieldMarshal;
        if ((myFlags & (uint) System.Reflection.ParameterAttributes.Optional) == (uint) System.Reflection.ParameterAttributes.Optional)
          fStatus |= System.Reflection.ParameterAttributes.Optional;
        // ReservedMask is added only when every bit of it is set, because the test compares the
        // masked value with the whole mask. For example, 0x3000 alone does not add it.
        if ((myFlags & (uint) System.Reflection.ParameterAttributes.ReservedMask) == (uint) System.Reflection.ParameterAttributes.ReservedMask)
          fStatus |= System.Reflection.ParameterAttributes.ReservedMask;

        return fStatus;

      }
    }

    public MDParameterInfo(ref MDInfo info, MDTypeInfo parameterType) : base(ref info) {
      ParameterType = parameterType;
      int method;
      uint parent;
      int nameLength;
      int valueLength;
      nint ptr;
      // Position receives the row's sequence number directly. The method, parent, ptr and
      // valueLength values are read but not kept.
      info.Import.GetParamProps(info.myMDToken, out method, out Position, MDInfo.NAME_BUFFER, MDInfo.NAME_BUFFER.Length, out nameLength, out myFlags, out parent, out ptr, out valueLength);
      nint ppAttr;
      int pcbAttr;
      // Only the attribute pointer is checked: a non-zero pointer means the attribute is present,
      // whatever its length.
      info.Import.GetCustomAttributeByName(info.myMDToken, PARAM_ARRAY_ATTR_NAME, out ppAttr, out pcbAttr);
      if (ppAttr != System.IntPtr.Zero) {
        myIsParamArray = true;
      }
      else {
        myIsParamArray = false;
      }

      Name = MDInfo.GetName(nameLength);
    }
  }
}
