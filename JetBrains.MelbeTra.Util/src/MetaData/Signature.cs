/*
 * Two structs turn metadata signature blobs into resolved types: a field signature into its field
 * type, a method signature into its return and parameter types. Both skip the leading kind byte
 * and pass one cursor through MetaDataImporter.DecodeType, which advances it past each type it
 * reads.
 */
using System;

namespace JetBrains.MelbeTra.Util.MetaData
{
  public struct MDFieldSignature
  {
    public MDTypeInfo FieldType;
    public MDFieldSignature(MDTypeInfo fieldType)
    {
      FieldType = fieldType;
    }

    public static MDFieldSignature Create(MetaDataImporter mdImporter,  MDAssembly mdAssembly, byte[] bytes)
    {
      int cursor = 1;
      ElementType elementType = (ElementType) bytes[cursor];
      // One leading custom modifier is skipped together with its token before the field type is
      // decoded.
      if (elementType == ElementType.CmodOpt || elementType == ElementType.CmodReqd)
      {
        cursor++;
        SignatureUtil.DecodeInt(bytes, ref cursor);
      }

      MDTypeInfo fieldType = mdImporter.DecodeType(mdAssembly, bytes, ref cursor);
      return new MDFieldSignature(fieldType);
    }
  }


  public struct MDSignature
  {
    public MDTypeInfo[] ParameterTypes;
    public MDTypeInfo Type;

    public MDSignature(MDTypeInfo[] parameterTypes, MDTypeInfo returnType)
    {
      ParameterTypes = parameterTypes;
      Type  = returnType;
    }
  
    public static MDSignature Create(MetaDataImporter mdImporter, MDAssembly mdAssembly, byte[] bytes)
    {
      int cursor = 1;
  
      // A generic method (calling convention flag 0x10) has its generic arity before the count.
      if ((bytes[0] & 0x10) != 0)
        SignatureUtil.DecodeInt(bytes, ref cursor);
      uint paramCount = SignatureUtil.DecodeInt(bytes, ref cursor);
      // The return type comes before the parameters, so the bytes 00 02 01 08 0E decode as two
      // parameters, a void return, then int and string.
      MDTypeInfo returnType = mdImporter.DecodeType(mdAssembly, bytes, ref cursor);
      MDTypeInfo[] paramTypes = new MDTypeInfo[paramCount];
      for (int i = 0; i < paramCount; i++)
        paramTypes[i] = mdImporter.DecodeType(mdAssembly, bytes, ref cursor);
      return new MDSignature(paramTypes, returnType);
    }
  }
}
