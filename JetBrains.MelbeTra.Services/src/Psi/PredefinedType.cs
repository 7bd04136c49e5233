/*
 * Abstract catalogue of the language's built-in types, each given as a declared type by a concrete
 * subclass. Besides fixed properties for primitives, core system classes and common interfaces, it
 * gives a void pointer type, null and unknown types, and lookups by fully qualified name, by token
 * type and between type keywords and fully qualified names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Resources;


using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.Psi.Search;

namespace JetBrains.MelbeTra.Psi {
  public abstract class PredefinedType {
    public abstract IDeclaredType String { get; }
    public abstract IDeclaredType Object { get; }
    public abstract IDeclaredType Bool { get; }
    public abstract IDeclaredType Decimal { get; }
    public abstract IDeclaredType Sbyte { get; }
    public abstract IDeclaredType Byte { get; }
    public abstract IDeclaredType Short { get; }
    public abstract IDeclaredType Ushort { get; }
    public abstract IDeclaredType Int { get; }
    public abstract IDeclaredType Uint { get; }
    public abstract IDeclaredType Long { get; }
    public abstract IDeclaredType Ulong { get; }
    public abstract IDeclaredType Char { get; }
    public abstract IDeclaredType Float { get; }
    public abstract IDeclaredType Double { get; }
    public abstract IDeclaredType Attribute { get; }
    public abstract IDeclaredType Delegate { get; }
    public abstract IDeclaredType MulticastDelegate { get; }
    public abstract IDeclaredType Array { get; }
    public abstract IDeclaredType Enum { get; }
    public abstract IDeclaredType ValueType { get; }
    public abstract IDeclaredType Type { get; }
    public abstract IDeclaredType Exception { get; }
    public abstract IDeclaredType NotImplementedException { get; }

    /// <summary>
    /// Collection and plumbing interfaces are exposed like the classes above, as declared types.
    /// </summary>
    public abstract IDeclaredType IEnumerable { get; }
    public abstract IDeclaredType ICloneable { get; }
    public abstract IDeclaredType ICollection { get; }
    public abstract IDeclaredType ISerializable { get; }
    public abstract IDeclaredType IList { get; }
    /// <summary>
    /// IList&lt;T&gt; (C# 2.0); a type of no element where the runtime has none.
    /// </summary>
    public abstract IDeclaredType GenericIList { get; }
    public abstract IDeclaredType IDisposable { get; }
    public abstract IDeclaredType IAsyncResult { get; }
    public abstract IDeclaredType AsyncCallback { get; }

    public abstract IDeclaredType Void { get; }
    /// <summary>
    /// VoidPointer is typed as a pointer type, not a declared type like its neighbours.
    /// </summary>
    public abstract IPointerType VoidPointer { get; }

    /// <summary>
    /// Null and Unknown are typed only as IType, so callers cannot use them as declared types.
    /// </summary>
    public abstract IType Null { get; }
    public abstract IType Unknown { get; }

    /// <summary>
    /// Two overloads find a predefined type, either by fully qualified name or by a parser token
    /// type held in a short.
    /// </summary>
    public abstract IDeclaredType GetPredefinedType(string fullyQualifiedName);
    public abstract IDeclaredType GetPredefinedType(short tokenType);
    /// <summary>
    /// Keyword mapping runs both ways: from fully qualified name to keyword, and from keyword back
    /// to fully qualified name.
    /// </summary>
    public abstract string GetTypeKeyword(string fullyQualifiedName);
    public abstract string GetFullyQualifiedNameByKeyword(string keyword);
  }
}
