/*
 * Describes one parameter of a method. Its type comes from the caller, which takes it from the
 * method's decoded signature, while its name and flags come from the parameter row. A nil token
 * gets placeholder row data, and the ParamArray attribute is checked once in the constructor.
 */
using JetBrains.MelbeTra.Metadata.Access;
using JetBrains.MelbeTra.Metadata.Reader.API;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Util.MetaData;

namespace JetBrains.MelbeTra.Metadata.Reader.Impl
{
  internal class MetadataParameter: MetadataEntity, IMetadataParameter
  {
    private IMetadataType myType;
    private ParamProperties myProperties;
    private IMetadataMethod myMethod;
    private bool myIsParamArray;

    public MetadataParameter(MetadataToken token, IMetadataType type, IMetadataMethod method, MetadataAssembly assembly) : base(token, assembly)
    {
      Logger.Assert(token.IsParamDef || token.IsNil);
      
      if (assembly == null)
      {
        Logger.Assert(false, string.Format("Assembly null for {0}", Name));
      }
      if (method == null)
      {
        Logger.Assert(false, string.Format("Method null for {0}", Name));
      }
      if (type == null)
      {
        Logger.Assert(false, string.Format("Type null for {0} in method {1}", Name, method.Name));
      }

      myType = type;
      myAssembly = assembly;
      myMethod = method; 
      
      // For a nil token nothing is read from metadata; the placeholder flags are pdIn only, so
      // IsIn is true and IsOut and IsOptional are false.
      if (token.IsNil)
      {
        myProperties = new ParamProperties( "empty_parameter_name", 0, MetadataToken.Nil, CorParamAttr.pdIn, 0, System.IntPtr.Zero, 0);
      }
      else
      {
        myProperties = myAssembly.MetadataAccess.GetParameterProperties(myToken);
      }
      
      // Computed once here, so IsParamArray does not repeat the attribute search.
      myIsParamArray = HasCustomAttribute("System.ParamArrayAttribute");
    }

    #region IMetadataParameter Members

    public string Name
    {
      get { return myProperties.Name; }
    }

    public IMetadataType Type
    {
      get { return myType; }
    }

    public IMetadataMethod DeclaringMethod
    {
      get { return myMethod; }
    }

    public bool IsIn
    {
      // Parameter flags are independent bits, so each getter tests its own bit.
      get { return (myProperties.ParamFlags & CorParamAttr.pdIn) == CorParamAttr.pdIn; }
    }

    public bool IsOut
    {
      get { return (myProperties.ParamFlags & CorParamAttr.pdOut) == CorParamAttr.pdOut; }
    }

    public bool IsParamArray
    {
      get { return myIsParamArray; }
    }

    public bool IsOptional
    {
      get { return (myProperties.ParamFlags & CorParamAttr.pdOptional) == CorParamAttr.pdOptional; }
    }

    #endregion
  }
}
