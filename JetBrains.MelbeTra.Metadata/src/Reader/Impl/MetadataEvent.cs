/*
 * Wraps an event metadata row and resolves its type, declaring type and accessor methods from
 * tokens on demand. Each accessor, the event type and the other-methods array are resolved on
 * first access and cached. DeclaringType is resolved again on every call. The event type is
 * decoded in the generic context of the declaring type.
 */
using System;
using JetBrains.MelbeTra.Metadata.Access;
using JetBrains.MelbeTra.Metadata.Reader.API;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Metadata.Reader.Impl
{
  internal class MetadataEvent : MetadataEntity, IMetadataEvent
  {
    private EventProperties myProperties;
    private IMetadataMethod myAdder;
    private IMetadataMethod myRemover;
    private IMetadataMethod myRaiser;
    private IMetadataMethod[] myOther;

    private IMetadataType myType;

    public MetadataEvent(MetadataToken token, MetadataAssembly assembly)
      : base(token, assembly)
    {
      Logger.Assert(token.IsEvent, "token.IsEvent");
      Logger.Assert(assembly != null, "assembly != null");
      myAssembly = assembly;
      myProperties = myAssembly.MetadataAccess.GetEventProperties(myToken);
    }

    public string Name
    {
      get { return myProperties.Name; }
    }

    public IMetadataType Type
    {
      get
      {
        // The cache test is on null, so a result that resolves to null is looked up again on the
        // next access.
        if (myType == null)
          myType = myAssembly.GetTypeFromToken(myProperties.EventType, TypeDecodeContext.CreateContextFromType(DeclaringType));
        return myType;
      }
    }

    public IMetadataTypeInfo DeclaringType
    {
      get { return myAssembly.GetTypeInfoFromToken(myProperties.DeclaringTypeToken); }
    }

    public IMetadataMethod Adder
    {
      get
      {
        if (myAdder == null)
          myAdder = myAssembly.GetMethodFromToken(myProperties.Adder).Method;
        return myAdder;
      }
    }

    public IMetadataMethod Remover
    {
      get
      {
        if (myRemover == null)
          myRemover = myAssembly.GetMethodFromToken(myProperties.Remover).Method;
        return myRemover;
      }
    }

    public IMetadataMethod Raiser
    {
      get
      {
        if (myRaiser == null)
          myRaiser = myAssembly.GetMethodFromToken(myProperties.Raiser).Method;
        return myRaiser;
      }
    }

    public IMetadataMethod[] OtherMethods
    {
      get
      {
        if (myOther == null)
        {
          // Resolved once into an array the same length as the row's token list, keeping the same
          // order.
          myOther = new IMetadataMethod[myProperties.OtherMethods.Length];
          for (int i = 0; i < myOther.Length; i++)
            myOther[i] = myAssembly.GetMethodFromToken(myProperties.OtherMethods[i]).Method;
        }
        return myOther;
      }
    }
  }
}
