/*
 * Builds a property object from a metadata property row. The constructor reads the name, flags and
 * signature, takes the property type from the signature, and resolves the setter, getter and other
 * accessor tokens into method objects through the declaring type. GetParameters derives a
 * property's index parameters from those accessors. Resolution goes through the declaring type's
 * per-token method map, so the accessors are the same objects that the type's method list holds.
 */
using System.Reflection;
using System.IO;
using System.Runtime.InteropServices;

namespace JetBrains.MelbeTra.Util.MetaData {
  public class MDPropertyInfo : MDTypeMemberInfo {
    public MDTypeInfo PropertyType;
    /// <summary>
    /// Per-instance empty array, returned when the property has no index parameters.
    /// </summary>
    private MDParameterInfo[] ourEmptyParameterInfos = new MDParameterInfo[0];
    public MDMethodInfo SetMethod;
    public MDMethodInfo GetMethod;
    MDMethodInfo[] myAccessors;
    public static readonly MDPropertyInfo[] EMPTY_ARRAY = {};

    /// <summary>
    /// The getter's parameters are the index parameters. Without a getter, the setter's parameters
    /// minus the last one are used, because the last is the value being set; for example, a setter
    /// (int index, string value) gives [index]. A setter with one or no parameters gives the empty
    /// array.
    /// </summary>
    public MDParameterInfo[] GetParameters() {
      if (GetMethod != null) {
        return GetMethod.GetParameters();
      }
      if (SetMethod != null) {
        MDParameterInfo[] setMethodParameterInfos = SetMethod.GetParameters();
        if (setMethodParameterInfos.Length > 1) {
          MDParameterInfo[] peerPropertyInfos = new MDParameterInfo[setMethodParameterInfos.Length - 1];
          System.Array.Copy(setMethodParameterInfos, 0, peerPropertyInfos, 0, setMethodParameterInfos.Length - 1);
          return peerPropertyInfos;
        }
      }
      return ourEmptyParameterInfos;
    }

    public MDMethodInfo[] GetAccessors() {
      return myAccessors;
    }

    /// <summary>
    /// Static, so one buffer serves every property; the constructor reads the tokens from it before
    /// it returns.
    /// </summary>
    static uint[] ourAccessorTokens = new uint[32]; // assume there are not more that 32 method implementations.

    public MDPropertyInfo(ref MDInfo info, MDTypeInfo declaringType) : base(ref info, declaringType, MemberTypes.Property) {
      uint propertyTypeMdToken;
      uint setter;
      uint getter;
      int nameLength;
      int signatureLength;
      nint pSignature;
      int cPlusTypeFlag;
      int valueLength;
      nint ppValue;
      int accessorCount;

      // Besides the name, flags and signature, this one call returns the setter and getter tokens
      // and fills ourAccessorTokens with the other accessor tokens, reporting how many in
      // accessorCount.
      info.Import.GetPropertyProps(info.myMDToken,
                                   out propertyTypeMdToken,
                                   MDInfo.NAME_BUFFER,
                                   MDInfo.NAME_BUFFER.Length,
                                   out nameLength,
                                   out myFlags,
                                   out pSignature,
                                   out signatureLength,
                                   out cPlusTypeFlag,
                                   out ppValue,
                                   out valueLength,
                                   out setter,
                                   out getter,
                                   ourAccessorTokens,
                                   ourAccessorTokens.Length,
                                   out accessorCount);

      myName = MDInfo.GetName(nameLength);
      byte[] bytes = new byte[signatureLength];
      Marshal.Copy(pSignature, bytes, 0, bytes.Length);

      MDSignature sig = MDSignature.Create(info.MetaDataImporter, info.Assembly, bytes);
      PropertyType = sig.Type;

      int methodCount = 0; // we'll have at least this.
      // A setter or getter token of exactly 0x06000000 is treated as absent.
      if (setter != 0x06000000) {
        // This lookup relies on the declaring type's token map, which exists only after that
        // type's GetMethods has run.
        SetMethod = declaringType.GetMethodInfoByMetaDataToken(setter);
        methodCount++;
      }
      if (getter != 0x06000000) {
        GetMethod = declaringType.GetMethodInfoByMetaDataToken(getter);
        methodCount++;
      }
      // The array is sized to fit exactly; for example, a setter, a getter and two other accessors
      // give 4 slots.
      methodCount += accessorCount;
      myAccessors = new MDMethodInfo[methodCount];
      int j = 0;
      if (SetMethod != null) {
        myAccessors[j++] = SetMethod;
      }
      if (GetMethod != null) {
        myAccessors[j++] = GetMethod;
      }
      // Other accessors follow the setter and getter, in the order the importer listed them.
      for (int i = 0; i < accessorCount; i++) {
        myAccessors[j++] = declaringType.GetMethodInfoByMetaDataToken(ourAccessorTokens[i]);
      }
    }
  }
}
