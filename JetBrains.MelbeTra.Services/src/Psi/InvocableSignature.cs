/*
 * Copies an invocable's short name into a field and, for each parameter, its type, kind and params
 * flag into parallel arrays. Equality, hashing and printing are then answered from those fields
 * alone, which lets a signature serve as a dictionary key.
 */
using System.Text;

namespace JetBrains.MelbeTra.Psi
{
  /// <summary>
  /// The name and the parameter list (types, ref/out kinds, params flags) of an invocable. Two
  /// signatures are equal when their names and parameters are, as C# tells members apart (the
  /// generators key members by signature); the return type takes no part.
  /// </summary>
  public class InvocableSignature
  {
    /// <summary>
    /// The signature of no invocable: no name, no parameters.
    /// </summary>
    public static readonly InvocableSignature Null = new InvocableSignature();

    /// <summary>
    /// Parallel arrays of one length, where index i describes parameter i. ParameterCount reads
    /// myTypes, so the index getters throw IndexOutOfRangeException at or beyond that count.
    /// </summary>
    private readonly string myName;
    private readonly IType[] myTypes;
    private readonly ParameterKind[] myKinds;
    private readonly bool[] myParamArrays;

    public InvocableSignature()
    {
      myName = "";
      myTypes = new IType[0];
      myKinds = new ParameterKind[0];
      myParamArrays = new bool[0];
    }

    /// <summary>
    /// Reads ShortName and Parameters once each. An invocable with no parameters gives empty
    /// arrays, the same shape as Null.
    /// </summary>
    public InvocableSignature(IInvocable invocable)
    {
      myName = invocable.ShortName;
      IParameter[] parameters = invocable.Parameters;
      myTypes = new IType[parameters.Length];
      myKinds = new ParameterKind[parameters.Length];
      myParamArrays = new bool[parameters.Length];
      for (int i = 0; i < parameters.Length; i++)
      {
        myTypes[i] = parameters[i].Type;
        myKinds[i] = parameters[i].Kind;
        myParamArrays[i] = parameters[i].IsParameterArray;
      }
    }

    public string Name
    {
      get { return myName; }
    }

    public int ParameterCount
    {
      get { return myTypes.Length; }
    }

    public IType GetParameterType(int index)
    {
      return myTypes[index];
    }

    public ParameterKind GetParameterKind(int index)
    {
      return myKinds[index];
    }

    public bool IsParamArray(int index)
    {
      return myParamArrays[index];
    }

    public override bool Equals(object obj)
    {
      InvocableSignature other = obj as InvocableSignature;
      // Names compare by string value and case-sensitively. A count mismatch returns before the
      // loop, so the indexed reads below never run past the other signature's arrays.
      if (other == null || other.myName != myName || other.ParameterCount != ParameterCount)
        return false;
      for (int i = 0; i < myTypes.Length; i++)
      {
        if (myKinds[i] != other.myKinds[i])
          return false;
        // A missing type equals only another missing one; otherwise the type's own Equals decides.
        if (myTypes[i] == null ? other.myTypes[i] != null : !myTypes[i].Equals(other.myTypes[i]))
          return false;
      }
      return true;
    }

    public override int GetHashCode()
    {
      // Equal signatures share name, count and kinds, so they hash alike. For example, name N with
      // kinds k0 and k1 gives ((h(N) + 2) * 31 + k0) * 31 + k1.
      int hash = myName.GetHashCode() + myTypes.Length;
      for (int i = 0; i < myKinds.Length; i++)
        hash = hash * 31 + (int) myKinds[i];
      return hash;
    }

    public override string ToString()
    {
      StringBuilder builder = new StringBuilder(myName);
      builder.Append('(');
      for (int i = 0; i < myTypes.Length; i++)
      {
        if (i > 0)
          builder.Append(", ");
        if (myKinds[i] == ParameterKind.REFERENCE)
          builder.Append("ref ");
        else if (myKinds[i] == ParameterKind.OUTPUT)
          builder.Append("out ");
        // With a ref first parameter of presentable name T and a null second type, this prints
        // "Foo(ref T, ?)". Params flags are not printed.
        builder.Append(myTypes[i] == null ? "?" : myTypes[i].PresentableName);
      }
      builder.Append(')');
      return builder.ToString();
    }
  }
}
