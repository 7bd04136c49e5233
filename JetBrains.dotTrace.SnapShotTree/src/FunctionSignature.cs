/*
 * Parses a profiled method's return type, class, method name and parameter list into display
 * parts, and holds NUnit checks of that parsing. The main constructor shortens each
 * comma-separated type to its short name and splits an interface prefix off the method name. It
 * then uses nestedLevel to decide how many trailing dotted class segments form ClassName, with the
 * rest forming NamespaceName. Thread and root entries come from separate constructors that set
 * IsThread, so ToString returns only FunctionName for them.
 */
using System;
using System.Text;
using NUnit.Framework;
using JetBrains.MelbeTra.Util;

namespace JetBrains.dotTrace.SnapShotTree
{
  [TestFixture]
  public class FunctionSignatureTest
  {
    [Test]
    public void Test1 ()
    {
      // Three class segments with nestedLevel 1 leave 3-1-1 = 1 segment for the namespace, giving
      // "Robot" and "Bobot.Blam"; each parameter keeps only its last dotted part.
      FunctionSignature fs = new FunctionSignature ( "JetBrains.dotTraceMain", "Robot.Bobot.Blam", "Rulezz", "Par1.Par11, Par2.Par21, Par2.Par22.Par221", 1, false );
      Assert.IsTrue ( "dotTraceMain" == fs.ReturnType );
      Assert.IsTrue ( "Par11, Par21, Par221" == fs.Parameters );
      Assert.IsTrue ( "Robot" == fs.NamespaceName );
      Assert.IsTrue ( "Bobot.Blam" == fs.ClassName );

      // With nestedLevel 2 no segment is left for the namespace, so the whole name becomes the
      // class.
      FunctionSignature fs2 = new FunctionSignature ( "JetBrains.dotTraceMain", "Robot.Bobot.Blam", "Rulezz", "Par1.Par11, Par2.Par21, Par2.Par22.Par221", 2, false );
      Assert.IsTrue ( "" == fs2.NamespaceName );
      Assert.IsTrue ( "Robot.Bobot.Blam" == fs2.ClassName );

      FunctionSignature fs3 = new FunctionSignature ( "JetBrains.dotTraceMain", "Robot.Bobot.Blam", "Rulezz", "Par1.Par11, Par2.Par21, Par2.Par22.Par221", 0, false );
      Assert.IsTrue ( "Robot.Bobot" == fs3.NamespaceName );
      Assert.IsTrue ( "Blam" == fs3.ClassName );

      // A dotted method name is split at its last dot into interface and method name.
      FunctionSignature fs4 = new FunctionSignature ( "JetBrains.dotTraceMain", "Robot.Bobot.Blam", "Blas.Rulezz", "Par1.Par11, Par2.Par21, Par2.Par22.Par221", 0, false );
      Assert.IsTrue ( "Rulezz" == fs4.FunctionName );
      Assert.IsTrue ( "Blas" == fs4.InterfaceName );

    }
  }

  public class FunctionSignature
  {
    public FunctionSourceInfo Source;

    public readonly bool IsThread;
    public readonly bool IsUnmanaged;
    public readonly String NamespaceName;
    public readonly String ClassName;
    public readonly String QualifiedClassName;
    public readonly String FunctionName;
    public readonly String InterfaceName;
    public readonly String ReturnType;
    public readonly String Parameters;

    private static FunctionSignature ourRootSignature;

    public bool IsConstructor
    {
      get
      {
        return FunctionName == ".ctor" || FunctionName == ".cctor" ;
      }
    }

    /// <summary>
    /// Each comma-separated interface is shortened, the parts are joined with ", ", and the method
    /// name follows after a dot; with no interface, FunctionName is returned alone.
    /// </summary>
    public String DeclaredFunctionName
    {
      get 
      {
        if ( InterfaceName.Length == 0 )
          return FunctionName;

        String[] types = InterfaceName.Split ( ',' );
        for ( int i = 0; i < types.Length; i++ )
          types[i] = StringUtil.ShortName ( types[i].Trim () );

        return String.Join ( ", ", types ) + '.' + FunctionName;
      }
    }

    /// <summary>
    /// Created on first read and then shared; it is named "Root" and counts as a thread entry, so
    /// ToString prints just "Root".
    /// </summary>
    public static FunctionSignature RootSignature
    {
      get
      {
        if ( ourRootSignature == null )
          ourRootSignature = new FunctionSignature ();

        return ourRootSignature;
      }
    }

