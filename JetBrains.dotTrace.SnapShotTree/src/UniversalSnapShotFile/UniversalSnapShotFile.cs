using System;
using System.IO;
using System.Collections;
using System.Runtime.InteropServices;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Shell.Progress;
using NUnit.Framework;

namespace JetBrains.dotTrace.SnapShotTree.UniversalSnapShotFile
{
  [TestFixture]
  public class UniversalSnapShotFileTest
  {
#if !RESTSHARPER
    //CreateSnapShotFile () - function made for testing purpose
    //this function is located in the Profiler project
    [DllImport ( "JetBrains.dotTrace.Core.ia32.dll", EntryPoint = "?Test_CreateSnapShotFile@@YGPB_WXZ", CharSet = CharSet.Unicode, SetLastError = true )]
    private static extern String CreateSnapShotFile ();

    [Test]
    public void Test1 ()
    {
      String name = CreateSnapShotFile ();
      UniversalSnapShotFile us = UniversalSnapShotFile.LoadWithoutProgressWindow ( name );

      SnapShotNode root = us.RootNode;

      SnapShotNode thread = root.Children[0];
      Assert.IsTrue ( thread.Data.Signature.FunctionName == "Thread #55" );
      Assert.IsTrue ( thread.Children.Length == 1 );

      SnapShotNode f1 = thread.Children[0];
      Assert.IsTrue ( f1.Data.Signature.ReturnType == "returnBla" );
      Assert.IsTrue ( f1.Data.Signature.ClassName == "classBla" );
      Assert.IsTrue ( f1.Data.Signature.FunctionName =="functionBla" );
      Assert.IsTrue ( f1.Data.Signature.Parameters == "parametersBla" );
      Assert.IsTrue ( f1.Children.Length == 1 );

      SnapShotNode f1Child = f1.Children[0];
      Assert.IsTrue ( f1Child.Data.Signature.ReturnType == "returnBla" );
      Assert.IsTrue ( f1Child.Data.Signature.ClassName == "classBla" );
      Assert.IsTrue ( f1Child.Data.Signature.FunctionName == "functionBla" );
      Assert.IsTrue ( f1Child.Data.Signature.Parameters == "parametersBla" );
      Assert.IsTrue ( f1Child.Children.Length == 2 );

      SnapShotNode f2 = f1Child.Children[0];
      SnapShotNode f3 = f1Child.Children[1];

      if ( f2.Data.Signature.FunctionName != "functionBla2" && f3.Data.Signature.FunctionName != "functionBla2" )
        Assert.Fail ();

    }
#endif
  }

  public class SnapShotProperties
  {
    public readonly DateTime DateTime;
    public readonly String OSType;
    public readonly String ProfilerVersion;
    public readonly String ProfileeProgramName;
    public readonly String UserName;
    public readonly String SDKVersion;
    public readonly String FrameworkVersion;
    public readonly String Architecture;
    public readonly ulong CPUSpeed;

    public SnapShotProperties ( EnvironmentData env, CPUEnvironmentData cpuEnv )
    {
      DateTime = env.DateTime;
      OSType = env.OSType;
      ProfileeProgramName = env.ProfileeProgramName;
      ProfilerVersion = env.ProfilerVersion;
      UserName = env.UserName;
      SDKVersion = env.SDKVersion;
      FrameworkVersion = env.FrameworkVersion;
      Architecture = env.Architecture;
      CPUSpeed = cpuEnv.CPUSpeed;


    }


  }

  public class EnvironmentData
  {
    private DateTime myDateTime;

    private String myOSType;
    private String myProfilerVersion;
    private String myProfileeProgramName;
    private String myUserName;
    private String mySDKVersion;
    private String myFrameworkVersion;
    private String myArchitecture;

    private EnvironmentData () {}

    public DateTime DateTime
    {
      get
      {
        return myDateTime;
      }
    }

    public String OSType
    {
      get
      {
        return myOSType;
      }
    }

    public String ProfilerVersion
    {
      get
      {
        return myProfilerVersion;
      }
    }

    public String ProfileeProgramName
    {
      get
      {
        return myProfileeProgramName;
      }
    }
    
    public String UserName
    {
      get
      {
        return myUserName;
      }
    }

    public String SDKVersion
    {
      get
      {
        return mySDKVersion;
      }
    }

    public String FrameworkVersion
    {
      get
      {
        return myFrameworkVersion;
      }
    }

    public String Architecture
    {
      get
      {
        return myArchitecture;
      }
    }

  }

  public class CPUEnvironmentData
  {
    private ulong myCPUSpeed;
    private ulong myFirstThreadID;

    private CPUEnvironmentData () {}

