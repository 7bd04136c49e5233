/*
 * Builds method objects from metadata method rows. CreateMethodInfo reads a row's name, flags and
 * signature, and picks MDConstructorInfo for constructor names or MDMethodInfo for any other name.
 * It then creates one MDParameterInfo per signature parameter and points each one back at the
 * method. The constructor only stores values that were already read. The flag properties decode
 * the MethodAttributes held in myFlags.
 */
using System.Reflection;
using System.Runtime.InteropServices;

namespace JetBrains.MelbeTra.Util.MetaData
{
  public class MDMethodInfo : MDTypeMemberInfo
  {
    public MDTypeInfo ReturnType;
    public MDParameterInfo[] Parameters;
    public static readonly MDMethodInfo[] EMPTY_ARRAY = {};

    /// <summary>
    /// Returns the stored array itself, so callers share it with Parameters.
    /// </summary>
    public MDParameterInfo[] GetParameters()
    {
      return Parameters;
    }

    /// <summary>
    /// MemberAccessMask is 7, and the access levels are codes inside it; for example, Public is 6
    /// and Family is 4. Each property therefore compares the masked value for equality rather than
    /// testing single bits.
    /// </summary>
    public bool IsAssembly => (this.myFlags & (uint) System.Reflection.MethodAttributes.MemberAccessMask) == (uint) System.Reflection.MethodAttributes.Assembly;
    public bool IsPrivate => (this.myFlags & (uint) System.Reflection.MethodAttributes.MemberAccessMask) == (uint) System.Reflection.MethodAttributes.Private;
    public bool IsPublic => (this.myFlags & (uint) System.Reflection.MethodAttributes.MemberAccessMask) == (uint) System.Reflection.MethodAttributes.Public;
    public bool IsFamily => (this.myFlags & (uint) System.Reflection.MethodAttributes.MemberAccessMask) == (uint) System.Reflection.MethodAttributes.Family;
    public bool IsFamilyAndAssembly => (this.myFlags & (uint) System.Reflection.MethodAttributes.MemberAccessMask) == (uint) System.Reflection.MethodAttributes.FamANDAssem;
    public bool IsFamilyOrAssembly => (this.myFlags & (uint) System.Reflection.MethodAttributes.MemberAccessMask) == (uint) System.Reflection.MethodAttributes.FamORAssem;
    /// <summary>
    /// Each remaining attribute is a single bit and is tested against itself.
    /// </summary>
    public bool IsSpecialName => (this.myFlags & (uint) System.Reflection.MethodAttributes.SpecialName) == (uint) System.Reflection.MethodAttributes.SpecialName;
    public bool IsStatic => (this.myFlags & (uint) System.Reflection.MethodAttributes.Static) == (uint) System.Reflection.MethodAttributes.Static;
    public bool IsAbstract => (this.myFlags & (uint) System.Reflection.MethodAttributes.Abstract) == (uint) System.Reflection.MethodAttributes.Abstract;
    public bool IsVirtual => (this.myFlags & (uint) System.Reflection.MethodAttributes.Virtual) == (uint) System.Reflection.MethodAttributes.Virtual;
    public bool IsFinal => (this.myFlags & (uint) System.Reflection.MethodAttributes.Final) == (uint) System.Reflection.MethodAttributes.Final;
    public bool IsHideBySig => (this.myFlags & (uint) System.Reflection.MethodAttributes.HideBySig) == (uint) System.Reflection.MethodAttributes.HideBySig;
    public bool IsNewSlot => (this.myFlags & (uint) System.Reflection.MethodAttributes.NewSlot) == (uint) System.Reflection.MethodAttributes.NewSlot;

    /// <summary>
    /// Requires info to carry the method's token, and declaringType becomes the new object's
    /// declaring type. MDTypeInfo.GetMethodInfoByMetaDataToken calls this once per token and caches
    /// the result.
    /// </summary>
    public static MDMethodInfo CreateMethodInfo(ref MDInfo info, MDTypeInfo declaringType)
    {
      uint declTypeToken;
      uint impl;
      nint ppSigBlob;
      int sigBlobLength;
      uint rva;
      uint flags;

      // The name is written into MDInfo.NAME_BUFFER and read straight after by GetName. The rva,
      // impl and declaring-type token are read but not used here.
      info.Import.GetMethodProps(info.myMDToken,
                                 out declTypeToken,
                                 MDInfo.NAME_BUFFER,
                                 MDInfo.NAME_BUFFER.Length,
                                 out int nameLength,
                                 out flags,
                                 out ppSigBlob,
                                 out sigBlobLength,
                                 out rva,
                                 out impl);

      string name = MDInfo.GetName(nameLength);

      // The signature blob is copied into a managed array for MDSignature.Create, which yields the
      // return type and one type per parameter.
      byte[] bytes = new byte[sigBlobLength];
      Marshal.Copy(ppSigBlob, bytes, 0, sigBlobLength);

      MDSignature sig = MDSignature.Create(info.MetaDataImporter, info.Assembly, bytes);

      MDTypeInfo returnType = sig.Type;
      // The parameter count comes from the signature, not from the metadata's parameter rows.
      int numberOfParameters = sig.ParameterTypes.Length;
      MDParameterInfo[] parameters;

      // The array is created empty and handed to the constructor before it is filled. That way the
      // method object already holds it when the loop below links each parameter back through
      // Member.
      parameters = new MDParameterInfo[numberOfParameters];

      MDMethodInfo methodInfo;
      // A name equal to ConstructorInfo.TypeConstructorName (".cctor") or
      // ConstructorInfo.ConstructorName (".ctor") makes a constructor object; any other name makes
      // a plain method.
      if (name == ConstructorInfo.TypeConstructorName || name == ConstructorInfo.ConstructorName)
      {
        methodInfo = new MDConstructorInfo(name, flags, ref info, declaringType, returnType, parameters);
      }
      else
      {
        methodInfo = new MDMethodInfo(MemberTypes.Method, name, flags, ref info, declaringType, returnType, parameters);
      }

      for (int i = 0; i < numberOfParameters; i++)
      {
        uint mdTokenParam = 0;
        // Metadata parameter sequence numbers start at 1, with 0 reserved for the return value.
        // Signature index i therefore maps to sequence i + 1; for example, the first parameter, i
        // = 0, is looked up as 1.
        info.Import.GetParamForMethodIndex(info.myMDToken, i + 1, out mdTokenParam);

        MDInfo paramInfo = new MDInfo(info, mdTokenParam);
        parameters[i] = new MDParameterInfo(ref paramInfo, sig.ParameterTypes[i]);
        parameters[i].Member = methodInfo;
      }
      return methodInfo;
    }

    /// <summary>
    /// Stores the values it is given. memberType goes to the base constructor, which is how
    /// constructors and methods are later told apart by MemberType.
    /// </summary>
    public MDMethodInfo(MemberTypes memberType, string name, uint flags, ref MDInfo info, MDTypeInfo declaringType, MDTypeInfo returnType, MDParameterInfo[] parameters) : base(ref info, declaringType, memberType)
    {
      myName = name;
      myFlags = flags;
      ReturnType = returnType;
      Parameters = parameters;
    }
  }
}