    private FunctionSignature () 
    {
      IsThread = true;
      NamespaceName = String.Empty;
      ClassName = String.Empty;
      QualifiedClassName = String.Empty;
      FunctionName = "Root";
      InterfaceName = String.Empty;
      ReturnType = String.Empty;
      Parameters = String.Empty;
    }
    public FunctionSignature ( ulong threadId )
    {
      IsThread = true;
      NamespaceName = String.Empty;
      ClassName = String.Empty;
      QualifiedClassName = String.Empty;
      FunctionName = "Thread #" + threadId;
      InterfaceName = String.Empty;
      ReturnType = String.Empty;
      Parameters = String.Empty;
    }

    public FunctionSignature ( String returnType, String className, String functionName, String parameters, int nestedLevel, bool isUnmanaged )
    {
      IsUnmanaged = isUnmanaged;
      QualifiedClassName = className;

      FunctionName = functionName;
      InterfaceName = String.Empty;

      int i = functionName.LastIndexOf ( '.' );
      // The constructor check must see the unsplit name: ".ctor" has its dot at index 0, and
      // splitting it would leave an empty interface and "ctor".
      if ( !IsConstructor && i >= 0 )
      {
        FunctionName = functionName.Substring ( i + 1 );
        InterfaceName = functionName.Substring ( 0, i );
      }

      // The star is appended after the split and the constructor check, so from here on
      // IsConstructor and DeclaredFunctionName see the suffixed name.
      if ( IsUnmanaged )
        FunctionName += '*';

      //parsing returntype && parameters
      String[] types = returnType.Split ( ',' );
      for ( int i2 = 0; i2 < types.Length; i2++ )
        types[i2] = StringUtil.ShortName ( types[i2].Trim () );

      ReturnType = String.Join ( ", ", types );

      types = parameters.Split ( ',' );
      for ( int i3 = 0; i3 < types.Length; i3++ )
        types[i3] = StringUtil.ShortName ( types[i3].Trim () );

      Parameters = String.Join ( ", ", types );

      //parsing classname to namespace and class if possible
      StringBuilder builder = new StringBuilder ();
      builder.Length = 0;

      String[] tokens = QualifiedClassName.Split ( '.' );

      int j = 0;

      // The first tokens.Length - 1 - nestedLevel segments become the namespace, and a bound of
      // zero or less leaves it empty; j keeps its value so the next loop takes the remainder.
      for ( ; j < tokens.Length - 1 - nestedLevel; j++ )
      {
        if ( builder.Length > 0 )
          builder.Append ( '.' );
        builder.Append ( tokens[j] );
      }

      NamespaceName = builder.ToString ();

      builder.Length = 0;

      // A class with no namespace gets a leading dot, e.g. ".Robot.Bobot.Blam", which matches the
      // keys NamespaceTree.AddSignature builds from an empty namespace segment.
      if ( NamespaceName == "" )
        QualifiedClassName = "." + QualifiedClassName;

      for ( ; j < tokens.Length; j++ )
      {
        if ( builder.Length > 0 )
          builder.Append ( '.' );
        builder.Append ( tokens[j] );
      }

      ClassName = builder.ToString ();
    }

    /// <summary>
    /// Builds a signature from its string in the snapshot file (syntax: see StringSigExtractor).
    /// </summary>
    public static FunctionSignature FromString ( StringSigExtractor extractor, String signature )
    {
      // Extract runs on the string before the extractor's properties are passed to the main
      // constructor.
      extractor.Extract ( signature );
      return new FunctionSignature ( extractor.ReturnType, extractor.ClassName, extractor.FunctionName, extractor.Parameters, extractor.NestedLevel, extractor.IsUnmanaged );
    }

    public override String ToString ()
    {
      // Other entries print as "ReturnType QualifiedClassName.FunctionName(Parameters)", e.g.
      // "dotTraceMain .Robot.Bobot.Blam.Rulezz(Par11, Par21, Par221)" for a class without a
      // namespace.
      if ( IsThread )
        return FunctionName;

      StringBuilder b = new StringBuilder ();
      b.Append ( ReturnType );
      b.Append ( ' ' );
      b.Append ( QualifiedClassName );
      b.Append ( '.' );
      b.Append ( FunctionName );
      b.Append ( '(' );
      b.Append ( Parameters );
      b.Append ( ')' );
      return b.ToString ();
    }
  }
}