    public static CPUEnvironmentData FromStream ( BinaryReader rd, ushort ver )
    {

      ReadIdDelegate readId;
      switch (ver)
      {
        case 0:
          readId = new ReadIdDelegate(ReadId32);
          break;
        case 1:
          readId = new ReadIdDelegate(ReadId64);
          break;
        default:
          throw new ApplicationException ( "Unknown CPU environment record version" );
      }
      CPUEnvironmentData data = new CPUEnvironmentData ();

      data.myCPUSpeed = rd.ReadUInt64 ();
      data.myFirstThreadID = readId(rd);

      return data;
    }

    public delegate ulong ReadIdDelegate(BinaryReader reader);
    private static ulong ReadId64(BinaryReader reader)
    {
      return reader.ReadUInt64();
    }
    private static ulong ReadId32(BinaryReader reader)
    {
      return reader.ReadUInt32();
    }

    public ulong CPUSpeed
    {
      get
      {
        return myCPUSpeed;
      }
    }

    public ulong FirstThreadId
    {
      get
      {
        return myFirstThreadID;
      }
    }

  }

  public class SignatureCollectionData  //of CPU
  {
    readonly Hashtable myHashtable = new Hashtable(10729);

    public SignatureCollectionData()
    { }

    public void Add(ulong fid, FunctionSignature signature)
    {
      myHashtable.Add(fid, signature);
    }
    public FunctionSignature this[ulong fid]
    {
      get
      {
        return (FunctionSignature)myHashtable[fid];
      }
    }
    
    private delegate ulong ReadId(BinaryReader reader);

    public static SignatureCollectionData FromStream(BinaryReader rd, ushort ver, IProgressIndicator pi)
    {
      ReadId readId;
      switch (ver)
      {
        case 0:
          readId = new ReadId(ReadId32);
          break;
        case 1:
          readId = new ReadId(ReadId64);
          break;
        default:
          throw new ApplicationException ( "Unknown CPU signature collection record version" );
      }

      SignatureCollectionData data = new SignatureCollectionData ();
      Hashtable temporaryHashtable = new Hashtable ();

      uint count;
      count = rd.ReadUInt32 ( );
      pi.Start ( (int)count );

      while (count-- > 0)
      {
        ulong fid = readId ( rd );
        byte nestedLevel = rd.ReadByte ();
        bool unmanaged = rd.ReadBoolean ();
        String funcRetType = UnicodeStringReader.Read(rd);
        String funcClassName = UnicodeStringReader.Read(rd);
        String funcName = UnicodeStringReader.Read(rd);
        String funcParams = UnicodeStringReader.Read(rd);
        String modName = UnicodeStringReader.Read(rd);
        uint methodToken = rd.ReadUInt32 ();

        String tempMapKey = String.Join ( "#", new String[]{funcRetType, funcClassName, funcName, funcParams} );

        if ( !temporaryHashtable.Contains ( tempMapKey ) )
        {
          temporaryHashtable.Add ( tempMapKey, fid );
          FunctionSignature signature = new FunctionSignature(funcRetType, funcClassName, funcName, funcParams, nestedLevel, unmanaged);
          signature.Source.ModuleName = modName;
          signature.Source.MethodToken = methodToken;
          data.Add(fid, signature);
        }
        else
        {
          data.Add ( fid, data[(ulong)temporaryHashtable[tempMapKey]] );
        }


        pi.Advance ( 1 );
      }

      pi.Stop ( );

      return data;
    }

    private static ulong ReadId64(BinaryReader reader)
    {
      return reader.ReadUInt64();
    }
    private static ulong ReadId32(BinaryReader reader)
    {
      return reader.ReadUInt32();
    }
  }

  public class RecordHeader
  {
    public const ushort RecordType_CPU_SignatureCollection = 258;
    public const ushort RecordType_CPU_Thread = 257;
    public const ushort RecordType_CPU_Envinronment = 256;
    public const ushort RecordType_Envinronment = 0;
    public const ushort RecordType_EOF = 65535;
    public readonly ushort Type;
    public readonly ushort Version;
    public readonly uint Size;

    private RecordHeader(ushort type, ushort version, uint size)
    {
      Type = type;
      Version = version;
      Size = size;
    }

    public static RecordHeader FromStream ( BinaryReader rd )
    {
      ushort type = rd.ReadUInt16 ();
      if ( type == RecordType_EOF )
        return new RecordHeader ( type, 0, 0 );
      return new RecordHeader ( type, rd.ReadUInt16 (), rd.ReadUInt32 () );
    }

    public override bool Equals ( object obj )
    {
      RecordHeader recodHeader = obj as RecordHeader;

      if ( recodHeader == null )
        return false;

      return ( Type == recodHeader.Type && Size == recodHeader.Size && Version == recodHeader.Version );			
    }

    public override int GetHashCode()
    {
      return Size.GetHashCode();
    }
  }
}
