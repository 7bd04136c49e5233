using System;

namespace JetBrains.dotTrace.SnapShotTree
{
  /// <summary>
  /// Splits a signature string of the snapshot file into the parts FunctionSignature is made of.
  /// The string is laid out as FunctionSignature.ToString shows it, with full type names:
  ///   ReturnType ClassName::FunctionName(Parameters)
  /// "::" ends the class name, since an explicit interface implementation keeps its interface in
  /// the function name ("IFoo.Bar"); nested classes are joined by '+' (each '+' is one nested
  /// level) and an unmanaged function ends in '*'. One extractor is reused for all signatures.
  /// </summary>
  public class StringSigExtractor
  {
    public String ReturnType;
    public String ClassName;
    public String FunctionName;
    public String Parameters;
    public int NestedLevel;
    public bool IsUnmanaged;

    public void Extract ( String signature )
    {
      int classEnd = signature.IndexOf ( "::" );
      int open = classEnd < 0 ? -1 : signature.IndexOf ( '(', classEnd + 2 );
      int close = signature.LastIndexOf ( ')' );
      if ( open < 0 || close < open )
        throw new ApplicationException ( "Invalid function signature" );

      int classStart = signature.LastIndexOf ( ' ', classEnd ) + 1;
      ReturnType = classStart > 0 ? signature.Substring ( 0, classStart - 1 ) : String.Empty;
      ClassName = signature.Substring ( classStart, classEnd - classStart );
      FunctionName = signature.Substring ( classEnd + 2, open - classEnd - 2 );
      Parameters = signature.Substring ( open + 1, close - open - 1 );

      IsUnmanaged = FunctionName.EndsWith ( "*" );
      if ( IsUnmanaged )
        FunctionName = FunctionName.Substring ( 0, FunctionName.Length - 1 );

      NestedLevel = ClassName.Split ( '+' ).Length - 1;
      ClassName = ClassName.Replace ( '+', '.' );
    }
  }
}
