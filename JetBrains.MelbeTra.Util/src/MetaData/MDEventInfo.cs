/*
 * Reads an event's name, flags, handler type and accessor methods from metadata when it is
 * constructed. The accessors are looked up by token on the declaring type.
 */
using System.Reflection;

namespace JetBrains.MelbeTra.Util.MetaData
{
  public class MDEventInfo : MDTypeMemberInfo
  {    
    public bool IsSpecialName { get { return (myFlags & (uint) EventAttributes.SpecialName) == (uint)EventAttributes.SpecialName;} }
      
    public MDEventInfo(ref MDInfo info, MDTypeInfo declaringType) : base(ref info, declaringType, MemberTypes.Event)
    {
      int nameLen, otherMethodCount;
      uint associatedTokens;
      uint eventTypeToken, addToken, removeToken, raiseTouken;
      // Passing an empty array skips the other-method tokens. The name lands in NAME_BUFFER and is
      // read out on the next line.
      info.Import.GetEventProps(info.myMDToken, out associatedTokens,
        MDInfo.NAME_BUFFER, MDInfo.NAME_BUFFER.Length, out nameLen, 
        out myFlags, out eventTypeToken, out addToken, out removeToken, out raiseTouken, MDInfo.EMPTY_TOKEN_ARRAY, MDInfo.EMPTY_TOKEN_ARRAY.Length, out otherMethodCount);
      myName = MDInfo.GetName(nameLen);
      MDInfo assemblyRefMDInfo = new MDInfo(Info, eventTypeToken);
      // The handler type token is resolved within the same assembly and importer as this event.
      EventHandlerType = TypeDataImporter.ResolveTypeRef(ref assemblyRefMDInfo);
      
      // A token equal to 0x06000000 is taken as no accessor and leaves the field null.
      if (addToken != 0x06000000)
        AddMethod = declaringType.GetMethodInfoByMetaDataToken(addToken);
      if (removeToken != 0x06000000)
        RemoveMethod = declaringType.GetMethodInfoByMetaDataToken(removeToken);
      if (raiseTouken != 0x06000000)
        RaiseMethod = declaringType.GetMethodInfoByMetaDataToken(raiseTouken);
    }

    public MDMethodInfo AddMethod;
    public MDMethodInfo RemoveMethod;
    public MDMethodInfo RaiseMethod;
    public MDTypeInfo EventHandlerType;
    public static readonly MDEventInfo[] EMPTY_ARRAY= new MDEventInfo[0];
  }
}
